/*
 * Serializable data for one dialogue step: a clip, a target object, a delay and a duration, each
 * with a matching Extern field.
 */
using UnityEngine;

[System.Serializable]
public class DialogueSequenceItem
{
	public string name = "DialogueSequenceItem";
	public AudioClip audioClip;
	public bool DTPGPSuffix = false;
	public ExternAudioClip m_audioClip;
	public GameObject targetSource;
	public float delay;
	public ExternFloat m_delay;
	public bool useSoundDuration = true;
	public float duration;
	public ExternFloat m_duration;
}
