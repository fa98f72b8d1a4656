/*
 * Names game-wide events such as starting, drawing or sheathing the sword, and combat.
 */
using UnityEngine;

public enum GameEvent
{
	GAME_STARTED,
	SWORD_OUT,
	SWORD_IN,
	ENTERED_COMBAT,
	EXIT_COMBAT,
	GAME_OVER,
	SCENE_START

}
