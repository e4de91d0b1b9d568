using UnityEngine;

/// <summary>
/// Plays the background music and the sound effects through two AudioSources on its object: the
/// first for music (looping), the second for sounds. Clips are loaded from Resources by path.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager Inst;

    AudioSource MusicSource;
    AudioSource SoundSource;

    void Awake()
    {
        Inst = this;
        DontDestroyOnLoad(gameObject);

        // Missing sources are added, so the object works with fewer than two.
        AudioSource[] sources = GetComponents<AudioSource>();
        MusicSource = sources.Length > 0 ? sources[0] : gameObject.AddComponent<AudioSource>();
        SoundSource = sources.Length > 1 ? sources[1] : gameObject.AddComponent<AudioSource>();

        MusicSource.loop = true;
        MusicSource.playOnAwake = false;
        SoundSource.loop = false;
        SoundSource.playOnAwake = false;
    }

    /// <summary>
    /// Replaces the music with the clip at Resources/path, looping; a missing clip leaves no
    /// music playing.
    /// </summary>
    public void PlayMusic(string path)
    {
        AudioClip clip = Resources.Load(path, typeof(AudioClip)) as AudioClip;

        MusicSource.Stop();
        MusicSource.clip = clip;
        if (clip != null)
            MusicSource.Play();
    }

    /// <summary>
    /// Plays the sound at Resources/path once; a missing clip plays nothing.
    /// </summary>
    public void PlayAudio(string path)
    {
        AudioClip clip = Resources.Load(path, typeof(AudioClip)) as AudioClip;
        if (clip == null)
            return;

        SoundSource.clip = clip;
        SoundSource.Play();
    }

    public void MuteMusic(bool mute)
    {
        MusicSource.mute = mute;
    }

    public void MuteAudio(bool mute)
    {
        SoundSource.mute = mute;
    }
}
