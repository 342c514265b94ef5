using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Persistent singleton that plays one background track at a time through its AudioSource and
/// fades it in and out. The on/off volume is stored like SoundManager's.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class MusicManager : MonoBehaviour
{
    // Track names pair with the clips of the same index.
    public List<string> trackNames;
    public List<AudioClip> tracks;

    public float volume = 1.0f;
    public string preferenceName = "bgm_volume";

    private AudioSource audioSource;
    private string currentTrack;

    // The fade scales the volume from 0 to 1; it moves toward fadeTarget at fadeSpeed per second.
    private float fadeLevel;
    private float fadeTarget;
    private float fadeSpeed;

    public static MusicManager Instance { get; private set; }

    public void Awake()
    {
        // A duplicate created by reloading a scene destroys itself, so only the first instance
        // survives.
        if (Instance != null && Instance != this)
        {
            Destroy(this.gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(this.gameObject);

        audioSource = GetComponent<AudioSource>();
        audioSource.loop = true;
        audioSource.volume = 0.0f;

        volume = PlayerPrefs.GetFloat(preferenceName, volume);
    }

    /// <summary>
    /// Starts the named track from silence; asking for the track already playing keeps it going.
    /// </summary>
    public void SetTrack(string trackName)
    {
        if (trackName == currentTrack)
        {
            return;
        }

        int index = trackNames.IndexOf(trackName);
        if (index == -1)
        {
            Debug.LogWarning("MusicManager: Tried to play undefined track: " + trackName);
            return;
        }

        currentTrack = trackName;
        fadeLevel = 0.0f;
        audioSource.clip = tracks[index];
        audioSource.volume = 0.0f;
        audioSource.Play();
    }

    public void FadeIn(float seconds)
    {
        Fade(1.0f, seconds);
    }

    public void FadeOut(float seconds)
    {
        Fade(0.0f, seconds);
    }

    private void Fade(float target, float seconds)
    {
        fadeTarget = target;
        fadeSpeed = (seconds > 0.0f) ? 1.0f / seconds : float.MaxValue;
    }

    /// <summary>
    /// Unscaled time, so fades go on while the game is paused.
    /// </summary>
    void Update()
    {
        if (fadeLevel < fadeTarget)
        {
            fadeLevel = Mathf.Min(fadeTarget, fadeLevel + fadeSpeed * Time.unscaledDeltaTime);
        }
        else if (fadeLevel > fadeTarget)
        {
            fadeLevel = Mathf.Max(fadeTarget, fadeLevel - fadeSpeed * Time.unscaledDeltaTime);
        }

        audioSource.volume = volume * fadeLevel;
    }

    public void SwitchVolume()
    {
        volume = (volume > 0.0f) ? 0.0f : 1.0f;
        PlayerPrefs.SetFloat(preferenceName, volume);
        PlayerPrefs.Save();
    }

    public bool IsVolumeOn()
    {
        return (volume > 0.0f);
    }
}
