/*
 * Plain record of one sound request: the emitting source, the clip, and whether it is ongoing.
 */
using UnityEngine;

public class RemoteAudioRequest
{

    public ProjectingAudioSource source;
    public AudioClip clip;
    public bool ongoing ;
}
