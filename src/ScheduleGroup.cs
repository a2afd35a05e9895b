/*
 * Cycles a named group through its items, keeping each for its stayDuration, and getTarget returns
 * the current item's location.
 */
using System.Collections.Generic;
using UnityEngine;



[System.Serializable]
public class ScheduleGroup
{
    public string Name = "";
    public List<ScheduleItem> items;
    public int index;
    public float time;

    internal void update(float deltaTime)
    {
        if (items.Count == 0) return;
        time += deltaTime;
        if(items[index].stayDuration <= time)
        {
            // With three items, index 2 wraps to 0; leftover time past stayDuration is dropped.
            index = (index + 1) % items.Count;
            time = 0;
        }
    }

    internal Transform getTarget()
    {
        return items[index].targetLocation;
    }
}

[System.Serializable]
public class ScheduleItem
{
    public Transform targetLocation;
    public float stayDuration;
}
