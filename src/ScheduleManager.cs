/*
 * Holds schedule groups in an asset: Add fills an item's target by group name and order, Start
 * rewinds every group, and update advances each group by elapsed time.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


[CreateAssetMenu(menuName = "ScheduleManager")]
public class ScheduleManager : ScriptableObject
{
    public List<ScheduleGroup> groups = new List<ScheduleGroup>();

    public void update(float deltaTime)
    {
        foreach (var g in groups)
        {
            g.update(deltaTime);
        }
    }

    internal void Start()
    {
        foreach (var g in groups)
        {
            g.index = 0;
            g.time = 0;
        }
    }

    internal void Add(string scheduleName, int scheduleOrder, Transform transform)
    {
        var g = groups.FirstOrDefault(x => x.Name.Equals(scheduleName));
        // An unknown name throws, and scheduleOrder must already be an index within that group's
        // items.
        if (g == null)
            throw new System.Exception("Scheduling error. Searching: "+ scheduleName);

        g.items[scheduleOrder].targetLocation = transform;
    }

    public Transform getTargetByGroupName(string name)
    {
        // First throws when no group matches.
        return groups.First(x => x.Name.Equals(name)).getTarget();
    }
}
