using System;
using System.IO;
using System.Linq;
using System.Threading;
using StandIn.Server;
using UnityEngine;
using Xunit;
using static SceneTest;

// The web jobs through the start scene and the stand-in web server: the title (version check, patch,
// registration, login, notices, gift box), the ball and pin shop over BKApi, and the rules they rest on.
[Collection("SceneStandIn")]
public class WebTests : IDisposable
{
    readonly ServerHost host = ServerHost.Start();
    readonly string dir = Directory.CreateTempSubdirectory("melmeren-web").FullName;

    public WebTests()
    {
        Environment.SetEnvironmentVariable("MELMEREN_DATA_DIR", dir);
        Environment.SetEnvironmentVariable("MELMEREN_WEB_URL", host.WebUrl);
    }

    public void Dispose()
    {
        if (PhaseManager.Instance != null) UnityEngine.Object.DestroyImmediate(PhaseManager.Instance.gameObject);
        UIPopupPanelManager.CloseAll();
        BKNetwork.Instance.Disconnect();
        host.Stop();
    }

    static bool Click(string path)
    {
        GameObject go = GameObject.Find(path);
        if (go != null) go.SendMessage("OnClick");
        return go != null;
    }

    Account Existing(int pid)
    {
        var a = new Account { UID = CommonDefine.PIDToUID(pid), PID = pid };
        a.Gifts.Clear();
        lock (host.Web.Accounts) host.Web.Accounts[a.UID] = a;
        AccountManager.Instance.SetUID(a.UID);
        return a;
    }

    // Starts the scene and plays the title through its popups (notices, gifts, welcome) until it leaves;
    // answers the notice images and gift messages it showed.
    static string Title(Func<bool> stop = null)
    {
        string seen = "";
        Application.LoadLevel("PhaseManager");
        Pump(() =>
        {
            if (stop != null && stop()) return true;
            if (GameObject.Find("panelPopupNotice/texNotice") is GameObject notice)
                seen += notice.GetComponent<UITexture>().mainTexture.name + "\n";
            if (GameObject.Find("panelPopupGiftbox/labelMessage") is GameObject gift)
                seen += gift.GetComponent<UILabel>().text + "\n";
            if (!Click("panelPopupNotice/btnGo") && !Click("panelPopupGiftbox/btnReward") && !Click("panelPopupGiftbox/btnOk"))
                Click("panelWelcomeGift");
            return PhaseManager.Instance != null && PhaseManager.Instance.CurrentPhase > CommonDefine.Phase.Title;
        });
        return seen;
    }

    // An existing user's title: the tables are patched, login, game server, then the main menu.
    [Fact]
    public void Title_ExistingUser_PatchesAndReachesMainMenu()
    {
        Existing(501);
        Title();
        Assert.Equal(CommonDefine.Phase.Mainmenu, PhaseManager.Instance.CurrentPhase);
        Assert.Equal(host.Web.ResourceVersion, ResourceManager.Instance.ResourceVersion);
        Assert.Equal("Rookie Lanes", StageInfoManager.Instance.GetStageInfo(1).name);
        Assert.True(BKNetwork.Instance.IsLogin);
        Assert.Equal(3000, AccountManager.Instance.LoginChip);
    }

    // A new user registers, sees the notices (the forced one again on a second start the same day)
    // and the gifts the server credited, then the welcome gift and the beginner match.
    [Fact]
    public void Title_NewUser_NoticesGiftBoxThenBeginnerMatch()
    {
        AccountManager.Instance.SetUID("");
        string seen = Title();
        Assert.Equal(CommonDefine.Phase.GameReady, PhaseManager.Instance.CurrentPhase);
        Assert.Contains("1.png", seen);
        Assert.Contains("2.png", seen);
        Assert.Contains("Welcome to MelmeRen Bowling!", seen);
        Assert.Equal(4000, AccountManager.Instance.LoginChip);
        Assert.True(host.Web.Accounts.ContainsKey(AccountManager.Instance.UID));

        UnityEngine.Object.DestroyImmediate(PhaseManager.Instance.gameObject);
        seen = Title();
        Assert.DoesNotContain("1.png", seen);
        Assert.Contains("2.png", seen);
    }

    // Unlock-buy a ball below its level for cash, equip it; a pin the server finds unaffordable
    // (error 23) opens the cash shop and changes nothing.
    [Fact]
    public void BallAndPinShop_BuyEquipAndNotEnough()
    {
        Account me = Existing(502);
        Title();
        ShopUI.Instance.OpenBallShop();
        Pump(() => Click("panelShopBallTapBall/uiGrid/002/btnUnlockBuy"));
        Pump(() => AccountManager.Instance.Cash == 5);
        Assert.True(EquipmentManager.Instance.IsMyBall(2));
        Pump(() => Click("panelShopBallTapBall/uiGrid/002/btnSelect"));
        Pump(() => me.Balls[2]);
        Assert.False(me.Balls[1]);

        lock (host.Web.Accounts) me.Cash = 0;
        AccountManager.Instance.SetCash(10);
        Click("panelShopBall/btnPin");
        Pump(() => Click("panelShopBallTapPin/uiGrid/002/btnBuy"));
        Pump(() => GameObject.Find("panelShopTop/labelState").GetComponent<UILabel>().text == "Cash");
        Assert.False(me.Pins.ContainsKey(2));
        Assert.Equal(10, AccountManager.Instance.Cash);
    }

    // The version check's error codes: 3 opens the update popup, 4 the maintenance notice with the
    // server's text, 2 resets the cached version, patches again and goes on.
    [Theory]
    [InlineData(3)]
    [InlineData(4)]
    [InlineData(2)]
    public void VersionCheck_ErrorCodes(int code)
    {
        Existing(503);
        if (code == 3) host.Web.MinClientVersion = 2;
        if (code == 4) { host.Web.MaintenanceBegin = DateTime.UtcNow.AddHours(-1); host.Web.MaintenanceEnd = DateTime.UtcNow.AddHours(1); }
        if (code == 2) File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(dir, "ResourceCache")).FullName, "ResourceVersion"), int.MaxValue.ToString());
        Title(() => GameObject.Find("panelPopupUpdate") != null || GameObject.Find("objServerMaintenance") != null);
        if (code == 3) Assert.NotNull(GameObject.Find("panelPopupUpdate"));
        if (code == 4) Assert.StartsWith(host.Web.MaintenanceText, GameObject.Find("labelServerMaintenance").GetComponent<UILabel>().text);
        if (code == 2) Assert.Equal(CommonDefine.Phase.Mainmenu, PhaseManager.Instance.CurrentPhase);
        Assert.Equal(code == 2 ? host.Web.ResourceVersion : 0, ResourceManager.Instance.ResourceVersion);
    }

    // The patch decision: files are downloaded only when the server's resource version is newer.
    [Theory]
    [InlineData(0, false)]
    [InlineData(1, true)]
    public void VersionCheck_PatchesOnlyANewerVersion(int newer, bool patched)
    {
        Existing(504);
        string stage = Path.Combine(dir, "ResourceCache", "_RefStage.xts");
        Title();
        UnityEngine.Object.DestroyImmediate(PhaseManager.Instance.gameObject);
        File.SetLastWriteTimeUtc(stage, new DateTime(2000, 1, 1));
        host.Web.ResourceVersion += newer;
        Title();
        Assert.Equal(patched, File.GetLastWriteTimeUtc(stage).Year > 2000);
        Assert.Equal(host.Web.ResourceVersion, ResourceManager.Instance.ResourceVersion);
    }
}
