using UnityEngine;

/// <summary>
/// Plays effect sounds, button clicks and the background music. The saved sound setting is applied
/// when the music starts, through AudioListener.pause as the settings popup does.
/// </summary>
public class SoundManager : MonoBehaviourSingleton<SoundManager>
{
    [SerializeField]
    AudioSource EffectSource;
    [SerializeField]
    AudioSource MusicSource;
    [SerializeField]
    AudioClip ButtonClickSND;
    [SerializeField]
    AudioClip ButtonClick2SND;

    /// <summary>
    /// Callers pass their sound fields unchecked, so a missing clip is skipped.
    /// </summary>
    public void PlayEffectSound(AudioClip clip)
    {
        if (clip != null)
        {
            EffectSource.PlayOneShot(clip);
        }
    }

    public void PlayButtonClick()
    {
        PlayEffectSound(ButtonClickSND);
    }

    public void PlayButtonClick2()
    {
        PlayEffectSound(ButtonClick2SND);
    }

    public void PlayGamePlay()
    {
        AudioListener.pause = Immortal<UserDataManager>.instance.GetSoundState() == (int)SoundState.sound_off;
        MusicSource.Play();
    }
}
