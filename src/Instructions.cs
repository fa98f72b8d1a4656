/*
 * Plays the instructions audio, then loads the next scene once the clip has run its length or DRAW
 * is pressed.
 */
using UnityEngine;

public class Instructions : GameState
{
	Sound s;

	float duration;
	float startTime;
	bool next;

	public override void Initialize ()
	{
		base.Initialize();
		
		game.StopControl(false);
		game.input.NoAxesConfig();

		s = AudioManager.instance.getSoundByName("ABL_instructions");
		duration = s.audioClip.length;
		
		s.playOneShot(game.audioSFX, -1f);

		startTime = Time.time;
		Debug.Log("INSTRUCTIONS");
	}
	
	public override void Update ()
	{
		if (Time.time - startTime > duration)
		{
			Next();
			return;
		}
		
		if (input.justDid(InputActionName.DRAW) != null)
		{
			Next();
			return;
		}
	}

	private void Next ()
	{
		// The next flag makes LoadScene run only once, even if a condition holds again in later
		// frames.
		if (next) return;
		next = true;
		game.audioSFX.Stop();
		game.LoadScene(SceneConfig.current.nextSceneIndex);
	}

	public override void Destroy()
	{
		game.audioSFX.Stop();
	}
}
