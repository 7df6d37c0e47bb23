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
            RouletteInfoManager.Instance.Load();
            EquipmentInfoManager.Instance.Load();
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

    // An auto spin of the slot machine left after its first spin: the next visit shows the ready
    // panel, and only that spin's tickets are paid (the roulette's case follows).
    [Fact]
    public void SlotMachine_AutoSpinLeftMidwayDoesNotResumeOnReturn()
    {
        Load<PopupUI>();
        Load<ShopUI>();
        Load<AchievementUI>();
        PhaseMinigame phase = Load<PhaseMinigame>();
        lock (game.Host.Web.Accounts) { game.Me.CanPlayFreeSlot = false; game.Me.Ticket = 20; }
        AccountManager.Instance.PlaySlotMachine();
        AccountManager.Instance.SetTicket(20);
        phase.EnterPhase();
        int needTicketCount = SlotMachineInfoManager.Instance.GetTicketCount(phase.panelSlotMachine.SpinOptionTicketType);
        Click(phase.panelSlotMachine.panelSlotMachineSpinOption.btnAutoSpin);
        phase.LeavePhase();
        phase.EnterPhase();

        int frames = 0;
        Pump(() => ++frames > 300);
        lock (game.Host.Web.Accounts) { Assert.Equal(20 - needTicketCount, game.Me.Ticket); }
        phase.LeavePhase();
    }

    // An auto spin left after its first spin does not go on by itself on the next visit: only that
    // spin is paid.
    [Fact]
    public void Roulette_AutoSpinLeftMidwayDoesNotResumeOnReturn()
    {
        Load<PopupUI>();
        Load<ShopUI>();
        Load<AchievementUI>();
        Load<DownloadAssetManager>();
        PhaseMinigameRullet phase = Load<PhaseMinigameRullet>();
        lock (game.Host.Web.Accounts) { game.Me.Cash = 15; }
        AccountManager.Instance.SetCash(15);
        phase.EnterPhase();
        Click(phase.panelRoulette.btnAutoSpin);
        phase.LeavePhase();
        phase.EnterPhase();

        int frames = 0;
        Pump(() => ++frames > 300);
        lock (game.Host.Web.Accounts) { Assert.Equal(15 - RouletteInfoManager.Instance.NeedCash, game.Me.Cash); }
        phase.LeavePhase();
    }
}

// The cash shop and the chip offers, as the scene holds ShopUI and the result phase.
[Collection("SceneStandIn")]
public class ShopTests : SceneTest, IClassFixture<PanelsTests.Game>
{
    public ShopTests(PanelsTests.Game game) : base(game) { }

    // Each tab of the shop lists the displayed products of its own type, with price and amount.
    [Theory]
    [InlineData(ShopUI.State.Cash, CommonDefine.ProductType.Cash)]
    [InlineData(ShopUI.State.Chip, CommonDefine.ProductType.Chip)]
    [InlineData(ShopUI.State.Power, CommonDefine.ProductType.InGameItem)]
    [InlineData(ShopUI.State.Ticket, CommonDefine.ProductType.Ticket)]
    public void Shop_EachTabListsItsProducts(ShopUI.State tab, CommonDefine.ProductType type)
    {
        ShopUI shop = Load<ShopUI>();
        typeof(ShopUI).GetMethod("Open" + tab + "Shop").Invoke(shop, null);
        PanelShopProductSlot[] slots = shop.GetComponentsInChildren<PanelShopProductSlot>().Where(s => s.m_cashShopInfo != null).ToArray();
        Assert.Equal(ShopInfoManager.Instance.GetCashShopInfos(type).Count(i => i.isDisplay), slots.Length);
        Assert.NotEmpty(slots);
        Assert.All(slots, s => Assert.Equal(type, s.m_cashShopInfo.productType));
        Assert.All(slots, s => Assert.StartsWith("$", s.labelPrice.text));
        Assert.All(slots, s => Assert.Equal(CommonDefine.NumberToString(ShopInfoManager.Instance.GetPackageItemInfo(s.m_cashShopInfo.packageItemID).amount),
            s.amountInfos[0].labelOneLineOfferAmount.text));
    }

    // After a loss the save-your-chips refill is offered for the entry fee until the day's refill
    // purchases reach the limit.
    [Theory]
    [InlineData(0, true)]
    [InlineData(3, false)]
    public void SaveYourChips_OfferedAfterALossUnderTheLimit(int bought, bool offered)
    {
        PopupUI popup = Load<PopupUI>();
        Load<ShopUI>();
        PhaseGameResult phase = Load<PhaseGameResult>();
        var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
        typeof(BowlingGameSystem).GetField("m_lastGameWinnerPID", flags).SetValue(BowlingGameSystem.Instance, 1612);
        typeof(BowlingGameSystem).GetField("m_currentGameEntryChip", flags).SetValue(BowlingGameSystem.Instance, 100L);
        ShopManager.Instance.SetPurchaseCount(601, bought);
        try
        {
            typeof(PhaseGameResult).GetMethod("RefillCheck", flags).Invoke(phase, null);
            Assert.Equal(offered, popup.panelPopupSaveYourChips._activeSelf);
            if (offered)
            {
                Assert.Equal("100", popup.panelPopupSaveYourChips.labelChip.text);
                Click(popup.panelPopupSaveYourChips.btnSaveNow);
                Pump(() => popup.panelPopupFail._activeSelf);
                Assert.True(popup.panelPopupSaveYourChips._activeSelf);
            }
        }
        finally
        {
            ShopManager.Instance.SetPurchaseCount(601, 0);
            typeof(BowlingGameSystem).GetField("m_lastGameWinnerPID", flags).SetValue(BowlingGameSystem.Instance, 0);
        }
    }
}

// The tutorials, the Facebook login from the main menu and quitting, as the scene holds their screens.
[Collection("SceneStandIn")]
public class MiscTests : SceneTest, IClassFixture<PanelsTests.Game>
{
    readonly PanelsTests.Game game;

    public MiscTests(PanelsTests.Game game) : base(game)
    {
        this.game = game;
    }

    // The first game's tutorial: its OK shows only after a delay, and closes it.
    [Fact]
    public void Tutorial_OkShowsLateAndCloses()
    {
        GameUI ui = Load<GameUI>();
        ui.PlayTutorial();
        PanelTutorial tutorial = Assert.IsType<PanelTutorial>(ui.panelTutorial);
        Frames(2);
        Assert.False(tutorial.btnOk.activeSelf);
        Frames(230);
        Assert.True(tutorial.btnOk.activeSelf);
        Click(tutorial.btnOk);
        Frames(30);
        Assert.False(tutorial._activeSelf);
    }

    // In a game, an owned ball chosen in the change popup is equipped by the server's answer, and the popup closes.
    [Fact]
    public void ChangeBall_SelectedBallIsEquipped()
    {
        Load<DownloadAssetManager>();
        lock (game.Host.Web.Accounts) { game.Me.Balls[2] = false; }
        EquipmentManager.Instance.AddBall(2);
        PanelPopupChangeBall popup = Load<PanelPopupChangeBall>();
        UIPopupPanelManager.PlayPopup(popup);
        Frames(2);
        Click(popup.GetComponentsInChildren<PanelPopupChangeBallSlot>().First(s => s.name == "002").btnSelect);
        Pump(() => EquipmentManager.Instance.CurrentBallId == 2);
        Frames(30);
        Assert.False(popup._activeSelf);
    }

    // The main menu's Facebook-login ad: a login through btnLogin pays the login reward and closes the ad.
    [Fact]
    public void FacebookLoginAd_LoginPaysAndCloses()
    {
        PopupUI popup = Load<PopupUI>();
        long chips = AccountManager.Instance.Chip;
        popup.OpenFacebookLoginAd();
        Click(popup.panelFacebookLoginAd.btnLogin);
        Pump(() => AccountManager.Instance.IsFacebookLogin && AccountManager.Instance.Chip == chips + 1000);
        Frames(30);
        Assert.False(popup.panelFacebookLoginAd._activeSelf);
    }

    // A result's Twitter post must lack the screenshot post's marker, or the share reward is never claimed.
    [Fact]
    public void TwitterShare_ResultPostsLackTheScreenshotMarker()
    {
        foreach (string key in new[] { "SNSFeed_Description_SingleResult", "SNSFeed_Description_GameResultNormal", "SNSFeed_Description_GameResultWinningStreak" })
            Assert.DoesNotContain(TwitterPostScreenShot.m_postTextParts, Localization.instance.Get(key, "Rookie Lanes", 80, 2) + Localization.instance.Get("TwitterPost_Suffix"));
    }

    // The back key on the main menu asks to quit; No keeps the game.
    [Fact]
    public void Quit_BackKeyOnTheMenuAsks()
    {
        PopupUI popup = Load<PopupUI>();
        Load<ShopUI>();
        Load<ChallengeUI>();
        PhaseMainmenu menu = Load<PhaseMainmenu>();
        UIPopupPanelManager.Play(menu.panelMainMenu);
        Frames(30);
        Input.PressKey(KeyCode.Escape);
        Frames(1);
        PanelPopupFail fail = popup.panelPopupFail;
        Assert.True(fail._activeSelf && fail.objQuitGame.activeSelf && fail.btnYes.activeSelf);
        Click(fail.btnNo);
        Frames(30);
        Assert.False(fail._activeSelf);
    }
}
