/*
 * The player character, which lives on the camera: one instance kept across scene loads, with four
 * combat slots taken from its direction children. It drives the mixer's volume and filter
 * parameters, including timed fades. It applies enemy hits and turns a lethal one into OnDeath on
 * the next frame. It also tracks the current floor, event area and touching wall from physics
 * callbacks, and raises the static area events for other code.
 */
using UnityEngine;
using UnityEngine.Audio;
using System;
using System.Collections;
using System.Collections.Generic;

public class Hero : MonoBehaviour
{
	public static Hero current;
	public static EventArea.EventAreaEvent onAreaEnter, onAreaExit;

	public Action<GameOver> OnDeath;

	public bool hasSword = true;
	public AudioSource audioSource;
	public StepSounds stepsSoundCategories = new StepSounds();

	public AudioMixer masterMix;
	public AudioMixerGroup DialogueMixGroup, SFXMixGroup, CinematicsMixGroup, EnvironmentalMixGroup;

	[HideInInspector] public HeroCombatSlot slot1, slot2, slot3, slot4;
	[HideInInspector] public FloorScript currentFloor;
	[HideInInspector] public GameObject wall;

	const float FADE_TIME = 1f, MUTED = -80f;
	static readonly string[] mixParams = { "MasterVolume", "EnvironmentVolume", "EnvironmentCutoff", "CombatCutoff" };

	List<FloorScript> floors = new List<FloorScript>();
	EventArea area;
	IEnumerator masterFade, envFade;
	bool dying;

	void Awake()
	{
		// A later Hero destroys its whole GameObject at once, so the first one stays current
		// across loads.
		if (current)
		{
			DestroyImmediate(gameObject);
			return;
		}
		current = this;
		DontDestroyOnLoad(gameObject);

		if (audioSource == null) audioSource = GetComponent<AudioSource>();

		slot1 = Slot(CombatDirection.NORTH);
		slot2 = Slot(CombatDirection.EAST);
		slot3 = Slot(CombatDirection.SOUTH);
		slot4 = Slot(CombatDirection.WEST);
	}

	// A lethal hit ends in the death on the next frame, once its caller had its turn (an area that starts its own game over goes first).
	void Update()
	{
		if (!dying) return;
		dying = false;
		// HP is checked again, so a heal between the hit and this frame cancels the death.
		if (GameController.current.gameData.stats.hp <= 0 && OnDeath != null) OnDeath(null);
	}

	HeroCombatSlot Slot(CombatDirection direction)
	{
		return new HeroCombatSlot(direction, transform.FindChild(direction.ToString()).gameObject);
	}

	public void ClearMixerValues()
	{
		foreach (string p in mixParams) masterMix.ClearFloat(p);
	}

	public void SetupDefaultMixValues()
	{
		// Master starts muted at -80 dB until a master fade or another write raises it.
		masterMix.SetFloat("MasterVolume", MUTED);
		masterMix.SetFloat("EnvironmentVolume", 0);
		masterMix.SetFloat("EnvironmentCutoff", LowPassFrequencies.OFF);
		masterMix.SetFloat("CombatCutoff", LowPassFrequencies.OFF);
	}

	public void FilterON()
	{
		masterMix.SetFloat("EnvironmentCutoff", LowPassFrequencies.ON);
	}

	public void FilterOFF()
	{
		masterMix.SetFloat("EnvironmentCutoff", LowPassFrequencies.OFF);
	}

	public void MuteEnvironmental(bool mute, float fadeDuration = 0)
	{
		if (envFade != null) StopCoroutine(envFade);
		StartCoroutine(envFade = Fade("EnvironmentVolume", mute ? MUTED : 0, fadeDuration, null));
	}

	public void MasterFade(bool fadeIn, Action onComplete = null)
	{
		if (masterFade != null) StopCoroutine(masterFade);
		StartCoroutine(masterFade = Fade("MasterVolume", fadeIn ? 0 : MUTED, FADE_TIME, onComplete));
	}

	IEnumerator Fade(string param, float to, float duration, Action onComplete)
	{
		float from;
		// If the parameter can't be read, the fade starts from the opposite end: a fade to 0
		// starts at -80, and any other target starts at 0.
		if (!masterMix.GetFloat(param, out from)) from = to == 0 ? MUTED : 0;
		float start = Time.realtimeSinceStartup, t;
		do
		{
			// Real time ignores time scale, and a duration of 0 sets the target at once. For
			// example, -80 to 0 over 1 s gives -40 after 0.5 s.
			t = duration > 0 ? (Time.realtimeSinceStartup - start) / duration : 1;
			masterMix.SetFloat(param, Mathf.Lerp(from, to, t));
			if (t < 1) yield return null;
		} while (t < 1);
		if (onComplete != null) onComplete();
	}

	public bool ReceiveHit(CharacterCombatStats attacker, bool canProtect, bool fromCombat = false)
	{
		GameController game = GameController.current;
		// A blockable hit while PROTECT is active only plays the shield sound and deals no damage.
		if (canProtect && !attacker.bIsUnblockable && game.input.isDoing(InputActionName.PROTECT) != null)
		{
			PlaySound("blake_shield");
			return false;
		}
		game.gameData.stats.hp -= attacker.attack;
		PlaySound("blake_hurt");
		game.clouds.FlashRed();
		game.Vibrate();
		// Returns true only for a lethal hit; the death itself waits for Update.
		if (game.gameData.stats.hp > 0) return false;
		dying = true;
		return true;
	}

	void PlaySound(string category)
	{
		Sound s = AudioManager.instance.getRandomSoundByCategory(category);
		if (s != null) s.playOneShot(GameController.current.audioSourceSelf);
	}

	public void OnLoadingNewScene()
	{
		// Drops references into the scene being left.
		audioSource.Stop();
		floors.Clear();
		currentFloor = null;
		wall = null;
		area = null;
	}

	void OnTriggerEnter(Collider other)
	{
		FloorScript floor = other.GetComponent<FloorScript>();
		if (floor != null)
		{
			// Removing first moves a re-entered floor to the end, so the list keeps entry order,
			// and leaving the newest floor falls back to the one entered before it. For example,
			// after grass then stone, leaving stone makes grass current again.
			floors.Remove(floor);
			floors.Add(floor);
			currentFloor = floor;
		}
		EventArea a = other.GetComponent<EventArea>();
		if (a != null)
		{
			area = a;
			if (onAreaEnter != null) onAreaEnter(a);
		}
	}

	void OnTriggerExit(Collider other)
	{
		FloorScript floor = other.GetComponent<FloorScript>();
		if (floor != null && floors.Remove(floor))
			currentFloor = floors.Count > 0 ? floors[floors.Count - 1] : null;
		EventArea a = other.GetComponent<EventArea>();
		// Only leaving the recorded area clears it and raises the exit event.
		if (a != null && a == area)
		{
			area = null;
			if (onAreaExit != null) onAreaExit(a);
		}
	}

	void OnCollisionEnter(Collision collision)
	{
		wall = collision.collider.gameObject;
	}

	void OnCollisionExit(Collision collision)
	{
		if (wall == collision.collider.gameObject) wall = null;
	}
}
