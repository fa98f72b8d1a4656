/*
 * Nine screen anchor points arranged in a three-by-three grid.
 */
using UnityEngine;

public enum ScreenPosition
{
	UpperLeft,
	UpperMiddle,
	UpperRight,
	
	Left,
	Middle,
	Right,
	
	LowerLeft,
	LowerMiddle,
	LowerRight
}
