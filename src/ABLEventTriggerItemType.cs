/*
 * Lists the actions an event trigger item can perform: enabling objects, checkpoints, audio play,
 * stop and loop combinations, movement, dialogue and audio library registration.
 */
using UnityEngine;
using System;

[Serializable]
/// <summary>
/// Event trigger item type. A separate piece of logic can be implmemented for each one;
/// </summary>
public enum ABLEventTriggerItemType
{
	EnableDisable,
	ActivateCheckpoint,
	PlayAudioObject,
	StopAudioObject,
	PlayStopAudioObject,
	StopPlayAudioObject,
	PlayLoopAudioObject,
	PlayLoopStopAudioObject,
	StopPlayLoppeAudioObject,
	StartMoveObject,
	StartDialogue,
	EnableGameObject,
	DisableGameObject,
	BlakeSwordTRUE,
	BlakeSwordFALSE,
	ActivateSource,
	DeactivateSource,
	RegisterAudioLibrary,
	UnregisterAudioLibrary,
}
