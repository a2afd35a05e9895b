/*
 * Registers itself with the shared audio set on start and carries a stereo pan between -1 and 1.
 */
using UnityEngine;

public class VirtualAudioListener : MonoBehaviour
{
    public ProjectedAudioRuntimeSet requestRuntimeSet;
    [Range(-1f, 1f)]
    public float StereoPan = 0f;
    private void Start()
    {
        requestRuntimeSet.RegisterVirtualListener(this);
    }
}
