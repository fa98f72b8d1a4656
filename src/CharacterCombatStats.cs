/*
 * Combat stats on top of the base character stats; copyFrom extends the base copy with these
 * fields.
 */
using UnityEngine;

[System.Serializable]
public class CharacterCombatStats : CharacterStats
{
	public bool bIsUnblockable = false;
	public int attack = 10;
	public int defense = 5;
	public int armor = 2;
	
	public CharacterCombatStats ()
	{
		
	}
	
	public override void copyFrom (CharacterStats stats)
	{
		base.copyFrom (stats);
		
		// Callers must pass a CharacterCombatStats, since the as-cast yields null otherwise.
		CharacterCombatStats combatstats = stats as CharacterCombatStats;
		
		attack = combatstats.attack;
		defense = combatstats.defense;
		armor = combatstats.armor;
		bIsUnblockable = combatstats.bIsUnblockable;
	}
}
