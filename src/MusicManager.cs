/*
 * Plays game audio on three AudioSources added to this persistent object: music looping on one, a
 * single replaceable sound on a second, and overlapping one-shots on a third. Each frame Update
 * copies the saved sound and music options into the sources' mute flags, and treats missing
 * settings as on. Sounds are looked up by SoundType in the inspector list, and a type with no
 * entry gets a clipless Sound that plays nothing. Music volume can be faded by an unscaled-time
 * coroutine. Most public entry points run Init first, so they work even before Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Music on one source, the looped sound on a second and the one-shots on a third. The options
/// only store sound and music in the save; the sources follow them here.
/// </summary>
public class MusicManager : Singleton<MusicManager>
{
    /// <summary>
    /// Matched against each Sound's type in GetSound; None is never played as a one-shot.
    /// </summary>
    public enum SoundType
    {
        None,
        Click,
        Buy,
        BuyBatts,
        BuyCar,
        BuyCoins,
        NoBatts,
        NoCoins,
        ClaimCoin,
        ClaimGas,
        CoinsLoop,
        DailyBonus,
        LowGas,
        SnapShot,
        RewardStar1,
        RewardStar2,
        RewardStar3,
        Colorize,
        CivilColorize,
        CivilRoamingEngine,
        CivilTrashEngine,
        Honk,
        PUPTurbo,
        MpGameStart,
        Mp321Counting,
        MpWinner,
        MpLoser
    }

    /// <summary>
    /// Serializable so the inspector can fill the sounds list; volume defaults to full.
    /// </summary>
    [Serializable]
    public class Sound
    {
        public SoundType type;
        public AudioClip audioClip;
        public float volume = 1f;
    }

    public float defaultMusicVolume = 0.6f;
    public float defaultGameplayMusicVolume = 0.3f;
    public AudioClip menuMusic;
    public List<Sound> sounds = new List<Sound>();

    /// <summary>
    /// Created in Init and null until then, which Init uses as its already-done test.
    /// </summary>
    AudioSource musicSource;
    AudioSource loopSource;
    AudioSource oneShotSource;
    /// <summary>
    /// The running fade, kept so a new fade or StartMenuMusic can stop it before changing the
    /// volume.
    /// </summary>
    Coroutine volumeFade;

    void Awake()
    {
        Init();
    }

    /// <summary>
    /// Also run by the first call, which may come before this Awake.
    /// </summary>
    void Init()
    {
        // musicSource doubles as the initialized flag, so repeated calls add no extra
        // AudioSources.
        if (musicSource != null)
        {
            return;
        }
        // Survives scene loads, so the sources and the playing music carry over between scenes.
        DontDestroyOnLoad(gameObject);
        musicSource = gameObject.AddComponent<AudioSource>();
        // Only the music source loops by default; the loop source's looping is set by each
        // PlaySound call.
        musicSource.loop = true;
        loopSource = gameObject.AddComponent<AudioSource>();
        oneShotSource = gameObject.AddComponent<AudioSource>();
    }

    void Update()
    {
        // Options are polled every frame, so toggling sound or music in the save takes effect on
        // the next frame without any notification.
        ApplyOptions();
    }

    void ApplyOptions()
    {
        Init();
        musicSource.mute = !IsMusicOn();
        loopSource.mute = !IsSoundOn();
        oneShotSource.mute = !IsSoundOn();
    }

    bool IsSoundOn()
    {
        // With no settings instance or no loaded data yet, sound counts as on.
        return GameSettings.instance == null || GameSettings.instance.data == null || GameSettings.instance.data.options.sound;
    }

    bool IsMusicOn()
    {
        return GameSettings.instance == null || GameSettings.instance.data == null || GameSettings.instance.data.options.music;
    }

    public Sound GetSound(SoundType type)
    {
        for (int i = 0; i < sounds.Count; i++)
        {
            if (sounds[i].type == type)
            {
                return sounds[i];
            }
        }
        // An unknown type gets a Sound with no clip and volume 1, so callers only need to check
        // audioClip.
        return new Sound { type = type };
    }

    public void StartMenuMusic(float volume)
    {
        Init();
        // A running fade would otherwise keep overwriting the volume set below.
        if (volumeFade != null)
        {
            StopCoroutine(volumeFade);
        }
        musicSource.clip = menuMusic;
        musicSource.volume = volume;
        musicSource.Play();
        // Applies the mute state right away instead of waiting for the next Update.
        ApplyOptions();
    }

    /// <summary>
    /// Fades the music to volume over duration seconds.
    /// </summary>
    public void AdjustVolume(float volume, float duration)
    {
        Init();
        if (volumeFade != null)
        {
            StopCoroutine(volumeFade);
        }
        // Only one fade runs at a time; a new one starts from whatever volume the previous one
        // left.
        volumeFade = StartCoroutine(IE_FadeVolume(volume, duration));
    }

    IEnumerator IE_FadeVolume(float volume, float duration)
    {
        float from = musicSource.volume;
        // Unscaled time keeps fades moving while Time.timeScale is 0. Example: from 0.6 to 0.3
        // over 1 s gives 0.45 halfway. With duration 0 the loop is skipped.
        for (float t = 0f; t < duration; t += Time.unscaledDeltaTime)
        {
            musicSource.volume = Mathf.Lerp(from, volume, t / duration);
            yield return null;
        }
        // Sets the exact target, since the last lerp step stops short of t = 1.
        musicSource.volume = volume;
        volumeFade = null;
    }

    /// <summary>
    /// Plays on the one loop source, replacing what it played.
    /// </summary>
    public void PlaySound(SoundType type, bool loop)
    {
        Init();
        Sound sound = GetSound(type);
        // Stops first, so the previous clip ends even when the new sound has no clip or sound is
        // off.
        loopSource.Stop();
        loopSource.clip = sound.audioClip;
        loopSource.volume = sound.volume;
        loopSource.loop = loop;
        // With sound off the clip is assigned but not started, and unmuting later does not start
        // it.
        if (IsSoundOn() && sound.audioClip != null)
        {
            loopSource.Play();
        }
    }

    public void StopSound()
    {
        Init();
        loopSource.Stop();
    }

    /// <summary>
    /// Plays after delay seconds, at volume, or at the sound's own volume when volume is 0.
    /// </summary>
    public void PlayOneShotSound(SoundType type, float delay = 0f, float volume = 0f)
    {
        // The delayed call comes back here from the coroutine with delay 0 and takes the immediate
        // path.
        if (delay > 0f)
        {
            StartCoroutine(IE_PlayOneShotSound(type, delay, volume));
            return;
        }

        Init();
        Sound sound = GetSound(type);
        if (type != SoundType.None && IsSoundOn() && sound.audioClip != null)
        {
            // Example: volume 0.5 plays at 0.5, while the default 0 falls back to the sound's own
            // volume.
            oneShotSource.PlayOneShot(sound.audioClip, volume > 0f ? volume : sound.volume);
        }
    }

    IEnumerator IE_PlayOneShotSound(SoundType type, float delay, float volume)
    {
        // WaitForSeconds uses scaled time, so the delay stretches or halts with Time.timeScale.
        yield return new WaitForSeconds(delay);
        PlayOneShotSound(type, 0f, volume);
    }
}
