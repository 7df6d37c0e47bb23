using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using MelmeRen;
using StandIn.Server;
using UnityEngine;
using Xunit;

// The panels' jobs: tables patched as the title gets them, the player logged in to the stand-in game
// server, and each screen's controller loaded as the scene holds it.
[Collection("SceneStandIn")]
public class PanelsTests : SceneTest, IClassFixture<PanelsTests.Game>
{
    public class Game : LoggedInGame
    {
        public Game() : base("melmeren-panels", 1601) { }

        protected override void LoadTables()
        {
            ShopInfoManager.Instance.Load();
            SlotMachineInfoManager.Instance.Load();
            InAppManager.Instance.Init("melmeren", ShopInfoManager.Instance.GetStoreProductIds());
        }
    }

    readonly Game game;

    public PanelsTests(Game game) : base(game)
    {
        this.game = game;
    }

    // ---- main menu and result popups (PopupUI) --------------------------------------------------

    // A grade promotion opens the rank-up popup with the new grade; a demotion opens nothing.
    [Fact]
    public void RankChange_PromotionShowsNewGradeDemotionNothing()
    {
        PopupUI popup = Load<PopupUI>();
        popup.OpenRankChangePopup(CommonDefine.UserGrade.Gold, CommonDefine.UserGrade.Bronze);
        Assert.False(popup.panelPopupRankUp._activeSelf);

        popup.OpenRankChangePopup(CommonDefine.UserGrade.Bronze, CommonDefine.UserGrade.Gold);
        Assert.True(popup.panelPopupRankUp._activeSelf);
        Assert.Equal("GradeBronze", popup.panelPopupRankUp.spriteGradeFrom.spriteName);
        Assert.Equal("GradeGold", popup.panelPopupRankUp.spriteGradeTo.spriteName);
        Assert.Equal(AccountInfoManager.Instance.GetGradeName(CommonDefine.UserGrade.Gold), popup.panelPopupRankUp.labelGradeTo.text);
        Click(popup.panelPopupRankUp.btnOK);
        Frames(30);
        Assert.False(popup.panelPopupRankUp._activeSelf);
    }

    // After a game the league tier change opens PanelPopupRankChange: tier 20 to 19 is up, 19 to 20 down.
    [Theory]
    [InlineData(20, 19, true)]
    [InlineData(19, 20, false)]
    public void RankChange_TierChangeAfterGame(int prevTier, int tier, bool up)
    {
        PhaseGameResult phase = Load<PhaseGameResult>();
        RankManager.Instance.SetMyInfo(new CRankingInfo { Type = RankingType.Multi, State = RankingState.Started, Tier = (byte)prevTier });
        RankManager.Instance.SetMyInfo(new CRankingInfo { Type = RankingType.Multi, State = RankingState.Started, Tier = (byte)tier });
        typeof(PhaseGameResult).GetMethod("RankChangeCheck", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(phase, null);

        PanelPopupRankChange panel = phase.panelRankChange;
        Assert.True(panel._activeSelf);
        Assert.Equal(RankManager.Instance.GetTierSpriteName(prevTier), panel.spritePrevTier.spriteName);
        Assert.Equal(RankManager.Instance.GetRankingTierInfo((short)tier).name, panel.labelTier.text);
        Assert.Equal(up, panel.goUp.activeSelf);
        Assert.Equal(!up, panel.goDown.activeSelf);
    }

    // A season end notice (multi) shows the final rank and its rewards; after OK the new season's
    // start notice shows the top rank rewards, and only once per season.
    [Fact]
    public void Season_EndsThenStartsOnce()
    {
        PopupUI popup = Load<PopupUI>();
        int season = RankManager.Instance.CurrentSeasonInfo(RankingType.Multi).SeasonNumber + 1;
        RankManager.Instance.SetSeasonInfo(new RankingSeasonInfo { Type = RankingType.Multi, SeasonNumber = season, timeSpan = TimeSpan.FromDays(3.5) });
        var history = new CRankingUserHistory { Type = RankingType.Multi, Ranking = 2 };
        history.RankingReward = new CReward { Type = MelmeRen.RewardType.Chip, Value = 50000 };
        RankManager.Instance.SetMyHistoryInfo(history);

        popup.OpenSeasonEnds();
        popup.OpenSeasonStarts();
        Frames(2);
        PanelPopupSeasonEnds ends = popup.panelSeasonEnds;
        Assert.True(ends._activeSelf);
        Assert.False(popup.panelSeasonStarts._activeSelf);
        Assert.Equal("2nd", ends.labelRanking.text);
        Assert.True(ends.goRankingReward.activeSelf && ends.spriteRankingChip.activeSelf);
        Assert.Equal("x50,000", ends.labelRankingAmount.text);
        Assert.False(ends.goTierReward.activeSelf);

        Click(ends.btnOk);
        Frames(30);
        PanelPopupSeasonStarts starts = popup.panelSeasonStarts;
        Assert.True(starts._activeSelf);
        Assert.Equal("x100,000", starts.labelAmount[0].text);
        Assert.True(starts.spriteRewardChip[0].activeSelf);
        Assert.Contains("3d", starts.labelSeasonEndRemainTime.text);

        Click(starts.btnOk);
        Frames(30);
        popup.OpenSeasonStarts();
        Frames(3);
        Assert.False(starts._activeSelf);
    }

    // Rating pays the Rate reward once (server side); then the reward is no longer offered.
    [Fact]
    public void Rate_PaysTheRewardOnce()
    {
        PopupUI popup = Load<PopupUI>();
        long cash = AccountManager.Instance.Cash;
        Assert.True(AccountRewardManager.Instance.IsRewardPossible(CommonDefine.RewardType.Rate));
        popup.OpenRatePopup();
        PanelPopupRate rate = popup.panelPopupRate;
        Assert.True(rate.goRewardBalloon.activeSelf && rate.spriteRewardCash.activeSelf);
        Assert.Equal("2", rate.labelReward.text);

        Click(rate.btnRate);
        Pump(() => !AccountRewardManager.Instance.IsRewardPossible(CommonDefine.RewardType.Rate));
        Frames(30);
        Assert.False(rate._activeSelf);
        Assert.Equal(cash + 2, AccountManager.Instance.Cash);

        popup.OpenRatePopup();
        Assert.False(rate.goRewardBalloon.activeSelf);
    }

    // Two in-game friends on Facebook: one away for 30 days is offered, one seen yesterday is not. Waking
    // posts on the friend's wall; a friend fed within FriendFeedDay days is not offered again.
    [Fact]
    public void SleepFriends_WakesOnlySleepingFriendsOnce()
    {
        PopupUI popup = Load<PopupUI>();
        FB.Login("email,publish_actions", null);
        Pump(() => FB.IsLoggedIn);
        var ann = new FriendInfo("000001602", 1602, CommonDefine.FriendType.FacebookFriend, "100000000000002", "US", true, false, DateTime.Now.AddDays(-30));
        var ben = new FriendInfo("000001603", 1603, CommonDefine.FriendType.FacebookFriend, "100000000000003", "US", true, false, DateTime.Now.AddDays(-1));
        FriendManager.Instance.SetFriendInfos(new List<FriendInfo> { ann, ben });
        Pump(() => ann.isUpdatedName && ben.isUpdatedName);
        try
        {
            // PopupUI.OpenSleepFriendPopup, for a player logged in to Facebook.
            PanelPopupSleepFriends sleep = popup.panelPopupSleepFriends;
            UIPopupPanelManager.PlayPopup(sleep);
            Assert.Equal("Ann Friend", sleep.labelName.text);
            Assert.Contains("30", sleep.labelSleepDay.text);

            Click(sleep.btnWakeUp);
            Pump(() => !FacebookManager.Instance.CanFeedToFriend(ann.facebookId));
            Frames(30);
            Assert.False(sleep._activeSelf);

            UIPopupPanelManager.PlayPopup(sleep);
            Frames(30);
            Assert.False(sleep._activeSelf);
        }
        finally
        {
            FriendManager.Instance.SetFriendInfos(new List<FriendInfo>());
        }
    }

    // ---- league ranking popup ----------------------------------------------------------------------

    // The total winning tab: the friends list (the player is always in it) comes from the server, and
    // a row opens that player's ranking profile.
    [Fact]
    public void LeagueRank_FriendsRowOpensTheProfile()
    {
        PopupUI popup = Load<PopupUI>();
        popup.OpenLeagueRank(PanelPopupLeagueRank.TapType.TotalWinning);
        PanelPopupLeagueRankTotalWinning total = popup.panelLeagueRank.panelTotalWinning;
        Frames(10);
        Click(total.btnTapFriends);
        Assert.True(total.checkFriends.isChecked && !total.checkLocal.isChecked);

        PanelPopupLeagueRankTotalWinningLocalNFriendsRankSlot row = null;
        Pump(() => (row = total.panelLocalNFriends.uiGrid.GetComponentsInChildren<PanelPopupLeagueRankTotalWinningLocalNFriendsRankSlot>().FirstOrDefault()) != null);
        Click(row.btnSlot);
        PanelPopupRankFriendProfile profile = total.panelLocalNFriends.panelRankFriendProfile;
        Assert.True(profile._activeSelf);
        Assert.Equal("ID: " + game.Me.UID, profile.labelGameId.text);
        Assert.Equal("1st", profile.labelRankNumber.text);
    }

    // ---- play with friends: search a new player --------------------------------------------------

    // A 9-digit search finds the player by UID; "add" sends the friend request, and once the server
    // confirms (the OK of the request popup) the player is marked asked and the button goes.
    [Fact]
    public void SearchNewPlayer_FindsAndAsksAFriend()
    {
        PopupUI popup = Load<PopupUI>();
        Account other = game.NewAccount(1604);
        popup.OpenSearchNewPlayer();
        PanelPopupSearchNew search = popup.panelPopupSearchNew;
        search.inputSearch.gameObject.SendMessage("OnInputText", other.UID);

        PanelPopupSearchNewPlayerSlot slot = null;
        Pump(() => (slot = search.searchUseruiGrid.GetComponentsInChildren<PanelPopupSearchNewPlayerSlot>().FirstOrDefault()) != null);
        Assert.Equal(other.UID, slot.labelName.text);
        Assert.True(slot.btnAddFriend.activeSelf);

        Click(slot.btnAddFriend);
        Pump(() => popup.panelPopupFail._activeSelf);
        Click(popup.panelPopupFail.btnOkCenter);
        Assert.True(FriendManager.Instance.IsInvited(other.PID));
        Assert.False(slot.btnAddFriend.activeSelf);
    }

    // ---- main menu: hot deal ------------------------------------------------------------------------

    // At level 1 the main menu queues the beginner package; buying unpaid shows the failure popup and
    // keeps the offer; paid, the package is credited and the offer closes.
    [Fact]
    public void HotDeal_MainMenuOfferBoughtThroughTheShop()
    {
        PopupUI popup = Load<PopupUI>();
        Load<ShopUI>();
        HotDealManager hotDeal = Load<HotDealManager>();
        PlayerPrefs.SetInt("hdsavedaycount", 0);    // no offer shown yet today
        hotDeal.Load();
        Assert.Equal(1, hotDeal.PlayMainmenu());
        Frames(1);
        PanelPopupSpecialOfferPackage offer = hotDeal.panelPopupSpecialOfferPackage;
        Assert.True(offer._activeSelf);
        Assert.Equal("Beginner Package", offer.labelName.text);

        Click(offer.btnBuy);
        Pump(() => popup.panelPopupFail._activeSelf);
        Assert.True(offer._activeSelf);

        long cash = AccountManager.Instance.Cash, chip = AccountManager.Instance.Chip;
        StoreKitBinding.TestPurchasePaid = true;
        try
        {
            Click(offer.btnBuy);
            Pump(() => !offer._activeSelf);
        }
        finally
        {
            StoreKitBinding.TestPurchasePaid = false;
        }
        Assert.Equal(cash + 100, AccountManager.Instance.Cash);
        Assert.Equal(chip + 50000, AccountManager.Instance.Chip);
    }

    // ---- slot machine -----------------------------------------------------------------------------

    // A spin: the three reels loop, then stop one after another on the icons of the server's result
    // (an "any" icon lands on one of the first five).
    [Fact]
    public void SlotMachine_ReelsStopOnTheServersIcons()
    {
        Load<PopupUI>();
        Load<ShopUI>();
        Load<AchievementUI>();
        PhaseMinigame phase = Load<PhaseMinigame>();
        phase.EnterPhase();
        int iconId = 0;
        var handler = BKNetwork.Instance.PlaySlotMachineAck;
        BKNetwork.Instance.PlaySlotMachineAck = (ok, err, type, icon, prize, bonus) =>
        {
            if (iconId == 0) iconId = icon;
            handler(ok, err, type, icon, prize, bonus);
        };
        PanelSlotMachineSlotLine[] reels = phase.panelSlotMachine.panelSlotMachineSlotLines.panelSlotMachineSlotLines;
        Assert.Equal(3, reels.Length);

        // The free spin: the handle pulled all the way down.
        lock (game.Host.Web.Accounts) { game.Me.CanPlayFreeSlot = true; }
        typeof(PanelSlotMachineHandle).GetMethod("StartSlot", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .Invoke(phase.panelSlotMachine.panelSlotMachineHandle, null);
        Pump(() => iconId != 0);
        Frames(115);

        int icon0, icon1, icon2;
        SlotMachineInfoManager.Instance.GetIconInfo(iconId, out icon0, out icon1, out icon2);
        List<string> shown = reels.Select(r => r.spriteIcon.spriteName).ToList();
        foreach (int icon in new[] { icon0, icon1, icon2 }.Where(i => i > 0))
            Assert.True(shown.Remove(SlotMachineInfoManager.spriteName[icon - 1]), "reel icon " + icon);
        Assert.All(shown, name => Assert.Contains(name, SlotMachineInfoManager.spriteName.Take(5)));
    }
}
