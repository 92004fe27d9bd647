/*
 * Plays game sounds and keeps a saved audio on/off switch. Awake publishes the component as the
 * static Instance that other scripts call. Start restores the flag stored under "audio" with Easy
 * Save 2 and defaults to on when none exists. Each switch saves the flag again, swaps the button
 * sprite and mutes or unmutes all three sources together. Event clips play as one-shots on a
 * shared source, while the slide sound has its own source so it can be stopped.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioManager : MonoBehaviour
{
    public AudioSource BackGroundMusicAudioSource;
    public AudioSource SoundEffectsAudioSource;
    public Image AudioButton;
    public bool IsEnable;
    public static AudioManager Instance;
    public Sprite OnSprite;
    public Sprite OffSprite;

    [Header("Audio Clips")]
    public AudioClip BoxImpactAudioClip;
    public AudioClip BoomCountDownAudioClip;
    public AudioClip BoomExplosionAudioClip;
    public AudioClip TeleportGateActiveAudioClip;
    public AudioClip WinningAudioClip;
    public AudioClip LoosingAudioClip;
    public AudioSource SlideAudioSource;

    void Awake()
    {
        // The last instance to wake overwrites Instance, and Play calls made before any Awake find
        // it null.
        Instance = this;
    }

    void Start()
    {
        if (ES2.Exists("audio"))
        {
            if (ES2.Load<bool>("audio"))
            {
                TurnOn();
            }
            else
            {
                TurnOff();
            }
        }
        else
        {
            TurnOn();
        }
    }

    public void OnAudioButtonClick()
    {
        // The background source's mute flag is taken as the current state, so a click always flips
        // whatever that source shows.
        if (!BackGroundMusicAudioSource.mute)
        {
            TurnOff();
        }
        else
        {
            TurnOn();
        }
    }

    void TurnOn()
    {
        ES2.Save(true, "audio");
        AudioButton.sprite = OnSprite;
        BackGroundMusicAudioSource.mute = false;
        SoundEffectsAudioSource.mute = false;
        SlideAudioSource.mute = false;
    }

    void TurnOff()
    {
        ES2.Save(false, "audio");
        AudioButton.sprite = OffSprite;
        BackGroundMusicAudioSource.mute = true;
        SoundEffectsAudioSource.mute = true;
        SlideAudioSource.mute = true;
    }

    public void PlayBoomCountDownAudio()
    {
        // PlayOneShot lets clips overlap and still honours the source's mute flag.
        SoundEffectsAudioSource.PlayOneShot(BoomCountDownAudioClip);
    }

    public void PlayBoxImpactAudio()
    {
        SoundEffectsAudioSource.PlayOneShot(BoxImpactAudioClip);
    }

    public void PlayBoomExplosionAudio()
    {
        SoundEffectsAudioSource.PlayOneShot(BoomExplosionAudioClip);
    }

    public void PlayTeleportGateActiveAudio()
    {
        SoundEffectsAudioSource.PlayOneShot(TeleportGateActiveAudioClip);
    }

    public void PlayWinningAudio()
    {
        SoundEffectsAudioSource.PlayOneShot(WinningAudioClip);
    }

    public void PlayLoosingAudio()
    {
        SoundEffectsAudioSource.PlayOneShot(LoosingAudioClip);
    }

    public void PlaySlideAudio()
    {
        SlideAudioSource.Play();
    }

    public void StopAudioSource()
    {
        SlideAudioSource.Stop();
    }
}
