/*
 * Follows the game's flow from the menu: both action keys start the game a second after both are
 * down, starting resets the shared variables, Escape pauses with time stopped, reaching the win
 * value ends the game, and a text script of key holds can end with Quit.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class FlowTests : Play
{
    [Fact]
    public void BothActionKeysLoadSampleSceneASecondLater()
    {
        Example.Build();
        Hold(60, KeyCode.E);
        Assert.Equal("LPressed", Find<Image>("LeftButton").sprite.name);
        Assert.Equal("RUp", Find<Image>("RightButton").sprite.name);
        Hold(5, KeyCode.E, KeyCode.Return);
        Assert.Equal("RPressed", Find<Image>("RightButton").sprite.name);
        // Both keys went down 5 frames earlier, so 45 frames after that it is still Menu and after
        // 55 it is SampleScene; at 0.02 s a frame, one second is 50 frames.
        Host.Frames(40);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Host.Frames(10);
        Assert.Equal("SampleScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void StartResetsThenEscapePausesAndUnpauseResumes()
    {
        Example.Build();
        Example.Lamount.Value = 7;
        Example.gameOver.Value = Example.WinL.Value = Example.paused.Value = true;
        Hold(60, KeyCode.E, KeyCode.Return);
        Assert.Equal(0, Example.Lamount.Value);
        Assert.False(Example.gameOver.Value || Example.WinL.Value || Example.paused.Value);

        Hold(1, KeyCode.Escape);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Find<Canvas>("PauseCanvas").enabled);
        var before = At("PlayerL");
        // With timeScale at 0, a held movement key must not move the player.
        Hold(20, KeyCode.W);
        Assert.Equal(before, At("PlayerL"));

        Find<GameManagement>("GameManagement").Unpause();
        Host.Frames(1);
        Assert.Equal(1, Time.timeScale);
        Assert.False(Find<Canvas>("PauseCanvas").enabled);
    }

    [Fact]
    public void ReachingWinValueEndsTheGameAndReatartSceneStartsAfresh()
    {
        StartGame();
        Example.Lamount.Value = 50;
        Host.Frames(1);
        Assert.True(Example.gameOver.Value && Example.WinL.Value);
        Assert.False(Example.WinR.Value);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Find<Canvas>("GameOverCanvas").enabled && Find<Canvas>("WinLCanvas").enabled);
        Assert.False(Find<Canvas>("WinRCanvas").enabled);

        var old = Find<GameManagement>("GameManagement");
        old.ReatartScene();
        Host.Frames(1);
        Assert.NotSame(old, Find<GameManagement>("GameManagement"));
        Assert.Equal(0, Example.Lamount.Value);
        Assert.False(Example.gameOver.Value);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void QuitEndsTheRun()
    {
        Example.Build();
        var output = new StringWriter();
        // Each line holds the named keys for the given number of frames; the unreadable line is
        // reported and Quit stops the run, so 10 W never runs and only the first 60 frames count:
        // 60 × 0.02 s gives the 1.2 expected below.
        Example.Run(new StringReader("60 E Return\nnonsense\nQuit\n10 W\n"), output);
        var lines = output.ToString().Split('\n', System.StringSplitOptions.RemoveEmptyEntries);
        Assert.StartsWith("cannot read 'nonsense'", lines[^2]);
        Assert.Equal("quit", lines.Last().Trim());
        Assert.Equal(1.2f, Time.time, 3);
    }
}
