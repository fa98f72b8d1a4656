/*
 * Defines a serializable asset that records the settings of one audio GameObject, covering mute,
 * looping, volume, pitch, distance and doppler values, plus panner and channel names stored as
 * strings.
 */
using UnityEngine;

[System.Serializable]
public class AudioGameObjectBackupData : ScriptableObject
{
	/// <summary>
	/// The NULL member lets a record say that neither of the two filter kinds applies.
	/// </summary>
	public enum AudioGameObjectFilterType { TBE_FILTER, TBE_AMBIARRAY, NULL }

	public string audioGameObjectName;
	public AudioGameObjectFilterType type;
	public bool mute;
	public bool playOnAwake;
	public bool bypassListenerEffects;
	public bool loop;
	public float volume;
	public float pitch;
	public float roloff;
	public bool reverbZones;
	public string attenuation_mode;
	public float minimumDistance;
	public float maximumDistance;
	public bool maxDistanceMute;
	public bool doppler;
	public float dopplerIntensity;
	public bool roomModel;
	public bool autoDetect;
	public string sourcePanner;
	public string roomPanner;
	public string channel;

	/// <summary>
	/// The three placeholders are filled by string.Format; assetPath wraps the same pattern with
	/// the Resources folder prefix and the .asset extension, so both strings name the same asset.
	/// </summary>
	public static string assetResourcePath = "AudioGameObjectBackups/{0}_{1}_{2}";
	public static string assetPath = "Assets/Resources/" + assetResourcePath + ".asset";
}
