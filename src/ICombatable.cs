/*
 * Contract for combatants: they expose their stats, take a hit from another combatant, and can be
 * pushed back by an amount.
 */
using UnityEngine;

/// <summary>
/// ICombatable is the base interface that defines basic functionality needed by a a class that is un a combat mode.
/// </summary>
public interface ICombatable
{
	CharacterCombatStats combatStats	{ get; }
	
	void ReceiveHit (ICombatable other);
	
	void PushBack (ICombatable other, float amount);
}
