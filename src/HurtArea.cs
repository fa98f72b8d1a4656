/*
 * While the hero stands in the trigger, Update removes hpLostPerTick hp each time more than
 * tickTime seconds have passed and plays a hurt sound. When hp reaches zero or below, it stores
 * the area name as the game-over cause, calls the hero's death callback and stops ticking. The
 * hero's entry and exit complete the start and end checkpoints, and canStart and canExit keep them
 * paired.
 */
using UnityEngine;
using System.Collections.Generic;

public class HurtArea : MonoBehaviour 
{
	public string areaName;
	public int hpLostPerTick = 5;
	public float tickTime = 1f;
	
	float startTime;
	float currentTime;
	float lastHurtTime;
	
	public CheckPoint startCheckpoint;
	public CheckPoint endCheckpoint;

	public GameOver gameOver;
	public bool disableOnExit;

	public string blakeHurtCategory = "blake_hurt";

	List<Collider> touchingColliders = new List<Collider>();
	bool canStart = true;
	Hero h;
	bool canExit;

	bool active;

	
	void OnEnable()
	{
		// Re-enabling resumes ticking after a death or a disable.
		active = true;
	}


	
	void Stay ( Collider other)
	{
		if(other.gameObject == Hero.current.gameObject)
		{
			currentTime = Time.time - startTime;

			// Enter sets lastHurtTime, so with tickTime 1 the first damage comes just over one
			// second after entry, not on entry.
			if(Time.time - lastHurtTime > tickTime) {
				Debug.Log("[HurtArea] " + name + " hurting blake.");
				GameController.current.gameData.stats.hp -= hpLostPerTick;
				if(GameController.current.gameData.stats.hp <=0)
				{
					GameOver.gameOverCause = areaName;
					if(h.OnDeath !=null) h.OnDeath(gameOver);
					// Stops further ticks, so the death callback fires only once until the
					// component is enabled again.
					active = false;
					return;
				}
				
				// The hurt sound plays only on non-fatal ticks, because a fatal tick returns
				// first.
				Sound s = AudioManager.instance.getRandomSoundByCategory(blakeHurtCategory);
				if (s != null) s.playOneShot(GameController.current.audioSourceSelf);			
				
				lastHurtTime = Time.time;
			}

		}
	}
	
	
	void Enter ( Collider other)
	{
		if(other.gameObject == Hero.current.gameObject && canStart == true)
		{
			canExit = true;
			canStart = false;
			if(startCheckpoint != null) startCheckpoint.OnCheckPointDone();
			// The hero is cached on entry; the death branch in Stay uses this cached reference.
			h = Hero.current;
			lastHurtTime = startTime = Time.time;
		}

	}

	void Exit ( Collider other)
	{
		if(other.gameObject == Hero.current.gameObject && canExit == true)
		{
			canExit = false;
			canStart = true;
			if(endCheckpoint != null) endCheckpoint.OnCheckPointDone();

			if(disableOnExit) gameObject.SetActive(false);
			
		}
	}

	void OnTriggerEnter (Collider other) {
		if(touchingColliders.Contains(other)) return;
		touchingColliders.Add(other);
		Enter(other);
	}

	void Update()
	{
		if(active)
		{
			// Destroyed colliders compare equal to null, so they are removed before Stay reads
			// their gameObject.
			touchingColliders.RemoveAll(c => c == null);
			foreach(Collider c in touchingColliders)
				Stay(c);
		}
	}

	/// <summary>
	/// Adds colliders that were already inside without calling Enter, so ticks use timing values
	/// from an earlier entry.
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
		active = false;
		StopAllCoroutines();
	}
}
