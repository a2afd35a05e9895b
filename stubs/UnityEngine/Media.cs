// Stand-in for Unity's rendering, animation, UI and audio components. Nothing is drawn or heard:
// each keeps the values set on it; an AudioSource plays for its clip's length (in unscaled time).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new();
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        /// <summary>
        /// Any parameter name is stored on its first Set, and an unset one reads as false or 0. In
        /// Unity, parameters must exist in the Animator Controller, and unknown names only log a
        /// warning.
        /// </summary>
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && (bool)v;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) ? (int)v : 0;
    }

    public class Canvas : Behaviour { }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, panStereo, minDistance = 1, maxDistance = 500;
        public bool loop;
        private bool playing;
        private float end;

        public bool isPlaying => playing && (loop || Time.unscaledTime < end);

        public void Play()
        {
            playing = true;
            end = Time.unscaledTime + (clip == null ? 0 : clip.length);
        }

        public void Stop() => playing = false;
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Slider : Behaviour
    {
        public float value;
    }
}
