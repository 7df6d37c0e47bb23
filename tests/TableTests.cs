using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MelmeRen;
using StandIn.Server;
using UnityEngine;
using Xunit;

// The managers read the shipped tables as the game gets them: VersionCheck names the patch files,
// ResourceManager.ProcessPatch caches them, each reader takes GetCacheData → Galnevex_Xts → TinyXmlReader.
[Collection("SceneStandIn")]
public class TableTests : IClassFixture<TableTests.Patch>
{
    /// <summary>
    /// Shared by every test in the class and built once. The two environment variables are set
    /// before the version check and the patch run.
    /// </summary>
    public class Patch : IDisposable
    {
        public readonly string Dir = Directory.CreateTempSubdirectory("melmeren-tables").FullName;
        public readonly ServerHost Host = ServerHost.Start();

        public Patch()
        {
            Environment.SetEnvironmentVariable("MELMEREN_DATA_DIR", Dir);
            Environment.SetEnvironmentVariable("MELMEREN_WEB_URL", Host.WebUrl);
            string[] urls = null;
            // The callback's ok and error arguments are ignored. It parses the JSON reply and
            // takes the "arrresourcefileurl" list, casting each entry to string.
            BKApi.Instance.VersionCheck(1, 0, "", (ok, err, data) =>
                urls = ((List<object>)((Dictionary<string, object>)MiniJSON.Json.Deserialize(data))["arrresourcefileurl"]).Cast<string>().ToArray());
            // urls stays null until the callback runs, so null is the "not answered yet" signal to
            // wait on.
            Frames(() => urls != null);
            ResourceManager.Instance.ProcessPatch(default, 1, urls);
            // Each table read below depends on the download having finished, so frames run until
            // IsPatching clears.
            Frames(() => !ResourceManager.Instance.IsPatching);
        }

        public void Dispose() { Host.Stop(); }
    }

    readonly Patch patch;

    public TableTests(Patch patch)
    {
        this.patch = patch;
        // RepeatedKey_Throws points the data directory at its own broken copy. Resetting it here
        // for every test keeps that copy from leaking into later tests.
        Environment.SetEnvironmentVariable("MELMEREN_DATA_DIR", patch.Dir);
    }

    static void Frames(Func<bool> done)
    {
        // done is checked before each frame, so a condition that already holds runs no frames.
        // After 500 frames the assert below fails the test.
        for (int i = 0; i < 500 && !done(); i++) SceneStandIn.RunFrame();
        Assert.True(done());
    }

    /// <summary>
    /// Builds a throwaway GameObject for managers that must live as components. The finally block
    /// destroys it even when use throws, so no component outlives the test; callers that only
    /// assert return null.
    /// </summary>
    static string With<T>(Func<T, string> use) where T : Component
    {
        GameObject go = new GameObject(typeof(T).Name);
        try { return use(go.AddComponent<T>()); }
        finally { UnityEngine.Object.DestroyImmediate(go); }
    }

    // Loads the manager's tables and reads a value from each.
    string Read(string manager)
    {
        switch (manager)
        {
            case "AccountInfo":
                AccountInfoManager a = AccountInfoManager.Instance;
                a.Load();
                // The values are joined with single spaces to match the theory's strings, for
                // example "200 5 Silver".
                return a.GetLevelMaxExp(2) + " " + a.GetNextBonusRewardLevel(1) + " " + a.GetUserGrade(10000);
            case "AccountReward":
                AccountRewardManager r = AccountRewardManager.Instance;
                r.Load();
                // The periodic info is updated before GetCurrentPeriodicRewardInfo(0) reads it.
                r.UpdatePeriodicRewardInfo();
                return r.GetRewardInfo((CommonDefine.RewardType)1).rewardCost + " " + r.GetCurrentPeriodicRewardInfo(0).rewardCost;
            case "Rank":
                RankManager k = RankManager.Instance;
                k.Load();
                RankingType single = RankingType.Single;
                // Uses the current single-ranking season number, or 1 when there is none, so the
                // reward lookups that follow have a season set.
                k.SetSeasonInfo(new RankingSeasonInfo { Type = single, SeasonNumber = k.CurrentSeasonInfo(single)?.SeasonNumber ?? 1, RewardFreeSet = 1 });
                return k.TopRewardInfos(RankingType.Multi)[0].rewardValue + " " + k.SingleRankPlayRewardInfo().rewardValue + " " + k.GetRankingTierInfo(20).tier;
            case "Mission":
                return With<MissionManager>(i =>
                {
                    i.Load();
                    // The mission and its clear progress are set before CurrentMissionInfo and
                    // NextRewardInfo are read.
                    i.SetCurrentMission(1);
                    i.SetClearProgress(1);
                    return i.CurrentMissionInfo.value + " " + i.NextRewardInfo().amount;
                });
            case "Roulette":
                RouletteInfoManager o = RouletteInfoManager.Instance;
                o.Load();
                // Gives the reward count and then the ball reward keys in enumeration order, for
                // example "11 4,3".
                return o.GetRewardInfos().Length + " " + string.Join(",", o.GetBallRewardInfos().Select(b => b.Key));
            case "SlotMachine":
                SlotMachineInfoManager m = SlotMachineInfoManager.Instance;
                m.Load();
                return string.Join(",", m.GetBonusList(8)) + " " + m.GetPrize(1);
            case "QuestionBox":
                QuestionBoxInfoManager.Instance.Load();
                return QuestionBoxInfoManager.Instance.GetQuestionBoxItemInfo(2).amount.ToString();
            case "ShardConfig":
                ShardConfigInfo c = ShardConfigInfo.Instance;
                c.Load();
                // The served notice table holds this server's address.
                return c.RouletteCost + " " + c.RebattleWaittingPeriod + " " + c.NoticeListUrl.Replace(patch.Host.WebUrl, "");
            case "ShopInfo":
                ShopInfoManager s = ShopInfoManager.Instance;
                s.Load();
                s.TryGetRefillInfo(10000, out RefillInfo refill);
                return s.GetCashShopInfo(501).activePeriod + " " + refill.shopProductId + " " + s.GetBallProductInfo().Length + " " + s.GetPackageItemInfos(401).Length;
            case "StageInfo":
                StageInfoManager t = StageInfoManager.Instance;
                t.Load();
                // A play count past the last row takes its fee.
                EntryFeeInfo fee = t.GetSingleStageEntryFee(101, 9);
                // costType and costValue are joined with no space, so the expected text is
                // "Cash2".
                return t.GetStageInfos().Length + " " + t.GetStageInfo(1).winChipPercent + " " + fee.costType + fee.costValue;
            case "ToolTip":
                ToolTipManager.Instance.Load();
                return ToolTipManager.Instance.Get("ToolTip_1");
        }
        // Unknown names throw ArgumentException, the same type RepeatedKey_Throws expects, so the
        // names that theory passes must match a case above.
        throw new ArgumentException(manager);
    }

    [Theory]
    [InlineData("AccountInfo", "200 5 Silver")]
    [InlineData("AccountReward", "1000 100")]
    [InlineData("Rank", "100000 100 20")]
    [InlineData("Mission", "2 2")]
    [InlineData("Roulette", "11 4,3")]
    [InlineData("SlotMachine", "1,2,3,5,10,20 1000")]
    [InlineData("QuestionBox", "500")]
    [InlineData("ShardConfig", "5 10 notice/list.json")]
    [InlineData("ShopInfo", "259200 602 4 2")]
    [InlineData("StageInfo", "6 0.9 Cash2")]
    [InlineData("ToolTip", "Swipe up to throw the ball; tilt to curve it.")]
    public void Manager_LoadsItsPatchedTable(string manager, string expected)
    {
        Assert.Equal(expected, Read(manager));
    }

    // A keyed table with a repeated key stops the load (the reader's Dictionary.Add throws).
    [Theory]
    [InlineData("_RefActorLevelInfo", "AccountInfo")]
    [InlineData("_RefReward", "AccountReward")]
    [InlineData("_RefPeriodicReward", "AccountReward")]
    [InlineData("_RefMission", "Mission")]
    [InlineData("_RefSlotMachine_ExtraMultiple", "SlotMachine")]
    [InlineData("_RefQuestionBoxItem", "QuestionBox")]
    [InlineData("_RefNoticeLocale", "ShardConfig")]
    [InlineData("_RefRefill", "ShopInfo")]
    [InlineData("_RefToolTip", "ToolTip")]
    public void RepeatedKey_Throws(string table, string manager)
    {
        // The fixture's cache is copied into a fresh directory so that the shared patched files
        // stay untouched for other tests.
        string dir = Directory.CreateTempSubdirectory("melmeren-tables").FullName, cache = Path.Combine(dir, "ResourceCache");
        Directory.CreateDirectory(cache);
        foreach (string f in Directory.GetFiles(Path.Combine(patch.Dir, "ResourceCache")))
            File.Copy(f, Path.Combine(cache, Path.GetFileName(f)));
        // The first row twice.
        string file = Path.Combine(cache, table + ".xts"), xml = File.ReadAllText(file);
        // Adding 7, the length of "</Node>", puts `to` just past the first closing tag.
        int to = xml.IndexOf("</Node>") + 7;
        // The slice from the first "<Node>" up to `to` is the first row. Inserting it at `to`
        // places an identical copy directly after it.
        File.WriteAllText(file, xml.Insert(to, xml[xml.IndexOf("<Node>")..to]));
        // Read now loads the edited copy. The constructor restores the fixture's directory for the
        // next test.
        Environment.SetEnvironmentVariable("MELMEREN_DATA_DIR", dir);
        Assert.Throws<ArgumentException>(() => Read(manager));
    }

    // Cash shop rows whose OSType lacks this store reach neither the catalogue nor the store ids.
    [Fact]
    public void CashShop_SkipsRowsOfAnotherStore()
    {
        ShopInfoManager s = ShopInfoManager.Instance;
        s.Load();
        // Row 801 is absent from the catalogue, so the lookup returns null.
        Assert.Null(s.GetCashShopInfo(801));
        Assert.DoesNotContain("melmeren.android.chip1", s.GetStoreProductIds());
    }

    // Stage 3 opens at weekends only; a stage without an opening row is closed every day.
    [Theory]
    [InlineData(3, DayOfWeek.Saturday, true)]
    [InlineData(3, DayOfWeek.Monday, false)]
    [InlineData(5, DayOfWeek.Sunday, false)]
    public void StageOpen_ByDayOfWeek(int stage, DayOfWeek day, bool open)
    {
        // Only the opening table is loaded, not the full stage tables.
        StageInfoManager.Instance.LoadStageOpenInfo();
        Assert.Equal(open, StageInfoManager.Instance.IsOpenStage(stage, day));
    }

    // A matched deal matches again in the session only when marked for recheck: deal 4 (stage 3..4) once,
    // deal 3 (chips 0..999, recheck) every time.
    [Fact]
    public void HotDeal_MatchesAgainOnlyWhenRechecked()
    {
        // Shop tables are loaded first, and the chip count of 500 falls in deal 3's range of
        // 0..999.
        ShopInfoManager.Instance.Load();
        AccountManager.Instance.SetChip(500);
        With<HotDealManager>(h =>
        {
            h.Load();
            // Stage 3 matches deal 4 once; stage 4 is also in its range but returns 0 because that
            // deal already matched.
            Assert.Equal(1, h.PlayStageSelect(3));
            Assert.Equal(0, h.PlayStageSelect(4));
            // Both Result plays return 1 because deal 3 is rechecked.
            Assert.Equal(1, h.Play(CommonDefine.HotDealShowLocation.Result));
            Assert.Equal(1, h.Play(CommonDefine.HotDealShowLocation.Result));
            return null;
        });
    }

    // The title waits until every bundle of this store's rows is in; the other store's row repeats an
    // AssetId of this store's and is skipped, not thrown on.
    [Fact]
    public void DownloadAssets_LoadEveryBundleOfThisStore()
    {
        With<DownloadAssetManager>(d =>
        {
            d.Preload();
            // Preload only starts the downloads, so the load is not complete until frames have
            // run.
            Assert.False(d.IsLoadComplete);
            Frames(() => d.IsLoadComplete);
            return null;
        });
    }
}
