/*
 * Tests the world's rules over many frames: objects that switch themselves off, radio and bell
 * effects, pupils' opinions and the team counts moved by what they see, the schedule that moves
 * pupils between locations, and the headmaster's trip to eat.
 */
using System;
using System.Linq;
using Pathfinding;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WorldTests : Play
{
    [Fact]
    public void ASelfTurnOfObjectSwitchesOffAfterTimeToDieAndStopsItsSound()
    {
        StartGame();
        var lamp = Find<Interactable>("Lamp");
        Place("PlayerL", -6.5f, 0);
        Hold(110, KeyCode.E);
        foreach (var name in new[] { "Radio", "Trophy" })
        {
            Find<Interactable>(name).selfTurnOf = true;
            Find<Interactable>(name).Interact('L');
        }
        Assert.Equal('L', lamp.currentState);
        Assert.Contains(Playing(), s => s.clip.name == "humL" && s.loop);
        // The lamp switched 100 frames into the 110-frame hold, so here it has been on 240 frames
        // and is expected off by 270, about 4.8 to 5.4 s.
        Host.Frames(230);
        Assert.Equal('L', lamp.currentState);
        Host.Frames(30);
        Assert.Equal(' ', lamp.currentState);
        Assert.Equal(Color.white, Find<SpriteRenderer>("Lamp").color);
        Assert.DoesNotContain(Playing(), s => s.clip.name == "humL");
        // The radio and trophy, set to switch themselves off, are back to their first state as
        // well.
        Assert.Equal(0, Find<Animator>("Radio").GetInteger("state"));
        Assert.Equal("trophy", Find<SpriteRenderer>("Trophy").sprite.name);
    }

    [Fact]
    public void TheSpeakerFollowsTheRadioAndTheBellSetsGoEat()
    {
        StartGame();
        Place("PlayerL", -4, -2.5f);
        Hold(110, KeyCode.E);
        Assert.Equal(1, Find<Animator>("Radio").GetInteger("state"));
        Assert.Equal('L', Find<Interactable>("Speaker").currentState);
        Assert.Equal(Color.red, Find<SpriteRenderer>("Speaker").color);

        Place("PlayerR", 6.5f, 0);
        Hold(110, KeyCode.Return);
        Assert.True(Example.goEat.Value);
        Assert.Equal(Color.red, Find<SpriteRenderer>("Bell").color);
        Assert.Equal(' ', Find<Interactable>("Bell").currentState);
    }

    [Fact]
    public void PupilsWhoSeeASwitchedObjectSwingTheirOpinionAndTheScore()
    {
        StartGame();
        Place("PlayerL", -4, 2.5f);
        Hold(110, KeyCode.E);
        Host.Frames(600);
        var opinion = Find<NPCBrain>("Pupil1").opinion;
        // Lamount mirrors the negative opinion, the slider divides it by the win value 50, and the
        // opinion colour's alpha grows with it: opinion -10 gives 0.2 + 0.1 = 0.3.
        Assert.True(opinion <= -10);
        Assert.Equal(-opinion, Example.Lamount.Value);
        Assert.Equal(0, Example.Ramount.Value);
        Assert.Equal(Example.Lamount.Value / 50f, Find<Slider>("TeamSliderL").value, 3);
        Assert.Equal(new Color(1, 0, 0, 0.2f - opinion / 100f), Find<SpriteRenderer>("Pupil1Opinion").color);
    }

    [Theory]
    [InlineData(95, 'R', 0, 5, 100)]
    [InlineData(0, 'L', 5, 0, -5)]
    [InlineData(10, 'L', 0, -5, 5)]
    [InlineData(-10, 'R', -5, 0, -5)]
    [InlineData(2, 'L', 3, -2, -3)]
    [InlineData(-2, 'R', -2, 3, 3)]
    [InlineData(-101, 'L', 0, 0, -101)]
    public void OpinionAndCountsMoveByNPCBrainsRules(int opinion, char side, int lChange, int rChange, int after)
    {
        StartGame();
        Find<Interactable>("Poster").Interact(side);
        var pupil = Find<NPCBrain>("Pupil1");
        Place("Pupil1", -1, 3);
        pupil.opinion = opinion;
        // Just under 1, so the next two frames of 0.02 s carry it past 1.
        pupil.timesinceInteraction = 0.99f;
        Host.Frames(2);
        Assert.Equal(after, pupil.opinion);
        Assert.Equal((lChange, rChange), (Example.Lamount.Value, Example.Ramount.Value));
        // The frame shows only while the opinion is strictly within ±100, so 100 hides it.
        Assert.Equal(Math.Abs(after) < 100, Find<SpriteRenderer>("Pupil1Frame").enabled);
    }

    [Fact]
    public void AOneOffObjectCountsOncePerSwitch()
    {
        StartGame();
        var trophy = Find<Interactable>("Trophy");
        Place("Trophy", 0, -3);
        trophy.Interact('R');
        Host.Frames(150);
        Assert.Equal(5, Example.Ramount.Value);
        trophy.Interact('L');
        Host.Frames(150);
        Assert.Equal(0, Example.Ramount.Value);
        trophy.Interact('R');
        Host.Frames(150);
        Assert.Equal(5, Example.Ramount.Value);
        // Switches R, L, R leave Pupil2 at +5, so each switch counts once.
        Assert.Equal(5, Find<NPCBrain>("Pupil2").opinion);
    }

    [Fact]
    public void LocationsRegisterByNameAndOrderAndAnUnknownNameIsAnError()
    {
        StartGame();
        var items = Example.schedule.groups[0].items;
        Assert.Same(GameObject.Find("DeskR").transform, items[0].targetLocation);
        Assert.Same(GameObject.Find("DeskL").transform, items[1].targetLocation);
        Assert.DoesNotContain(Example.schedule.groups.SelectMany(g => g.items), i => i.targetLocation.name == "Office");

        var gym = new GameObject("Gym").AddComponent<ScheduleLocation>();
        gym.scheduleName = "gym";
        gym.scheduler = Example.schedule;
        // A location whose name matches no schedule item throws on the next frame.
        Assert.Equal("Scheduling error. Searching: gym", Assert.Throws<Exception>(() => Host.Frames(1)).Message);
    }

    [Fact]
    public void GroupsMoveOnAfterTheirStayAndPupilsWalkThereAtAVariedSpeed()
    {
        StartGame();
        var group = Example.schedule.groups[0];
        Host.Frames(500);
        Assert.Equal(1, group.index);
        var speed = Find<AIPath>("Pupil1").maxSpeed;
        Assert.InRange(speed, 0.8f, 1.2f);
        // Each pupil's speed varies within 0.8–1.2 and is not left at 1.
        Assert.NotEqual(1, speed);
        Host.Frames(150);
        Assert.Equal(-1, At("Pupil1").x, 3);
        Host.Frames(350);
        Assert.Equal(0, group.index);
    }

    [Fact]
    public void TheHeadmasterGoesToEatWhenGoEatIsSetThenBackToTheOffice()
    {
        StartGame();
        Assert.Equal(At("Office"), At("Headmaster"));
        Example.goEat.Value = true;
        Host.Frames(200);
        // After 200 frames the headmaster has moved down from the office; goEat clears by 400
        // frames and he then heads back up.
        Assert.True(At("Headmaster").y < 3);
        Assert.True(Example.goEat.Value);
        Host.Frames(200);
        Assert.False(Example.goEat.Value);
        var y = At("Headmaster").y;
        Host.Frames(50);
        Assert.True(At("Headmaster").y > y);
    }
}
