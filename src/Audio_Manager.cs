using UnityEngine;

/// <summary>
/// Plays the game's sound effects and background music. The sound setting drives the overall
/// listener volume, the music setting only the music source.
/// </summary>
public class Audio_Manager : MonoBehaviour
{
    [Header("Audio Sources")]
    public AudioSource backgroundMusic;
    public AudioSource effects;

    [Header("Clips")]
    public AudioClip menuClick;
    public AudioClip menuBack;
    public AudioClip buy;
    public AudioClip gainGold;
    public AudioClip boost;
    public AudioClip levelUp;
    public AudioClip merge;
    public AudioClip unlockPresent;

    // The music volume when music is on; turning music back on restores it.
    [Header("Values")]
    public float backgroundMusicVolume = 0.5f;

    /// <summary>
    /// The saved settings are applied before the music starts, so music that is off never plays
    /// out loud.
    /// </summary>
    private void Start()
    {
        SetAudioListernerVolume(PlayerPrefs_Settings.LoadSoundSetUp() ? 1f : 0f);
        SetBackGroundMusicVolume(PlayerPrefs_Settings.LoadMusicSetUp() ? backgroundMusicVolume : 0f);

        backgroundMusic.loop = true;
        backgroundMusic.Play();
    }

    public void SetAudioListernerVolume(float volume)
    {
        AudioListener.volume = volume;
    }

    public void SetBackGroundMusicVolume(float volume)
    {
        backgroundMusic.volume = volume;
    }

    public void MenuClick()
    {
        effects.PlayOneShot(menuClick);
    }

    public void MenuBack()
    {
        effects.PlayOneShot(menuBack);
    }

    public void Buy()
    {
        effects.PlayOneShot(buy);
    }

    public void GainGold()
    {
        effects.PlayOneShot(gainGold);
    }

    public void Boost()
    {
        effects.PlayOneShot(boost);
    }

    public void LevelUp()
    {
        effects.PlayOneShot(levelUp);
    }

    public void Merge()
    {
        effects.PlayOneShot(merge);
    }

    public void UnlockPresent()
    {
        effects.PlayOneShot(unlockPresent);
    }
}
