/*
 * Base class for the game states. init stores the shared references once, and each state overrides
 * the virtual Initialize, Update and Destroy hooks.
 */
using UnityEngine;

public class GameState : ScriptableObject
{
	protected GameController game;
	protected GameObject gameObject;
	protected InputController input;
	protected GameObject camera;
	protected AudioSource audioSelf;
	
	protected bool initd = false;

	public GameState ()
	{

	}

	public void init (GameObject gameObject, InputController input, GameObject camera, AudioSource audioSelf, GameController game)
	{
		// initd turns repeat calls into no-ops until Destroy clears it.
		if (initd) return;
		
		hideFlags = HideFlags.HideAndDontSave;

		this.gameObject = gameObject;
		this.input = input;
		this.camera = camera;
		this.audioSelf = audioSelf;
		this.game = game;
		
		initd = true;
	}

	public virtual void Initialize ()
	{
	}
	
	public virtual void Update ()
	{
	}

	public virtual void Destroy ()
	{
		initd = false;
	}
}
