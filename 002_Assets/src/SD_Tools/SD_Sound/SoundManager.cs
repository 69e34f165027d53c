/*
 * Plays background music and sound effects through two AudioSources handed over by Init: one loops
 * music and one plays one-shot effects. Init must run before any other member, since all of them
 * use those sources. Volumes and mute switches live in PlayerPrefs. Init saves the sources'
 * current volumes as defaults when nothing is stored, then applies the stored values.
 */
using UnityEngine;

/// <summary>
/// 声音管理：背景音乐和音效
/// </summary>
public class SoundManager : MonoBehaviour
{
    private static SoundManager _instance;

    private AudioSource m_Music;
    private AudioSource m_Sound;

    public static SoundManager Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        if (_instance == null)
        {
            // Only the first instance becomes the singleton; later ones stay in the scene but are
            // never returned by Instance.
            _instance = this;
        }
    }

    public void Init(AudioSource music, AudioSource sound)
    {
        m_Music = music;
        m_Music.loop = true;
        m_Sound = sound;
        //设置面板第一次打开时从PlayerPrefs恢复音量，没有保存过就存下当前音量
        if (!PlayerPrefs.HasKey("MusicVolume"))
        {
            PlayerPrefs.SetFloat("MusicVolume", MusicVolume);
        }
        if (!PlayerPrefs.HasKey("SoundVolume"))
        {
            PlayerPrefs.SetFloat("SoundVolume", SoundVolume);
        }
        MusicVolume = PlayerPrefs.GetFloat("MusicVolume");
        SoundVolume = PlayerPrefs.GetFloat("SoundVolume");
        UpdateMute();
    }

    /// <summary>
    /// 按设置面板的开关静音：PlayerPrefs "BgSound"、"EfSound" 为 -1 即关
    /// </summary>
    public void UpdateMute()
    {
        // A missing key reads as 0, so both sources play until the settings set a switch to -1.
        m_Music.mute = PlayerPrefs.GetInt("BgSound") == -1;
        m_Sound.mute = PlayerPrefs.GetInt("EfSound") == -1;
    }

    /// <summary>
    /// 背景音乐音量（0~1）
    /// </summary>
    public float MusicVolume
    {
        get { return m_Music.volume; }
        set { m_Music.volume = value; }
    }

    /// <summary>
    /// 音效音量（0~1）
    /// </summary>
    public float SoundVolume
    {
        get { return m_Sound.volume; }
        set { m_Sound.volume = value; }
    }

    /// <summary>
    /// 循环播放背景音乐，已在播放同一首时不重头开始
    /// </summary>
    public void PlayMusic(AudioClip clip)
    {
        // Checking isPlaying too means a stopped source restarts the same clip from its beginning.
        if (m_Music.clip == clip && m_Music.isPlaying)
        {
            return;
        }
        m_Music.clip = clip;
        m_Music.Play();
    }

    public void PlayButtonSound()
    {
        PlaySound("Sound/Button");
    }

    /// <summary>
    /// 播放Resources下的音效
    /// </summary>
    public void PlaySound(string path)
    {
        m_Sound.PlayOneShot(Resources.Load<AudioClip>(path));
    }
}
