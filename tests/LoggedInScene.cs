using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using StandIn.Server;
using UnityEngine;
using Xunit;

/// <summary>
/// A player logged in as the title does it: the tables patched from the stand-in web server, the account made in its
/// store, the game-server login done. LoadTables and BeforeConnect add what a suite's screens read.
/// </summary>
public abstract class LoggedInGame : IDisposable
{
    public readonly string Dir;
    public readonly ServerHost Host = ServerHost.Start();
    public readonly Account Me;

    protected LoggedInGame(string name, int pid)
    {
        Dir = Directory.CreateTempSubdirectory(name).FullName;
        Environment.SetEnvironmentVariable("MELMEREN_DATA_DIR", Dir);
        Environment.SetEnvironmentVariable("MELMEREN_WEB_URL", Host.WebUrl);
        string[] urls = null;
        string loginUrl = null;
        BKApi.Instance.VersionCheck(1, 0, "", (ok, err, data) =>
        {
            var reply = (Dictionary<string, object>)MiniJSON.Json.Deserialize(data);
            urls = ((List<object>)reply["arrresourcefileurl"]).Cast<string>().ToArray();
            loginUrl = (string)reply["loginserverurl"];
        });
        SceneTest.Pump(() => urls != null);
        BKApi.Instance.SetBaseUrl(loginUrl);
        ResourceManager.Instance.ProcessPatch(default, 1, urls);
        SceneTest.Pump(() => !ResourceManager.Instance.IsPatching);
        ShardConfigInfo.Instance.Load();
        AccountInfoManager.Instance.Load();
        AccountRewardManager.Instance.Load();
        RankManager.Instance.Load();
        LoadTables();

        Me = NewAccount(pid);
        new BowlingGameSystem();   // a fresh game system, as at the program's start
        AccountManager.Instance.SetUID(Me.UID);
        AccountManager.Instance.Login(false, 0, Me.PID, Me.Level, Me.Exp, Me.Cash, Me.Chip, Me.Ticket, 0, true, false, false, DateTime.Now);
        BeforeConnect();
        BKNetwork.Instance.Connect(Me.UID, "127.0.0.1", Host.GamePort);
        SceneTest.Pump(() => BKNetwork.Instance.IsLogin);
    }

    protected abstract void LoadTables();

    protected virtual void BeforeConnect() { }

    public Account NewAccount(int pid)
    {
        lock (Host.Web.Accounts) { return Host.Web.Accounts[CommonDefine.PIDToUID(pid)] = new Account { UID = CommonDefine.PIDToUID(pid), PID = pid }; }
    }

    public void Dispose()
    {
        BKNetwork.Instance.Disconnect();
        Host.Stop();
    }
}

/// <summary>
/// A suite that loads screens as the scene holds them and runs the engine stand-in's frames.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected readonly List<GameObject> scenes = new List<GameObject>();

    protected SceneTest(LoggedInGame game)
    {
        Environment.SetEnvironmentVariable("MELMEREN_DATA_DIR", game.Dir);
        UIPopupPanelManager.CloseAll();
    }

    public void Dispose()
    {
        foreach (GameObject go in scenes) UnityEngine.Object.DestroyImmediate(go);
    }

    // Runs frames in real time (the servers answer on their own threads) until done, or fails after 60 s.
    public static void Pump(Func<bool> until)
    {
        DateTime end = DateTime.Now.AddSeconds(60);
        while (!until())
        {
            Assert.True(DateTime.Now < end, "timed out:\n" + SceneStandIn.ScreenText());
            SceneStandIn.RunFrame();
            Thread.Sleep(1);
        }
    }

    // A panel's out animation lasts 0.5 s (25 frames).
    protected static void Frames(int n)
    {
        for (int i = 0; i < n; i++) SceneStandIn.RunFrame();
    }

    protected T Load<T>() where T : Component
    {
        GameObject go = SceneStandIn.Load(typeof(T));
        scenes.Add(go);
        // As PhaseManager does with the scene: every panel starts hidden.
        foreach (UIPopupPanel panel in go.GetComponentsInChildren<UIPopupPanel>(true)) panel.SetActive(false);
        return go.GetComponent<T>();
    }

    protected static void Click(GameObject button)
    {
        button.SendMessage("OnClick");
    }
}
