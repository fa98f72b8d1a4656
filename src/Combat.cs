/*
 * Runs the combat game state. Initialize takes the pending enemy queue and completion callback
 * from static fields, locks Louise, starts the heartbeat and breathing coroutines and starts the
 * queue on CombatSystem. Each Update turns protect, push-away and directional attack inputs into
 * shield filtering, pushbacks, ripostes or hits on the current enemy, and picks sounds from the
 * queue's step type and direction. When the queue completes, onQueueComplete runs the callback and
 * switches to Explore. Destroy releases the lock, resets the audio filters, detaches from the
 * queue and stops the coroutines.
 */
using UnityEngine;
using System.Collections;


public class Combat : GameState
{

	protected GameObject hero;

	/// <summary>
	/// Handles kept so that Destroy can stop the two endless coroutines started in Initialize.
	/// </summary>
	protected IEnumerator beatingHeartIE;
	protected IEnumerator breathIE;

	/// <summary>
	/// Other code sets these before entering this state. Initialize moves each value into the
	/// instance fields below and nulls the static, so one queue and one callback serve a single
	/// combat.
	/// </summary>
	public static EnemyCombatQueue nextCombatQueue;
	public static System.Action onCombatCompleteAction;

	/// <summary>
	/// True only while this state holds one increment of Louise's stateLock, so Destroy releases
	/// exactly what Initialize took.
	/// </summary>
	private bool lockedLouise;

	public EnemyCombatQueue combatQueue;
	public System.Action onCombatComplete;

	protected Color combatColor = new Color(1f, 0.2f, 0f);
	protected Color protectColor = Color.green;
	private float swordHitDelay = 0.2f;
	private float defaultSlotsVolume = 1f; // the original attack slot volume
	private float environmentalVolumeModifier = 0.4f;

	public override void Initialize ()
	{
		base.Initialize();

		var baseSlot = HeroCombatSlot.getSlot(CombatDirection.NORTH);
		if (baseSlot != null)
			defaultSlotsVolume = baseSlot.audioSource.volume;

		// Clearing the statics after the hand-off stops a later combat from picking up the same
		// queue or callback.
		combatQueue = nextCombatQueue;
		nextCombatQueue = null;

		onCombatComplete = onCombatCompleteAction;
		onCombatCompleteAction = null;

		game.input.MoveAxesConfig();
		game.StopControl(false);

		Louise.current.currentState = Louise.States.Idle;
		// The lock is incremented rather than set, so other holders keep theirs. Destroy
		// decrements it.
		Louise.current.stateLock++;
		lockedLouise = true;

		Sound swordDrawSound = AudioManager.instance.getRandomSoundByCategory ("sword_draw");
		if (swordDrawSound != null)
			swordDrawSound.playOneShot (game.audioSourceSelf, -1f);

		hero = Hero.current.gameObject;

		game.input.AttackAxesConfig();

		// The coroutines run on the GameController rather than on this ScriptableObject, and they
		// loop until Destroy stops them.
		game.StartCoroutine(beatingHeartIE = BeatingHeartCoroutine());
		game.StartCoroutine(breathIE = BreathCoroutine());

		if (combatQueue != null)
		{
			GameController.current.analytics.SendEvent("game.combat", "name", combatQueue.name, "scene", SceneConfig.currentFullSceneName);
			CombatSystem.current.StartQueue(combatQueue);
			// The completion handler is attached only when a queue was handed over.
			CombatSystem.current.currentQueue.onComplete += onQueueComplete;
		}
		Hero.current.FilterON();
	}

	private void onQueueComplete ()
	{
		// Only a combat-type area has its queue cleared here, while Destroy clears the queue of
		// any current area.
		if (game.currentArea != null && game.currentArea.type == EventArea.EventAreaTypes.COMBAT)
			game.currentArea.combatQueue = null;

		if (onCombatComplete != null)
		{
			// The callback is invoked before the state switch and then nulled, so it runs at most
			// once per queue.
			onCombatComplete();
			onCombatComplete = null;
		}

		combatQueue = null;
		game.StartState(GameStates.Explore);
	}

	private HeroCombatSlot slot;
	private CombatDirection dir;
	private string soundname;
	private string soundNameSuffix;
	private bool canHit;
	private bool watchful;

	public override void Update ()
	{
		// hasDone reports the release and justDid the press, so the shield-off and shield sounds
		// mark the two edges of holding PROTECT.
		if( input.hasDone(InputActionName.PROTECT) != null )
		{
			Sound shieldOffSound = AudioManager.instance.getRandomSoundByCategory ("blake_shieldOff");
			if (shieldOffSound != null) 
				shieldOffSound.playOneShot (audioSelf, -1f);
		}
		if( input.justDid(InputActionName.PROTECT) != null )
		{
			Sound shieldSound = AudioManager.instance.getRandomSoundByCategory ("blake_shield");
			if (shieldSound != null) 
				shieldSound.playOneShot (audioSelf, -1f);
		}

		// This is assigned every frame, but the setter touches the mixer only when the held state
		// flips.
		protectionActive = !(input.isDoing(InputActionName.PROTECT) == null);

		if (!CombatSystem.isRunning)
		{
			// for the prototype state, press space to end the combat.
			if (input.justDid(InputActionName.DRAW) != null) {
				game.StartState(GameStates.Explore);
				return;
			}
			else if ( input.justDid(InputActionName.META_1) != null ){
				game.ReturnToMainMenu ();
				return;
			}
		}

		if (input.justDid(InputActionName.PUSHAWAY) != null) {

			// The pushback sound defaults to the state's own source. During a running queue whose
			// current element faces a direction other than MENUVOICE or SOUTH, it plays from that
			// direction's hero slot instead.
			var source = audioSelf;
			if (CombatSystem.isRunning 
				&& CombatSystem.current.currentQueue != null 
				&& CombatSystem.current.currentQueue.currentCombatQueueElement != null 
				&& CombatSystem.current.currentQueue.currentCombatQueueElement.direction != CombatDirection.MENUVOICE
				&& CombatSystem.current.currentQueue.currentCombatQueueElement.direction != CombatDirection.SOUTH) {
				var heroSlot = HeroCombatSlot.getSlot (CombatSystem.current.currentQueue.currentCombatQueueElement.direction);
				if (heroSlot != null) {
					source = heroSlot.audioSource2;
				}
			}

			// blake hits back (steals thunder from first hit)
			if ((CombatSystem.isRunning) && (CombatSystem.current.currentQueue.currentCombatStepType == CombatSequenceStepType.ATTACK))
			{
				// During an ATTACK step, push-away pushes the enemy back with a hit sound. All
				// three push-away branches return, so a push-away frame never also processes a
				// swing.
				CombatSystem.current.currentQueue.PushBackCurrentEnemy();
				Sound pushbackSound = AudioManager.instance.getRandomSoundByCategory ("blake_pushback_hit");
				if (pushbackSound != null)
					pushbackSound.playOneShot(source, -1f);
				return;
			}

			// if Arm  is pushed away then trigger the threat AND a pushback sound in one
			if(CombatSystem.isRunning 
				&& ( CombatSystem.current.currentQueue.currentCombatStepType == CombatSequenceStepType.ARM)
				&& CombatSystem.current.currentQueue.canRiposte()) {
				// An ARM step counts as a riposte only when canRiposte allows it. Otherwise
				// control falls through to the plain pushback sound.
				CombatSystem.current.currentQueue.RiposteAgainstPushback ();
				Sound pushbackSound = AudioManager.instance.getRandomSoundByCategory ("blake_pushback");
				if (pushbackSound != null)
					pushbackSound.playOneShot(source, -1f);		
				return;	
			}

			Sound pushawaySound = AudioManager.instance.getRandomSoundByCategory ("blake_pushback");
			if (pushawaySound != null)
				pushawaySound.playOneShot(source, -1f);
			return;
		}

		// figure out what move they're doing
		if (input.justDid (InputActionName.ATTACK_LEFT) != null)
		{
			slot = Hero.current.slot4;
			dir = CombatDirection.WEST;
			soundNameSuffix = "_left";
		}
		else if (input.justDid (InputActionName.ATTACK_RIGHT) != null)
		{
			slot = Hero.current.slot2;
			dir = CombatDirection.EAST;
			soundNameSuffix = "_right";
		}
		else if (input.justDid (InputActionName.ATTACK_FRONT) != null)
		{
			slot = Hero.current.slot1;
			dir = CombatDirection.NORTH;
			soundNameSuffix = "_front";
		}
		else if (input.justDid (InputActionName.ATTACK_BEHIND) != null)
		{
			slot = Hero.current.slot1;
			dir = CombatDirection.NORTH;
			soundNameSuffix = "_rear";
		}
		else
		{
			// Frames without an attack press end here, after the protect and push-away handling.
			return;
		}

		// For example, ATTACK_RIGHT gives "sword_swing_right", which stays the sound unless a
		// clean hit swaps it for "blake_hit".
		soundname = "sword_swing"+ soundNameSuffix;

		canHit = false;

		if (CombatSystem.isRunning && CombatSystem.current != null && CombatSystem.current.currentQueue != null)
		{
			// A current direction of HIT_DIRECTION or MENUVOICE accepts any swing, because it is
			// overwritten with the swing's direction and so the direction check below matches.
			if (CombatSystem.current.currentQueue.currentCombatDirection == CombatDirection.HIT_DIRECTION ||
				CombatSystem.current.currentQueue.currentCombatDirection == CombatDirection.MENUVOICE )
				CombatSystem.current.currentQueue.currentCombatDirection = dir;


			if (CombatSystem.current.currentQueue.currentCombatStepType != CombatSequenceStepType.NONE)
			{
				canHit = false;
				// && binds tighter than ||, so this reads (ARM and step delay done) or ATTACK or
				// PUSHBACK. An ARM swing before the delay ends cannot hit.
				if (CombatSystem.current.currentQueue.currentCombatStepType == CombatSequenceStepType.ARM &&
					CombatSystem.current.currentQueue.isStepDelayDone ||
					CombatSystem.current.currentQueue.currentCombatStepType == CombatSequenceStepType.ATTACK ||
					CombatSystem.current.currentQueue.currentCombatStepType == CombatSequenceStepType.PUSHBACK) {
					canHit = true;
				}
			}

			// watchful marks a riposte window: an ARM step whose delay is done and where
			// canRiposte allows it.
			watchful = CombatSystem.current.currentQueue.currentCombatStepType == CombatSequenceStepType.ARM 
						&& CombatSystem.current.currentQueue.canRiposte()
						&& CombatSystem.current.currentQueue.isStepDelayDone;
		}

		// if it's the right direction, hit the right slot
		if (CombatSystem.current != null && CombatSystem.current.currentQueue != null && CombatSystem.current.currentQueue.currentCombatDirection == dir)
		{
			// The hit sound needs a clean hit, meaning a hittable step, queue CanHit, no riposte
			// window, an unprotected enemy and blakeAttacking unset. Otherwise the swing sound
			// stays even when the enemy is hit below.
			if (canHit && CombatSystem.current.currentQueue.CanHit() && !watchful && !CombatSystem.current.currentQueue.isEnemyProtected() && !CombatSystem.current.blakeAttacking)
				soundname = "blake_hit";

			// A swing in the matching direction lands a hit in either a hittable step or a riposte
			// window.
			if( canHit || watchful )
				CombatSystem.current.HitCurrentEnemy(0f);
		}

		if (!string.IsNullOrEmpty (soundname)) {
			var sound = AudioManager.instance.getRandomSoundByCategory (soundname);
			if (sound != null)
				sound.playOneShot (slot.audioSource2, -1f);
		}

	}


	IEnumerator BeatingHeartCoroutine()
	{
		float timer = 0f;
		float delay = 0f;
		while (true)
		{
			if (timer >= delay)
			{
				Sound heartBeatSound = AudioManager.instance.getRandomSoundByCategory ("heartbeat");
				if (heartBeatSound != null)
					heartBeatSound.playOneShot (game.audioSFX, -1f);

				// Lower health gives faster beats. The gap runs from 0.5 s at 0 hp to 1.3 s at
				// full hp, so 50 of 100 hp gives Lerp(0.5, 1.3, 0.5) = 0.9 s. The float casts
				// avoid integer division.
				delay = Mathf.Lerp (0.5f, 1.3f, (float)game.gameData.stats.hp / (float)game.gameData.heroDefaultStats.hp);

				timer = 0f;
			}

			timer += Time.deltaTime;
			yield return null;
		}
	}

	IEnumerator BreathCoroutine ()
	{
		float timer = 0f;
		float delay = 0f;

		// Health is taken as a fraction of the default maximum, so 30 of 100 hp gives 0.3.
		float hp = (float)game.gameData.stats.hp / (float)game.gameData.heroDefaultStats.hp;
		float previousHp = hp;

		Sound s = null;
		while (true)
		{
			hp = (float)game.gameData.stats.hp / (float)game.gameData.heroDefaultStats.hp;

			// Breathing ends for good once health returns to full after having been below it.
			if (hp == 1f && previousHp < 1f)
				break;

			// A health change after a breath has played cuts the current sound short and zeroes
			// the delay, so a breath for the new level starts this frame.
			if (previousHp != hp && s != null)
			{
				game.audioSFX.Stop();
				delay = 0f;
				previousHp = hp;
			}

			if (timer >= delay)
			{
				// The thresholds are inclusive: 0.3 picks hard, 0.45 picks medium and 0.75 picks
				// soft.
				if (hp <= 0.3f)
					s = AudioManager.instance.getRandomSoundByCategory("breath_hard");
				else if (hp <= 0.6f)
					s = AudioManager.instance.getRandomSoundByCategory("breath_medium");
				else if (hp <= 0.9f)
					s = AudioManager.instance.getRandomSoundByCategory("breath_soft");

				if (s != null && s.audioClip != null)
				{
					s.playOneShot(game.audioSFX, -1f);
					// The next breath waits for the whole clip to finish. Without a usable clip,
					// the coroutine retries after one second.
					delay = s.audioClip.length;
				}
				else
				{
					delay = 1f;
				}

				timer = 0f;
			}

			timer += Time.deltaTime;
			yield return null;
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
			// The flag is stored before the masterMix check, so a missing mixer still records the
			// new state.
			if (value == _protectionActive) return;

			_protectionActive = value;
			if (Hero.current.masterMix == null )
				return;	
			if (_protectionActive)
			{
				// While shielding, the combat cutoff goes to ON and the environment cutoff to 0.4
				// times ON. Releasing sets combat to OFF and environment back to ON.
				Hero.current.masterMix.SetFloat ("CombatCutoff", LowPassFrequencies.ON);
				// reduce environmental volume less
				var envCutoff = LowPassFrequencies.ON * environmentalVolumeModifier;
				Hero.current.masterMix.SetFloat ("EnvironmentCutoff", envCutoff);
			}
			else
			{
				Hero.current.masterMix.SetFloat ("CombatCutoff", LowPassFrequencies.OFF);
				Hero.current.masterMix.SetFloat ("EnvironmentCutoff", LowPassFrequencies.ON);
			}
		}
	}

	public override void Destroy()
	{
		// The lock is released only if Initialize took it, and only once, because the flag is then
		// cleared.
		if (Louise.current && lockedLouise)
		{
			Louise.current.stateLock--;
			lockedLouise = false;
		}

		// The flag is synced with the button first, and then CombatCutoff is forced OFF whether or
		// not PROTECT is still held.
		protectionActive = !(input.isDoing(InputActionName.PROTECT) == null);
		Hero.current.masterMix.SetFloat ("CombatCutoff", LowPassFrequencies.OFF);
		Hero.current.FilterOFF();

		if (game.currentArea)
			game.currentArea.combatQueue = null;

		combatQueue = null;

		var sword = AudioManager.instance.getRandomSoundByCategory ("sword_back");

		if( sword != null && game.audioSourceSelf != null)
			sword.playOneShot (game.audioSourceSelf, -1f);

		if (CombatSystem.current != null)
		{
			// The handler is removed before the system stops, so onQueueComplete is no longer
			// attached when Stop runs.
			if (CombatSystem.current.currentQueue != null)
				CombatSystem.current.currentQueue.onComplete -= onQueueComplete;

			CombatSystem.current.Stop();
		}

		if (beatingHeartIE != null)
			game.StopCoroutine(beatingHeartIE);
		
		if (breathIE != null)
			game.StopCoroutine(breathIE);

		// This stops the SFX source that carried the heartbeat and breath sounds.
		if (game.audioSFX != null)
		{
			game.audioSFX.Stop();
		}

		// base.Destroy clears initd so that init can set this state up again.
		base.Destroy();
	}
}
