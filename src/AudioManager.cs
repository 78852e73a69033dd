using UnityEngine;

/// <summary>
/// Plays the game's sounds, loaded by name through AssetManager, on one AudioSource.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance = null;

    private AudioSource audioSource;

    void Awake()
    {
        Instance = this;
        audioSource = gameObject.AddComponent<AudioSource>();
    }

    public void PlayAudioClip(string name, float volume)
    {
        audioSource.PlayOneShot(AssetManager.Instance.LoadAudioClip(name), volume);
    }
}
