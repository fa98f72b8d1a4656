/*
 * Classifies a character as hero, enemy, NPC, ally or default.
 */
using UnityEngine;

public enum CharacterType 
{
	HERO,
	ENEMY,
	NPC,
	ALLY,
	DEFAULT,
}
