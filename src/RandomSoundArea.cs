/*
 * Plays positional step sounds for tracked colliders. Awake builds a child "sound" object with an
 * AudioSource, a TBE_SourceControl and an environmental AudioGameObject routed to the hero's
 * environmental mixer group. Each frame, every touching collider whose name is in colliderNames is
 * checked: once it has moved stepDistance since the last step, a random sound from a category
 * plays at its position plus an offset. The hero uses the slower or slow category when walking or
 * not running. Only one step sound plays at a time, and the area deactivates itself if no sound is
 * found.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TBE.Components;
	
public class RandomSoundArea : MonoBehaviour 
{
	public string[] colliderNames;
	public string soundCategory;
	public string soundCategorySlow;
	public string soundCategorySlower;

	
	/// <summary>
	/// Set while a step sound plays; playSoundAtPosition skips new steps until it clears.
	/// </summary>
	[HideInInspector]
	public bool soundPlaying;
	
	public float elevation = 0.5f;
	public float volume = 0.5f;
	[Range(0f,1f)]
	public float rolloffFactor = 1f;
	public float stepDistance;
	public float sideOffset;
	public float frontOffset;
	Vector3 offset;
	public bool bFollow;
	public bool random;
	public float minRandomRadius;
	public float maxRandomRadius = 4;
	
	[HideInInspector]
	public AudioGameObject audioGameObject;
	[HideInInspector]
	public AudioSource audioSource;
	[HideInInspector]
	public TBE_SourceControl audioFilter;
	
	InputController input;
	
	List<Collider> touchingColliders = new List<Collider>();
	
	protected Vector3 lastPosition;
	protected Vector3 currentPosition;
	protected Vector3 currentRotatedOffset;
	
	
	void Awake () 
	{
		GameObject child = new GameObject();
		child.name = "sound";
		child.transform.parent = this.transform;
		audioSource = child.AddComponent<AudioSource>();
		audioFilter = child.AddComponent<TBE_SourceControl>();
		audioGameObject = child.AddComponent<AudioGameObject>();
		audioFilter.rollOffFactor = rolloffFactor;
		audioSource.volume = volume;
		audioFilter.dopplerToggle = false;
		audioSource.dopplerLevel = 0;
		audioSource.reverbZoneMix = 1f;
		
		audioFilter.roomToggle = false;
		
		audioSource.outputAudioMixerGroup = Hero.current.EnvironmentalMixGroup;
		audioGameObject.environmental = true;
		
		// Built once in Awake from the side, elevation and front values, so later changes to those
		// fields have no effect.
		offset = new Vector3(sideOffset,elevation,frontOffset);
		
	}
	
	void Start()
	{
		input = GameController.current.input;
		// Runs in Start because it needs the input controller and the hero, which it reads from
		// their current instances.
		Preset();
	}
	
	void Preset()
	{
		Sound s = AudioManager.instance.getRandomSoundByCategory(soundCategory);
		if (s != null)
		{
			// Places the sound object at the hero's position plus the offset turned by the hero's
			// rotation.
			audioGameObject.transform.position = Hero.current.transform.position + Hero.current.transform.rotation*offset;
			s.playOneShot(audioSource,0);
		}
	}
	
	void Enter ( Collider other)
	{
		// Resets to the origin, so a collider more than stepDistance from the world origin
		// triggers a step on its first frame.
		currentPosition = lastPosition = Vector3.zero;
		currentRotatedOffset = Vector3.zero;
	}

	void Exit ( Collider other)
	{
		currentPosition = lastPosition = Vector3.zero;
		currentRotatedOffset = Vector3.zero;
	}
	
	void Stay ( Collider other)
	{
		// LastIndexOf returns -1 when the name is absent, so only listed names produce steps.
		if(System.Array.LastIndexOf(colliderNames,other.gameObject.name) > -1)
		{
			currentPosition =  other.gameObject.transform.position;
			
			if(random == false)
			{
				currentRotatedOffset = other.gameObject.transform.rotation*offset;
			}
			else
			{
				// Random mode picks a point on a horizontal ring around the collider: with min 0,
				// max 4 and Random.value 0.5 the radius is 2, turned by a random angle about the
				// up axis and then raised by elevation.
				currentRotatedOffset = Quaternion.AngleAxis (360*Random.value,Vector3.up) * (Vector3.right*((maxRandomRadius-minRandomRadius)*Random.value + minRandomRadius)) + Vector3.up *elevation;
			}
			
			if(Vector3.Distance(currentPosition,lastPosition) >= stepDistance)
			{
				Sound s = AudioManager.instance.getRandomSoundByCategory(soundCategory);


				if(other.gameObject == Hero.current.gameObject)
				{

					// isDoing is non-null while the action is active. Walking selects the slower
					// category; otherwise, not running selects the slow category; running keeps
					// the base category.
					if(input.isDoing(InputActionName.WALK) != null && soundCategorySlower != string.Empty)
					{
						s =AudioManager.instance.getRandomSoundByCategory(soundCategorySlower);
					}
					else if(input.isDoing(InputActionName.RUN) == null && soundCategorySlow != string.Empty)
					{
						s =AudioManager.instance.getRandomSoundByCategory(soundCategorySlow);
					}
				}

				if(s != null)
				{
					StartCoroutine(playSoundAtPosition(s,currentPosition,currentRotatedOffset));
				}
				else
				{
					// A missing sound deactivates the whole area, which stops all further steps.
					gameObject.SetActive(false);
				}
				
				// Updated even when the coroutine drops the step because a sound is still playing,
				// so the distance count restarts anyway.
				lastPosition = currentPosition;
			}
			else if(bFollow)
			{
				// Between steps the sound object can track the collider, using the offset computed
				// this frame.
				audioGameObject.transform.position = currentPosition + currentRotatedOffset;
			}
		}
	}

	void Update()
	{
		foreach(Collider c in touchingColliders)
		{
			Stay(c);
		}
	}
	
	void OnTriggerEnter (Collider other) {
		if(touchingColliders.Contains(other)) return;
		touchingColliders.Add(other);
		Enter(other);
	}
	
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
	
	/// <summary>
	/// Starting this while a sound plays does nothing. Otherwise it holds soundPlaying for the
	/// clip's length.
	/// </summary>
	IEnumerator playSoundAtPosition (Sound s, Vector3 position, Vector3 rotatedOffset) {
		
		if(soundPlaying == false)
		{
			float soundDuration = s.audioClip.length;
			float startTime = Time.time;
			
			audioGameObject.transform.position = position + rotatedOffset;
			
			soundPlaying = true;
			s.playOneShot(audioGameObject.audioSource);
			
			while(Time.time - startTime < soundDuration)
			{
				yield return null;
			}
			
			// Measures the next step from the collider's latest tracked position, so movement
			// during playback is not counted.
			lastPosition = currentPosition;
			soundPlaying = false;
		}
	}
}
