using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the app's sound effects by name on fxSource and the background music on musicSource.
/// The sound-name fields hold clip names, so PlayFxSound(instance.KHOA_BAI_HOC) plays that clip.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    public AudioSource fxSource;
    public AudioSource musicSource;
    /// <summary>
    /// Every effect that PlayFxSound can play, found by clip name.
    /// </summary>
    public List<AudioClip> fxClips = new List<AudioClip>();

    public string BM_MO_KHOA_BAI_HOC = "bm_mo_khoa_bai_hoc";
    public string HOC_NHANH_QUA = "hoc_nhanh_qua";
    public string KHOA_BAI_HOC = "khoa_bai_hoc";
    public string BM_CAI_DAT_QUYEN = "bm_cai_dat_quyen";
    public string MO_STICKER = "mo_sticker";

    /// <summary>
    /// True while a screen has paused the music; PlayFxAndMusic leaves it paused then.
    /// </summary>
    private bool musicPausedByScreen;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        if (musicSource != null && musicSource.clip != null)
        {
            musicSource.loop = true;
            musicSource.Play();
        }
    }

    public void PlayFxSound(string soundName)
    {
        AudioClip clip = fxClips.Find(c => c != null && c.name == soundName);
        if (clip == null)
        {
            Debug.LogWarning("No sound named " + soundName);
            return;
        }
        fxSource.clip = clip;
        fxSource.Play();
    }

    public void StopfxSource()
    {
        fxSource.Stop();
    }

    public void StopFxAndMusic()
    {
        fxSource.Stop();
        musicSource.Stop();
    }

    /// <summary>
    /// True pauses the background music, false plays it on (or again, after it was stopped).
    /// </summary>
    public void PauseIsPlayMusicBackGround(bool pause)
    {
        musicPausedByScreen = pause;
        if (pause)
        {
            musicSource.Pause();
        }
        else
        {
            ResumeMusic();
        }
    }

    /// <summary>
    /// The game is paused: effect and music pause.
    /// </summary>
    public void PauseFxAndMusic()
    {
        fxSource.Pause();
        musicSource.Pause();
    }

    /// <summary>
    /// The game goes on: the effect and the music go on, unless a screen had paused the music.
    /// </summary>
    public void PlayFxAndMusic()
    {
        fxSource.UnPause();
        if (!musicPausedByScreen)
        {
            ResumeMusic();
        }
    }

    private void ResumeMusic()
    {
        musicSource.UnPause();
        if (!musicSource.isPlaying && musicSource.clip != null)
        {
            musicSource.Play();
        }
    }
}
