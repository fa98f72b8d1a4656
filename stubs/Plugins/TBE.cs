// Stand-in for the TBE spatial-audio plug-in: the source filter keeps its settings as values; an ambisonic array plays its two clips through the engine's audio device;
// the plug-in's bottom progress bar keeps the last progress value (0 to 1).
using UnityEngine;

namespace TBE.Components
{
	public class TBE_SourceControl : MonoBehaviour
	{
		public float rollOffFactor = 1f;
		public bool dopplerToggle = true;
		public bool roomToggle = true;
	}

	public class TBE_AmbiArray : MonoBehaviour
	{
		public AudioClip clipWX, clipYZ;
		public bool playOnAwake = true;
		float _volume = 1f;
		bool _mute;
		AudioSource output;

		public float volume
		{
			get { return _volume; }
			set { _volume = value; if (output) output.volume = value; }
		}

		public bool mute
		{
			get { return _mute; }
			set { _mute = value; if (output) output.mute = value; }
		}

		public void Play()
		{
			if (!output)
			{
				output = gameObject.AddComponent<AudioSource>();
				output.playOnAwake = false;
			}
			output.volume = _volume;
			output.mute = _mute;
			if (clipWX) output.PlayOneShot(clipWX);
			if (clipYZ) output.PlayOneShot(clipYZ);
		}
	}
}

namespace TBE.UI.CustomUI
{
	public class UIBottomProgressBar : MonoBehaviour
	{
		public float progress;

		public void Progress(float value)
		{
			progress = value;
		}
	}
}
