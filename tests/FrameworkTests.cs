using System;
using System.IO;
using StandIn.Server;
using UnityEngine;
using Xunit;

public class FrameworkTests
{
    static UIPopupPanel NewPanel(string name, bool animated = false)
    {
        var go = new GameObject(name);
        if (animated) go.AddComponent<Animation>();
        var panel = go.AddComponent<UIPopupPanel>();
        go.SetActive(false);
        return panel;
    }

    static void Frames(int n)
    {
        for (int i = 0; i < n; i++) SceneStandIn.RunFrame();
    }

    // The start scene runs PhaseInitialize (Facebook init), CI, then Title, which shows PanelTitle.
    [Fact]
    public void StartScene_GoesThroughCIToTitle()
    {
        Environment.SetEnvironmentVariable("MELMEREN_DATA_DIR", Directory.CreateTempSubdirectory("melmeren").FullName);
        ServerHost host = ServerHost.Start();
        Environment.SetEnvironmentVariable("MELMEREN_WEB_URL", host.WebUrl);
        try
        {
            Application.LoadLevel("PhaseManager");
            for (int i = 0; i < 500 && (PhaseManager.Instance == null || PhaseManager.Instance.CurrentPhase != CommonDefine.Phase.Title); i++)
                SceneStandIn.RunFrame();
            Assert.Equal(CommonDefine.Phase.Title, PhaseManager.Instance.CurrentPhase);
            Assert.Equal(CommonDefine.Phase.CI, PhaseManager.Instance.LastPhase);
            Assert.Contains("panelTitle", SceneStandIn.ScreenText());
        }
        finally
        {
            // The title would go on running into the next tests' frames.
            UnityEngine.Object.DestroyImmediate(PhaseManager.Instance.gameObject);
            BKNetwork.Instance.Disconnect();
            host.Stop();
        }
    }

    // Each PlayPopup opens a level that holds the focus; a panel played over it joins that level, and
    // the level closes (giving the focus back) only when its last panel goes out.
    [Fact]
    public void PopupStack_LevelsAndFocus()
    {
        UIPopupPanelManager.CloseAll();
        UIPopupPanel screen = NewPanel("screen"), popup = NewPanel("popup"), section = NewPanel("section"), top = NewPanel("top");
        UIPopupPanelManager.Play(screen);
        UIPopupPanelManager.PlayPopup(popup);
        UIPopupPanelManager.Play(section);
        UIPopupPanelManager.PlayPopup(top);
        Assert.Equal(2, UIPopupPanelManager.CurrentLevel);
        Assert.True(top.IsFocus);
        Assert.False(section.IsFocus);

        top.Out();
        Assert.Equal(1, UIPopupPanelManager.CurrentLevel);
        Assert.True(section.IsFocus && popup.IsFocus);
        popup.Out();
        Assert.Equal(1, UIPopupPanelManager.CurrentLevel);
        Assert.False(screen.IsFocus);
        section.OutNow();
        Assert.Equal(0, UIPopupPanelManager.CurrentLevel);
        Assert.True(screen.IsFocus);
    }

    // Phases leave once the Play panel is out: not while its out animation plays (input waits meanwhile).
    [Fact]
    public void IsProcessed_WaitsForThePlayPanelsOutAnimation()
    {
        UIPopupPanelManager.CloseAll();
        UIPopupPanel panel = NewPanel("panel", animated: true);
        UIPopupPanelManager.Play(panel);
        Frames(30);
        Assert.False(UIPopupPanelManager.IsProcessed);

        panel.Out();
        Frames(5);
        Assert.False(UIPopupPanelManager.IsProcessed);
        Assert.True(UIPopupPanelManager.IsActiveInputDefence);
        Frames(30);
        Assert.True(UIPopupPanelManager.IsProcessed);
        Assert.False(panel._activeSelf);
    }

    [Fact]
    public void CloseAll_HidesEveryPanel()
    {
        UIPopupPanel screen = NewPanel("screen"), popup = NewPanel("popup");
        UIPopupPanelManager.Play(screen);
        UIPopupPanelManager.PlayPopup(popup);
        UIPopupPanelManager.CloseAll();
        Assert.Equal(0, UIPopupPanelManager.CurrentLevel);
        Assert.False(screen._activeSelf || popup._activeSelf);
        Assert.True(UIPopupPanelManager.IsProcessed);
    }

    // The account id is kept encrypted under the device key: only that key reads it back.
    [Fact]
    public void EncryptedText_OpensOnlyWithItsKey()
    {
        byte[] key = Utility.ToByteArray("device-id-0001"), data = Utility.EncryptTextToMemory("uid-1234", key);
        Assert.DoesNotContain("uid-1234", Utility.ToString(data));
        Assert.Equal("uid-1234", Utility.DecryptTextFromMemory(data, key));
        Assert.ThrowsAny<System.Security.Cryptography.CryptographicException>(() => Utility.DecryptTextFromMemory(data, Utility.ToByteArray("abcdefgh")));
    }
}
