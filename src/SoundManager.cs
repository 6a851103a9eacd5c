/*
 * Plays game and menu music on two AudioSources using DOTween fades, and one-shot effects on a
 * pool of AudioSources on this object. GetEmptySource reuses the first pooled source that isn't
 * playing and otherwise adds one routed to sfxChannel, so the pool only grows. Muting sets the
 * mixer's exposed MusicVolume or SFXVolume to -80 or 0 dB, and anything below -50 reads back as
 * muted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Audio;

public class SoundManager : MonoSingleton<SoundManager>
{
    private const string SFXVOLUME = "SFXVolume";
    private const string MUSICVOLUME = "MusicVolume";
    
    public AudioSource gameMusicSource;
    public AudioSource menuMusicSource;
    
    [Header("Clip Banks")]
    public AudioClip[]  footsteps;
    public AudioClip[]  poop;
    public AudioClip[]  trippyWords;
    public AudioClip[]  trippyFinalWords;
    public AudioClip[]  ball;
    public AudioClip[]  cockroach;
    public AudioClip[]  roomba;
    public AudioClip[]  roombaLoop;
    public AudioClip[]  roombaAxe;
    public AudioClip[]  roombaBeeps;

    [Header("Single Clips")]
    public AudioClip coinEnd;
    public AudioClip coinStart;
    public AudioClip uiDefaultButtonDown;
    public AudioClip uiDefaultButtonUp;
    public AudioClip uiSelectionChange;
    public AudioClip uiRewardShoes;
    public AudioClip uiRewardCoins;
    public AudioClip uiGiftKick;
    public AudioClip uiPunchcardStamp;
    public AudioClip uiWarpIn, uiWarpOut;
    public AudioClip toyMonkey;
    public AudioClip cat;

    [Header("Audio Handling")] 
    public List<AudioSource> generatedSources;
    public AudioMixerGroup sfxChannel;
    public AudioMixerGroup musicChannel;

    public AudioMixer mixer;


    AudioClip _lastRandomClip;
    bool _shouldResetOnNextPlay;
    
    
    void Start()
    {
        // Game music starts at half pitch and volume, the pitch GoToMenuMusic tweens back to.
        gameMusicSource.pitch = 0.5f;
        gameMusicSource.volume = 0.5f;
    }

    public void ResetOnNextPlay()
    {
        _shouldResetOnNextPlay = true;
    }

    public void GoToGameMusic()
    {
        DebugExtension.Blip();
        
        // When flagged by ResetOnNextPlay or by the avatar, the soundtrack restarts from 0 silent
        // and fades in over 1.5 s; otherwise the existing clip just fades back in. The flag is
        // consumed after either path.
        if (_shouldResetOnNextPlay || ProgressManager.GetShoe().alwaysStartSoundTrackFromStart) {
            gameMusicSource.clip = ProgressManager.GetShoe().soundtrack;
            gameMusicSource.time = 0;
            gameMusicSource.Play();
            gameMusicSource.volume = 0;
            gameMusicSource.DOFade(1,1.5f);
        } else {
            gameMusicSource.DOFade(1,1.5f);
        }
        gameMusicSource.pitch = 1;
        menuMusicSource.DOFade(0,0.5f);
        _shouldResetOnNextPlay = false;
    }

    public void GoToMenuMusic()
    {
        // After a 0.5 s delay game music fades out over 1 s while menu music fades in over 1.5 s;
        // the game source keeps playing so GoToGameMusic can resume it.
        if (!menuMusicSource.isPlaying) {
            menuMusicSource.Play();
        }

        gameMusicSource.DOPitch(0.5f, 1.5f);
        gameMusicSource.DOFade(0,1)    .SetDelay(0.5f);
        menuMusicSource.DOFade(1,1.5f) .SetDelay(0.5f);
    }

    public void PlayFootstep()
    {
        var clip = footsteps.GetRandom();
        // Pitch isn't reset here, so the footstep plays at whatever pitch the reused source last
        // had.
        GetEmptySource().PlayOneShot(clip);
    }

    public void PlayRandom(AudioClip[] clips)
    {
        var source = GetEmptySource();
        source.pitch = 1f;
        source.PlayOneShot(clips.GetRandom());
    }

    public float PlayRandomAndReturnLength(AudioClip[] clips, bool mute)
    {
        var clip = clips.GetRandom();
        // Rerolls until the clip differs from the previous pick; with one clip it repeats.
        while (clip == _lastRandomClip && clips.Length > 1) {
            clip = clips.GetRandom();
        }
        _lastRandomClip = clip;
        
        float pitch = UnityEngine.Random.Range(0.9f, 1.1f);
        pitch = 1;
        
        if (!mute) {
            var source = GetEmptySource();
            source.PlayOneShot( clip );
            source.pitch = pitch;
        }
        
        // Length is divided by pitch since a faster source ends sooner; at pitch 1 it is the
        // clip's length, and a muted call still returns it and updates _lastRandomClip.
        return clip.length * 1 / pitch;
    }

    public void Play(AudioClip clip)
    {
        var source = GetEmptySource();
        source.pitch = 1f;
        source.PlayOneShot(clip);
    }

    AudioSource GetEmptySource()
    {
        AudioSource chosenSource = null;

        // Takes the first idle source in list order.
        var stoppedSources = generatedSources.Where(source => !source.isPlaying).ToList();
        
        if (stoppedSources.Any()) {
            chosenSource = stoppedSources[0];
        } else {
            chosenSource = gameObject.AddComponent<AudioSource>();
            generatedSources.Add(chosenSource);
            chosenSource.outputAudioMixerGroup = sfxChannel;
        }

        return chosenSource;
    }
    
    void Update()
    {
    }

    public void MuteMusic(bool mute)
    {
        if (mute) {
            mixer.SetFloat(MUSICVOLUME, -80);
        } else {
            mixer.SetFloat(MUSICVOLUME, 0);
        }
    }
    
    public bool IsMusicMuted
    {
        get
        {
            float volume;
            // GetFloat returns false if the parameter isn't exposed, and then music reports as not
            // muted.
            return mixer.GetFloat(MUSICVOLUME, out volume) && volume < -50f;
        }
    }
    
    public void MuteSFX(bool mute)
    {
        if (mute) {
            mixer.SetFloat(SFXVOLUME, -80);
        } else {
            mixer.SetFloat(SFXVOLUME, 0);
        }
    }
    
    public bool IsSFXMuted
    {
        get
        {
            float volume;
            return mixer.GetFloat(SFXVOLUME, out volume) && volume < -50f;
        }
    }
}
