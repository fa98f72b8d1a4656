// Stand-in for the Unity engine: the audio device (AudioSource, AudioClip, AudioListener, mixers); every sound that starts is recorded and printed.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; private set; }

		/// <summary>
		/// Keeps only the name and the length (samples over frequency); channels, stream and sample
		/// data are dropped, unlike Unity's clip.
		/// </summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, length = (float)lengthSamples / frequency };

		internal static AudioClip Make(string name, float seconds) => Create(name, (int)Math.Round(seconds * 44100), 1, 44100, false);
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume = 1;
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1, panStereo, spatialBlend, spread, minDistance = 1, maxDistance = 500, dopplerLevel = 1, reverbZoneMix = 1;
		public bool mute, loop, bypassEffects, bypassListenerEffects, bypassReverbZones, playOnAwake = true;
		public AudioMixerGroup outputAudioMixerGroup;
		[NonSerialized] AudioClip playing;
		[NonSerialized] float playStart, oneShotEnd = float.MinValue;

		static float Now => Time.realtimeSinceStartup;
		float Speed => Math.Max(0.01f, Math.Abs(pitch));

		public bool isPlaying => playing != null && (loop || Now < playStart + playing.length / Speed) || Now < oneShotEnd;

		void OnEnable()
		{
			if (playOnAwake && clip != null) Play();
		}

		public void Play()
		{
			if (clip == null) return;
			playing = clip;
			playStart = Now;
			Record(clip, volume);
		}

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1); }

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) return;
			oneShotEnd = Math.Max(oneShotEnd, Now + clip.length / Speed);
			Record(clip, volume * volumeScale);
		}

		public void Stop() { playing = null; oneShotEnd = float.MinValue; }

		void Record(AudioClip c, float vol) => Host.RecordSound(gameObject != null ? gameObject.name : name, c.name, vol * AudioListener.volume, mute);
	}
}

namespace UnityEngine.Audio
{
	// A mixer asset as the project holds it: its groups and snapshots are made with it, by name.
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();
		readonly Dictionary<string, AudioMixerSnapshot> snapshots = new Dictionary<string, AudioMixerSnapshot>();

		public AudioMixer(string name, string[] groupNames, string[] snapshotNames)
		{
			this.name = name;
			foreach (string g in groupNames) groups.Add(new AudioMixerGroup { name = g });
			foreach (string s in snapshotNames) snapshots[s] = new AudioMixerSnapshot { name = s };
		}

		/// <summary>
		/// Any name is accepted and true is returned, while Unity returns false for a parameter the
		/// mixer does not expose.
		/// </summary>
		public bool SetFloat(string name, float value) { floats[name] = value; return true; }
		public bool GetFloat(string name, out float value) => floats.TryGetValue(name, out value);
		public bool ClearFloat(string name) => floats.Remove(name);

		public AudioMixerGroup[] FindMatchingGroups(string subPath) => groups.FindAll(g => g.name.Contains(subPath)).ToArray();

		public AudioMixerSnapshot FindSnapshot(string name) => snapshots.TryGetValue(name, out AudioMixerSnapshot s) ? s : null;
	}

	public class AudioMixerGroup : Object
	{
		internal AudioMixerGroup() { }
	}

	public class AudioMixerSnapshot : Object
	{
		public static AudioMixerSnapshot Active;

		internal AudioMixerSnapshot() { }

		/// <summary>
		/// Switches at once and ignores timeToReach, where Unity blends over that many seconds; the
		/// static Active field has no Unity counterpart.
		/// </summary>
		public void TransitionTo(float timeToReach)
		{
			Active = this;
			Console.WriteLine("[mixer] snapshot " + name);
		}
	}
}
