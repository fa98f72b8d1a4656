/*
 * Runs one scripted fight as a coroutine: a list of enemy elements, each looping through a
 * sequence of timed steps whose sounds are routed to the hero slot for its direction. StartQueue
 * expands the configured elements by their repeat counts, marks this queue as the static current
 * and starts TheUpdate, which walks enemies by currentQueueItemIndex and steps by
 * currentSequenceItemIndex. Hits arriving through hitCurrentEnemy or PushBackCurrentEnemy set a
 * pending reaction and the continue flag and cut the running wait short. TheUpdate then rebuilds
 * localSeq as that single reaction step and returns to the normal sequence when it ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class EnemyCombatQueue : MonoBehaviour
{
	public string combatName = "combat name";
	/// <summary>
	/// Set by StartQueue and cleared by StopQueue and by Exit with nullify; CombatSystem.isRunning
	/// reads it to allow one fight at a time.
	/// </summary>
	public static EnemyCombatQueue current;
	
	[HideInInspector]public bool oneShot = true;
	
	public IEnumerator sequencePlayer;
	public IEnumerator localSequencePlayer;

	public delegate void CombatQueueEvent ();
	
	/// <summary>
	/// Every enabled queue, kept by OnEnable and OnDisable; CombatSystem picks from it.
	/// </summary>
	public static List<EnemyCombatQueue> list = new List<EnemyCombatQueue>();
	
	void OnEnable(){
		list.Add (this);
	}
	
	void OnDisable(){
		list.Remove (this);
	}
	
	public List<EnemyCombatQueueElement> elements;
	
	public CombatQueueEvent onStart;
	public CombatQueueEvent onComplete;
	
	
	public EnemyCombatQueueElement currentCombatQueueElement;
	public EnemyCombatSequenceItem currentCombatStep{
		get{return currentSequenceItem;}
	}
	
	/// <summary>
	/// Type of the step now playing, which hitCurrentEnemy, CanHit and isEnemyProtected branch on.
	/// </summary>
	public CombatSequenceStepType currentCombatStepType;
	
	/// <summary>
	/// Hits subtract the hero's attack from this hp. It is rebuilt only when setup runs with
	/// copyStats, so damage carries across reactions.
	/// </summary>
	protected EnemyStats currentEnemyStats;

	/// <summary>
	/// Holds either the expanded normal sequence or a single reaction step;
	/// currentSequenceItemIndex must stay within it.
	/// </summary>
	protected List<EnemyCombatSequenceItem> localSeq;
	protected List<EnemyCombatQueueElement> localElements;
	
	public CombatDirection currentCombatDirection;
	
	protected EnemyCombatSequenceItem currentSequenceItem;
	
	/// <summary>
	/// Looked up again on each setup; any of these may be null when the sequence lacks that
	/// reaction.
	/// </summary>
	protected EnemyCombatSequenceItem hurt;
	protected EnemyCombatSequenceItem die;
	protected EnemyCombatSequenceItem pushback;
	protected EnemyCombatSequenceItem riposte;
	protected EnemyCombatSequenceItem protect;
	
	protected int currentQueueItemIndex;
	protected int currentSequenceItemIndex;
	
	protected bool playingSingleReaction;
	
	/// <summary>
	/// The next setup builds localSeq from this one step, and TheUpdate resets it to NONE right
	/// after.
	/// </summary>
	protected CombatSequenceStepType setupReaction = CombatSequenceStepType.NONE;
	
	/// <summary>
	/// Set after a riposte that followed a combo watchful step, so the next WATCHFUL step is
	/// skipped once.
	/// </summary>
	protected bool nextSetupRemoveWatchful = false;
	protected bool watchfulIsCombo = false;
	

	/// <summary>
	/// Kept so Exit and StopQueue can stop this exact coroutine.
	/// </summary>
	protected IEnumerator theUpdateRef;
	
	void Awake ()
	{
	}
	
	public void Exit(bool nullify = true){
		StopCoroutine (theUpdateRef);
		if(nullify){
			current = null;
		}
	}
	
	public void StartQueue ()
	{
		// The list holds this queue while it is enabled, so this only blocks a start when no queue
		// is enabled.
		if(list.Count < 1){return;}
		
		if(CombatSystem.isRunning){return;}
		
		GAnalytics.gua.sendAppScreenHit("combat-" + combatName);

		current = this;

		//do copy of actual ref elements for extrashit
		localElements = new List<EnemyCombatQueueElement> ();
		// Each element becomes repeat + 1 copies because i starts at -1: repeat 2 gives i = -1, 0,
		// 1 and three copies, and repeat 0 gives one copy.
		elements.ForEach (delegate(EnemyCombatQueueElement item) {

			for(int i = -1; i < item.repeat; i++){
				EnemyCombatQueueElement ex = new EnemyCombatQueueElement ();
				ex.allowPushBack = item.allowPushBack;
				ex.direction = item.direction;
				ex.name = item.name;
				ex.definition = item.definition;
				ex.sequence = item.sequence;
				ex.cycleWithPreviousEnemy = item.cycleWithPreviousEnemy;
				localElements.Add (ex);
			}

		}
		);

		StartCoroutine (theUpdateRef = TheUpdate ());
	}
	
	public bool canRiposte(){
		return currentCombatQueueElement.sequence.getReactionByStepType (CombatSequenceStepType.RIPOSTE) != null;
	}
	
	/// <summary>
	/// Prepares the enemy at currentQueueItemIndex: a fresh working copy of its element, the
	/// reaction steps and localSeq. With copyStats false the enemy keeps its hp. Past the last
	/// element it returns with all state unchanged, and TheUpdate ends the fight on that index.
	/// </summary>
	protected void setupCurrentQueueElement (bool copyStats = true)
	{
		if(currentQueueItemIndex > localElements.Count - 1){return;}
	
		EnemyCombatQueueElement el = localElements [currentQueueItemIndex];

		currentCombatQueueElement = new EnemyCombatQueueElement ();
		currentCombatQueueElement.copyFrom (el);
		currentCombatQueueElement.setDefinitionData();
		
		currentCombatDirection = currentCombatQueueElement.direction; //break out the direction to its own variable
		
		if(copyStats){
			currentEnemyStats = new EnemyStats(); //clear hp to 0 regarding currentQueueItemIndex
			currentEnemyStats.copyFrom (currentCombatQueueElement.definitionData.stats);
		}
		
		Debug.Log ("[EnemyCombatQueue] Enemy " + currentCombatQueueElement.definitionData.enemyName + " " + currentQueueItemIndex);
		
		//defaults
		hurt = currentCombatQueueElement.sequence.getReactionByStepType(CombatSequenceStepType.HURT);
		die = currentCombatQueueElement.sequence.getReactionByStepType(CombatSequenceStepType.DIE);
		pushback = currentCombatQueueElement.sequence.getReactionByStepType(CombatSequenceStepType.PUSHBACK);
		riposte = currentCombatQueueElement.sequence.getReactionByStepType(CombatSequenceStepType.RIPOSTE);
		protect = currentCombatQueueElement.sequence.getReactionByStepType(CombatSequenceStepType.PROTECTED);
		
		
		// This branch reuses localSeq, so a normal setup must have run first. If the sequence
		// lacks the reaction, a null is added, and TheUpdate then falls back to the normal
		// sequence.
		if(setupReaction != CombatSequenceStepType.NONE){
			localSeq.Clear ();
			resetOnEnd = true;
			switch (setupReaction) {
			case CombatSequenceStepType.PROTECTED:
				localSeq.Add (protect);
				break;
			case CombatSequenceStepType.HURT:
				localSeq.Add (hurt);
				break;
			case CombatSequenceStepType.PUSHBACK:
				localSeq.Add (pushback);
				break;
			case CombatSequenceStepType.DIE:
				localSeq.Add (die);
				break;
			case CombatSequenceStepType.RIPOSTE:
				localSeq.Add(riposte);
				break;
			}
		}else{
			//do copy of actual ref items cus data persistence is fun
			localSeq = new List<EnemyCombatSequenceItem>();
			
			// Steps repeat the same way as elements: a step with repeat 1 plays twice in a row.
			el.sequence.activeCombatSequenceList.ForEach(delegate(EnemyCombatSequenceItem item) {

				for(int i = -1; i < item.repeat; i++){
					EnemyCombatSequenceItem ex = new EnemyCombatSequenceItem ();
					ex.step = item.step;
					ex.stepName = item.stepName;
					ex.repeat = item.repeat;
					ex.stopAllSounds = item.stopAllSounds;
					ex.durationFromSound = item.durationFromSound;
					ex.duration = item.duration;
					ex.combo = item.combo;
					ex.dontPlaySound = item.dontPlaySound;
					ex.delay = item.delay;
					ex.currentPlayCount = item.currentPlayCount;
					ex.sound = item.sound;
					ex.noDirectionForSound = item.noDirectionForSound;
					ex.stepDelay = item.stepDelay;
					ex.hitCount = item.hitCount;
					ex.maxHitPushback = item.maxHitPushback;
					localSeq.Add (ex);
				}
			}
			);

			
			// The int overload gives 0 to 99, so armor acts as a percent chance. For example,
			// armor 2 protects on rolls 0 and 1. It is rolled again on every normal rebuild and
			// only counts when a PROTECTED reaction exists.
			float armor = Random.Range (0, 100);
			if(armor < currentEnemyStats.armor && protect != null){
				currentEnemySequenceSetupProtectionActive = true;
			}else{
				currentEnemySequenceSetupProtectionActive = false;
			}
		}

		
	}
	
	/// <summary>
	/// False while a step's activation timer runs; reset to true at the start of every step pass.
	/// </summary>
	[HideInInspector]public bool isStepDelayDone;
	
	private bool currentEnemySequenceSetupProtectionActive = false;
	
	public bool isEnemyProtected(){
		return currentEnemySequenceSetupProtectionActive && (currentCombatStepType == CombatSequenceStepType.ARM || currentCombatStepType == CombatSequenceStepType.ATTACK);
	}
	
	public void hitMiss(){
		
	}
	
	/// <summary>
	/// A negative stepDelay makes ARM and ATTACK steps unhittable; every other step type accepts
	/// hits.
	/// </summary>
	public bool CanHit(){
		if(currentSequenceItem.stepDelay < 0){
			if(currentCombatStepType == CombatSequenceStepType.ATTACK || currentCombatStepType == CombatSequenceStepType.ARM){
				return false;
			}
		}
		
		return true;
	}
	
	public bool CanPushback(){
		if(currentSequenceItem.stepDelay < 0 && currentCombatStepType == CombatSequenceStepType.ATTACK){
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Applies one hero strike by step type. During ARM or ATTACK it either triggers the protect
	/// reaction or deals damage, calling Die at 0 hp or below and Hurt otherwise. During PUSHBACK
	/// it deals damage and counts hits, and during WATCHFUL it starts a riposte. Any other type,
	/// including NONE between steps, ignores the strike.
	/// </summary>
	public void hitCurrentEnemy ()
	{
		if (!CanHit ())
			return;
		
		CombatDirection dir = currentCombatQueueElement.direction;
			
		//enemy has protection modifier determined on setup
		protect = currentCombatQueueElement.sequence.getReactionByStepType(CombatSequenceStepType.PROTECTED);
		if(currentCombatStepType == CombatSequenceStepType.ARM || currentCombatStepType == CombatSequenceStepType.ATTACK){

			if (currentEnemyStats.hp > 0) {
				if(isEnemyProtected()){
					Protect ();//force protection animation
					//play protect sound instead of hit sound if the enemy is protected
					Sound s = AudioManager.instance.getRandomSoundByCategory (currentCombatQueueElement.definitionData.hitSoundName);
					if(s != null && dir != CombatDirection.HIT_DIRECTION && dir != CombatDirection.MENUVOICE){
						HeroCombatSlot slot = HeroCombatSlot.getSlot(dir);
						if(slot != null){
							s.playOneShot (slot.audioSource2);
						}
					}
				}else{
					// Example: an enemy with 30 hp against hero attack 10 dies on the third
					// unprotected hit.
					currentEnemyStats.hp -= GameController.current.gameData.stats.attack;
	
					GameController.current.clouds.FlashWhite ();
	
					if (currentEnemyStats.hp <= 0) {
						Die ();
					} else {
						
						Sound s = AudioManager.instance.getRandomSoundByCategory (currentCombatQueueElement.definitionData.hitSoundName);
						HeroCombatSlot slot = HeroCombatSlot.getSlot(dir);
						if(slot != null && s != null && dir != CombatDirection.HIT_DIRECTION && dir != CombatDirection.MENUVOICE){
							s.playOneShot (slot.audioSource2);
						}
						Hurt ();
					}
	
				}
			}
		}else if(currentCombatStepType == CombatSequenceStepType.PUSHBACK){
			currentEnemyStats.hp -= GameController.current.gameData.stats.attack;
			
			GameController.current.clouds.FlashWhite ();

			if (currentEnemyStats.hp <= 0) {
				Die ();
			} else {

				string soundName = currentCombatQueueElement.definitionData.hurtSoundName;
				
				if(dir != CombatDirection.HIT_DIRECTION && dir != CombatDirection.MENUVOICE){
				Sound s = AudioManager.instance.getRandomSoundByCategory (soundName);
				HeroCombatSlot slot = HeroCombatSlot.getSlot (dir);
					if (slot != null && s != null)
						s.playOneShot (slot.audioSource2);
				}
				
				// With maxHitPushback 3, the third surviving hit resets the count and returns the
				// enemy to its normal sequence.
				currentSequenceItem.hitCount ++;
				if(currentSequenceItem.hitCount >= currentSequenceItem.maxHitPushback){
					currentSequenceItem.hitCount = 0;
					MaxedPushbackHits();
				}
			}
			
		}else if(currentCombatStepType == CombatSequenceStepType.WATCHFUL){
			Riposte ();
		}
	}
	
	/// <summary>
	/// Acts only during ATTACK, and only when the sequence has a PUSHBACK reaction and the element
	/// allows it.
	/// </summary>
	public void PushBackCurrentEnemy ()
	{
		if (!CanPushback ())
			return;
		
		CombatDirection dir = currentCombatQueueElement.direction;

		if (currentCombatStepType == CombatSequenceStepType.ATTACK) {
			if(pushback == null)
				return;

			if(!currentCombatQueueElement.allowPushBack){
				return;
			}
			
			PushBack ();
			
			Sound s = AudioManager.instance.getRandomSoundByCategory (currentCombatQueueElement.definitionData.pushbackSoundName);
			HeroCombatSlot slot = HeroCombatSlot.getSlot(dir);
			if(slot != null && s != null)
				s.playOneShot(slot.audioSource);
		}
	}
	
	/// <summary>
	/// Action steps use audioSource1 and reaction steps use audioSource2, so a reaction can stop
	/// the action sound separately. Any other category passes a null source.
	/// </summary>
	private void PlaySoundOnSlot (Sound s, HeroCombatSlot slot, CombatSequenceStepCategory stepCategory)
	{
		if(slot == null){
			return;
		}
		
		AudioSource source = null;
		
		switch (stepCategory) {
			case CombatSequenceStepCategory.ACTION:
				source = slot.audioSource1;
				break;
			case CombatSequenceStepCategory.REACTION:
				source = slot.audioSource2;
				break;
		}
		
		s.playOneShot (source);
	}
	
	/// <summary>
	/// The inner loop never sets nextSequenceItem false, so it ends only by the break once every
	/// element is done. Each pass plays one step: pick its sound, wait its delay, play it, wait its
	/// duration, then apply its result and advance. A hit can cut a wait short, and the continue
	/// flag then sends the loop back to rebuild.
	/// </summary>
	private IEnumerator TheUpdate ()
	{
		
		if (onStart != null) {
				onStart ();
		}
		
		bool combatDone = false;
		
		currentQueueItemIndex = 0;
		
		string updateID = "ID_" + Time.realtimeSinceStartup;
		
		
		while (!combatDone) {
			
			setupCurrentQueueElement (true);
			
			bool nextSequenceItem = true;
			
			bool playedOnce = false;
			
			do{

				isStepDelayDone = true;
				
				// A timer left from the previous step is cancelled so it cannot change
				// isStepDelayDone during this one.
				if(waitForSecondsStepsActivationCoroutine != null){
					StopCoroutine (waitForSecondsStepsActivationCoroutine);
					waitForSecondsStepsActivationCoroutine = null;
				}
				
				
				currentCombatStepType = CombatSequenceStepType.NONE; //set this to nil so no actions can play for quick taps
				
				
				if(localElements != null && currentQueueItemIndex > localElements.Count - 1){
					combatDone = true;
					break;
				}

				// A hit handler asked for a rebuild. A dead enemy gets fresh stats and otherwise
				// hp is kept; this setup consumes the pending reaction.
				if (currentSequenceItemContinue) {
					if(currentEnemyStats.hp <= 0){
						setupCurrentQueueElement (true);
					}else{
						setupCurrentQueueElement (false);
					}
					setupReaction = CombatSequenceStepType.NONE;
					currentSequenceItemContinue = false;
				}
				
				if(localSeq != null){
					currentSequenceItem = localSeq[currentSequenceItemIndex];
				}
				
				// A null step, from a missing reaction, goes straight to another rebuild.
				if(currentSequenceItem == null){
						currentSequenceItemContinue = true;
						continue;
				}
				currentCombatStepType = currentSequenceItem.step;
				
				// playedOnce makes INTRO steps skip after a riposte or after the intro has played,
				// until DIE or CYCLE brings on the next enemy.
				if(currentSequenceItem.step == CombatSequenceStepType.RIPOSTE){
					playedOnce = true;
				}
				
				if(playedOnce && currentSequenceItem.step == CombatSequenceStepType.INTRO){
					currentSequenceItemIndex ++;
				}else if(nextSetupRemoveWatchful && currentSequenceItem.step == CombatSequenceStepType.WATCHFUL){
					watchfulIsCombo = false;
					nextSetupRemoveWatchful = false;
					currentSequenceItemIndex ++;
					
					if(currentSequenceItemIndex > localSeq.Count - 1){
						currentSequenceItemIndex = 0;
					}
				}else{
					string soundName = getSoundNameByStepType ();
					
					Sound soundToPlay = null;
					
					
					// An empty name or a HIT_DIRECTION element means no sound and no sound-driven
					// timing.
					if (soundName != string.Empty && currentCombatQueueElement.direction != CombatDirection.HIT_DIRECTION) {
						soundToPlay = AudioManager.instance.getRandomSoundByCategory (soundName);
					}
					
					float stepDelay = currentSequenceItem.stepDelay;
					// For hittable steps, a positive stepDelay from the sound's description
					// replaces the item's own.
					if(CanHit ()){
						if(soundToPlay != null){
							if(soundToPlay.description.stepDelay > 0){
								stepDelay = soundToPlay.description.stepDelay;	
							}
						}
					}else{
						isStepDelayDone = false;
					}
					
					float delay = currentSequenceItem.delay;
					float duration = currentSequenceItem.duration;
					bool forceCut = false;
					
					// For example, a hurt step with delay 0.3 waits 0.5 seconds.
					if(currentSequenceItem.stepCategory == CombatSequenceStepCategory.REACTION && currentSequenceItem.step != CombatSequenceStepType.PUSHBACK){
						delay += 0.2f;
					}
					
					// A positive forcedDuration applies only to ARM and WATCHFUL; other steps use
					// the clip length. For example, a 4-second watchful clip with forcedDuration
					// 1.5 waits 1.5 seconds and is then cut off.
					if(currentSequenceItem.durationFromSound && soundToPlay != null && soundToPlay.audioClip != null){
						
						if(soundToPlay.description.forcedDuration > 0){
							if(currentSequenceItem.step == CombatSequenceStepType.ARM || currentSequenceItem.step == CombatSequenceStepType.WATCHFUL){
								duration = soundToPlay.description.forcedDuration;
								
								if(currentSequenceItem.step == CombatSequenceStepType.WATCHFUL){
									forceCut = true;
								}
							}else{
								duration = soundToPlay.audioClip.length;
							}
						}else{
							duration = soundToPlay.audioClip.length;
						}
					}
					
					float delayduration = delay + duration;
					
					// The timer starts before the delay wait and uses scaled time, so with delay
					// 0.5, duration 2 and stepDelay 1, the flag turns true one second into the
					// step.
					if(currentSequenceItem.step == CombatSequenceStepType.ARM || currentSequenceItem.step == CombatSequenceStepType.ATTACK || currentSequenceItem.step == CombatSequenceStepType.WATCHFUL){
						if(stepDelay < delayduration && stepDelay > 0){
							StartCoroutine (waitForSecondsStepsActivationCoroutine = WaitForSecondsStepActivation (stepDelay));
						}
					}
					
					// A hit during the delay skips the rest of this step, including its sound.
					yield return StartCoroutine (WaitForSecondsKillable (delay));
					
					if (currentSequenceItemContinue) {
						continue;
					}
					
					HeroCombatSlot slot = HeroCombatSlot.getSlot(currentCombatQueueElement.direction);
					
					if (currentSequenceItem.stopAllSounds && slot != null) {
						slot.audioSource1.Stop ();
						slot.audioSource2.Stop ();
					}
					
					if(currentSequenceItem.stepCategory == CombatSequenceStepCategory.REACTION && slot != null){
						slot.audioSource1.Stop ();
					}
					
					// noDirectionForSound uses the hero's own source, MENUVOICE uses the game's
					// SFX source, and everything else uses the direction's slot.
					if (!currentSequenceItem.dontPlaySound && soundToPlay != null) {
						if (!currentSequenceItem.noDirectionForSound) {
							if (currentCombatQueueElement.direction == CombatDirection.MENUVOICE) {
								soundToPlay.playOneShot (GameController.current.audioSFX);
							} else {
								PlaySoundOnSlot (soundToPlay, slot, currentSequenceItem.stepCategory);
							}
						} else {
							soundToPlay.playOneShot (Hero.current.audioSource);
						}
					}
					
					
					
					yield return StartCoroutine (WaitForSecondsKillable (duration));
					
					if(forceCut && slot != null){
						slot.audioSource1.Stop ();
					}

					if(currentSequenceItem.step == CombatSequenceStepType.WATCHFUL && currentSequenceItem.combo){
						nextSetupRemoveWatchful = false;
						watchfulIsCombo = true;
					}
					
					// A hit landing during these yields still reaches the check below, so an
					// interrupted ATTACK or RIPOSTE does not hit the hero.
					yield return new WaitForEndOfFrame ();
					yield return null;
					
					if (currentSequenceItemContinue) {
						continue;
					}
					
					//let hero get hit after attack time is done to give time for hitcelebrations?
					if (currentSequenceItem.step == CombatSequenceStepType.ATTACK || currentSequenceItem.step == CombatSequenceStepType.RIPOSTE) {
							Hero.current.ReceiveHit (currentEnemyStats, true, true);
					}
					
					if(currentSequenceItem.step == CombatSequenceStepType.INTRO){
						playedOnce = true;
					}

					// Normal sequences loop: with three steps the index runs 0, 1, 2, 0. After a
					// one-step reaction it wraps from 1 to 0, so the rebuilt sequence starts from
					// its first step.
					currentSequenceItemIndex ++;

					if(currentSequenceItemIndex > localSeq.Count - 1){
						currentSequenceItemIndex = 0;
					}


					// Past the last element, setup does nothing and the next pass ends the fight.
					if (currentCombatStepType == CombatSequenceStepType.DIE) {
							currentQueueItemIndex++;
							setupCurrentQueueElement (true);
							playedOnce = false;
					} else if(currentCombatStepType == CombatSequenceStepType.CYCLE) {
							currentQueueItemIndex++;
							currentSequenceItemIndex = 0;
							//extra cycle nightmare
							localElements.Add (currentCombatQueueElement);
							while(localElements[currentQueueItemIndex].cycleWithPreviousEnemy && currentQueueItemIndex < localElements.Count - 1){
								localElements.Add (localElements[currentQueueItemIndex]);
								currentQueueItemIndex ++;
							}

							setupCurrentQueueElement (true);
							playedOnce = false;
					}else if(currentCombatStepType == CombatSequenceStepType.PROTECTED || currentCombatStepType == CombatSequenceStepType.HURT || currentCombatStepType == CombatSequenceStepType.PUSHBACK || currentCombatStepType == CombatSequenceStepType.RIPOSTE){
							currentSequenceItemContinue = true;
							setupCurrentQueueElement(false);
							
							if(currentSequenceItem.step == CombatSequenceStepType.RIPOSTE && watchfulIsCombo){
								nextSetupRemoveWatchful = true;
							}
							
					} else {
							// Hits are ignored until the next step sets its type.
							currentCombatStepType = CombatSequenceStepType.NONE;
					}
				}
			
				
			}while(nextSequenceItem);
		
			yield return null;
		}
		
		if (onComplete != null) {
			onComplete ();
		}
	}
	
	/// <summary>
	/// TheUpdate checks this after each wait and before each step.
	/// </summary>
	protected bool currentSequenceItemContinue = false;
	//called by external classes when the enemy is hurt or protected
	protected bool WaitForSecondsKillableKILL = false;
	
	/// <summary>
	/// Ends the running WaitForSecondsKillable at its next frame check.
	/// </summary>
	protected void InterruptSequenceItem(){
		WaitForSecondsKillableKILL = true;
	}
	
	protected bool resetOnEnd = false;
	
	/// <summary>
	/// Every reaction method follows one pattern: cut the running wait, restart at step 0, request
	/// a rebuild, and name the reaction to play.
	/// </summary>
	protected void Protect(){
		InterruptSequenceItem ();
		currentSequenceItemIndex = 0;
		currentSequenceItemContinue = true;
		setupReaction = CombatSequenceStepType.PROTECTED;
		
	}
	
	protected void Hurt(){
		InterruptSequenceItem ();
		currentSequenceItemIndex = 0;
		currentSequenceItemContinue = true;
		setupReaction = CombatSequenceStepType.HURT;
		
	}
	
	
	
	protected void PushBack(){
		InterruptSequenceItem ();
		currentSequenceItemIndex = 0;
		currentSequenceItemContinue = true;
		setupReaction = CombatSequenceStepType.PUSHBACK;	
	}
	
	/// <summary>
	/// NONE makes the rebuild restore the normal sequence from its start.
	/// </summary>
	protected void MaxedPushbackHits(){
		InterruptSequenceItem ();
		currentSequenceItemIndex = 0;
		currentSequenceItemContinue = true;
		setupReaction = CombatSequenceStepType.NONE;	
	}
	
	protected void Riposte(){
		InterruptSequenceItem ();
		currentSequenceItemIndex = 0;
		currentSequenceItemContinue = true;
		setupReaction = CombatSequenceStepType.RIPOSTE;	
	}
	
	public void RiposteAgainstPushback(){
		InterruptSequenceItem ();
		currentSequenceItemIndex = 0;
		currentSequenceItemContinue = true;
		setupReaction = CombatSequenceStepType.RIPOSTE;	
	}
	
	/// <summary>
	/// Reuses Hurt's interrupt and rebuild request, then replaces the reaction with DIE.
	/// </summary>
	protected void Die(){
		Hurt ();
		setupReaction = CombatSequenceStepType.DIE;
	}
	
	/// <summary>
	/// Waits in real time and yields one frame for a duration of 0. It clears the kill flag on
	/// entry, so an interrupt counts only while this wait runs.
	/// </summary>
	IEnumerator WaitForSecondsKillable (float duration = 0)
	{
		WaitForSecondsKillableKILL = false;
		
		float startTime = Time.realtimeSinceStartup;
		
		while (Time.realtimeSinceStartup - startTime <= duration) {
			if(!WaitForSecondsKillableKILL){
				yield return null;
			}else{
				break;
			}
		}
	}
	
	private IEnumerator waitForSecondsStepsActivationCoroutine;
	
	
	/// <summary>
	/// Holds isStepDelayDone false for the given scaled seconds; 0 or less sets it true at once.
	/// </summary>
	IEnumerator WaitForSecondsStepActivation (float duration = 0)
	{
		if(duration <= 0){
			isStepDelayDone = true;
			yield break;
		}
		
		isStepDelayDone = false;
		yield return new WaitForSeconds(duration);
		
		isStepDelayDone = true;
	}
	
	/// <summary>
	/// CYCLE reuses the death sound, SOUND uses the step's own name, and unlisted types give an
	/// empty string, meaning no sound.
	/// </summary>
	protected string getSoundNameByStepType ()
	{
		string theSoundName = string.Empty;

		switch (currentSequenceItem.step) {
			case CombatSequenceStepType.WATCHFUL:
				theSoundName = currentCombatQueueElement.definitionData.watchfulSoundName;
				break;
			case CombatSequenceStepType.ARM:
				theSoundName = currentCombatQueueElement.definitionData.armSoundName;
				break;
			case CombatSequenceStepType.ATTACK:
				theSoundName = currentCombatQueueElement.definitionData.attackSoundName;
				break;
			case CombatSequenceStepType.DIE:
				theSoundName = currentCombatQueueElement.definitionData.deathSoundName;
				break;
			case CombatSequenceStepType.PROTECTED:
				theSoundName = currentCombatQueueElement.definitionData.protectedSoundName;
				break;
			case CombatSequenceStepType.RIPOSTE:
				theSoundName = currentCombatQueueElement.definitionData.riposteSoundName;
				break;
			case CombatSequenceStepType.HURT:
				theSoundName = currentCombatQueueElement.definitionData.hurtSoundName;
				break;
			case CombatSequenceStepType.INTRO:
				theSoundName = currentCombatQueueElement.definitionData.introSoundName;
				break;
			case CombatSequenceStepType.SOUND:
				theSoundName = currentSequenceItem.sound;
				break;
			case CombatSequenceStepType.PUSHBACK:
				theSoundName = currentCombatQueueElement.definitionData.pushbackSoundName;
				break;
			case CombatSequenceStepType.CYCLE:
				theSoundName = currentCombatQueueElement.definitionData.deathSoundName;
				break;
		}

		return theSoundName;
	}
	
	/// <summary>
	/// Unlike the natural end of a fight, this does not call onComplete.
	/// </summary>
	public void StopQueue(){
		StopCoroutine (theUpdateRef);
		current = null;
	}
}
