/*
 * Plays named sound effects through a fixed pool of AudioSource channels and remembers an effects
 * volume in PlayerPrefs. Awake keeps a single persistent instance, maps clip names to clips,
 * zeroes a per-sound play counter and builds the channels. Play picks the next idle channel in
 * round-robin order and caps simultaneous copies of one sound. A coroutine then lowers that
 * sound's counter once the clip's length has passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{

    public List<string> soundNames;
    public AudioClip[] sounds;

    private AudioSource[] channels;
    private int channelIndex;

    public bool soundOn = true;

    public float volume = 1.0f;
    public bool ScaleOutputVolume = true;

    public string preferenceName = "sfx_volume";
    public bool initialVolumeFromPreference = true;
    public bool useFilenameAsSoundName = true;

    public void Awake()
    {
        // A second manager, such as one from a reloaded scene, destroys its own object so the
        // first instance survives.
        if (Instance != null && Instance != this)
        {
            Destroy(this.gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(this.gameObject);

        // Field initialisers run before Awake, so numberOfChannels here is already its inspector
        // value, 16 by default.
        channels = new AudioSource[numberOfChannels];

        for (int m =0; m < sounds.Length; m++)
        {
                // Dictionary.Add throws on a repeated key, so clip names, or the entries in
                // soundNames, must be unique.
                if (useFilenameAsSoundName)
                {
                    this.soundNames.Add(sounds[m].name);
                    this.soundMap.Add(sounds[m].name, sounds[m]);
                }
                else
                {
                    this.soundMap.Add(soundNames[m], sounds[m]);
                }

            // Every name gets a zero count here so Play can index currentlyPlayingCount without a
            // missing-key check.
            currentlyPlayingCount.Add(soundNames[m], 0);

        }
        for (int n = 0; n < numberOfChannels; n++)
        {
            GameObject g = new GameObject();
            g.name = "Channel" + n;
            g.transform.parent = transform;
            AudioSource aSource = g.AddComponent<AudioSource>();
            // Linear rolloff with zero spatial blend and zero Doppler makes each channel play as
            // flat 2D sound.
            aSource.rolloffMode = AudioRolloffMode.Linear;
            aSource.spatialBlend = 0.0f;
            aSource.dopplerLevel = 0.0f;
            g.GetComponent<AudioSource>().loop = false;
            channels[n] = g.GetComponent<AudioSource>();
        }

        DontDestroyOnLoad (this.transform.gameObject);

        if (initialVolumeFromPreference)
            volume = GetVolumePreference();
    }

    public static SoundManager Instance { get; private set; }

    public void SwitchVolume()
    {
        // Any positive volume, such as 0.3, becomes 0, and 0 becomes 1; the result is saved at
        // once.
        volume = (volume > 0.0f) ? 0.0f : 1.0f;
        SaveVolumePreference(volume);
    }


    public bool IsVolumeOn()
    {
        return (volume > 0.0f);
    }

    public float GetVolumePreference()
    {
        // When no preference is stored yet, the current field value is returned.
        return PlayerPrefs.GetFloat(preferenceName, volume);
    }

    public void SaveCurrentVolumePreference()
    {
        SaveVolumePreference(volume);
    }

    public void SaveVolumePreference(float v)
    {
        PlayerPrefs.SetFloat(preferenceName, v);
        PlayerPrefs.Save();
    }


    private Dictionary<string, AudioClip> soundMap = new Dictionary<string, AudioClip>();


    public int maxSimlutSfxOfOneType = 4;

    private Dictionary<string, int> currentlyPlayingCount = new Dictionary<string, int>();

    public int numberOfChannels = 16;  // max number of channels open at once.

    public bool SoundExists(string soundname)
    {
        return soundMap.ContainsKey(soundname);
    }

    public void Play(string soundname)
    {
        // This passes the manager's volume field at normal pitch.
        Play(soundname, volume, 1.0f);
    }

    public void PlayOpenWindowSound() {
        Play("Fantasy_Bass_Tone_Ding");
    }

    /// <summary>
    /// Here the volume parameter hides the field of the same name.
    /// </summary>
    public void Play(string soundname, float volume, float pitch)
    {
        if (!soundMap.ContainsKey (soundname))
        {
            Debug.LogWarning("SoundManager: Tried to play undefined sound: "+soundname);
            return;
        }
        
        if (soundOn) {

            // The test is strictly greater than, so with the default of 4 a fifth copy can still
            // start and a sixth is refused.
            if (currentlyPlayingCount[soundname] > maxSimlutSfxOfOneType) return;
            
            int skip = 0;
            // The search starts at channelIndex and skips busy channels. After numberOfChannels
            // busy channels in a row the sound is dropped.
            for (;;)
            {
                // are we all maxed out?
                if (skip >= numberOfChannels) 
                {
                    return;
                }
                else if (channels [channelIndex].isPlaying)
                {
                    incrementChannelIndex();
                    skip++;
                } 
                else 
                {
                    break; 
                }
            }
            
            // now we know we have an available audio channel
            channels [channelIndex].pitch = pitch;
            channels [channelIndex].volume = volume;

            // scale the output volume to be more natural.
            float jiggered = volume;
            if (ScaleOutputVolume) {
                jiggered = this.ScaleVolume(volume);
            }
            
            channels [channelIndex].PlayOneShot (soundMap [soundname], jiggered);

            currentlyPlayingCount[soundname]++;

            // The coroutine is started by name, which relies on the method name below staying
            // exactly the same.
            StartCoroutine("decrementPlayCountInFuture", soundname);

            // Advancing after a play spreads sounds across the channels rather than reusing the
            // one just started.
            incrementChannelIndex();   // CYCLE THROUGH CHANNELS
        }                   
    }

    public void Play(string soundname, float volume)
    {
        Play(soundname, volume, 1.0f);
    }

    /// <summary>
    /// Will allow us to raise our linear volume setting by a power factor, for
    /// a more natural feeling volume curve.
    /// </summary>
    /// <returns>The volume.</returns>
    /// <param name="v">V.</param>
    public float ScaleVolume(float v) {
        // The fourth power bends the curve, so 0.5 becomes 0.0625 and 1 stays 1. Clamp01 keeps the
        // result within 0 to 1.
        v = Mathf.Pow(v, 4);
        return Mathf.Clamp01(v);
    }

    private void incrementChannelIndex() 
    {
        // With 16 channels, index 15 wraps to 0.
        if (this.channelIndex < this.channels.Length - 1)
        {
                this.channelIndex++;
        }
        else
        {
            this.channelIndex = 0;
        }
    }

    // every time a soundeffect stops playing, decrement that sound
    // from our playingCount. This allows us to prevent too many
    // duplicate sounds from playing simultaneously.
    private IEnumerator decrementPlayCountInFuture(string soundname) {
        // WaitForSeconds runs on scaled time, so while paused at a time scale of 0 the count is
        // lowered at once instead of waiting.
        if (Time.timeScale > 0.0f) {
            yield return new WaitForSeconds (soundMap[soundname].length);
        }

        if (currentlyPlayingCount [soundname] > 0) {
            currentlyPlayingCount [soundname]--;
        }
    }
}
