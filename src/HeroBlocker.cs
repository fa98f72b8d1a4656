/*
 * While enabled, overrides the game controller's forward, backward and turn permissions; disabling
 * restores them. A locked flag makes repeated Lock or Unlock calls do nothing. Unlock writes back
 * either the saved permissions or valuesOnDisable for all three.
 */
using UnityEngine;

public class HeroBlocker : MonoBehaviour {

	GameController game;
	public bool blockMovement = true;
	public bool blockRotation = true;
	private bool oldAllowMoveForward, oldAllowMoveBackward, oldAllowMoveTurn;
	public bool oldValuesOnDisable = false;
	public bool valuesOnDisable = true;
	bool locked = false;

	bool isEnabledAtStart = false;
	bool hasBeenDisabledOnce = false;

	void Awake()
	{
		game = GameController.current;
	}

	void Start()
	{
		// The first OnEnable runs before Start and only sets the flag, so the first lock happens
		// here.
		if(isEnabledAtStart) Lock();
	}

	void OnEnable()
	{
		isEnabledAtStart = true;
		// On later re-enables Start does not run again, so the lock is applied directly.
		if(hasBeenDisabledOnce) Lock();
	}



	public void Lock()
	{
		if(locked) return;
		
		// Saved before overriding, so Unlock can restore them when oldValuesOnDisable is set.
		oldAllowMoveForward = game.allowMoveForward;
		oldAllowMoveBackward = game.allowMoveBackward;
		oldAllowMoveTurn = game.allowMoveTurn;
		// Forward and backward both take the same value; blockMovement true forbids both.
		game.allowMoveBackward = game.allowMoveForward = !blockMovement;
		game.allowMoveTurn = !blockRotation;
		
		locked = true;
	}
	
	public void Unlock()
	{
		if(!locked) return;
		
		if(oldValuesOnDisable == true)
		{
			game.allowMoveForward = oldAllowMoveForward;
			game.allowMoveBackward = oldAllowMoveBackward;
			game.allowMoveTurn = oldAllowMoveTurn;
		}
		else
		{
			game.allowMoveForward = game.allowMoveBackward = valuesOnDisable;
			game.allowMoveTurn = valuesOnDisable;
		}
		
		
		locked = false;
	}
	
	void OnDisable()
	{
		Unlock();
		hasBeenDisabledOnce = true;
	}



}
