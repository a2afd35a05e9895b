/*
 * Keeps two team scores in shared int variables and compares each one with a win threshold.
 */
using Assets.Scripting.Variables;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "TeamContainer")]
public class TeamContainer : ScriptableObject
{

    public IntVariable Lamount;
    public IntVariable Ramount;
    public IntVariable winValue;
    /// <summary>
    /// A ScriptableObject does not get a Start callback from Unity, so something must call this to
    /// reset the scores.
    /// </summary>
    public void Start()
    {
        brains = new List<NPCBrain>();
        Lamount.Value = 0;
        Ramount.Value = 0;
    }

    
    private List<NPCBrain> brains = new List<NPCBrain>();

    internal bool IsOver()
    {
        // With winValue 5 and scores of 5 and 6, both WinL and WinR return true.
        return Lamount.Value>=winValue.Value ||Ramount.Value>=winValue.Value;
    }

    internal bool WinL()
    {
        return Lamount.Value >= winValue.Value;
    }

    internal bool WinR()
    {
        return Ramount.Value >= winValue.Value;
    }

    public void registerChange(int lChange, int Rchange) {
        Lamount.Value += lChange;
        Ramount.Value += Rchange;
    }
}
