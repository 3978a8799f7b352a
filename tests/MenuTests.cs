/*
 * Drives the start menu and its buttons after Host.Begin, running the engine clock so the menu and
 * scene loads can happen. Each test then reads back windows, saved settings, scene and
 * orientation, printed console lines or the recorded analytics calls to check what a button did.
 */
using System.Linq;
using FairyGUI;
using Play;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void MenuShowsHalfASecondAfterTheStartAsUIStartAndIsMadeAgainWhenClosed()
    {
        Host.Begin();
        // The menu must still be absent at 0.4 s and present by 0.6 s, which pins its delay
        // between the two.
        Engine.Run(0.4f);
        Assert.Empty(GRoot.inst.windows);
        Engine.Run(0.2f);
        var menu = Assert.Single(GRoot.inst.windows);
        var start = Assert.IsType<UI.UI_Start>(menu.contentPane);
        Assert.Equal(new GObject[] { start.m_n3, start.m_n8, start.m_n9, start.m_n10 },
            new[] { "n3", "n8", "n9", "n10" }.Select(start.GetChild));
        Assert.False(start.m_n8.enabled);
        Assert.True(start.m_t0.autoPlay);
        menu.Dispose();
        // One step after the window is disposed a new window must be up, and NotSame rules out the
        // old one staying.
        Engine.Step();
        Assert.NotSame(menu, Assert.Single(GRoot.inst.windows));
    }

    [Fact]
    public void AnotherSavedVersionPutsTheStageBackToOneAndSavesTheRunningOne()
    {
        Data.GameData.Stage = 5;
        Data.GameData.Version = "0.9.0";
        try
        {
            Host.Begin();
            Engine.Run(1);
        }
        finally
        {
            Data.GameData.Version = Application.version;
        }
        Assert.Equal(1, Data.GameData.Stage);
        Assert.Equal(Application.version, PlayerPrefs.GetString("Version", ""));
    }

    [Theory]
    [InlineData(3, 1, ScreenOrientation.LandscapeLeft)]
    [InlineData(2, 2, ScreenOrientation.Portrait)]
    public void StartLoadsTheSavedStageInItsScene(int stage, int scene, ScreenOrientation orientation)
    {
        Play(stage);
        Assert.Empty(GRoot.inst.windows);
        Assert.Equal(CameraClearFlags.Color, StageCamera.main.clearFlags);
        Assert.Equal(Color.black, StageCamera.main.backgroundColor);
        Assert.Equal(scene, Engine.scene);
        Assert.Equal(orientation, Screen.orientation);
        Assert.Equal(stage, Data.GameData.CurStage);
        Assert.Equal("StartLevel Level_" + stage, Calls.Last());
    }

    [Fact]
    public void ResetSavesStageOneAndThenTakesNoClick()
    {
        Data.GameData.Stage = 4;
        Host.Begin();
        Engine.Run(1);
        Do("reset");
        Assert.Equal(1, Data.GameData.Stage);
        // The second reset must make no sound, so the pop_button line is counted once in all.
        Do("reset");
        Assert.Equal(1, Printed("sound: pop_button"));
    }

    [Fact]
    public void ExitQuitsAndEndsTheAnalyticsSession()
    {
        Host.Begin();
        Engine.Run(1);
        Do("exit");
        Assert.True(Engine.quit);
        Assert.Equal("onKillProcess", Calls.Last());
    }

    [Fact]
    public void AdShowsTheRewardedVideo()
    {
        Host.Begin();
        Engine.Run(1);
        Do("ad");
        Assert.Equal(1, Printed("ad: rewardedVideo"));
    }

    [Fact]
    public void AnalyticsSessionStartsWithTheMenuAndOutlivesSceneLoads()
    {
        Host.Begin();
        Engine.Run(1);
        Do("start", "pause", "resume");
        Assert.Equal("StartWithAppKeyAndChannelId YOUR_UMENG_APP_KEY Google Android", Calls.First());
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<UmengManager>());
        // Only the last two calls are compared, because starting the stage adds its own calls in
        // between.
        Assert.Equal(new[] { "onPause", "onResume" }, Calls.Skip(Calls.Count - 2));
    }
}
