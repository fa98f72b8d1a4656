/*
 * A game state that plays one cinematic sound, set up through its static fields before it starts.
 * Initialize stops player control, may fade out environmental sound, and starts Play. Play plays
 * the intro, waits, then plays the sound for its length plus durationOffset. It then plays the
 * outro, may fade out, restores the environment, waits afterDelay, tells the trigger, and returns
 * to backState. Destroy stops Play and restores the cinematic volume.
 */
using UnityEngine;
using System.Collections;

public class Cinematic : GameState
{
	public static string soundName;
	public static float soundVolume;
	public static GameStates backState;
	public static float fadeOutDuration;
	public static bool fadeOut;
	public static float durationOffset;
	public static bool muteEnvironmental;
	public static float envFadeIn;
	public static float envFadeOut;
	public static CinematicTrigger cinematicTrigger;
	public static bool doNextCinematic;

	private IEnumerator playIE;
	private float savedVolume;

	public override void Initialize ()
	{
		base.Initialize();
		doNextCinematic = false;
		game.StopControl();
		if (muteEnvironmental)
			Hero.current.MuteEnvironmental(true, envFadeOut);
		savedVolume = game.audioCinematic.volume;
		game.StartCoroutine(playIE = Play());
	}

	IEnumerator Play ()
	{
		CinematicTrigger trigger = cinematicTrigger;
		AudioSource source = game.audioCinematic;

		if (trigger.playIntroSound)
			PlayNamed(trigger.introName, source, -1f);

		yield return new WaitForSeconds(trigger.startDelay);

		Sound s = PlayNamed(soundName, source, soundVolume);
		// A missing sound or clip skips the wait.
		if (s != null && s.audioClip != null)
			yield return new WaitForSeconds(s.audioClip.length + durationOffset);

		if (trigger.playOutroSound)
			PlayNamed(trigger.outroName, game.audioSFX, -1f);

		if (fadeOut)
		{
			float start = Time.time;
			while (Time.time - start < fadeOutDuration)
			{
				// For example, a saved volume of 1 and a 2 s fade give 0.75 after 0.5 s.
				source.volume = Mathf.Lerp(savedVolume, 0f, (Time.time - start) / fadeOutDuration);
				yield return null;
			}
			source.Stop();
			source.volume = savedVolume;
		}

		if (muteEnvironmental)
			Hero.current.MuteEnvironmental(false, envFadeIn);

		yield return new WaitForSeconds(trigger.afterDelay);

		// Cleared before the state change so that Destroy, if that change runs it, does not stop
		// this coroutine.
		playIE = null;
		trigger.OnDone();
		game.StartState(backState);
	}

	private Sound PlayNamed (string name, AudioSource source, float volume)
	{
		Sound s = AudioManager.instance.getSoundByName(name);
		if (s != null)
			s.playOneShot(source, volume);
		return s;
	}

	public override void Destroy ()
	{
		if (playIE != null)
			game.StopCoroutine(playIE);
		game.audioCinematic.volume = savedVolume;
		base.Destroy();
	}
}
