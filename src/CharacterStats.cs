/*
 * Serializable per-character numbers; copyFrom overwrites level, lives, hp and strength from
 * another instance but leaves type untouched.
 */
using UnityEngine;
using System;

[System.Serializable]
public class CharacterStats
{
	[HideInInspector] public CharacterType type = CharacterType.DEFAULT;

	public int level = 1;
	public int lives = 10;
	public int hp = -1;

	public int strength = 5;

	public virtual void copyFrom(CharacterStats stats){
		level 			= 	stats.level;
		lives 			= 	stats.lives;
		hp 				= 	stats.hp;
		
		strength 		= 	stats.strength;
		
	}
}
