// Stand-in for Unity's engine (UnityEngine.AudioSource, AudioRolloffMode): no sound; what plays is recorded for the host.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AudioRolloffMode
	{
		Logarithmic,
		Linear,
		Custom
	}

	public class AudioSource : Behaviour
	{
		// Host API: one entry per Play or PlayOneShot since the last Engine.Reset.
		public struct PlayedSound
		{
			public string source;      // the AudioSource's object name
			public string clip;        // the clip's name
			public float volumeScale;  // PlayOneShot's scale (1 for Play)
			public float volume;       // the source's volume then
			public float pitch;
			public float time;         // Time.unscaledTime when it started
		}

		public static readonly List<PlayedSound> played = new List<PlayedSound>();
		static bool hooked;

		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public float spatialBlend;
		public float dopplerLevel = 1f;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;

		float playingUntil = float.NegativeInfinity;
		bool looping;

		// True while a sound is on: a looping Play, or clip.length / pitch seconds of unscaled time.
		public bool isPlaying
		{
			get { return looping || Time.unscaledTime < playingUntil; }
		}

		// Plays clip from its start (for ever when loop is set).
		public void Play()
		{
			if (clip == null) return;
			Record(clip, 1f);
			looping = loop;
			playingUntil = Time.unscaledTime + Length(clip);
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) return;
			Record(clip, volumeScale);
			float end = Time.unscaledTime + Length(clip);
			if (end > playingUntil) playingUntil = end;
		}

		float Length(AudioClip c)
		{
			float p = Mathf.Abs(pitch);
			return p > 0f ? c.length / p : c.length;
		}

		void Record(AudioClip c, float volumeScale)
		{
			if (!hooked)
			{
				hooked = true;
				Engine.Resetting += () => played.Clear();
			}
			played.Add(new PlayedSound
			{
				source = name,
				clip = c.name,
				volumeScale = volumeScale,
				volume = volume,
				pitch = pitch,
				time = Time.unscaledTime
			});
		}
	}
}
