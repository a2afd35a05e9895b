using UnityEngine;

public class ScheduleLocation : MonoBehaviour
{
    public string scheduleName = "default";
    public ScheduleManager scheduler;
    public int scheduleOrder = 0;
    // Start is called before the first frame update
    void Start()
    {
        if(!string.IsNullOrWhiteSpace(scheduleName))
            scheduler.Add(scheduleName,scheduleOrder,transform);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
