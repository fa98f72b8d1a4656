/*
 * Runs the exploration state. DRAW enters combat, TAP asks Louise for directions and META_1
 * returns to the main menu. Once the hero has a sword, push-away and shield inputs play sounds,
 * and holding PROTECT switches the environment low-pass filter.
 */
using UnityEngine;

public class Explore : GameState {

	protected Louise.States startLouiseState;
	
	protected Hero hero;

	public override void  Initialize ()
	{
		// Louise's state on entry is saved here and restored in Destroy, so changes made during
		// exploration do not outlast it.
		startLouiseState = Louise.current.currentState;
		
		game.input.MoveAxesConfig();		

		game.ResetControls();
		
		hero = Hero.current;

	}
	
	public override void  Update ()
	{
		if( input.justDid(InputActionName.META_1) != null ){
			game.ReturnToMainMenu ();
			return;
		}

		if (input.justDid (InputActionName.DRAW) != null) {
			// Returning at once means no other input is read in the frame that starts combat.
			game.StartState (GameStates.Combat);
			return;
		}

		if (input.justDid (InputActionName.TAP) != null) {
			Louise.current.GiveDirections ();
		}


		// The push-away and shield sounds play only once the hero has a sword.
		if (input.justDid(InputActionName.PUSHAWAY) != null && hero.hasSword) {
			Sound pushawaySound = AudioManager.instance.getRandomSoundByCategory ("blake_pushback");
			if (pushawaySound != null)
				pushawaySound.playOneShot (audioSelf, -1f);
		}

		if( GameController.current.input.hasDone(InputActionName.PROTECT) != null && hero.hasSword )
		{
			Sound shieldOffSound = AudioManager.instance.getRandomSoundByCategory ("blake_shieldOff");
			if (shieldOffSound != null) 
				shieldOffSound.playOneShot (audioSelf, -1f);
		}
		if( input.justDid(InputActionName.PROTECT) != null && hero.hasSword )
		{
			Sound shieldSound = AudioManager.instance.getRandomSoundByCategory ("blake_shield");
			if (shieldSound != null) 
				shieldSound.playOneShot (audioSelf, -1f);
		}
		if (hero != null && hero.hasSword)
		{
			protectionActive = !(input.isDoing(InputActionName.PROTECT) == null);
		}


	}
	
	protected bool _protectionActive = false;
	public bool protectionActive
	{
		get
		{
			return _protectionActive;
		}
		set
		{
			if (value == _protectionActive) return;

			_protectionActive = value;		
			// Holding PROTECT sets EnvironmentCutoff to ON and releasing sets it to OFF. The
			// setter writes only on a change.
			if (_protectionActive)
			{
				Hero.current.masterMix.SetFloat ("EnvironmentCutoff", LowPassFrequencies.ON);
			}
			else
			{
				Hero.current.masterMix.SetFloat ("EnvironmentCutoff", LowPassFrequencies.OFF);
			}

		}
	}
	
	public void OnFollowing ()
	{
	}
	
	public override void Destroy ()
	{
		// The flag is synced with the current button state before leaving.
		protectionActive = !(input.isDoing(InputActionName.PROTECT) == null);
		Louise.current.currentState = startLouiseState;
		
		base.Destroy();
	}
}
