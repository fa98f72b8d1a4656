/*
 * Keeps a list of colliders that entered this trigger. Disabling the component sends each of them
 * OnTriggerExit with this object's collider and then empties the list. Enabling it sends
 * OnTriggerEnter to whatever the list holds at that moment.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class EventArea : MonoBehaviour {

	public EventAreaTypes type;
	[HideInInspector]
	public List<Collider> colliders;
	public delegate void EventAreaEvent(EventArea area);
	
	public enum EventAreaTypes {

		COMBAT
	
	
	}

	public EnemyCombatQueue combatQueue;
	public bool waitForManualCombat = false;
	public float forceCombatTriggerDelay = 0;
	public string forceCombatSound;

	public bool doRandomCombat;
	
	void Awake()
	{
		// Created in Awake, which runs before the first OnEnable, so the enable loop never meets a
		// null list.
		colliders = new List<Collider>();

	}
	
	void OnEnable()
	{
		foreach(Collider c in colliders)
		{
			// Nothing is sent if this object has no collider, and entries for destroyed colliders
			// are skipped.
			if(c != null && GetComponent<Collider>() != null)  c.gameObject.SendMessage("OnTriggerEnter",GetComponent<Collider>(),SendMessageOptions.DontRequireReceiver);
			
		}
	
	}


	void OnTriggerEnter (Collider other) {
		colliders.Add(other);

	}	
	
	void OnTriggerExit (Collider other) {
		colliders.Remove(other);
	}

	void OnDisable()
	{
		foreach(Collider c in colliders)
		{
			if(c != null && GetComponent<Collider>() != null) c.gameObject.SendMessage("OnTriggerExit",GetComponent<Collider>(),SendMessageOptions.DontRequireReceiver);

		}
		// Cleared after notifying, so a later enable does not announce the same colliders again.
		colliders.Clear();
	}
}
