/*
 * Turns sound calls into RemoteAudioRequest objects posted to a shared runtime set. Ongoing
 * requests are also kept in a local list so they can be withdrawn together.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class ProjectingAudioSource : MonoBehaviour
{
    public ProjectedAudioRuntimeSet requestRuntimeSet;
    public float volume = 1;
    public float minDistance = 1;
    public float maxDistance = 8;
    List<RemoteAudioRequest> ongoingRequests;
    private void Start() {
        ongoingRequests = new List<RemoteAudioRequest>();
    }
    public void RequestSound(Transform worldPosition, AudioClip clip,bool ongoing=false)
    {
        var req = new RemoteAudioRequest();
        req.source = this;
        req.clip = clip;
        req.ongoing = ongoing;
        if (ongoing)
        {
            ongoingRequests.Add(req);
        }
        requestRuntimeSet.AddRequest(ref req);
    }

    public void CancelOngoingRequests() {
        foreach (var r in ongoingRequests)
        {
            r.ongoing = false;
            requestRuntimeSet.RemoveRequest(r);
        }
        // The loop set every tracked request's ongoing flag to false, so this filter empties the
        // list. One-shot requests were never tracked and are not removed here.
        ongoingRequests = ongoingRequests.Where(x => x.ongoing).ToList();
    }
}
