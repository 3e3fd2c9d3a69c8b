// Stand-in for the Unity engine: AudioSource, AudioClip, AudioListener and AudioSettings. Playback is kept as state over real (unscaled) time; no sound is made.
using System;
using UnityEngine.Audio;
namespace UnityEngine
{
    public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }

    public sealed class AudioClip : Object
    {
        AudioClip() { }
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    public class AudioSource : Behaviour
    {
        [NonSerialized] bool playing, paused;
        [NonSerialized] float pos0, startAt;
        float m_Pitch = 1f;
        static float Now => Time.unscaledTime;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public float spatialBlend { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public float pitch { get => m_Pitch; set { pos0 = time; startAt = Math.Max(Now, startAt); m_Pitch = value; } }

        float Position => !playing || paused ? pos0 : pos0 + Math.Max(0f, Now - startAt) * m_Pitch;
        public float time
        {
            get
            {
                float p = Position, len = clip ? clip.length : 0f;
                return len <= 0f ? 0f : loop ? p % len : Math.Min(p, len);
            }
            set { pos0 = Math.Max(0f, value); startAt = Math.Max(Now, startAt); }
        }
        public bool isPlaying => playing && !paused && clip && (loop || Position < clip.length);

        public void Play() => PlayDelayed(0f);
        public void PlayDelayed(float delay)
        {
            if (!clip) return;
            if (playing && !paused) pos0 = 0f;
            playing = true; paused = false; startAt = Now + Math.Max(0f, delay);
        }
        public void Pause() { if (playing && !paused) { pos0 = Position; paused = true; } }
        public void Stop() { playing = paused = false; pos0 = 0f; }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var source = go.AddComponent<AudioSource>();
            source.clip = clip; source.spatialBlend = 1f; source.volume = volume;
            source.Play();
            Destroy(go, clip ? clip.length * Math.Max(Time.timeScale, 0.01f) : 0f);
        }
    }

    public class AudioListener : Behaviour
    {
        public static void GetSpectrumData(float[] samples, int channel, FFTWindow window) => Array.Clear(samples);
    }

    public static class AudioSettings
    {
        public static int outputSampleRate => 48000;
    }
}
