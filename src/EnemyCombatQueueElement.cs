/*
 * One enemy entry in a fight, holding its slot direction, enemy definition, step sequence, and
 * repeat and cycling settings; EnemyCombatQueue works on copies of it.
 */
using UnityEngine;

[System.Serializable]
public class EnemyCombatQueueElement
{
	public string name;
	public CombatDirection direction;
	
	
	public EnemyDefinition definition;
	
	[HideInInspector]public EnemyDefinitionData definitionData;
	
	public EnemyCombatSequence sequence;
	
	public int repeat = 0;
	public bool cycleWithPreviousEnemy = false;
	
	[HideInInspector]public int currentPlayCount = 0;
	
		public bool allowPushBack = true;
		
		public EnemyCombatQueueElement ()
		{
		}
		
		public void cloneSelf(GameObject go){
			setDefinitionData();
			sequence = EnemyCombatSequence.Clone(sequence, go);
		}
		
		/// <summary>
		/// Gives the element its own EnemyDefinitionData filled from the definition, which must be
		/// set.
		/// </summary>
		public void setDefinitionData(){
			EnemyDefinitionData data = new EnemyDefinitionData ();
			
			data.copyFrom (definition.data);
			
			definitionData = data;
		}
		
		
		/// <summary>
		/// Does not touch definitionData; setupCurrentQueueElement calls setDefinitionData right
		/// after.
		/// </summary>
		public void copyFrom (EnemyCombatQueueElement from)
		{
			name = from.name;
			direction = from.direction;
			definition = from.definition;
			sequence = from.sequence;
			allowPushBack = from.allowPushBack;
			repeat = from.repeat;
			cycleWithPreviousEnemy = from.cycleWithPreviousEnemy;
		}
}
