// Stand-in for the engine: audio (no sound device; every play is recorded so a run can read it).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Window used by spectrum analysis.</summary>
    public enum FFTWindow
    {
        BlackmanHarris = 5
    }

    /// <summary>Sound asset: a blank placeholder with a name and a length.</summary>
    public class AudioClip : Object
    {
        public AudioClip(string name, float length = 0f)
        {
            this.name = name;
            this.length = length;
        }

        /// <summary>Length in seconds.</summary>
        public float length { get; set; }
    }

    /// <summary>Plays clips: Play keeps isPlaying until the clip's length passed (or Stop, or forever when looping).</summary>
    public class AudioSource : Behaviour, IFrameStep
    {
        private bool playing;
        private float elapsed;
        private List<AudioClip> played = new List<AudioClip>();

        public AudioClip clip;
        public bool loop;

        /// <summary>Host side: every clip started by Play or PlayOneShot, in order.</summary>
        public List<AudioClip> Played
        {
            get { return played; }
        }

        public bool isPlaying
        {
            get { return playing; }
        }

        public void Play()
        {
            if (clip == null)
                return;
            played.Add(clip);
            playing = true;
            elapsed = 0f;
        }

        public void Stop()
        {
            playing = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null)
                played.Add(clip);
        }

        void IFrameStep.FrameStep(float dt)
        {
            if (!playing || loop)
                return;
            elapsed += dt;
            if (clip == null || elapsed >= clip.length)
                playing = false;
        }

        protected internal override void OnAfterClone(Object source)
        {
            base.OnAfterClone(source);
            played = new List<AudioClip>();
            playing = false;
        }
    }

    /// <summary>The listener; there is no output device, so the spectrum is silent.</summary>
    public class AudioListener : Behaviour
    {
        public static void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            Array.Clear(samples, 0, samples.Length);
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Mixer asset: exposed parameters are kept.</summary>
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return values.TryGetValue(name, out value);
        }
    }
}
