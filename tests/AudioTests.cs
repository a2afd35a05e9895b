/*
 * Checks the radio's ProjectingAudioSource: a one-shot request should play once for each player in
 * range, with that player's pan and volume, and reuse its players, while an ongoing request loops,
 * follows the listener and stops on CancelOngoingRequests or game over.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AudioTests : Play
{
    /// <summary>
    /// 4410 samples at 44100 Hz is 0.1 s, five frames at the 0.02 s a frame that FlowTests expect,
    /// so it has ended ten frames later.
    /// </summary>
    static readonly AudioClip ding = AudioClip.Create("ding", 4410, 1, 44100, false);

    [Fact]
    public void ARequestPlaysOnceForEachEarInRangeAndItsPlayerIsReused()
    {
        StartGame();
        var radio = Find<ProjectingAudioSource>("Radio");
        Place("PlayerL", -4, -2);
        Place("PlayerR", 0.5f, -3);
        radio.RequestSound(radio.transform, ding);
        Host.Frames(1);
        Assert.Equal(new[] { "ding -1 1.00", "ding 1 0.50" }, Playing().Select(s => $"{s.clip.name} {s.panStereo} {s.volume:0.00}").OrderBy(x => x));
        Host.Frames(10);
        Assert.Empty(Playing());

        Place("PlayerR", 4.5f, -3);
        radio.RequestSound(radio.transform, ding);
        Host.Frames(1);
        Assert.Equal(-1, Assert.Single(Playing()).panStereo);
        // Two children means the second request reused a player rather than creating a third.
        Assert.Equal(2, GameObject.Find("AudioProjector").transform.childCount);
    }

    [Fact]
    public void OngoingRequestsLoopAndFollowUntilCancelledOrGameOver()
    {
        StartGame();
        var radio = Find<ProjectingAudioSource>("Radio");
        Place("PlayerL", -4, -2);
        radio.RequestSound(radio.transform, ding, true);
        Host.Frames(30);
        var music = Assert.Single(Playing());
        Assert.True(music.loop);
        Place("PlayerL", -4, 1.5f);
        Host.Frames(1);
        Assert.Equal(0.5f, music.volume, 3);
        radio.CancelOngoingRequests();
        Host.Frames(1);
        Assert.Empty(Playing());

        radio.RequestSound(radio.transform, ding, true);
        Host.Frames(1);
        Assert.Single(Playing());
        Example.Lamount.Value = 50;
        Host.Frames(1);
        Assert.Empty(Playing());
    }
}
