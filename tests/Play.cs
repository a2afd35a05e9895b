/*
 * Base for the scene tests: its helpers build the example, hold keys through the static Host for a
 * number of frames, and find, place and read objects by name. Host and Example keep their state in
 * statics, so the assembly turns off parallel test runs.
 */
using System.Collections.Generic;
using Assets.Scripting.Variables;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the example's scenes as a player would: keys held for a number of frames.
public abstract class Play
{
    /// <summary>
    /// Clears every held key afterwards, not just these, so holds never overlap.
    /// </summary>
    protected static void Hold(int frames, params KeyCode[] keys)
    {
        Host.keys.UnionWith(keys);
        Host.Frames(frames);
        Host.keys.Clear();
    }

    protected static void StartGame()
    {
        Example.Build();
        // 60 frames with both action keys down, past the 50 frames after which FlowTests expect
        // the game scene to load.
        Hold(60, KeyCode.E, KeyCode.Return);
    }

    protected static T Find<T>(string name) => Example.Find<T>(name);

    protected static Vector3 At(string name) => GameObject.Find(name).transform.position;

    protected static List<AudioSource> Playing() => Example.Playing();

    protected static void Place(string name, float x, float y) => GameObject.Find(name).transform.position = new Vector3(x, y, 0);
}

public class VariableTests
{
    [Fact]
    public void BoolVariableSetsAndTogglesUnlessLocked()
    {
        var b = ScriptableObject.CreateInstance<BoolVariable>();
        b.Set(true);
        Assert.True(b.Get());
        b.Toggle();
        Assert.False(b.Value);
        // While locked, reads are expected to give LockedValue, so the write of false below still
        // reads true.
        b.LockVariable = true;
        b.LockedValue = true;
        b.Value = false;
        Assert.True(b.Value);
        b.LockedValue = false;
        b.Toggle();
        Assert.False(b.Get());
    }

    [Fact]
    public void GameStateVariableWrapsItsIntValue()
    {
        var state = ScriptableObject.CreateInstance<GameStateVariable>();
        state.Run();
        Assert.True(state.IsTimeRunning());
        Assert.Equal((int)GameState.Running, ((IntVariable)state).Value);
        state.Pause();
        Assert.Equal(GameState.Paused, state.Get());
        Assert.False(state.IsTimeRunning());
        state.Set(GameState.Ended);
        Assert.Equal(2, ((IntVariable)state).Value);
    }
}
