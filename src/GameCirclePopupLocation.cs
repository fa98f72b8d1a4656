/*
 * Six screen spots, in a bottom row or a top row, where a popup can appear.
 */
using UnityEngine;

public enum GameCirclePopupLocation
{
	BOTTOM_LEFT,
	BOTTOM_CENTER,
	BOTTOM_RIGHT,

	TOP_LEFT,
	TOP_CENTER,
	TOP_RIGHT,
}
