/*
 * Drives an on-rails audio runner sequence: once its start checkpoint validates, the hero is
 * parented under a container that moves waypoint by waypoint along +z while the player swipes
 * between lanes, jumps or, in boat mode, paddles. Start places the waypoints from their delays and
 * speed through ResetTimes, StartRunner sets up the hero and the spawn point, and RunnerCoroutine
 * runs the whole loop, starting helper coroutines for ambient sounds, boat inertia, landings and
 * the final fade. Update only handles shield and pushback sounds and the protection low-pass while
 * running. Stop is reached at the end, on death, on menu return or on destroy; it hands control
 * back and restores the hero's parent.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


[Serializable]
public class Runner : MonoBehaviour
{
	/// <summary>
	/// Last runner whose Start ran; cleared again in OnDestroy.
	/// </summary>
	public static Runner current;

	/// <summary>
	/// Switches RunnerCoroutine to paddle controls: forward then back strokes push the container
	/// along +z instead of moving it automatically, and the step loop is not started up front.
	/// </summary>
	public bool runnerBoat = false;
	
	public CheckPoint startCheckpoint;

	/// <summary>
	/// Waypoints in travel order; the first is the spawn point and the last ends the run, so at
	/// least two are needed because RunnerCoroutine reads index 1.
	/// </summary>
	[HideInInspector]
	[SerializeField]
	public List<RunnerWaypoint> obstacles = new List<RunnerWaypoint>();

	/// <summary>
	/// Forward speed in units per second; ResetTimes turns each waypoint delay into a distance with
	/// it, so positions only follow a new speed when ResetTimes runs again.
	/// </summary>
	[Range(0.1f, 12f)]
	public float speed = 1f;
	/// <summary>
	/// Seconds a swipe, jump or boat stroke holds before input is accepted again.
	/// </summary>
	public float stickTime = 1f;
	/// <summary>
	/// Half of turnTime and half of jumpTime are the SmoothDamp smooth times for the lateral and
	/// vertical offsets.
	/// </summary>
	public float turnTime = 0.2f;
	public float jumpTime = 0.2f;
	
	[HideInInspector]
	public int currentSelected = 0;
	
	[HideInInspector]
	public float duration = 10f;

	/// <summary>
	/// x turns the lane offset into world units, so a full offset of 1 sits 4 units to the side
	/// with the default size.
	/// </summary>
	public Vector3 obstacleSize = new Vector3(4f, 2f, 0.5f);
	
	public string runningSoundCategory;
	public string runningLouiseSoundCategory;
	public string swipeSoundCategory;
	public string jumpSoundCategory;
	public string landSoundCategory;
	public string landLouiseSoundCategory;
	public string warningSoundCategory;
	public string obstacleSoundCategory;
	/// <summary>
	/// Extra lead time so spoken instructions finish this many seconds before the waypoint.
	/// </summary>
	public float instructionsPostDelay = 1f;
	/// <summary>
	/// Gates Update and Stop; true only between StartRunner and Stop.
	/// </summary>
	private bool running = false;
	
	public string instructionsCategoryLeft;
	public string instructionsCategoryRight;
	public string instructionsCategoryJump;
	
	public string randomEnvSounds;
	/// <summary>
	/// Ambient sounds fire at a random interval in [minRandInterval, maxRandInterval] seconds.
	/// </summary>
	public float minRandInterval = 1f;
	public float maxRandInterval = 2f;
	public float minEnvSoundRadius = 2f;
	public float maxEnvSoundRadius = 6f;
	
	/// <summary>
	/// Scene name captured at start for the game-over cause text.
	/// </summary>
	string scene = string.Empty;
	
	public GameObject railContainer;
	public GameObject container;

	/// <summary>
	/// Rail position of the container before the lane and jump offsets are added.
	/// </summary>
	private Vector3 baseContainerPosition = Vector3.zero;
	/// <summary>
	/// x is the lane offset (targets -1 left, 0 center, 1 right) and y the jump offset; the hit
	/// test compares both with the lane points.
	/// </summary>
	private Vector3 containerOffset = Vector3.zero;
	
	public AudioGameObject sourceSteps;
	public AudioGameObject sourceLouise;
	/// <summary>
	/// Set in Start so every Louise audio call can be skipped when no source is assigned.
	/// </summary>
	private bool louiseHasSource = false;
	
	public AudioGameObject sourceInstructions;
	public AudioGameObject sourceEnvSound;
	public AudioGameObject sourceObstacleSound;
	public bool enableJump = true;
	/// <summary>
	/// Passed to Hero.ReceiveHit with each obstacle hit.
	/// </summary>
	public bool enableProtection = false;
	protected bool _protectionActive = false;
	/// <summary>
	/// When positive, the environment mix fades out over this many seconds before the last
	/// waypoint.
	/// </summary>
	public float fadeoutDuration = 0f;
	
	private Hero h;
	private GameController game;
	/// <summary>
	/// Hero's parent before the run, restored in Stop.
	/// </summary>
	private Transform previousHparent;
	
	/// <summary>
	/// SmoothDamp velocity state for the x and y offsets; zeroed at each run start.
	/// </summary>
	private float turnVelocity = 0f;
	private float jumpVelocity = 0f;
	
	/// <summary>
	/// True while the boat still coasts after a stroke; cleared when BoatInertia runs out.
	/// </summary>
	private bool inertia = false;
	
	/// <summary>
	/// Kept so Stop can halt the run loop.
	/// </summary>
	private IEnumerator currentRunnerCoroutine;
	
	private IEnumerator playRandomSoundsCoroutine;
	

	void Start()
	{
		current = this;
		game = GameController.current;
		
		if(startCheckpoint != null)
		{
			// The checkpoint then calls OnCheckPointValidation on this object.
			startCheckpoint.RegisterGameObject(gameObject);
		}
		
		ResetTimes();
		
		if(sourceLouise != null)
		{
			louiseHasSource = true;
		}

		// On Hardcore every damaging obstacle becomes unblockable and deals the hero's default hp.
		if(game.gameData.difficulty == GameData.GameDifficulty.Hardcore)
		{
			foreach(RunnerWaypoint rwp in obstacles)
			{
				if(rwp.damage > 0)
				{
					rwp.isUnblockable = true;
					rwp.damage = game.gameData.heroDefaultStats.hp;
				}
			}
		}
	}
	
	/// <summary>
	/// Only the registered start checkpoint launches the run.
	/// </summary>
	void OnCheckPointValidation(CheckPoint c)
	{
		if(c == startCheckpoint)
		{
			StartRunner();
		}
	}

	void Update()
	{
		
		if (!running)
		{
			return;
		}
		
		// Pushback and shield cues play when the action starts or ends; they do not affect
		// dodging.
		if (game.input.justDid(InputActionName.PUSHAWAY) != null)
		{
			Sound s = AudioManager.instance.getRandomSoundByCategory("blake_pushback");
			if (s != null)
			{
				s.playOneShot(game.audioSourceSelf);
			}
		}
		
		if (GameController.current.input.hasDone(InputActionName.PROTECT) != null)
		{
			Sound s = AudioManager.instance.getRandomSoundByCategory("blake_shieldOff");
			if (s != null)
			{
				s.playOneShot(game.audioSourceSelf);
			}
		}
		if (game.input.justDid(InputActionName.PROTECT) != null)
		{
			Sound s = AudioManager.instance.getRandomSoundByCategory("blake_shield");
			if (s != null)
			{
				s.playOneShot(game.audioSourceSelf);
			}
		}

		// Held PROTECT drives the low-pass through the property setter each frame.
		protectionActive = (game.input.isDoing (InputActionName.PROTECT) != null);
		
	}
	
	public bool protectionActive
	{
		get
		{
			return _protectionActive;
		}
		set
		{
			// Acts only on a change, so assigning the same value every frame leaves the mixer
			// alone.
			if(value == _protectionActive)
			{
				return;
			}
			
			_protectionActive = value;

			if (_protectionActive)
			{
				Hero.current.masterMix.SetFloat("EnvironmentCutoff", LowPassFrequencies.ON);
			}
			else
			{
				Hero.current.masterMix.SetFloat("EnvironmentCutoff", LowPassFrequencies.OFF);
			}
		}
	}

	/// <summary>
	/// Builds a fallback spoken cue from the lane flags of the upcoming waypoint: bits of value 16,
	/// 8 and 4 mark left, center and right obstacles, and whatToFocus is their complement, the free
	/// lanes.
	/// </summary>
	private Sound GetInstructions(RunnerWaypoint nextRwp)
	{
		// return a list of available actions
		uint availables = 0;
		uint whatToFocus = 0;
		if(nextRwp.obstacleLeft)
		{
			availables = availables ^ 16;
		}
		if(nextRwp.obstacleCenter)
		{
			availables = availables ^ 8;
		}
		if(nextRwp.obstacleRight)
		{
			availables = availables ^ 4;
		}
		
		whatToFocus = availables ^ 28;
		
		// unfocus partially from middle if jump available
		if(enableJump)
		{
		if(isSet(whatToFocus, 3))
		{
			whatToFocus = whatToFocus ^ 2;
		}
		}
		
		List<Sound> possibles = new List<Sound>();
		Sound s = null;
		// Left and right cues are offered only when the center is blocked, one per free side.
		// Example: only center blocked gives availables 8 and whatToFocus 20, so both the left and
		// right categories become candidates.
		if(isSet(availables, 3))
		{
			if(isSet(whatToFocus, 4))
			{
				s = AudioManager.instance.getRandomSoundByCategory(instructionsCategoryLeft);
				if(s != null)
				{
					possibles.Add(s);
				}
			}
			
			if(isSet(whatToFocus, 2))
			{
				s = AudioManager.instance.getRandomSoundByCategory(instructionsCategoryRight);
				if(s != null)
				{
					possibles.Add(s);
				}
			}
		}
		
		// All three lanes blocked with jumping enabled replaces any side cue with the jump cue.
		if(nextRwp.obstacleLeft && nextRwp.obstacleRight && nextRwp.obstacleCenter && enableJump)
		{
			possibles.Clear();
			
			s = AudioManager.instance.getRandomSoundByCategory(instructionsCategoryJump);
			if(s != null)
			{
				possibles.Add(s);
			}
		}
		
		// One candidate is chosen at random.
		return AudioManager.instance.getRandomSoundFromList(possibles);
	}
	
	/// <summary>
	/// Tests bit pos counting from 0, so pos 3 checks the value 8.
	/// </summary>
	private bool isSet(uint b, int pos)
	{
		 return (b & (1 << pos)) != 0;
	}
	
	/// <summary>
	/// Hands the hero to the runner: the game state goes to NULL, plain movement is disabled, and
	/// the hero is reparented under container with zero local position and rotation so it follows
	/// the offsets.
	/// </summary>
	private void StartRunner()
	{
		// Default game-over cause while running; Stop refines it on death.
		GameOver.gameOverCause = name;
		scene = SceneConfig.currentFullSceneName;
		
		h = Hero.current;
		game.StartState(GameStates.NULL);
		game.ResetControls();
		
		running = true;
		
		game.EnableJoystick(true);
		game.allowMoveStraight = false;
		game.allowMoveTurn = false;
		previousHparent = h.transform.parent;
		h.transform.parent = container.transform;
		h.transform.position = Vector3.zero;			
		h.transform.localPosition = Vector3.zero;			
		h.transform.rotation = Quaternion.identity;
		h.transform.localRotation = Quaternion.identity;
		
		Transform rc = railContainer.transform;
		// The first waypoint sits at local zero after ResetTimes, so this is the runner's own
		// position.
		Vector3 spawnPoint = obstacles[0].position + transform.position;
		
		container.transform.position = spawnPoint;
		rc.position = spawnPoint;
		baseContainerPosition = spawnPoint;
		
		StartCoroutine(currentRunnerCoroutine = RunnerCoroutine());
	}
	
	private void PlaySound(string soundCategory, AudioSource audioSource)
	{
			Sound s = AudioManager.instance.getRandomSoundByCategory(soundCategory);
			if (s != null)
			{
				s.playOneShot(audioSource);
			}
	}
	
	/// <summary>
	/// Each outer pass moves the rail toward nextWaypoint, then advances the pair, tests the hero's
	/// offset against the lanes of the waypoint just reached and lands any jump. It ends when the
	/// hero dies, no next waypoint remains or the last one becomes current, then stops sounds and
	/// calls Stop.
	/// </summary>
	private IEnumerator RunnerCoroutine()
	{
		
		StartCoroutine(playRandomSoundsCoroutine = playRandomSounds());
		
		game.StopControl(false);
		game.input.AttackAxesConfig();
		
		RunnerWaypoint currentWaypoint = obstacles[0];
		RunnerWaypoint nextWaypoint = obstacles[1];
		RunnerWaypoint lastWaypoint = obstacles[obstacles.Count - 1];
		
		Vector2 leftPoint = new Vector2(-1f, 0f);
		Vector2 centerPoint = new Vector2(0f, 0f);
		Vector2 rightPoint = new Vector2(1f, 0f);
		
		// Keeps one obstacle from being tested twice: set after a test and cleared only while the
		// rail is more than sqrt(0.5) times speed from the next waypoint. Example: speed 4 clears
		// it beyond a squared distance of 8, about 2.8 units.
		bool hitCheck = false;
		
		Sound runningSound = AudioManager.instance.getRandomSoundByCategory(runningSoundCategory);
		Sound runningLouiseSound = AudioManager.instance.getRandomSoundByCategory(runningLouiseSoundCategory);
		bool hasRunningSound = runningSound != null;
		// The step loop is set only when a running sound exists; boat mode starts it later on each
		// stroke.
		if(hasRunningSound)
		{
			sourceSteps.audioSource.clip = runningSound.audioClip;
			sourceSteps.audioSource.loop = true;
			if(!runnerBoat)
			{
				sourceSteps.audioSource.Play();
			}

			if(runningLouiseSound != null && !runnerBoat && louiseHasSource)
			{
				sourceLouise.audioSource.clip = runningLouiseSound.audioClip;
				sourceLouise.audioSource.loop = true;
				sourceLouise.audioSource.Play();
			}
		}
		
		turnVelocity = 0f;
		jumpVelocity = 0f;
		
		bool hIsAlive = true;

		bool paddleArm = true;

		float startTurnTime = 0f;

		bool turned = false;
		
		while(hIsAlive && nextWaypoint != null && currentWaypoint != lastWaypoint)
		{
			// distances
			Vector3 nextWaypointPos = nextWaypoint.position + transform.position;
			Vector3 relVec = nextWaypointPos - baseContainerPosition;
			// Squared distance, compared with 0.01 (0.1 units) to decide arrival.
			float nextWPDist = relVec.sqrMagnitude;
			
			bool playedInstructions = false;
			
			// start turning?
			if(!runnerBoat)
			{
			turned = false;
			}
			float offset = 0f;
			if(!runnerBoat)
			{
			startTurnTime = 0f;
			}

			// jumping?
			bool jumped = false; // wait until high point is passed to reset jumped (avoids titan hit)
			float jumpHeight = 0f;
			float startJumpTime = 0f;
			
			// will play instructions?
			bool hasInstructions = false;
			// A waypoint's own instructions category comes first; otherwise GetInstructions builds
			// a cue from its lanes, and hasInstructions ends true only when some sound was found.
			if(nextWaypoint.instructions != string.Empty)
			{
				hasInstructions = true;
			}

			// file instructions
			Sound instructions = null;
			if(hasInstructions)
			{
				instructions = AudioManager.instance.getRandomSoundByCategory(nextWaypoint.instructions);
			}

			if(instructions == null)
			{
			instructions = GetInstructions(nextWaypoint);
				if(instructions != null)
				{
				hasInstructions = true;
				}
				else
				{
			hasInstructions = false;
				}
			}


			float warningTime = 0f;
			
			// acceptInput blocks new actions until the current one times out after stickTime.
			bool acceptInput = true;
			bool active = false;
			
			// In boat mode nextWPDist turns negative once the rail passes the waypoint in z, which
			// also ends this loop.
			while(hIsAlive && nextWPDist >= 0.01f)
			{
				if(nextWPDist > speed*speed*0.5)
				{
					hitCheck = false;
				}
				
				// return to main menu
				if(game.input.justDid(InputActionName.META_1) != null)
				{
					StopCoroutine(playRandomSoundsCoroutine);
					sourceSteps.audioSource.Stop();
					if(louiseHasSource)
					{
						sourceLouise.audioSource.Stop();
					}
					Stop(hIsAlive);
					game.ReturnToMainMenu();
					yield break;
				}
				
				// turning
				
				if(!runnerBoat)
				{
				if(acceptInput)
				{
					// A swipe sets the lane target to -1 or 1 for stickTime seconds; afterwards
					// the offset eases back to center.
					if(game.input.justDid(InputActionName.ATTACK_LEFT) != null)
					{
						PlaySound(swipeSoundCategory, h.audioSource);
						offset = -1f;
						turned = true;
						acceptInput = false;
						active = true;
						startTurnTime = Time.realtimeSinceStartup;
					}
					if(game.input.justDid(InputActionName.ATTACK_RIGHT) != null)
					{
						PlaySound(swipeSoundCategory, h.audioSource);
						offset = 1f;
						turned = true;
						acceptInput = false;
						active = true;
						startTurnTime = Time.realtimeSinceStartup;
					}
					// A jump mutes the step loops for stickTime; dodging a jump obstacle relies on
					// the jumped flag and canJump in the hit test.
					if(game.input.justDid(InputActionName.ATTACK_FRONT) != null && enableJump)
					{
						if(!jumped)
						{
							PlaySound(jumpSoundCategory, h.audioSource);
						}
						
						sourceSteps.mute = true;
						if(louiseHasSource)
						{
							sourceLouise.mute = true;
						}
						jumpHeight = 0.0f;
						jumped = true;
						acceptInput = false;
						active = true;
						startJumpTime = Time.realtimeSinceStartup;
					}
				}
				}
				else
				{
				if(acceptInput)
				{
					// Boat stroke: forward arms the paddle with a swipe sound, back completes it,
					// restarting BoatInertia's timer, setting turned and inertia so the rail
					// moves, and restarting the step loop.
					if(game.input.justDid(InputActionName.ATTACK_FRONT) != null)
					{
						acceptInput = false;
						active = true;
						startTurnTime = Time.realtimeSinceStartup;
						if(paddleArm)
						{
							paddleArm = false;
							PlaySound(swipeSoundCategory, h.audioSource);
						}
					}
					if(game.input.justDid(InputActionName.ATTACK_BEHIND) != null)
					{
						acceptInput = false;
						active = true;
						startTurnTime = Time.realtimeSinceStartup;
						if(!paddleArm)
						{
							resetInertiaCoroutine = true;
							turned = true;
							inertia = true;
							paddleArm = true;
							PlaySound(jumpSoundCategory, h.slot3.audioSource1);
							if(hasRunningSound && !sourceSteps.audioSource.isPlaying)
							{
								sourceSteps.audioSource.Play();
							}
						}
					}
				}
				else if(game.input.justDid(InputActionName.ATTACK_FRONT) != null || game.input.justDid(InputActionName.ATTACK_BEHIND) != null)
				{
					if(!alreadyPlaying)
					{
						Sound warningSound = AudioManager.instance.getRandomSoundByCategory(warningSoundCategory);
						Sound landSound = AudioManager.instance.getRandomSoundByCategory(landSoundCategory);
						if(warningSound != null)
						{
							warningSound.playOneShot(sourceInstructions.audioSource);
							
							if(landSound != null)
							{
								landSound.playOneShot(sourceSteps.audioSource);
							}
							StartCoroutine(secureSinglePlay(warningSound.audioClip.length*2));
						}
					}
					startTurnTime = Time.realtimeSinceStartup;
					paddleArm = true;
					turned = false;
					if(!boatInertiaRunning)
						{
						StartCoroutine(BoatInertia());
						}
				}
				}
				
				if(!runnerBoat)
				{
				// Running mode: the target lane holds for stickTime, then input reopens and the
				// following frames ease the offset back to 0.
				if(turned && Time.realtimeSinceStartup - startTurnTime > stickTime)
				{
					turned = false;
					acceptInput = true;
					active = false;
				}
				else if(turned && Time.realtimeSinceStartup - startTurnTime <= stickTime)
				{
					containerOffset.x = Mathf.SmoothDamp(containerOffset.x, offset, ref turnVelocity, turnTime/2f);
				}
				else
				{
					containerOffset.x = Mathf.SmoothDamp(containerOffset.x, 0, ref turnVelocity, turnTime/2f); // going back in center
				}
				}
				else
				{
				// Boat mode: when a stroke's stickTime ends, input reopens and BoatInertia starts
				// unless already running, giving one more second of coasting.
				if(turned && Time.realtimeSinceStartup - startTurnTime > stickTime)
				{
					turned = false;
					acceptInput = true;
					active = false;
						if(!boatInertiaRunning)
						{
						StartCoroutine(BoatInertia());
						}
				}
				else if(!turned && Time.realtimeSinceStartup - startTurnTime > stickTime)
				{
					acceptInput = true;
					active = false;
				}
				}
				
				// jumping
				
				if(jumped && Time.realtimeSinceStartup - startJumpTime > stickTime)
				{
					sourceSteps.mute = false;
					if(louiseHasSource)
					{
						StartCoroutine(DelayLouiseJump());
					}
					jumped = false;
					acceptInput = true;
					active = false;
					
					// play landing
					PlaySound(landSoundCategory, h.audioSource);
				}
				else if(jumped && Time.realtimeSinceStartup - startJumpTime <= stickTime)
				{
					containerOffset.y = Mathf.SmoothDamp(containerOffset.y, jumpHeight, ref jumpVelocity, jumpTime/2f);
				}
				else
				{
					containerOffset.y = Mathf.SmoothDamp(containerOffset.y, 0, ref jumpVelocity, jumpTime/2f); // going back in center
				}
				
				
				// check instructions?
				float timeToNext = relVec.magnitude / speed;
				if(!playedInstructions && hasInstructions)
				{
					float remainingTimeToInstructions = timeToNext - (nextWaypoint.Rdelay - nextWaypoint.delay + instructions.audioClip.length + instructionsPostDelay + warningTime);
					// Plays once per segment and only when an instructions source is assigned.
					if(remainingTimeToInstructions < 0 && sourceInstructions != null)
					{
						sourceInstructions.audioSource.PlayOneShot(instructions.audioClip);
						playedInstructions = true;
					}
				}
				
				// short delay protection
				bool nextTooClose = false;
				if(GetNextObstacle(nextWaypoint) != null)
				{
					nextTooClose = GetNextObstacle(nextWaypoint).delay < 2f;
				}
				
				// move towards next wp
				if(!runnerBoat)
				{
					baseContainerPosition = Vector3.MoveTowards(baseContainerPosition, nextWaypointPos, speed*Time.deltaTime);
				}
				else
				{
					// The boat moves straight along +z, not toward the waypoint position, and only
					// while a stroke or its inertia is active.
					if(turned || inertia)
						{
						baseContainerPosition = Vector3.MoveTowards(baseContainerPosition, baseContainerPosition+Vector3.forward, speed*Time.deltaTime);
						}
				}
				
				// push offset
				railContainer.transform.position = baseContainerPosition;
				
				// The lane offset is scaled by obstacleSize.x and points right for positive x; y
				// is added directly. Example: x 1 with the default size puts the hero 4 units
				// right of the rail.
				container.transform.position = baseContainerPosition + Vector3.left*containerOffset.x*obstacleSize.x * -1f + Vector3.up*containerOffset.y;
				
				// yield
				yield return null;
				

				
				relVec = nextWaypointPos - baseContainerPosition;
				
				if(!runnerBoat)
				{
				nextWPDist = relVec.sqrMagnitude;
				}
				else
				{
					int sign = 1;
					if(relVec.z < 0f)
					{
						sign = -1;
					}
				
				nextWPDist = relVec.sqrMagnitude*sign;
				}

			}
			
			// waypoint triggers
			if(nextWaypoint.triggerCheckpoint != null)
			{
				nextWaypoint.triggerCheckpoint.OnCheckPointDone(null);
			}
			
			// loop update
			RunnerWaypoint tmp = nextWaypoint;
			nextWaypoint = GetNextObstacle(currentWaypoint);
			currentWaypoint = tmp;
			yield return null;
			
			// obstacle hit test?
			if(hitCheck)
			{
				continue;
			}
			
			if(currentWaypoint != null && currentWaypoint != lastWaypoint)
			{
				// check obstacle
				Vector2 p = new Vector2(containerOffset.x, containerOffset.y);
				bool hitObstacle = false;
				
				float dist = 0f;
				
				if(nextWaypoint.obstacleLeft)
				{
					dist = Vector2.Distance(leftPoint, p);
					if(dist < 0.5f)
					{
						hitObstacle = true;
					}
				}
				
				if(!hitObstacle && nextWaypoint.obstacleCenter)
				{
					dist = Vector2.Distance(centerPoint, p);
					if(dist < 0.5f)
					{
						hitObstacle = true;
					}
				}
				
				if(!hitObstacle && nextWaypoint.obstacleRight)
				{
					dist = Vector2.Distance(rightPoint, p);
					if(dist < 0.5f)
					{
						hitObstacle = true;
					}
				}

				// is a jump obstacle ?
				if(jumped && nextWaypoint.canJump)
				{
					hitObstacle = false;
				}
				
				if(hitObstacle)
				{
					// hit obstacle waypoint trigger
					if(nextWaypoint.triggerCheckpointHit != null)
					{
						nextWaypoint.triggerCheckpointHit.OnCheckPointDone(null);
					}
	
					// hit obstacles
					EnemyStats wpStats = new EnemyStats();
					wpStats.attack = nextWaypoint.damage;
					wpStats.bIsUnblockable = nextWaypoint.isUnblockable;
					// A true result from ReceiveHit ends the run as a death, and the instructions
					// source is muted.
					hIsAlive = !h.ReceiveHit(wpStats, enableProtection);
					
					if(!hIsAlive)
					{
						sourceInstructions.audioSource.mute = true;
					}
				}
				else
				{
					// A dodge plays the obstacle sound at the rail position and fires
					// triggerCheckpointDodge.
					StartCoroutine(playSoundAtPosition(AudioManager.instance.getRandomSoundByCategory(obstacleSoundCategory), baseContainerPosition, Vector3.zero, sourceObstacleSound));

					if(nextWaypoint.triggerCheckpointDodge != null) {
						nextWaypoint.triggerCheckpointDodge.OnCheckPointDone(null);
					}

				}
				hitCheck = true;
			}
			
			// landing
			if(jumped)
			{
				sourceSteps.mute = false;
				if(louiseHasSource)
				{
					StartCoroutine(DelayLouiseJump());
				}
				jumped = false;
				
				// play land
				PlaySound(landSoundCategory, h.audioSource);
				
			}

			// When the waypoint after next is the last one, the environment fade is scheduled to
			// finish as the last delay runs out. Example: last delay 5 and fadeoutDuration 2 start
			// muting after 3 s.
			if(GetNextObstacle(nextWaypoint) == lastWaypoint && fadeoutDuration > 0f)
			{
				// start fading
				float fadeDelay = lastWaypoint.delay - fadeoutDuration;
				StartCoroutine(FadeRunner(fadeDelay, fadeoutDuration));
			}
		}
		// Death or running out of waypoints: ambient and step loops stop before Stop restores
		// control.
		StopCoroutine(playRandomSoundsCoroutine);
		sourceSteps.audioSource.Stop();
		if(louiseHasSource)
		{
			sourceLouise.audioSource.Stop();
		}
		Stop(hIsAlive);
	}
	
	// env sounds...
	
	
	private float lastRandPlay = 0f;
	private float currentRandInterval = 2f;
	
	/// <summary>
	/// Runs until stopped and polls every frame; each sound is placed at a random yaw around the
	/// container, at Random.value times a radius drawn from [minEnvSoundRadius, maxEnvSoundRadius],
	/// so anywhere from 0 up to the maximum.
	/// </summary>
	private IEnumerator playRandomSounds()
	{
		lastRandPlay = Time.realtimeSinceStartup;
		currentRandInterval = (maxRandInterval - minRandInterval) * UnityEngine.Random.value + minRandInterval;
		while(true)
		{
			if(Time.realtimeSinceStartup > lastRandPlay + currentRandInterval)
			{
				StartCoroutine(playSoundAtPosition(AudioManager.instance.getRandomSoundByCategory(randomEnvSounds), container.transform.position, (Quaternion.AngleAxis(UnityEngine.Random.value*360f, Vector3.up)*( Vector3.right * UnityEngine.Random.value * ((maxEnvSoundRadius - minEnvSoundRadius)*UnityEngine.Random.value + minEnvSoundRadius) ) ), sourceEnvSound) );
				lastRandPlay = Time.realtimeSinceStartup;
				currentRandInterval = (maxRandInterval - minRandInterval) * UnityEngine.Random.value + minRandInterval;
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Plays s on the shared audio object at position plus offset and stops it after the clip's
	/// length in real time; it does nothing when s is null or that source is already playing, so
	/// overlapping requests are dropped.
	/// </summary>
	private IEnumerator playSoundAtPosition(Sound s, Vector3 position, Vector3 rotatedOffset, AudioGameObject audioGameObject)
	{
		if (!audioGameObject.audioSource.isPlaying && s != null)
		{
			float soundDuration = s.audioClip.length;
			float startTime = Time.realtimeSinceStartup;
			
			audioGameObject.transform.position = position + rotatedOffset;
			audioGameObject.audioSource.clip = s.audioClip;
			audioGameObject.audioSource.Play();
			
			while(Time.realtimeSinceStartup - startTime < soundDuration)
			{
				yield return null;
			}
			
			audioGameObject.audioSource.Stop();
		}
	}
	
	/// <summary>
	/// Waits panDuration seconds of real time, then re-centers the instructions pan.
	/// </summary>
	private IEnumerator ResetInstructionsPan(float panDuration)
	{
		float startTime = Time.realtimeSinceStartup;
	
		while(Time.realtimeSinceStartup - startTime < panDuration)
		{
			yield return null;
		}
		
		sourceInstructions.audioSource.panStereo = 0f;
	}
	
	/// <summary>
	/// Set by a completed stroke to restart BoatInertia's one-second window; BoatInertia clears it
	/// on start.
	/// </summary>
	private bool resetInertiaCoroutine = false;
	/// <summary>
	/// Holds inertia true until one second passes without a reset, then clears it and stops the
	/// step loop while running; boatInertiaRunning lets callers avoid starting a second instance.
	/// </summary>
	private IEnumerator BoatInertia()
	{
		boatInertiaRunning = true;
		resetInertiaCoroutine = false;
		float duration = 1f;
		float startTime = Time.realtimeSinceStartup;
		while( (Time.realtimeSinceStartup - startTime) <= duration)
		{
			if(!resetInertiaCoroutine)
			{
				yield return null;
			}
			else
			{
				startTime = Time.realtimeSinceStartup;
				resetInertiaCoroutine = false;
			}
		}
		inertia = false;

		if(running && sourceSteps.audioSource.isPlaying)
		{
			sourceSteps.audioSource.Stop();
		}
		boatInertiaRunning = false;
	}
	
	/// <summary>
	/// Waits delay seconds, then copies the steps' mute state to Louise and plays her landing.
	/// </summary>
	private IEnumerator DelayLouiseJump(float delay = 0.4f)
	{
		float startTime = Time.realtimeSinceStartup;
		while(Time.realtimeSinceStartup - startTime < delay)
		{
			yield return null;
		}
		sourceLouise.mute = sourceSteps.mute;
		PlaySound(landLouiseSoundCategory, sourceLouise.audioSource);
	}
	
	private bool alreadyPlaying = false;
	/// <summary>
	/// Blocks repeat warnings for f seconds of scaled time.
	/// </summary>
	private IEnumerator secureSinglePlay(float f) {
		alreadyPlaying = true;
		yield return new WaitForSeconds(f);
		alreadyPlaying = false;
	}
	
	/// <summary>
	/// Waits delay seconds of real time, then asks the hero to mute the environment over duration.
	/// </summary>
	private IEnumerator FadeRunner(float delay, float duration)
	{
		float startTime = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - startTime < delay)
		{
			yield return null;
		}
		Hero.current.MuteEnvironmental(true, duration);
	}
	
	/// <summary>
	/// Linear scan by reference: returns the entry after currentObstacle, or null when it is last
	/// or not in the list.
	/// </summary>
	public RunnerWaypoint GetNextObstacle(RunnerWaypoint currentObstacle)
	{
		bool foundcurrent = false;
		RunnerWaypoint result = null;
		foreach(RunnerWaypoint o in obstacles)
		{
			if(foundcurrent)
			{
				result = o;
				break;
			}
			if(o == currentObstacle && !foundcurrent)
			{
				foundcurrent = true;
			}
		}
		return result;
	}
	
	/// <summary>
	/// Copies delay into Rdelay, forces the first waypoint to delay 0 at local zero and sums the
	/// rest into duration, then places each later waypoint Rdelay times speed units forward of the
	/// previous one. Example: speed 2 and delays 0, 3, 1.5 give z 0, 6, 9 and duration 4.5.
	/// </summary>
	public void ResetTimes()
	{
		RunnerWaypoint previousWaypoint = null;
		
		duration = 0f;
		
		// get actual delays
		foreach(RunnerWaypoint o in obstacles)
		{
			o.Rdelay = o.delay;
			if(previousWaypoint != null)
			{
				if(o.instructions != null)
				{
					o.Rdelay = o.delay;
				}
				duration += o.Rdelay;
			}
			else
			{
				o.delay = 0f;
				o.position = Vector3.zero;
			}
			previousWaypoint = o;
		}
		
		previousWaypoint = null;
		
		// measure durations from actual delays
		
		float test = 0f;
		
		foreach(RunnerWaypoint o in obstacles)
		{
			if(previousWaypoint != null)
			{
				float pathLength = o.Rdelay*speed;
				Vector3 pathVector = Vector3.forward*pathLength;
				o.position = previousWaypoint.position + pathVector;
				
			}
			test += o.Rdelay;
			previousWaypoint = o;
		}
		
	}

	/// <summary>
	/// Returns at once unless running, so the calls from the run loop, menu exit and OnDestroy act
	/// only once; clearing protectionActive also resets the mixer cutoff.
	/// </summary>
	public void Stop(bool stillAlive = true)
	{
		if(!running) return;
		if(currentRunnerCoroutine != null)
		{
			StopCoroutine(currentRunnerCoroutine);
		}
		
		running = false;
		protectionActive = false;
		
		h.transform.parent = previousHparent;
		
		// Alive: free movement and the Explore state return. Dead: the cause records the runner
		// name, scene and rounded hero z.
		if(stillAlive)
		{
			game.allowMoveStraight = true;
			game.allowMoveTurn = true;
			game.StartState(GameStates.Explore);
		}
		else
		{
			GameOver.gameOverCause = name + " " + scene + " at z" + Mathf.Round(Hero.current.transform.position.z);
		}
	}

	private bool boatInertiaRunning = false;

	/// <summary>
	/// Stops with the default alive flag, then clears the static reference.
	/// </summary>
	void OnDestroy()
	{
		Stop();
		current = null;
	}
}

/// <summary>
/// Per-waypoint data: delay in seconds from the previous waypoint, lane obstacles, checkpoints
/// fired on reach, hit and dodge, and hit strength.
/// </summary>
[System.Serializable]
public class RunnerWaypoint
{
	public int index;
	
	[Range(0f, 100f)]
	public float delay = 1f;
	
	/// <summary>
	/// Working copy of delay used for timing and layout.
	/// </summary>
	public float Rdelay;
	
	public bool obstacleLeft = false;
	public bool obstacleCenter = false;
	public bool obstacleRight = false;
	
	public CheckPoint triggerCheckpoint = null;
	public CheckPoint triggerCheckpointHit = null;
	public CheckPoint triggerCheckpointDodge = null;

	/// <summary>
	/// Relative to the Runner's transform; ResetTimes overwrites it.
	/// </summary>
	public Vector3 position = Vector3.zero;
	
	/// <summary>
	/// Optional sound category spoken before this waypoint; an empty value falls back to a cue
	/// built from the lanes.
	/// </summary>
	public string instructions = string.Empty;
	
	/// <summary>
	/// Becomes the attack of the EnemyStats sent to the hero on a hit.
	/// </summary>
	public int damage = 10;
	public bool isUnblockable = true;

	public bool canJump = false;
}
