/*
 * Starts a combat when its checkpoint validates: the queue and a completion callback go to
 * Combat's static fields before the Combat state starts, and once combat completes, isDone blocks
 * any repeat.
 */
using UnityEngine;


public class StartCombatOnCheckpoint : MonoBehaviour {

	public CheckPoint checkpoint;
	
	public EnemyCombatQueue combatQueue;

	public bool isDone;

	void Start()
	{
		if(checkpoint != null)
		{
			checkpoint.RegisterGameObject(gameObject);
		}
	}
	
	void OnCheckPointValidation(CheckPoint c)
	{
		if(isDone)
		{
			return;
		}

		if(checkpoint == c)
		{
			GameController g = GameController.current;

			Combat.nextCombatQueue = combatQueue;
			Combat.onCombatCompleteAction = onCombatComplete;
			g.StartState(GameStates.Combat);
		}
	}

	private void onCombatComplete()
	{
		combatQueue = null;
		isDone = true;
	}
}
