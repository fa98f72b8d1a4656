/*
 * Names four relative directions, front, back, left and right, plus NULL.
 */
using UnityEngine;

public enum Direction 
{
	FRONT,
	BACK,
	LEFT,
	RIGHT,

	//where applicable. Use when nothing is selected
	NULL,
}
