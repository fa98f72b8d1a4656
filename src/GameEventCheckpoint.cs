/*
 * Completes a CheckPoint from game events instead of a polled field. SCENE_START fires in Start,
 * and GAME_STARTED and GAME_OVER hook the matching GameController events. Every other event
 * watches state changes, comparing the previous state with the new one. Completing unhooks all
 * handlers before the base completion runs, and destroying the object unhooks them too.
 */
using UnityEngine;

[System.Serializable]
public class GameEventCheckpoint : CheckPoint {

	public GameEvent onGameEvent;

	private GameStates currentState;
	private GameController game;

	#region overrides
	protected override void Awake () {
		base.Awake();
		// Cleared after base.Awake, so the base Update never polls a field for this type.
		checkForComponentValue = false;

		if(onGameEvent == GameEvent.SCENE_START){
			return;
		}

		game = GameController.current;
		// The state at subscription time is the baseline for the first change.
		currentState = game.state;

		// Handling delegates
		if(onGameEvent == GameEvent.GAME_STARTED){
			game.onGameStarted += onGameStart;
		}else if(onGameEvent == GameEvent.GAME_OVER){
			game.onGameOver += onGameOver;
		}else{
			game.onStateChanged += onStateChange;
		}

	}

	protected override void Start () {

		// sceneStart is special and happens right away
		if(onGameEvent == GameEvent.SCENE_START){
			OnCheckPointDone();
			return;
		}

		base.Start();
	}

	protected void onGameStart(){

		OnCheckPointDone(this);
		
	}

	protected void onGameOver(){
		
		OnCheckPointDone(this);
		
	}

	protected void onStateChange(){
		if(isActivated && !enableMultipleActivation) // if already activated and multiple activation not allowed, return.
			return;

		// if game state has changed
		if(currentState != game.state){
			switch(onGameEvent){
				case (GameEvent.SWORD_OUT) : 
					// has entered combat state
					if(game.state == GameStates.Combat){
						OnCheckPointDone(this);
					}
					break;
				case (GameEvent.SWORD_IN) : 
					// SWORD_IN fires when the state has just left Combat, because currentState
					// still holds the old state here.
					if(currentState == GameStates.Combat){
						OnCheckPointDone(this);
					}
					break;

				case (GameEvent.ENTERED_COMBAT) : 
					// has entered combat state
					if(game.state == GameStates.Combat){
						Combat c = (Combat)game.getGameState();
						if(c.combatQueue != null){
							OnCheckPointDone(this);
						}
					}
					break;
				case (GameEvent.EXIT_COMBAT) :
					// has entered combat state
					if(game.state == GameStates.Combat){
						Combat c = (Combat)game.getGameState();
						if(c.combatQueue != null){
							// EXIT_COMBAT waits for the combat queue to finish; onCombatComplete
							// then completes the checkpoint.
							c.combatQueue.onComplete += onCombatComplete;
						}
					}
					break;
			}
		}

		// set state again
		currentState = game.state;
	}

	protected void onCombatComplete(){
		// now change state
		if(onGameEvent == GameEvent.EXIT_COMBAT){
			OnCheckPointDone(this);
		}
	}
	protected override void Update () {
		base.Update(); // go through standard update cycle.


	}

	public override void OnCheckPointDone(MonoBehaviour activator = null){
		disable();
		base.OnCheckPointDone(activator);
	}

	private void disable(){
		// SCENE_START never subscribed and never set game, so there is nothing to remove.
		if(onGameEvent == GameEvent.SCENE_START)
			return;
		
		game.onGameStarted -= onGameStart;
		
		game.onGameOver -= onGameOver;
		
		game.onStateChanged -= onStateChange;

	}

	void OnDestroy () {
		disable();
	}
	#endregion
}
