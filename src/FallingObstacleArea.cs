/*
 * When its start checkpoint validates, plays a warning sound from a category, waits timeTillDrop
 * seconds, then hits the hero if the hero is among the colliders touching the trigger. If that hit
 * brings hp to zero or below, it stores the area name as the game-over cause and calls the hero's
 * death callback. Otherwise it completes the end checkpoint. The trigger callbacks maintain the
 * touching list, and canStart and canExit make sure the hero's entry and exit are handled once
 * each, alternately.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
	
public class FallingObstacleArea : MonoBehaviour 
{
	public string areaName;
	public EnemyStats obstacleStats;
	public float timeTillDrop = 5f;
	public string startSoundCategory;
	public AudioGameObject audioGameObject;
	public CheckPoint startFallCheckpoint;
	public CheckPoint endFallCheckpoint;
	public GameOver gameOver;
	public bool disableOnExit;

	private List<Collider> touchingColliders = new List<Collider>();
	private bool canStart = true;
	private Hero h;
	private bool canExit;


	
	void Start () 
	{
		// The cached hero is used by the coroutine and by Exit, so both depend on Start having
		// run.
		h = Hero.current;
	}
	
	void OnEnable()
	{
		// Registration happens on every enable, not once.
		if(startFallCheckpoint != null) startFallCheckpoint.RegisterGameObject(gameObject);
	}
	
	void OnCheckPointValidation(CheckPoint c)
	{
		if(c == startFallCheckpoint)
			StartCoroutine(FallingObstacle());
	}

	IEnumerator FallingObstacle () {
		Sound s = AudioManager.instance.getRandomSoundByCategory(startSoundCategory);
		if(s != null) s.playOneShot(audioGameObject.audioSource);

		// Uses Time.time, so the delay follows the game's time scale.
		float startTime = Time.time;
		while(Time.time - startTime < timeTillDrop) yield return null;

		bool heroTouching = false;
		// Compares by GameObject, so any collider on the hero's object counts as contact.
		foreach(Collider c in touchingColliders)
		{
			if (c.gameObject == h.gameObject)
			{
				heroTouching = true;
			}
		}

		if(heroTouching)
		{
			h.ReceiveHit(obstacleStats,true);

			if(GameController.current.gameData.stats.hp <= 0)
			{
				GameOver.gameOverCause = areaName;
				if(h.OnDeath !=null) h.OnDeath(gameOver);
				// Ends here so that, after a fatal hit, the end checkpoint is not completed.
				yield break;
			}
		}

		// Reached when the hero was not touching or survived the hit.
		if(endFallCheckpoint != null) endFallCheckpoint.OnCheckPointDone();
		yield return null;
	}
	void Enter ( Collider other)
	{
		if(other.gameObject == Hero.current.gameObject && canStart == true)
		{
			canExit = true;
			canStart = false;
		}

	}

	void Exit ( Collider other)
	{
		if(other.gameObject == h.gameObject && canExit == true)
		{
			canExit = false;
			canStart = true;

			if(disableOnExit) gameObject.SetActive(false);
			
		}
	}

	void OnTriggerEnter (Collider other) {
		if(touchingColliders.Contains(other)) return;
		touchingColliders.Add(other);
		Enter(other);
	}

	/// <summary>
	/// Adds colliders that were already inside without calling Enter, so the hero's entry flags are
	/// not set this way.
	/// </summary>
	void OnTriggerStay (Collider other) {
		if(!touchingColliders.Contains(other)) {
			touchingColliders.Add(other);
		}
	}
	
	void OnTriggerExit (Collider other) {
		if(touchingColliders.Contains(other)) {
			touchingColliders.Remove(other);
			Exit(other);
		}
	}
	void OnDisable()
	{
		// Disabling cancels a drop that is still counting down.
		StopAllCoroutines();
	}
}
