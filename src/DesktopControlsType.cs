/*
 * Chooses whether desktop play uses the keyboard or a gamepad.
 */
using UnityEngine;

public enum DesktopControlsType
{
	KEYBOARD,
	GAMEPAD
}
