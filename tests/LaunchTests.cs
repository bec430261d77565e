/*
 * Loads the scene straight from GameTest's blank saves, with no tutorial progress written. It
 * steps one frame to catch the loading panel, then checks the first-start defaults and that the
 * tutorial opens on quick buy.
 */
using UnityEngine;
using Xunit;

public class LaunchTests : GameTest
{
    [Fact]
    public void J1_FirstLaunch_CreatesSavesRunsLoadingAndStartsTutorial()
    {
        scene = Scene.Load(1);
        Engine.Step();
        Assert.True(Shown("Canvas/Loading"));
        Engine.Run(1.5f);
        Assert.False(Shown("Canvas/Loading"));
        Assert.Equal("Player", Text("Main/name_Txt"));
        Assert.Equal("1", Text("Main/level_Txt"));
        Assert.Equal("1,500", Text("Game/gold_Txt"));
        Assert.Equal("0", Text("gems_Txt"));
        Assert.True(scene.Get<TutorialManager>().isTutorial);
        Assert.True(Shown("quickBuyArrow"));
        Assert.Equal(1, PlayerPrefs_Saves.LoadPlayerLevel());
    }
}
