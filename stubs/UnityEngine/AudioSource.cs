// Stand-in for Unity's AudioSource and AudioClip: nothing sounds; what plays, and until when, follows the unscaled clock.
using System;
using UnityEngine.Audio;
namespace UnityEngine;
public class AudioSource : Behaviour
{
    public AudioClip clip;
    public AudioMixerGroup outputAudioMixerGroup;
    public float volume = 1;
    public bool loop, mute, playOnAwake = true;
    [SerializeField] float m_Pitch = 1;
    float t0, pos, shotEnd = -1;
    bool on, paused;
    static float Now => Time.unscaledTime;
    float Length => clip != null ? clip.length : 0;
    float Cur => on && !paused ? pos + (Now - t0) * m_Pitch : pos;
    void Tick() { if (on && !loop && Cur >= Length) { on = paused = false; pos = 0; } } // a clip that ran out stops
    public float pitch { get => m_Pitch; set { Tick(); pos = Cur; t0 = Now; m_Pitch = value; } }
    public float time
    {
        get { Tick(); var x = Cur; return loop && Length > 0 ? x % Length : x; }
        set { Tick(); pos = value; t0 = Now; }
    }
    public bool isPlaying { get { Tick(); return on && !paused || Now < shotEnd; } }
    public void Play()
    {
        Tick();
        if (clip == null) return;
        if (on && !paused) pos = 0;
        on = true; paused = false; t0 = Now;
    }
    public void Stop() { on = paused = false; pos = 0; shotEnd = -1; }
    public void Pause() { Tick(); if (on) { pos = Cur; paused = true; } }
    public void PlayOneShot(AudioClip clip, float volumeScale = 1)
    {
        if (clip != null) shotEnd = Math.Max(shotEnd, Now + clip.length / Math.Max(Math.Abs(m_Pitch), 0.01f));
    }
}
public class AudioClip : Object
{
    AudioClip() { }
    public int samples { get; private set; }
    public int channels { get; private set; }
    public int frequency { get; private set; }
    public float length => frequency > 0 ? (float)samples / frequency : 0;
    /// <summary>
    /// The stream flag is ignored and no sample data is kept, unlike Unity, whose created clip
    /// holds samples set through SetData.
    /// </summary>
    public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
        new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
}
