/*
 * Runs the game-over sequence. StartGameOver stops the runner, combat, dialogue, non-environmental
 * audio, checkpoints and player control, reports a cause to analytics, fades the hero, then starts
 * END. END plays the death sounds, announces remaining lives and the time until the next life if
 * lives are limited, and finally reloads the current scene or the menu. Validation of this
 * object's own checkpoint triggers the hero's death callback with this instance.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class GameOver : MonoBehaviour {
	
	public CheckPoint checkpoint;
	public string startSound = string.Empty;
	public string louiseSound = "louise_go";
	public string endSound = "jingle_go";
	private float envFadeOutDuration;
	public bool cutEnvironment = false;
	public AudioGameObject runnerInstructions;

	/// <summary>
	/// Set by hazard areas just before they call the hero's death callback; END clears it after
	/// StartGameOver has read it.
	/// </summary>
	public static string gameOverCause = null;
	
	/// <summary>
	/// Assigned only in StartGameOver; the coroutines read it, so they must not run before that
	/// call.
	/// </summary>
	GameController game;
	
	void Start () {

		// Register for the corresponding checkpoints
		if(checkpoint != null) checkpoint.RegisterGameObject(gameObject);
	}

	public void StartGameOver(bool backToMenu = false)
	{
		Debug.Log("[GameOver] " + name);

		game = GameController.current;
		Runner runner = Runner.current;
		if(runner != null) runner.Stop(false);
		if(runnerInstructions != null)
		{
			runnerInstructions.audioSource.mute = true;
		}
		// Cause priority: name of the active combat queue, then the static cause, then this
		// checkpoint's name; e.g., with no combat and gameOverCause "spikes", the cause is
		// "spikes".
		string gameOverGA = null;
		if(CombatSystem.current != null)
		{
			if(CombatSystem.current.currentQueue != null)
				gameOverGA = CombatSystem.current.currentQueue.combatName;

			CombatSystem.current.Exit(false);
			// Cleared after Exit so later code no longer sees the finished combat.
			CombatSystem.current = null;
		}

		if(string.IsNullOrEmpty(gameOverGA) && !string.IsNullOrEmpty(GameOver.gameOverCause))
			gameOverGA = GameOver.gameOverCause;
		if(string.IsNullOrEmpty(gameOverGA) && checkpoint != null)
			gameOverGA = checkpoint.checkPointName;
		
		Destroy(Louise.current);
		game.StartState(GameStates.NULL);
		
		foreach(ABLEventTrigger t in ABLEventTrigger.list)
		{
			t.StopAllCoroutines();
		}
		
		foreach(AudioGameObject a in AudioGameObject.list)
		{
			// Environmental sources keep playing here; MuteEnvironmental in WaitForDeathSound
			// fades them instead.
			if(a.environmental) continue;
			a.mute = true;
		}
		foreach(CheckPoint c in CheckPoint.masterList)
		{
			c.Deactivate();
		}

		if(DialogueSequence.running)
			DialogueSequence.current.StopDialogue();

		game.audioSFX.Stop();
		game.audioCinematic.Stop();
		game.audioSourceSelf.Stop();
		game.audioSourceSelf.mute = true;
		game.StopControl();

		// GA
		string sceneName = SceneConfig.currentFullSceneName;
		GameController.current.analytics.SendEvent("gameOver",
		                                           "cause",gameOverGA,
		                                           "scene",sceneName);
		
		GAnalytics.gua.sendAppScreenHit("gameOver");
		// The scene event hit is sent only when a scene name is known.
		if(sceneName != null && sceneName != string.Empty)
		{
			GAnalytics.gua.sendEventHit("gameOver",sceneName,gameOverGA);
		}

		
		Hero.current.MasterFade(true);

		// The lambda captures backToMenu and runs only after every death and lives sound has
		// finished.
		StartCoroutine(END(() => {

			if(backToMenu == true)
				game.LoadScene("Nav - Menu");
			else
				game.LoadScene(SceneConfig.current.currentSceneIndex);
		} , backToMenu));

	}

	IEnumerator END(Action onComplete, bool backToMenu = false) {

		// Cleared first so a later death starts without a cause left over from this one.
		gameOverCause = null;

		yield return StartCoroutine(WaitForDeathSound());

		// Lives are announced only when lives are limited and the game is not returning to the
		// menu.
		if(!GameController.UNLIMITED_LIVES && backToMenu == false)
			yield return StartCoroutine(RemainingLives());

		onComplete();
	}

	IEnumerator RemainingLives () {
		
		float len = 0;
		float startTime = Time.time;
		
		int totalLives = GameController.current.gameData.stats.totalLives;
		int normalLives = GameController.current.gameData.stats.lives;
	
		
		// French plays the lead-in then the count, English plays the count then the lead-in, and
		// any other language skips both.
		if(game.gameData.lang == Lang.FR)
		{
			// Vous avez
			Sound s1 = AudioManager.instance.getSoundByName("M_VIES_RESTE_M_1");
			if(s1 != null)
			{
				len = s1.audioClip.length;
				s1.playOneShot(game.audioSFX);
				startTime = Time.time;
				while(Time.time - startTime < len) yield return null;
			}
			
			
			
			string soundName = "M_VIES_COMPTE_M_";
			// The count is written with two digits, so 3 lives gives "M_VIES_COMPTE_M_03"; any
			// count above 25 uses the 26 clip.
			if(totalLives > 25) soundName += "26";
			else soundName += totalLives.ToString ("D2");
			
			Sound s2 = AudioManager.instance.getSoundByName(soundName);
			if(s2 != null)
			{
				len = s2.audioClip.length;
				s2.playOneShot(game.audioSFX);
				startTime = Time.time;
				while(Time.time - startTime < len) yield return null;
			}

		}
		else if(game.gameData.lang == Lang.EN)
		{
			string soundName = "M_VIES_COMPTE_M_";
			if(totalLives > 25) soundName += "26";
			else soundName += totalLives.ToString ("D2");
			
			Sound s2 = AudioManager.instance.getSoundByName(soundName);
			if(s2 != null)
			{
				len = s2.audioClip.length;
				s2.playOneShot(game.audioSFX);
				startTime = Time.time;
				while(Time.time - startTime < len) yield return null;
			}

			// Vous avez
			Sound s1 = AudioManager.instance.getSoundByName("M_VIES_RESTE_M_1");
			if(s1 != null)
			{
				len = s1.audioClip.length;
				s1.playOneShot(game.audioSFX);
				startTime = Time.time;
				while(Time.time - startTime < len) yield return null;
			}
		}
		
		// The next-life announcement plays only when lives are below the default, and the full
		// stats are written after it.
		if(normalLives < game.gameData.heroDefaultStats.lives) yield return StartCoroutine(NextLivesIn(game));
		game.gameData.WriteFULLStats();
	}

	/// <summary>
	/// Static and takes the controller as an argument, so it does not depend on a GameOver
	/// instance.
	/// </summary>
	public static IEnumerator NextLivesIn (GameController game) {

		float len = 0;
		float startTime = Time.time;
		
		while(Time.time - startTime < 1) yield return null;
		
		// Prochaine vie dans
		Sound s3 = AudioManager.instance.getSoundByName("M_VIES_PROCHAINE_M_1");
		if(s3 != null)
		{
			len = s3.audioClip.length;
			s3.playOneShot(game.audioSFX);
			startTime = Time.time;
			while(Time.time - startTime < len) yield return null;
		}
		
		
		double currentTime = Utils.TimeMSDouble();
		
		double lastTime = game.gameData.lastLivesAddedTime;
		// Handled as milliseconds: the later division by 1000 and then 60 gives minutes.
		float diffTime = (float)(currentTime-lastTime);
		float timeToNextLife = 0;
		
		// Once a full interval or more has passed, a whole interval is reported. Otherwise only
		// the remainder is reported: with an interval of 600000 ms and 240000 ms elapsed, 360000
		// ms remain, which is 6 minutes.
		if(diffTime >= GameController.lifeInterval)
		{
			timeToNextLife = GameController.lifeInterval;
		}
		else
		{
			timeToNextLife = GameController.lifeInterval - diffTime;
		}
		
		string nextLifeSoundName = "M_VIES_1MIN_M_1";
		
		float nextLifeMinutes = ((timeToNextLife/1000f)/60f);
		
		// The comparisons are strict, so 6 minutes picks the 10-minute clip, exactly 5 minutes
		// picks the 5-minute clip, and anything over 20 picks the 24-hour clip.
		if(nextLifeMinutes > 20) nextLifeSoundName = "M_VIES_24H_M_1";
		else if(nextLifeMinutes > 15) nextLifeSoundName = "M_VIES_20MIN_M_1";
		else if(nextLifeMinutes > 10) nextLifeSoundName = "M_VIES_15MIN_M_1";
		else if(nextLifeMinutes > 5) nextLifeSoundName = "M_VIES_10MIN_M_1";
		else if(nextLifeMinutes > 1) nextLifeSoundName = "M_VIES_5MIN_M_1";
		else nextLifeSoundName = "M_VIES_1MIN_M_1";
		
		s3 = AudioManager.instance.getSoundByName(nextLifeSoundName);
		if(s3 != null)
		{
			len = s3.audioClip.length;
			s3.playOneShot(game.audioSFX);
			startTime = Time.time;
			while(Time.time - startTime < len) yield return null;
		}
	}
	
	void OnCheckPointValidation(CheckPoint c) {
		
		if(checkpoint == c)
		{
			// Lets reaching this checkpoint kill the hero through the same death path the hazards
			// use.
			if(Hero.current.OnDeath != null) Hero.current.OnDeath(this);
		}
	}

	IEnumerator WaitForDeathSound()
	{
		float len = 0;

		Sound s1 = AudioManager.instance.getSoundByName(startSound);
		if(s1 != null)
		{
			// The environment fades over 1 second when cutEnvironment is set, otherwise over the
			// start clip's length. With no start sound, the previous value is kept, which is 0 on
			// first use.
			if(cutEnvironment)
			{
				envFadeOutDuration = 1f;
			}
			else
			{
				envFadeOutDuration = s1.audioClip.length;
			}
		}

		Hero.current.MuteEnvironmental(true,envFadeOutDuration);
		
		// Blake dies !
		if(s1 != null)
		{
			len = s1.audioClip.length;
			s1.playOneShot(game.audioSFX);
			yield return new WaitForSeconds(len);
		}
		
		// G O !
		Sound s3 = AudioManager.instance.getSoundByName(louiseSound);
		if(s3 != null)
		{
			// Waits 1.5 seconds less than the clip, so the end sound starts over its tail.
			len = s3.audioClip.length -1.5f;
			s3.playOneShot(game.audioSFX);
			yield return new WaitForSeconds(len);
		}
	
		// bip bip
		Sound s2 = AudioManager.instance.getSoundByName(endSound);
		if(s2 != null)
		{
			len = s2.audioClip.length;
			s2.playOneShot(game.audioSFX);
			yield return new WaitForSeconds(len);
		}

		yield return null;

	}

}
