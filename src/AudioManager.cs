using Fireboy;
using UnityEngine;

/// <summary>
/// Plays clips by name: music loops on its own source, sound effects play once on the other.
/// </summary>
public class AudioManager : SingletonMonoBehaviour<AudioManager>
{
    [SerializeField] AudioClip[] clips;
    [SerializeField] AudioSource musicSource;
    [SerializeField] AudioSource soundSource;

    AudioClip GetClip(string clipName)
    {
        return System.Array.Find(clips, clip => clip.name == clipName);
    }

    public void PlayMusic(string clipName)
    {
        AudioClip clip = GetClip(clipName);
        // The music already playing goes on rather than restarting.
        if (musicSource.isPlaying && musicSource.clip == clip)
        {
            return;
        }
        musicSource.clip = clip;
        musicSource.loop = true;
        musicSource.Play();
    }

    public void Shot(string clipName)
    {
        soundSource.PlayOneShot(GetClip(clipName));
    }
}
