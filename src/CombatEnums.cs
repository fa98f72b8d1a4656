/*
 * Defines combat step kinds, attack directions, and whether a step is an action or a reaction.
 */
using UnityEngine;
using System;

[Serializable]
public enum CombatSequenceStepType
{
	WATCHFUL,
	ARM,
	ATTACK,
	PUSHBACK,
	HURT,
	DIE,
	SOUND,
	RIPOSTE,
	PROTECTED,
	INTRO,
    NONE,
    CYCLE
}

[Serializable]
public enum CombatDirection
{
	NORTH,
	EAST,
	SOUTH,
	WEST,
	HIT_DIRECTION,
	MENUVOICE
}

public enum CombatSequenceStepCategory
{
	ACTION,
	REACTION
}
