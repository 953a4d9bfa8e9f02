/*
 * Keeps one persistent AudioSource player across scene loads and plays clips from a named list.
 * The first instance to wake becomes Instance and survives scene loads. Any later copy hands its
 * clip and volume to the survivor only when their clips differ, then destroys itself. Playback
 * looks clips up by name. The on/off choice is stored in PlayerPrefs and applied by activating or
 * deactivating the whole GameObject.
 */
using UnityEngine;

public class SoundSingleton : MonoBehaviour
{
    private static SoundSingleton instance;
    public static SoundSingleton Instance
    {
        get
        {
            return instance;
        }
    }
    public AudioSource audio;
    public AudioClip[] audioSources;
    /// <summary>
    /// Linear search by clip name; returns the first match, or null when none matches.
    /// </summary>
    public AudioClip getAudioClipByName(string filename)
    {
        foreach (AudioClip c in audioSources)
        {
            if (c.name == filename)
            {
                return c;
            }
        }
        return null;
    }
    public void stopSound()
    {
        audio.clip = null;
        audio.Stop();
    }
    /// <summary>
    /// Looping clips replace the source's clip at 0.3 times volum, so 0.5 gives 0.15; one-shots
    /// pass volum directly as the volume scale. A name with no matching clip plays nothing.
    /// </summary>
    public void playSound(string filename, bool loop = false, float volum = 7)
    {
        foreach (AudioClip c in audioSources)
        {
            if (c.name == filename)
            {

                if (loop)
                {
                    audio.clip = c;
                    audio.loop = true;
                    audio.volume = 0.3f * volum;
                    audio.Play();
                    return;
                }
                else
                {
                    audio.PlayOneShot(c, volum);
                    return;
                }
            }
        }
    }

    public bool is_soundEnabled()
    {
        // A missing key counts as enabled.
        return PlayerPrefs.GetInt("sound_enabled", 1) == 1;
    }

    public void setSoundEnabled(bool state)
    {
        if (state == true)
        {
            PlayerPrefs.SetInt("sound_enabled", 1);

            gameObject.SetActive(true);
            return;
        }
        else
        {
            if (state == false)
            {
                PlayerPrefs.SetInt("sound_enabled", 0);
                gameObject.SetActive(false);
                return;
            }
        }
    }

    void Awake()
    {
        if (instance != null && instance != this)
        {
            if (instance.audio.clip != this.audio.clip)
            {
                instance.audio.clip = this.audio.clip;
                instance.audio.volume = this.audio.volume;
                instance.setSoundEnabled(this.is_soundEnabled());
                // A new clip stops the source, so the scene's music is started again.
                instance.audio.Play();
            }
            Destroy(this.gameObject);
        }
        else
        {

            instance = this;
            GameObject.DontDestroyOnLoad(this.gameObject);
        }
    }
}
