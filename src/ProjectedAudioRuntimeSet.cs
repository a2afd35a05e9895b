/*
 * Shared asset that holds the registered virtual listeners and the pending sound requests that
 * sources add and remove.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "AutioRuntimeSet")]
public class ProjectedAudioRuntimeSet : ScriptableObject
{
    public List<VirtualAudioListener> audioListeners;
    public List<RemoteAudioRequest> currentrequests;

    internal void RegisterVirtualListener(VirtualAudioListener virtualAudioListener)
    {
        audioListeners.Add(virtualAudioListener);
    }
    /// <summary>
    /// Replaces both lists with empty ones, so calling it after listeners have registered discards
    /// them.
    /// </summary>
    public void Init()
    {
        audioListeners = new List<VirtualAudioListener>();
        currentrequests = new List<RemoteAudioRequest>();
    }

    internal void AddRequest(ref RemoteAudioRequest newReq)
    {
        currentrequests.Add(newReq);
    }

    internal void RemoveRequest(RemoteAudioRequest req)
    {
        currentrequests.Remove(req);
    }
}
