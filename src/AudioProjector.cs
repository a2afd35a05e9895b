/*
 * Plays sound requests from a shared runtime set once per virtual listener, through a pool of
 * child AudioSource objects placed relative to this projector to mimic each listener's position.
 * Each frame Update refreshes the players already running, starts players for requests that have a
 * listener in range, drops one-shot requests from the shared list, then returns finished players
 * to the pool. One-shot requests are tracked in one dictionary and looping ongoing requests in
 * another, each mapping a request to an array with one slot per listener index. While the
 * game-over flag is set, running players are stopped and pooled instead.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AudioProjector : MonoBehaviour
{
    public ProjectedAudioRuntimeSet requestRuntimeSet;
    public Assets.Scripting.Variables.BoolVariable isGameover;
    /// <summary>
    /// Idle pooled players; getFreeAudioSource pops from it and both freeing passes push back onto
    /// it.
    /// </summary>
    Stack<GameObject> freeAudioSources;
    /// <summary>
    /// One-shot requests mapped to their players, one slot per listener index; a null slot means no
    /// player was started there or it was already returned to the pool.
    /// </summary>
    Dictionary<RemoteAudioRequest, GameObject[]> bussyAudioSources;

    /// <summary>
    /// Looping requests; CreateNew reuses their arrays, so only empty slots get new players.
    /// </summary>
    Dictionary<RemoteAudioRequest, GameObject[]> ongoingAudioSources;
    /// <summary>
    /// Counter used only to give newly created players distinct names.
    /// </summary>
    int playerCount;
    private void Awake()
    {
        freeAudioSources = new Stack<GameObject>();
        bussyAudioSources = new Dictionary<RemoteAudioRequest, GameObject[]>();
        ongoingAudioSources = new Dictionary<RemoteAudioRequest, GameObject[]>();
        requestRuntimeSet.Init();
    }
    void Update()
    {
        if (isGameover.Value)
        {
            // Runs every frame the flag stays set, so no new players start until it clears.
            FreeAllResources();
            return;
        }
        // Order matters: existing players are updated before new ones start, and CreateNew must
        // run before the filter below or one-shot requests would be dropped before ever playing.
        UpdateExisting();
        CreateNew();
        // Only ongoing requests survive, so a one-shot request gets a single CreateNew pass, while
        // an ongoing one is re-checked every frame and listeners that come into range later get a
        // player.
        requestRuntimeSet.currentrequests = requestRuntimeSet.currentrequests.Where(x => x.ongoing).ToList();
        FreeResources();
    }

    private void FreeResources()
    {
        var toFree = new List<RemoteAudioRequest>();
        foreach (var kvp in bussyAudioSources)
        {
            var completeDone = true;
            var set = kvp.Value;
            for (int i = 0; i < set.Length; i++)
            {
                var entry = set[i];
                if (entry == null) continue;
                // A player counts as finished once its AudioSource stops; looping players only
                // stop after UpdateExisting calls Stop on them.
                var done = !entry.GetComponent<AudioSource>().isPlaying;
                if (done)
                {
                    freeAudioSources.Push(entry);
                    set[i] = null;
                    continue;
                }
                completeDone = false;
            }
            // A request is forgotten only when every one of its slots is empty.
            if (completeDone) toFree.Add(kvp.Key);
        }
        foreach (var kvp in ongoingAudioSources)
        {
            var completeDone = true;
            var set = kvp.Value;
            for (int i = 0; i < set.Length; i++)
            {
                var entry = set[i];
                if (entry == null) continue;
                var done = !entry.GetComponent<AudioSource>().isPlaying;
                if (done)
                {
                    freeAudioSources.Push(entry);
                    set[i] = null;
                    continue;
                }
                completeDone = false;
            }
            if (completeDone) toFree.Add(kvp.Key);
        }
        foreach (var item in toFree)
        {
            // Removal waits until after the loops because a dictionary cannot change while it is
            // enumerated; removing a key absent from one dictionary does nothing.
            bussyAudioSources.Remove(item);
            ongoingAudioSources.Remove(item);
        }
    }

    private void FreeAllResources()
    {
        var toFree = new List<RemoteAudioRequest>();
        foreach (var kvp in bussyAudioSources)
        {
            var completeDone = true;
            var set = kvp.Value;
            for (int i = 0; i < set.Length; i++)
            {
                var entry = set[i];
                if (entry == null) continue;
                // Players are stopped at once rather than left to finish.
                entry.GetComponent<AudioSource>().Stop();
                freeAudioSources.Push(entry);
                set[i] = null;
            }
            if (completeDone) toFree.Add(kvp.Key);
        }
        foreach (var kvp in ongoingAudioSources)
        {
            var completeDone = true;
            var set = kvp.Value;
            for (int i = 0; i < set.Length; i++)
            {
                var entry = set[i];
                if (entry == null) continue;
                entry.GetComponent<AudioSource>().Stop();
                freeAudioSources.Push(entry);
                set[i] = null;
            }
            if (completeDone) toFree.Add(kvp.Key);
        }
        foreach (var item in toFree)
        {
            bussyAudioSources.Remove(item);
            ongoingAudioSources.Remove(item);
        }
    }

    private void CreateNew()
    {
        for (int i = 0; i < requestRuntimeSet.currentrequests.Count; i++)
        {
            var req = requestRuntimeSet.currentrequests[i];
            GameObject[] handles;
            var found = false;
            if (req.ongoing)
            {
                if (ongoingAudioSources.ContainsKey(req))
                {
                    handles = ongoingAudioSources[req];
                }
                else
                {
                    // A new ongoing request, or any one-shot request, starts with an empty array
                    // sized to the current listener count.
                    handles = new GameObject[requestRuntimeSet.audioListeners.Count];
                }
            }
            else
            {
                handles = new GameObject[requestRuntimeSet.audioListeners.Count];
            }
            for (int j = 0; j < requestRuntimeSet.audioListeners.Count; j++)
            {
                // Skips listeners that already hold a player for this looping request.
                if (handles[j] != null) continue;
                var listener = requestRuntimeSet.audioListeners[j];


                // Range check uses the source's maxDistance; e.g. a listener 12 units from a
                // source with maxDistance 10 gets no player.
                if ((listener.transform.position - req.source.transform.position).magnitude < req.source.maxDistance)
                {
                    found = true;
                    var aSource = getFreeAudioSource();
                    var aComp = aSource.GetComponent<AudioSource>();
                    // Each listener's pan is copied onto its own player, so the same clip plays
                    // once per listener, panned to that listener's side.
                    aComp.panStereo = listener.StereoPan;
                    aComp.clip = req.clip;
                    // Looping follows the ongoing flag, so one-shot players end on their own and
                    // FreeResources reclaims them.
                    aComp.loop = req.ongoing;
                    UpdatePositionAndVolume(req, listener, aSource);
                    handles[j] = aSource;
                    aComp.Play();
                }
            }
            // Requests with no listener in range are not stored; a one-shot one is then lost when
            // the list is filtered.
            if (found)
            {
                if (req.ongoing)
                {
                    ongoingAudioSources[req] = handles;
                }
                else
                {
                    bussyAudioSources[req] = handles;
                }
            }
        }
    }

    private void UpdateExisting()
    {
        //Update positions and stop signals
        foreach (var kvp in bussyAudioSources)
        {
            var req = kvp.Key;
            var audios = kvp.Value;
            for (int j = 0; j < requestRuntimeSet.audioListeners.Count; j++)
            {
                var listener = requestRuntimeSet.audioListeners[j];
                var audioSource = audios[j];
                if (audioSource == null) continue;
                UpdatePositionAndVolume(req, listener, audioSource);
            }
        }
        foreach (var kvp in ongoingAudioSources)
        {
            var req = kvp.Key;
            var audios = kvp.Value;
            for (int j = 0; j < requestRuntimeSet.audioListeners.Count; j++)
            {
                var listener = requestRuntimeSet.audioListeners[j];
                var audioSource = audios[j];
                if (audioSource == null) continue;
                // When a looping request is no longer ongoing its players are stopped here, and
                // FreeResources reclaims them later in the same Update.
                if (!req.ongoing)
                {
                    audioSource.GetComponent<AudioSource>().Stop();
                    continue;
                }
                UpdatePositionAndVolume(req, listener, audioSource);
            }
        }
    }

    private GameObject getFreeAudioSource()
    {
        // Reuses an idle player when one exists, otherwise grows the pool by one.
        if (freeAudioSources.Count > 0)
        {
            return freeAudioSources.Pop();
        }
        else
        {
            return NewSoundPlayer("AudioPoolPlayer-" + playerCount++);
        }
    }

    private void UpdatePositionAndVolume(RemoteAudioRequest req, VirtualAudioListener listener, GameObject audioSource)
    {
        var audioComponent = audioSource.GetComponent<AudioSource>();
        // Offset from source to listener; the player is placed at the projector's position plus
        // this offset.
        var delta = (listener.transform.position - req.source.transform.position);

        // For a player panned beyond ±0.1, a positive x offset is mirrored to negative x; both
        // branches only negate, so afterwards such an offset never has positive x.
        if (audioComponent.panStereo < -0.1 && delta.x > 0)
        {
            delta = new Vector3(-delta.x, delta.y, delta.z);
        }
        if (audioComponent.panStereo > 0.1 && delta.x > 0)
        {
            delta = new Vector3(-delta.x, delta.y, delta.z);
        }
        audioSource.transform.position = this.transform.position + delta;
        // Remap clamps, so volume is 1 within minDistance and 0 beyond maxDistance; e.g. min 2,
        // max 10, distance 6 gives 1 - 0.5 = 0.5, then scaled by the source's own volume.
        // Mirroring x leaves the distance unchanged.
        float volume = 1 - delta.magnitude.Remap(req.source.minDistance, req.source.maxDistance, 0, 1);
        Debug.Log(volume * req.source.volume);
        audioComponent.volume = volume * req.source.volume;
    }
    public GameObject NewSoundPlayer(string goName)
    {
        GameObject go = new GameObject("TempAudio");
        go.name = goName;
        AudioSource source = go.AddComponent<AudioSource>();
        // Unity's own distance rolloff range on each player is fixed here; the per-frame volume is
        // set separately.
        source.minDistance = 14;
        source.maxDistance = 15;
        go.transform.parent = this.transform;
        return go;
    }


}

public static class ExtensionMethods
{

    /// <summary>
    /// Maps a value linearly from one range to another, clamped by InverseLerp; e.g. 5 from 0..10
    /// to 0..1 gives 0.5, and 15 gives 1.
    /// </summary>
    public static float Remap(this float value, float origFrom, float origTo, float targetFrom, float targetTo)
    {
        float amt = Mathf.InverseLerp(origFrom, origTo, value);

        return Mathf.Lerp(targetFrom, targetTo, amt);
    }

    /// <summary>
    /// Values outside from1..to1 return the matching target end, others map linearly; e.g. 2.5 from
    /// 0..10 to 0..100 gives 25.
    /// </summary>
    public static float RemapLogarithmic(this float value, float from1, float to1, float from2, float to2)
    {
        if (value < from1) return from2;
        if (value > to1) return to2;
        return ((value - from1) / (to1 - from1)) * (to2 - from2) + from2;
    }
}
