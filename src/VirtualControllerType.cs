/*
 * Chooses the on-screen controller style: a joystick or a two-step control.
 */
using UnityEngine;
using UnityEngine.UI;

public enum VirtualControllerType
{
	JOYSTICK,
	TWOSTEPCONTROL,
	NONE,
}
