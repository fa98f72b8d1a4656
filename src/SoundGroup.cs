/*
 * Sorts sounds into effects, voice, cinematic and background music.
 */
using UnityEngine;

public enum SoundGroup
{
	SFX,
	VOICE,
	CINEMATIC,
	BGM
}
