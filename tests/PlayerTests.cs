/*
 * Tests player control: each player moves only with its own keys, pupils see a player in range,
 * and holding the action key near an object while unseen fills a progress bar and switches the
 * object to that side, with rules on who may take what and on what resets the progress.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : Play
{
    [Fact]
    public void EachPlayerMovesWithItsOwnKeysToStepSounds()
    {
        StartGame();
        int steps = 0;
        bool wasPlaying = false;
        // Counts rising edges of the step sound over 50 frames of walking, so one long sound
        // counts once.
        for (int i = 0; i < 50; i++)
        {
            Hold(1, KeyCode.W);
            var playing = Playing().Any(s => s.clip.name == "step");
            if (playing && !wasPlaying) steps++;
            wasPlaying = playing;
        }
        Assert.InRange(steps, 4, 7);
        Assert.True(At("PlayerL").y > 2);
        // W moves only PlayerL, so PlayerR stays where it started.
        Assert.Equal(new Vector3(4, 0, 0), At("PlayerR"));
        Assert.True(Find<Animator>("PlayerLAvatar").GetBool("moving"));

        Hold(25, KeyCode.LeftArrow);
        Assert.True(At("PlayerR").x < 3.5);
        Assert.True(Find<SpriteRenderer>("PlayerRAvatar").flipX);
        Host.Frames(60);
        Assert.False(Find<Animator>("PlayerRAvatar").GetBool("moving"));
        Assert.Empty(Playing());
    }

    [Fact]
    public void APupilInRangeSeesThePlayerUnlessTheWallIsBetween()
    {
        StartGame();
        Place("PlayerR", 1, 1);
        Host.Frames(1);
        Assert.True(Example.isSeenR.Value);
        Assert.Equal("seen", Find<Image>("SeenR").sprite.name);
        Place("PlayerR", 3.2f, 3);
        Host.Frames(1);
        Assert.False(Example.isSeenR.Value);
        Assert.Equal("unseen", Find<Image>("SeenR").sprite.name);
        Place("PlayerR", 1, -0.6f);
        Host.Frames(1);
        Assert.False(Example.isSeenR.Value);
    }

    [Fact]
    public void HoldingTheActionKeyUnseenSwitchesTheObject()
    {
        StartGame();
        var poster = Find<Interactable>("Poster");
        Hold(50, KeyCode.W);
        Assert.True(Find<SpriteRenderer>("PlayerLIndicator").enabled);
        Hold(50, KeyCode.E);
        // Half the bar after 50 frames means a switch takes 100 frames, 2 s at 0.02 s a frame,
        // which the 55 more frames below pass; this is also why other tests hold for 110 frames.
        Assert.Equal(0.5f, Find<Slider>("PlayerLProgress").value, 2);
        Assert.Equal(' ', poster.currentState);
        Hold(55, KeyCode.E);
        Assert.Equal('L', poster.currentState);
        Assert.Equal(Color.red, Find<SpriteRenderer>("Poster").color);
        Assert.Contains(Playing(), s => s.clip.name == "success");
        Assert.Equal(0, Find<Slider>("PlayerLProgress").value);
        Assert.False(Find<SpriteRenderer>("PlayerLIndicator").enabled);
    }

    [Fact]
    public void ANonFlippableObjectOnOnesSideAndARemoteObjectCannotBeTaken()
    {
        StartGame();
        var trophy = Find<Interactable>("Trophy");
        // Puts the trophy on R's side first, and PlayerR may not take it again: no indicator, and
        // changeIndex stays at the 1 from this call.
        trophy.Interact('R');
        Place("PlayerR", 4, -2.5f);
        Hold(110, KeyCode.Return);
        Assert.False(Find<SpriteRenderer>("PlayerRIndicator").enabled);
        Assert.Equal(1, trophy.changeIndex);

        // Out of reach of the speaker, so it stays unswitched.
        Place("PlayerR", 4, 2.5f);
        Hold(110, KeyCode.Return);
        Assert.Equal(' ', Find<Interactable>("Speaker").currentState);

        Place("PlayerL", 4, -2.5f);
        Hold(110, KeyCode.E);
        Assert.Equal('L', trophy.currentState);
        Assert.Equal("trophyL", Find<SpriteRenderer>("Trophy").sprite.name);
    }

    [Fact]
    public void ReleasingBeingSeenOrLeavingResetsTheProgress()
    {
        StartGame();
        var progress = Find<Slider>("PlayerLProgress");
        Place("PlayerL", -4, 2.5f);
        Hold(50, KeyCode.E);
        // The release alone is expected to drop the progress to 0.
        Host.Frames(1);
        Assert.Equal(0, progress.value);

        Hold(50, KeyCode.E);
        Place("Pupil1", -4, 1);
        Hold(1, KeyCode.E);
        Assert.True(Example.isSeenL.Value);
        Assert.False(Find<SpriteRenderer>("PlayerLIndicator").enabled);
        Assert.Equal(0, progress.value);
        Assert.Contains(Playing(), s => s.clip.name == "interrupted");

        // With the pupil moved off, PlayerL at (-4, 0) is too far from the poster, so a full hold
        // switches nothing.
        Place("Pupil1", 1, 3);
        Place("PlayerL", -4, 0);
        Hold(110, KeyCode.E);
        Assert.Equal(' ', Find<Interactable>("Poster").currentState);
    }
}
