/*
 * Serializable list of the top-level modes the game can be in.
 */
using UnityEngine;

[System.Serializable]
public enum GameStates
{
	Menu,
	Explore,
	Combat,
	Cinematic,
	GameState,
	Instructions,
	NULL,
	Credits
}
