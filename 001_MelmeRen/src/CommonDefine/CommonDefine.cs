using System.Globalization;

/// <summary>
/// The game's shared enums and helpers. Tables and server replies carry these enums as the numbers
/// written here.
/// </summary>
public static class CommonDefine
{
    /// <summary>
    /// Each value names the phase object Phase&lt;Name&gt;; Initialize is the first scene's phase.
    /// </summary>
    public enum Phase
    {
        Initialize = 0,
        CI = 1,
        Title = 2,
        Mainmenu = 3,
        GameReady = 4,
        Game = 5,
        GameResult = 6,
        SingleGameReady = 7,
        SingleGame = 8,
        SingleGameResult = 9,
        Minigame = 10,
        MinigameRullet = 11,
    }

    public enum GameMode
    {
        Invalid = 0,
        Single = 1,
        Solo = Single,
        OneOnOne = 2,
        Matching = OneOnOne,
        MultiPvP = OneOnOne,
        PlayWithFriends = 3,
        MiniGame = 4,
    }

    /// <summary>
    /// Bronze to RoyalDiamond index AccountInfoManager.gradeicon_sprites.
    /// </summary>
    public enum UserGrade
    {
        Invalid = -1,
        Bronze = 0,
        Silver = 1,
        Gold = 2,
        Platinum = 3,
        GrandPlatinum = 4,
        Diamond = 5,
        RoyalDiamond = 6,
    }

    public enum RewardType
    {
        Invalid = 0,
        InviteFriends_3 = 1,
        InviteFriends_5 = 2,
        InviteFriends_10 = 3,
        InviteFriends_20 = 4,
        InviteFriends_30 = 5,
        InviteFriends_40 = 6,
        FacebookLogin = 7,
        FacebookLikeIt = 8,
        TwitterLogin = 9,
        FacebookFeedMsg = 10,
        Advertisement = 11,
        Rate = 12,
    }

    public enum RewardCostType
    {
        Invalid = 0,
        Chip = 1,
        Gold = 2,
        Ticket = 3,
        ConsumeItem = 4,
        Ball = 5,
    }

    public enum CostType
    {
        Cash = 0,
        Chip = 1,
    }

    /// <summary>
    /// ShopManager.HasSaleItem walks 0 to 3, so those four must be cash catalogue types.
    /// </summary>
    public enum ProductType
    {
        Cash = 0,
        Chip = 1,
        Ticket = 2,
        InGameItem = 3,
        Special = 4,
        Refill = 5,
        Etc = 6,
    }

    /// <summary>
    /// Item ids: the gift box and shop show 4 as size-up and 5 as no-gutter; a rewind plays as 100.
    /// </summary>
    public enum InGameItem
    {
        Invalid = 0,
        SizeUp = 4,
        NoGutter = 5,
        Rewind = 100,
    }

    public enum SlotMachineTicketType
    {
        Invalid = 0,
        Free = 1,
        Ticket2 = 2,
        Ticket8 = 3,
    }

    /// <summary>
    /// Also the index into the win audio clips.
    /// </summary>
    public enum SlotMachineResultType
    {
        Normal = 0,
        BigWin = 1,
        MegaWin = 2,
    }

    public enum HotDealCondition
    {
        Invalid = 0,
        PlayCount = 1,
        Level = 2,
        PlayTime = 3,
        LifeTime = 4,
        Allin = 5,
        NonBuyUser = 6,
        BuyUser = 7,
        StageSelect = 8,
        LowChip = 9,
    }

    public enum HotDealShowLocation
    {
        Invalid = 0,
        MainMenu = 1,
        Result = 2,
        StageSelect = 3,
    }

    public enum NoticeMove
    {
        Invalid = 0,
        SlotMachine = 1,
        Roulette = 2,
        StageSelect_1on1 = 3,
        StageSelect_Single = 4,
        PlayWithFriends = 5,
        RewardCenter = 6,
        Shop = 7,
        Shop_Special = 8,
        Shop_Chip = 9,
        Shop_Cash = 10,
        Shop_Ticket = 11,
        Shop_IngameItem = 12,
        Shop_Ball = 13,
    }

    public enum PackageItemType
    {
        Cash = 0,
        Chip = 1,
        Ticket = 2,
        InGameItem = 3,
        Ball = 4,
        RefillChip = 5,
    }

    /// <summary>
    /// AccountRewardManager refreshes type 0 only.
    /// </summary>
    public enum PeriodicRewardType
    {
        Invalid = -1,
        TwitterFeed = 0,
    }

    public enum QuestionBoxType
    {
        Invalid = 0,
        Cash = 1,
        Chip = 2,
        Ticket = 3,
        InGameItem = 4,
        TiltReverse = 5,
    }

    public enum StageType
    {
        Invalid = 0,
        Single = 1,
        Multi = 2,
    }

    public enum ShopSalesPolicy
    {
        Always = 0,
        BeginnerLimitTime = 1,
    }

    public enum GiftType
    {
        Invalid = 0,
        Chip = 1,
        Gold = 2,
        Ticket = 3,
        ConsumeItem = 4,
        Ball = 5,
        Message = 6,
    }

    public enum ChangeActorData
    {
        Invalid = 0,
        Actor = 1,
        Ball = 2,
        Pin = 3,
        ConsumeItem = 4,
    }

    public enum CollectType
    {
        Befor_CoolTime = 0,
        After_CoolTime = 1,
    }

    /// <summary>
    /// 0 is a friend made in the game.
    /// </summary>
    public enum FriendType
    {
        FacebookFriend = 1,
    }

    public enum HurdleType
    {
        Invalid = 0,
        Jump = 1,
        Triangle = 2,
        Cylinder = 3,
        Hammer = 4,
        MetalDoor = 5,
        Jump2 = 6,
    }

    /// <summary>
    /// Also the index of the mini game menu's badges.
    /// </summary>
    public enum MiniGameMode
    {
        SlotMachine = 0,
        Roulette = 1,
    }

    public enum AchievementType
    {
        TouchProfile = 0,
        TouchOpponentProfile = 1,
        TouchCredits = 2,
        EnterShop = 3,
    }

    /// <summary>
    /// Web error codes.
    /// </summary>
    public enum ResultCode
    {
        NotEnoughItemJewelPoint = 23,
    }

    /// <summary>
    /// The ball shop's IsDisplay value; 1 shows the ball.
    /// </summary>
    public static class ProductDisplayType
    {
        public const int NoShow = 0;
        public const int SpinItem = 2;
    }

    public static class Message
    {
    }

    /// <summary>
    /// The store this build is made for (the iOS build: purchases go through StoreKit).
    /// </summary>
    public const GalnevexCommon.eStoreType StoreType = GalnevexCommon.eStoreType.eStoreType_IOS;

    public static readonly string StoreTypeString = StoreType.ToString().Substring("eStoreType_".Length);

    /// <summary>
    /// osType lists store numbers (eStoreType) separated by commas, e.g. "0,3"; true when this
    /// build's store is among them.
    /// </summary>
    public static bool IsValidOsType(string osType)
    {
        foreach (string type in osType.Split(','))
        {
            if (type.Trim() == ((int)StoreType).ToString())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 1234567 gives "1,234,567". With isShort, a million or more is cut to one decimal of
    /// millions or billions, e.g. "12.3M" or "1.5B".
    /// </summary>
    public static string NumberToString(long number, bool isShort = false)
    {
        if (isShort && number >= 1000000000L)
        {
            return ((number / 100000000L) / 10.0).ToString("0.#", CultureInfo.InvariantCulture) + "B";
        }
        if (isShort && number >= 1000000L)
        {
            return ((number / 100000L) / 10.0).ToString("0.#", CultureInfo.InvariantCulture) + "M";
        }
        return number.ToString("#,0", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// A ranking as an ordinal: 1st, 2nd, 3rd, 4th, 11th, 12th, 13th, 21st, 1,002nd.
    /// </summary>
    public static string NumberToRankString(int ranking)
    {
        string suffix = "th";
        if (ranking % 100 < 11 || ranking % 100 > 13)
        {
            switch (ranking % 10)
            {
                case 1: suffix = "st"; break;
                case 2: suffix = "nd"; break;
                case 3: suffix = "rd"; break;
            }
        }
        return ranking.ToString("#,0", CultureInfo.InvariantCulture) + suffix;
    }

    /// <summary>
    /// A player's UID is the PID written with nine digits, e.g. 19 gives "000000019".
    /// </summary>
    public static string PIDToUID(int pid)
    {
        return pid.ToString("D9", CultureInfo.InvariantCulture);
    }
}
