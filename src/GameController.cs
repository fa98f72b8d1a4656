/*
 * Runs the game session as one persistent instance that survives scene loads. Each frame it polls
 * the InputController, updates the active GameState and turns move and turn actions into velocity
 * on the hero's Rigidbody. It also plays footstep and turn sounds. Life regeneration and death
 * handling share gameData, a restart timer and a scheduled Android notification. Scene changes
 * fade out, then pass the target index through a loader scene. DoStart must run after Hero.current
 * exists, because it sorts the joystick steps that Update indexes and subscribes to hero events.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using HedgehogTeam.EasyTouch;
using Prime31;

public class GameController: MonoBehaviour {
    protected GameState _gameState;
	protected GameStates _stateName;

	[HideInInspector]
    public InputController input;
    [HideInInspector]
    public AnalyticsHelper analytics;
    [HideInInspector]
    public AssetBundleLoader assetBundles;

    [HideInInspector]
    public GameObject cameraObject;

    public static GameController current;

    public static bool Amazon_Store = false;
    public static bool MENU_DEV = false;
    public static bool MENU_NEWSLETTER = true;
    public static bool AB_IN_STREAMING_ASSETS = true;
    public static bool PLAY_STORE_VERSION = true;
    public static bool VERSION_DESKTOP = false;
    public static bool VERSION_STEAM = false;
    public static string VERSION = "1.0";
    public static bool UNLIMITED_HP = false;
    public static bool USER_LOGGED_IN = false;

    public static bool MOBILE_PREMIUM = false; public static bool DEBUG_MOBILE_BUILD = false;
    /// <summary>
    /// True only for builds that are neither desktop nor premium mobile; for example,
    /// VERSION_DESKTOP false with MOBILE_PREMIUM false gives true.
    /// </summary>
    public static bool MENU_INAPP { get{ return !VERSION_DESKTOP && !MOBILE_PREMIUM; } }
    /// <summary>
    /// Any one of the four flags makes lives unlimited, which makes UpdateLifeCounter return at
    /// once and makes handleHeroDeath refill lives instead of ending the game.
    /// </summary>
    public static bool UNLIMITED_LIVES { get { return VERSION_DESKTOP || VERSION_STEAM || USER_LOGGED_IN || MOBILE_PREMIUM; } }	

    [HideInInspector]
    public BlakeAudio blakeAudio;

    [HideInInspector]
    public AudioSource audioSourceSelf;
    [HideInInspector]
    public AudioSource audioCinematic;
    [HideInInspector]
    public AudioSource audioSFX;

    public JoystickSteps joystickBackwardSpeedConfig;
    public JoystickSteps joystickForwardSpeedConfig;
    public float joystickTurnSpeed;
    public AnimationCurve joystickTurn;
	public AnimationCurve joystickTurnGamepad;
    public AudioClip turnSound;

    public JoystickValue currentJoystickConfig;
    [HideInInspector]
    public int joystickValueIndex;

    [HideInInspector]
    public bool allowMovement = true;

    [HideInInspector]
    public GameStates startState = GameStates.NULL;
    [HideInInspector]
    public bool inCombatArea = false;

    [HideInInspector]
    public EventArea currentArea;

    [HideInInspector]
    public bool canLoadNewScene = true;

	public delegate void GameControllerEvent();
    public delegate void GameEventDelegate();
	public static GameControllerEvent onLevelLoaded;
	public static GameControllerEvent onNewState;
    public delegate void SceneEvent(SceneDescriptor scene);
    public static SceneEvent onSceneStarted;

    public EasyTouch easyTouch;

    public ETCJoystick joystick;

    public Camera cam;
    public TrailRenderer trail;
    public CloudUI clouds;

    public GameObject screenHider;

    public SwordSwipePool swordSwipePool;

    public GameOver defaultGameOver;

    public BuildConfig buildConfigComponent;

    [HideInInspector]
    public GameData gameData;

    public VirtualControllerType virtualControl;

    /// <summary>
    /// Reads true if either direction is allowed. Writing sets both directions to the same value,
    /// so assigning false then true also re-enables a direction that was disabled on its own.
    /// </summary>
    [HideInInspector]
    public bool allowMoveStraight 
    { 
        get
        {
            return  allowMoveForward || allowMoveBackward;
        }
        set
        {
            allowMoveForward = allowMoveBackward = value;
        }
    }
    
    [NonSerialized]
    [HideInInspector]
    public bool allowMoveForward = true;
    [NonSerialized]
    [HideInInspector]
    public bool allowMoveBackward = true;
    [NonSerialized]
    [HideInInspector]
    public bool allowMoveTurn = true;

    protected JoystickValue baseJoystickValue = new JoystickValue();
    /// <summary>
    /// Falls back to a default-constructed JoystickValue while no step has been chosen, so callers
    /// never get null.
    /// </summary>
    public JoystickValue joystickSpeed
    {
        get
        {
            return currentJoystickConfig != null ? currentJoystickConfig : baseJoystickValue;
        }
    }

    public GameEventDelegate onGameStarted, onStateChanged, onGameOver;

    [SerializeField]
    public InputActionAllowDelay[] inputActionAllowDelay;

    [HideInInspector]
    public bool menuMode = false;

    /// <summary>
    /// Order matters: the old state is torn down, the new one is created and initialised,
    /// onNewState listeners run before Initialize, and onStateChanged runs after it so UI sees
    /// values Initialize set.
    /// </summary>
    public void StartState(GameStates newState)
    {
		// A combat request is silently dropped while the hero has no sword; the current state
		// stays active.
		if (newState == GameStates.Combat && !Hero.current.hasSword) 
		{
			return;
		}
        if(_gameState != null)
        {
			_gameState.Destroy();
			DestroyImmediate(_gameState);
        }
        
		_stateName = newState;
		string gamestateName = _stateName.ToString();
		// The state is created from the enum member's name, so every GameStates value that is
		// started needs a GameState subclass with exactly that name, or the cast yields null and
		// init throws.
		_gameState = ScriptableObject.CreateInstance(gamestateName) as GameState;
		_gameState.init(gameObject, input, cameraObject, audioSourceSelf, this);
		
        if (onNewState != null)
		{
			onNewState();
		}
		
		_gameState.Initialize();	//before calling onStateChanged since there may
                                    //be parameters set from Initialize that UI needs to know about
		
        if (onStateChanged != null)
		{
			onStateChanged();
		}			
	}

	public GameStates state
	{
		get
		{
			return _stateName;
		}
	}

	public GameState getGameState()
	{
		return _gameState;
	}

	private void DestroyState()
	{
		_gameState.Destroy();		
		Destroy(_gameState);
	}

	/// <summary>
	/// Unity message sent after a scene load; it only relays to the static onLevelLoaded
	/// subscribers.
	/// </summary>
	private void OnLevelWasLoaded(int level)
	{
		Debug.Log("[GameController] OnLevelWasLoaded " + level);
		if (onLevelLoaded != null)
		{
			onLevelLoaded();
		}
	}

	public bool hasStarted = false;

	/// <summary>
	/// Enforces a single instance: the first one becomes current and is kept across scene loads,
	/// and any later copy destroys its own GameObject before any setup runs.
	/// </summary>
	private void Awake()
	{
		transform.localPosition = Vector3.zero;
		transform.position = Vector3.zero;

        GAnalytics.setPlayerPref_disableAnalyticsByUserOptOut(false);

        if (GameController.current == null)
		{
			GameController.current = this;
			DontDestroyOnLoad(gameObject);
			DontDestroyOnLoad(this);
		}
		else
		{
			DestroyImmediate(gameObject);
			return;
		}

		Application.runInBackground = true;
		
		// With vSync off, the 30 fps target governs the frame rate; Update's movement math assumes
		// frames of about 1/30 s.
		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = 30;
		
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

        Screen.orientation = ScreenOrientation.Portrait;
		
		// Only the surviving instance subscribes, so state changes reset input and cancel a
		// pending combat delay, and scene starts trigger a save.
		GameController.onNewState += HandleNewState;
		GameController.onSceneStarted += HandleSceneStarted;
	}

	/// <summary>
	/// Adds the input, analytics and asset bundle helpers at runtime, so they are null until Start
	/// has run; Update checks input for null for that reason.
	/// </summary>
	private void Start()
	{
		input = gameObject.AddComponent<InputController>();
		analytics = gameObject.AddComponent<AnalyticsHelper>();
		assetBundles = gameObject.AddComponent<AssetBundleLoader>();
		// Keeps an existing GameData if one was assigned before Start, otherwise builds one from
		// the build config component.
		if (gameData == null)
		{
			gameData = new GameData(this, buildConfigComponent);
		}
		UnityEngine.CrashLog.CrashReporting.Init("YOUR_CRASH_REPORTING_PROJECT_ID", "1.0", string.Empty);
	}
	
	/// <summary>
	/// -1 is passed through to getSceneDescriptor; when that returns null, LoadNextScene uses the
	/// current scene's nextSceneIndex.
	/// </summary>
	public void LoadScene(int sceneNum = -1)
	{
		if (!canLoadNewScene)
		{
			return;
		}
		StopControl();
		inCombatArea = false;
		handleAreaExit(currentArea);
		if (Hero.current != null)
			Hero.current.OnLoadingNewScene();
		// Blocks further scene loads, return-to-menu calls and step sounds until the flag is set
		// true again.
		canLoadNewScene = false;
        SceneDescriptor currentScene = gameData.buildConfig.getSceneDescriptor(SceneConfig.current.currentSceneIndex);
        SceneDescriptor sceneToLoad = gameData.buildConfig.getSceneDescriptor(sceneNum);

        LoadNextScene(currentScene, sceneToLoad);
	}
	
	public void LoadScene(string sceneName)
	{	
		if (!canLoadNewScene)
		{
			return;
		}
		
		StopControl();
		inCombatArea = false;
		handleAreaExit(currentArea);
		if (Hero.current != null)
			Hero.current.OnLoadingNewScene();
		canLoadNewScene = false;

        SceneDescriptor currentScene = gameData.buildConfig.getSceneDescriptor(SceneConfig.current.currentSceneIndex);
        SceneDescriptor sceneToLoad = gameData.buildConfig.getSceneDescriptor(sceneName);

        LoadNextScene(currentScene, sceneToLoad);
	}

    /// <summary>
    /// Both LoadScene overloads end here after disabling control and leaving any area.
    /// </summary>
    private void LoadNextScene(SceneDescriptor currentScene, SceneDescriptor sceneToLoad)
	{
        // A null target means "the next scene", read from the current scene's descriptor.
        if (sceneToLoad == null)
            sceneToLoad = gameData.buildConfig.getSceneDescriptor(currentScene.nextSceneIndex);

		// Charge une nouvelle scene
        Debug.Log("[GameController] loading scene " + sceneToLoad.sceneName);

        // The actual load waits until the hero's fade-out completes. The target index is handed to
        // SceneLoaderAsync through a static field, and the loader scene then performs the load.
        Hero.current.MasterFade(false, ()=> {

            if (SceneConfig.current.nextIsTheEnd)
            {
                SceneLoaderAsync.sayLoading = false;
            }
            // Static hand-off read by the loader scene; it must be set before LoadScene below.
            SceneLoaderAsync.nextSceneIndex = sceneToLoad.index;

            audioSFX.Stop();
            audioSFX.mute = false;
            audioSourceSelf.Stop();
            audioSourceSelf.mute = true;

            UnityEngine.SceneManagement.SceneManager.LoadScene("Nav - SceneLoader");
        });
	}

	/// <summary>
	/// Rebuilds the three audio sources, clears AudioManager and forces a garbage collection before
	/// heavy loading.
	/// </summary>
	public void CleanForLoading()
	{
		setupBlakeAudio ();
		AudioManager.Clean();
		GC.Collect();
	}
	
	/// <summary>
	/// Subscribed to onNewState, so it runs inside every StartState before the new state
	/// initialises: held input actions are cleared and a pending automatic combat start is stopped.
	/// </summary>
	public void HandleNewState()
	{
		if (input != null)
		{
			input.ResetAllActions();
		}
		
		if (combatAreaDelayIenumerator != null)
		{
			StopCoroutine(combatAreaDelayIenumerator);
		}
	}

	/// <summary>
	/// Progress is logged and saved only for scenes whose descriptor allows saving.
	/// </summary>
	public void HandleSceneStarted(SceneDescriptor scene)
	{
        if (scene.canSave)
        { 
            gameData.Log();
		    gameData.SaveProgression();
		}
	}

	/// <summary>
	/// Stats are re-read and the screen hider refreshed even when the scene has no spawn point;
	/// only the hero move and area clearing are skipped then.
	/// </summary>
	public void setupHeroAtSpawn() {
		gameData.ReadFULLStats ();
		RefreshScreenHider ();
		SpawnPoint spawnPoint = SpawnPoint.current;
        if (spawnPoint == null)
        {
            return;
        }
        GameObject spawnObject = spawnPoint.gameObject;
		if(spawnObject==null) 
			Debug.Log("No Spawn found.");
		Hero.current.transform.position = spawnObject.transform.position;
		Hero.current.transform.rotation = spawnObject.transform.rotation;	

		handleAreaExit (currentArea);
	}
	
	/// <summary>
	/// Sorting must happen before Update, which picks forward steps by fixed index: 0 for run, 1
	/// for normal and 2 for walk. Backward uses index 0, so the forward config needs at least three
	/// steps.
	/// </summary>
	public void DoStart()
	{
		setupBlakeAudio ();

		Array.Sort(joystickForwardSpeedConfig.steps, new JoystickValueSorter());
		Array.Sort(joystickBackwardSpeedConfig.steps, new JoystickValueSorter());
		currentJoystickConfig = joystickForwardSpeedConfig.steps[0];
		
		Hero.onAreaEnter += handleAreaEnter;

		Hero.onAreaExit += handleAreaExit;

		Hero.current.OnDeath += handleHeroDeath;

		joystick.activated = true;
		joystick.visible = true;
	}

    /// <summary>
    /// When more than one finger touches, the joystick is hidden and disabled and the hero is
    /// stopped, unless controls were stopped by StopControl.
    /// </summary>
    public void handleMoreThan1FingerDown()
    {
        if (controlsStopped)
            return;
        if(allowMoveStraight || allowMoveTurn)
        {
            joystick.activated = false;
            joystick.visible = false;
            OnAxesReset();
        }
    }
    /// <summary>
    /// Re-enables the joystick when the fingers lift but keeps it invisible; it stays hidden until
    /// EnableJoystick or DoStart shows it.
    /// </summary>
    public void handleFingersUp()
    { 
        if (controlsStopped)
            return;
        if (allowMoveStraight || allowMoveTurn)
        {
            joystick.activated = true;
            joystick.visible = false;
            OnAxesReset();
        }
    }
    /// <summary>
    /// Lazily creates one persistent "BlakeAudio" GameObject. On every call it replaces its
    /// dialogue, SFX and cinematic AudioSources with fresh ones and points audioSourceSelf,
    /// audioSFX and audioCinematic at them. Requires Hero.current for the mixer groups.
    /// </summary>
    public void setupBlakeAudio()
    {
		if (blakeAudio == null) {
			blakeAudio = new BlakeAudio ();
						blakeAudio.gameObject = new GameObject ();
						blakeAudio.gameObject.transform.position = Vector3.zero;
						blakeAudio.gameObject.name = "BlakeAudio";
			DontDestroyOnLoad (blakeAudio.gameObject);
				}
		// Removing the previous source first keeps repeated calls from piling up AudioSources on
		// the same object.
		if (blakeAudio.blakeSource != null) 
			Destroy (blakeAudio.blakeSource);
				blakeAudio.blakeSource = audioSourceSelf = blakeAudio.gameObject.AddComponent<AudioSource>();
        blakeAudio.blakeSource.bypassListenerEffects = true;
        blakeAudio.blakeSource.bypassEffects = true;
        blakeAudio.blakeSource.spatialBlend = 0f;
        blakeAudio.blakeSource.spread = 360;
        // With spatialBlend 0 the source plays fully 2D, and distances of 5000 to 5001 keep
        // rolloff from attenuating it.
        blakeAudio.blakeSource.minDistance = 5000;
		blakeAudio.blakeSource.maxDistance = 5001;
		blakeAudio.blakeSource.outputAudioMixerGroup = Hero.current.DialogueMixGroup;

		if (blakeAudio.sfxSource != null) 
			Destroy (blakeAudio.sfxSource);
				blakeAudio.sfxSource = audioSFX = blakeAudio.gameObject.AddComponent<AudioSource>();
        blakeAudio.sfxSource.bypassListenerEffects = true;
        blakeAudio.sfxSource.bypassEffects = true;
        blakeAudio.sfxSource.bypassReverbZones = true;
        blakeAudio.sfxSource.reverbZoneMix = 0f;
        blakeAudio.sfxSource.spatialBlend = 0f;
        blakeAudio.sfxSource.spread = 360;
        blakeAudio.sfxSource.minDistance = 5000;
        blakeAudio.sfxSource.maxDistance = 5001;
		blakeAudio.sfxSource.outputAudioMixerGroup = Hero.current.SFXMixGroup;

		if (blakeAudio.cinematicSource != null) 
			Destroy (blakeAudio.cinematicSource);
				blakeAudio.cinematicSource = audioCinematic = blakeAudio.gameObject.AddComponent<AudioSource>();
		blakeAudio.cinematicSource.bypassListenerEffects = true;
		blakeAudio.cinematicSource.bypassEffects = true;
		blakeAudio.cinematicSource.bypassReverbZones = true;
		blakeAudio.cinematicSource.reverbZoneMix = 0f;
		blakeAudio.cinematicSource.spatialBlend = 0f;
		blakeAudio.cinematicSource.spread = 360;
		blakeAudio.cinematicSource.minDistance = 5000;
		blakeAudio.cinematicSource.maxDistance = 5001;
		blakeAudio.cinematicSource.outputAudioMixerGroup = Hero.current.CinematicsMixGroup;
    }
	
	/// <summary>
	/// Interval between free lives in milliseconds: 1000 × 60 × 20 = 1,200,000. It is compared with
	/// differences of Utils.TimeMSDouble and divided by 1000 before being given to NextLifeTimer.
	/// </summary>
	public static float lifeInterval = (1000F * 60) * 20;

	/// <summary>
	/// Waits the given number of seconds on the unscaled realtime clock, then calls
	/// UpdateLifeCounter. That call restarts this timer while lives are still missing, so
	/// regeneration chains itself.
	/// </summary>
	private IEnumerator NextLifeTimer(float timeToNextLife)
	{
		if (timeToNextLife <= 0)
		{
			yield break;
		}

		float TimeInSeconds = timeToNextLife;
		float startTime = Time.realtimeSinceStartup;
		float lastLogTime = startTime;
		while (Time.realtimeSinceStartup < startTime + TimeInSeconds)
		{
			yield return null;
		}

		yield return null;
		UpdateLifeCounter(); // force update
		yield break;
	}

	IEnumerator nextLifeCoroutine = null;

	/// <summary>
	/// Cancels all notifications, then also the ID saved under "lastNotifID" when the last one was
	/// scheduled.
	/// </summary>
	public void DeleteNotifications()
	{			
		Prime31.EtceteraAndroid.cancelAllNotifications();
		int lastNotifID = PlayerPrefs.GetInt("lastNotifID");
		Prime31.EtceteraAndroid.cancelNotification(lastNotifID);
	}

	/// <summary>
	/// Regenerates lives from elapsed time since gameData.lastLivesAddedTime, then restarts the
	/// in-game timer and reschedules the "lives full" notification.
	/// </summary>
	public void UpdateLifeCounter(bool onHeroDeath = false)
	{
        if (GameController.UNLIMITED_HP || GameController.UNLIMITED_LIVES)
        {
            return;
        }
		double currentTime = Utils.TimeMSDouble();
		double lastTime = gameData.lastLivesAddedTime;
		double deltaTime = currentTime - lastTime;
		long notifDelay = 0;

		// The first life lost from a full counter starts the regeneration clock at the current
		// time instead of crediting time that passed while lives were full.
		if (gameData.stats.lives == gameData.heroDefaultStats.lives - 1 && onHeroDeath)
		{
			lastTime = gameData.lastLivesAddedTime = currentTime;
			gameData.WriteFULLStats();
		}
		else if (deltaTime / lifeInterval >= 1)
		{
			// Example: with 3,000,000 ms elapsed, 3,000,000 / 1,200,000 = 2.5 floors to 2 lives,
			// and the total is capped at the default count.
			int numLives = Mathf.FloorToInt((float)deltaTime / lifeInterval);
			if (numLives >= 0) {
                gameData.stats.lives += numLives;
                if (gameData.stats.lives >= gameData.heroDefaultStats.lives)
                    gameData.stats.lives = gameData.heroDefaultStats.lives;

				// The anchor advances by whole intervals only, so leftover progress carries over.
				// In the example it moves by 2,400,000, leaving 600,000 ms already earned toward
				// the next life.
				lastTime = gameData.lastLivesAddedTime = lastTime + numLives * (double)lifeInterval;
                gameData.WriteFULLStats();
			}
		}

		int missingLives = gameData.heroDefaultStats.lives - gameData.stats.lives;
		
		// If missing lives, start timer for next one
		if (missingLives > 0)
		{
			// Cancel all notifications (because of times changing, we just keep rescheduling the next notification)
			DeleteNotifications();
			
			// Start count coroutine
			if (nextLifeCoroutine != null)
			{
				StopCoroutine(nextLifeCoroutine);
				nextLifeCoroutine = null;
			}
			
			// Elapsed time since the updated anchor; after the branches above it is normally below
			// one interval.
			deltaTime = currentTime - lastTime;
			float timeToNextLife = 0;
			if (deltaTime >= lifeInterval)
			{
				timeToNextLife = lifeInterval;
			}
			else
			{
				timeToNextLife = lifeInterval - (float)deltaTime;
			}

            // Continuing the example, 600,000 ms remain, so the timer waits 600 s. With 2 lives
            // missing, the notification delay is (2 − 1) × 1200 + 600 = 1800 s, when the counter
            // will be full.
            StartCoroutine(nextLifeCoroutine = NextLifeTimer(timeToNextLife / 1000));
						
			// add a notif for when all lives are back
			notifDelay = (long) ( (missingLives - 1) * (lifeInterval / 1000) + (timeToNextLife / 1000) );

			// The notification setting is re-read from PlayerPrefs so a change in options takes
			// effect at the next reschedule.
			gameData.ReadPlayerPrefs();
			if(gameData.notification == true)
			{
				var notif = new AndroidNotificationConfiguration(
					notifDelay,
					"A Blind Legend",
					gameData.lang == Lang.FR ? "Vous avez fait le plein de vies !" : "Your free lives counter is full!",
					string.Empty)
				{
					smallIcon = "small_icon",
					largeIcon = "large_icon"
				};

				// The returned ID is stored so DeleteNotifications can cancel this notification on
				// the next reschedule.
				int notifID = Prime31.EtceteraAndroid.scheduleNotification(notif);
				PlayerPrefs.SetInt("lastNotifID",notifID);
			}
		}
    }

    /// <summary>
    /// Hero death handler subscribed in DoStart. gameOver is the area-specific screen if one is
    /// given, otherwise defaultGameOver is used.
    /// </summary>
    protected void handleHeroDeath(GameOver gameOver = null)
    {
        bool firstDeath = gameData.stats.lives == gameData.heroDefaultStats.lives;

        // Subtract a life
        gameData.stats.RemoveLife();
		// Runs right after the life is removed, so a drop from full lives starts the regeneration
		// clock at this moment.
		UpdateLifeCounter(true);

		// Game over if no more lives and must wait for next life
		bool gameOverBool = gameData.stats.lives <= 0 && gameData.stats.boughtLives == 0;

		// Reset hp first!
		gameData.stats.hp = gameData.heroDefaultStats.hp;

		// In unlimited modes, running out never ends the game; lives are refilled to the default
		// and bought lives are cleared.
		if (GameController.UNLIMITED_HP || GameController.UNLIMITED_LIVES)
        {
            if(gameOverBool == true)
            {
                gameOverBool = false;
                gameData.stats.lives = gameData.heroDefaultStats.lives;
                gameData.stats.boughtLives = 0;
            }
        }

		gameData.WriteFULLStats();

        // Fires on every death, not only when the game is actually over.
        if(onGameOver != null)
        {
            onGameOver();
        }

        if (gameOverBool)
        {
            if(gameOver != null)
            {
                gameOver.StartGameOver(true);
            }
            else
            {
                defaultGameOver.StartGameOver(true);
            }
        }
        else
        {
			if(gameOver != null)
			{
				gameOver.StartGameOver(false);
			}
			else
			{
				defaultGameOver.StartGameOver(false);
			}
        }
    }

	/// <summary>
	/// Entering a combat area queues its combat. With no manual wait, combat starts at once when
	/// the delay is 0; otherwise it starts through CombatAreaDelay.
	/// </summary>
	protected void handleAreaEnter(EventArea area)
	{
		if (!area)
			return;

		currentArea = area;
	
		if (area.type == EventArea.EventAreaTypes.COMBAT)
		{
			Combat.nextCombatQueue = currentArea.combatQueue;
			inCombatArea = true;

			/// On lance le combat direct si pas de wait for manual combat
			if (!area.waitForManualCombat && area.combatQueue != null)
			{
				// Sans délai, le combat démarre tout de suite
				if (area.forceCombatTriggerDelay == 0)
				{
					StartState(GameStates.Combat);
				}
				else
				{
					// Only one delayed start runs at a time; re-entering while one is pending does
					// not restart its countdown.
					if (combatAreaDelayIenumerator == null)
						StartCoroutine(combatAreaDelayIenumerator = CombatAreaDelay(area.forceCombatTriggerDelay, area.forceCombatSound));
				}
			}
		}
	}

	/// <summary>
	/// Silences every audio source, clears the game state, then loads scene 1 through the normal
	/// load path. Nothing happens while a load is already in progress.
	/// </summary>
	public void ReturnToMainMenu()
	{
		if (!canLoadNewScene)
		{
			return;
		}

        audioCinematic.Stop();
        audioSourceSelf.Stop();
        audioSourceSelf.mute = true;
        audioSFX.Stop();
        audioSFX.mute = true;

		StartState (GameStates.NULL);
		LoadScene (1);
	}

	/// <summary>
	/// Called for hero area exits and at load and spawn time: it drops the queued combat and
	/// cancels a pending delayed start.
	/// </summary>
	protected void handleAreaExit(EventArea area)
	{
		if (!area)
			return;

		Combat.nextCombatQueue = null;
		currentArea = null;
		if (combatAreaDelayIenumerator != null)
		{
			StopCoroutine(combatAreaDelayIenumerator);
			combatAreaDelayIenumerator = null;
		}
	}
	
	protected IEnumerator combatAreaDelayIenumerator;
	
	/// <summary>
	/// Plays an optional alert sound and waits for its full length, then waits delay more seconds,
	/// both on the realtime clock. For example, a 2 s alert with delay 3 starts combat about 5 s
	/// after entry. If combat starts by other means meanwhile, it exits without starting it again.
	/// </summary>
	private IEnumerator CombatAreaDelay(float delay, string soundAlert = "", System.Action complete = null)
	{
		bool combatStartedManually = false;
		
		// An empty category is treated as "no alert", so no sound lookup is made.
		if (soundAlert == string.Empty)
		{
			soundAlert = null;
		}

		Sound s = null;
		if (soundAlert != null)
		{
			s = AudioManager.instance.getRandomSoundByCategory(soundAlert);
		}

		float startTime = Time.realtimeSinceStartup;
		float currentTime = 0;
		
		float soundDuration = 0;
		if (s != null)
		{
			soundDuration = s.audioClip.length;
			s.playOneShot(audioSourceSelf);
			// While the alert plays, the coroutine checks each frame whether combat has already
			// begun.
			while (currentTime < soundDuration)
			{
				currentTime = Time.realtimeSinceStartup - startTime;
				
				combatStartedManually = state == GameStates.Combat;
				if (combatStartedManually)
				{
					combatAreaDelayIenumerator = null;
					yield break;
				}
				
				yield return null;
			}
		}

		// After sound, reset time
		startTime = Time.realtimeSinceStartup;
		currentTime = 0;
		// The clock restarts here, so the delay counts from the end of the alert rather than from
		// area entry.
		while (currentTime < delay)
		{
			currentTime = Time.realtimeSinceStartup - startTime;
			combatStartedManually = state == GameStates.Combat;
			if (combatStartedManually)
			{
				combatAreaDelayIenumerator = null;
				yield break;
			}
			yield return null;
		}

		// The hero is stopped when combat begins so momentum from the approach does not carry into
		// the fight.
		if (!combatStartedManually)
		{
			StartState(GameStates.Combat);
			OnAxesReset();
			if (heroRigidBody)
			{
				heroRigidBody.velocity = Vector3.zero;
				heroRigidBody.angularVelocity = Vector3.zero;
			}
			
			if(complete!=null)
			{
				complete();
			}
		}
		combatAreaDelayIenumerator = null;
	}

	/// <summary>
	/// Returns the first step, in the order DoStart sorted them, whose minThreshold is strictly
	/// below x. joystickValueIndex is left at that step's position. If no step matches, it returns
	/// null with the index at the last position.
	/// </summary>
	public JoystickValue GetForwardPalier(float x)
	{
		joystickValueIndex = -1;
		foreach (JoystickValue value in joystickForwardSpeedConfig.steps)
		{
			joystickValueIndex++;
			if (x > value.minThreshold)
			{
				return value;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Same lookup over the backward steps, also overwriting the shared joystickValueIndex.
	/// </summary>
	public JoystickValue GetBackwardsPalier(float x)
	{
		joystickValueIndex = -1;
		foreach (JoystickValue value in joystickBackwardSpeedConfig.steps)
		{
			joystickValueIndex++;
			if (x > value.minThreshold)
			{
				return value;
			}
		}
		return null;
	}

	protected Rigidbody heroRigidBody;

	/// <summary>
	/// previousAxis, fingerVelocity, axisStayTime and axisAccTime are not read anywhere in this
	/// class; curveTime only feeds the non-joystick turn lerp.
	/// </summary>
	protected Vector2 previousAxis = Vector2.zero, currentAxis = Vector2.zero;
	protected float fingerVelocity = 0, curveTime = 0;
	protected float axisStayTime = 4, axisAccTime = 0;

	private JoystickValue speedConfig;

	protected bool isTurning;

	private void OnApplicationFocus(bool focusStatus)
	{
	}
	
	/// <summary>
	/// Direction of the last straight move; it stays set when the hero only turns, so step sounds
	/// and the allow checks use the last direction.
	/// </summary>
	protected bool movingForward = true;
	protected int lastFPalier = -1;
	protected int currentFPalier = 1;
	
	/// <summary>
	/// Per-frame order: advance input actions, update the game state, then drive the hero body.
	/// Movement is skipped entirely until the hero's Rigidbody has been found.
	/// </summary>
	private void Update()
	{
		if (input != null)
		{
			input.UpdateActions();
		}		

		if (_gameState!=null) { _gameState.Update(); }
		

		// The Rigidbody is looked up lazily because the hero may appear after this persistent
		// object, and it is cached once found.
		if (heroRigidBody == null)
		{
			if (Hero.current)
				heroRigidBody = Hero.current.GetComponent<Rigidbody>();
		}
		if (heroRigidBody == null)
		{
			return;
		}

		// The axes are rebuilt from scratch each frame. Forward wins over backward and left wins
		// over right when both are held.
		currentAxis.x = 0;
		currentAxis.y = 0;
		
		InputAction inputAction = null;

        // forward/backwards

        if((inputAction = input.isDoing(InputActionName.MOVE_FORWARD)) != null)
        {
            currentAxis.y = inputAction.value;
			movingForward = true;
        }   
        else if ((inputAction = input.isDoing(InputActionName.MOVE_BACKWARD)) != null)
        {
            currentAxis.y = -inputAction.value;
			movingForward = false;
        }
        else
        {
            currentAxis.y = 0;
        }

        // left/right
        if ((inputAction = input.isDoing(InputActionName.TURN_LEFT)) != null)
        {
            currentAxis.x = -inputAction.value;
        }
        else if ((inputAction = input.isDoing(InputActionName.TURN_RIGHT)) != null)
        {
            currentAxis.x = inputAction.value;
        }
        else
        {
            currentAxis.x = 0;
        }

        if (currentAxis.x == 0f && currentAxis.y == 0f)
        {
            OnAxesReset();
        }

		// Movement code runs only while allowMovement is set; otherwise the body keeps whatever
		// velocity it had.
		if (allowMovement)
		{
			float speedMultiplier = 0;
			speedConfig = null;
			
			// Forward speed: step 1 by default, step 2 while WALK is held, or step 0 while RUN is
			// held. currentFPalier records which of these is active for footstep sounds.
			if(currentAxis.y > 0)
			{
				speedConfig = joystickForwardSpeedConfig.steps[1];
				
				speedMultiplier = speedConfig.speed;
				
				if (input.isDoing(InputActionName.WALK) != null) 
				{
					speedConfig = joystickForwardSpeedConfig.steps[2]; 
					speedMultiplier = speedConfig.speed;
					currentFPalier = JoystickSteps.WALK;
				}
				else if (input.isDoing(InputActionName.RUN) != null) 
				{
					speedConfig = joystickForwardSpeedConfig.steps[0];
					speedMultiplier = speedConfig.speed;
					currentFPalier = JoystickSteps.RUN;
				}
				else
				{
					currentFPalier = 1;
				}
			}
			else if (currentAxis.y < 0)
			{
				// Backward always uses the first backward step, with its speed negated.
				speedConfig = joystickBackwardSpeedConfig.steps[0];
				speedMultiplier = -speedConfig.speed;
			}

						
			// The footstep category is looked up only when the forward step changes, avoiding a
			// lookup every frame. Backward movement always uses step 1's sounds.
			if (speedMultiplier != 0) {

				if (movingForward && lastFPalier != currentFPalier) {
					currentStepSoundCategory = Hero.current.stepsSoundCategories.GetByPalier(currentFPalier);
					lastFPalier = currentFPalier;
				}
				else if (!movingForward) {
					currentStepSoundCategory = Hero.current.stepsSoundCategories.GetByPalier(1);
					lastFPalier = 1;
				}
			}
			
			// Velocity is cleared every frame, so the hero moves only while a move action is held
			// and stops the frame it is released.
			heroRigidBody.velocity = Vector3.zero;
			heroRigidBody.angularVelocity = Vector3.zero;
			
			// Marche avant/arrière
			if (speedMultiplier != 0 && allowMoveStraight) {
				if ((allowMoveForward && movingForward) || (allowMoveBackward && !movingForward)) {
					// Scaling by deltaTime × 30 gives about speed × 1 at the 30 fps target, where
					// deltaTime ≈ 1/30, so the speed stays close even when frames vary.
					heroRigidBody.velocity = Hero.current.transform.forward * Time.deltaTime * speedMultiplier * 30;
				}
			}

			float currentHeroRotation = Math.Abs(currentAxis.x);
			isTurning = false;

			// Tourne
			if (allowMoveTurn)
			{
				if (currentHeroRotation > 0)
				{
					float absoluteAxisY = Math.Abs(currentAxis.y);
					AnimationCurve axiscurve = joystickTurn;
					// A turn needs |x| above a threshold taken from the curve at the current |y|,
					// so turning can be made harder while moving. Non-joystick control scales that
					// threshold by curveTime.
					float allowedTurnRatio = virtualControl == VirtualControllerType.JOYSTICK ? axiscurve.Evaluate(absoluteAxisY) : Mathf.Lerp(0, axiscurve.Evaluate(absoluteAxisY), curveTime);
					if (currentHeroRotation > allowedTurnRatio)
					{
						// The hero counts as turning on the spot only when almost stopped, with
						// speed at most 0.1 (0.01 squared); only then does the turn sound play.
						if (heroRigidBody.velocity.sqrMagnitude <= 0.01f)
						{
							isTurning = true;
						}
						float turnSpeed = speedConfig!= null ? speedConfig.turnSpeed : joystickTurnSpeed;
						heroRigidBody.angularVelocity = Vector3.up * turnSpeed * (currentAxis.x < 0 ? -1 : 1) * Time.deltaTime;
					}
				}
				else
				{
					heroRigidBody.angularVelocity = Vector3.zero;
				}
			}
			
			// Make sounds
			if (allowMoveStraight || allowMoveTurn)
            {
				DoStepSounds();
			}
		}
	}

    /// <summary>
    /// Hides and disables the joystick, stops the hero and marks controls stopped. With alsoTouch
    /// false, the InputController and EasyTouch stay enabled so other touch input still works.
    /// </summary>
    public void StopControl(bool alsoTouch = true)
    {
        trail.gameObject.SetActive(false);

        Debug.Log("[GameController] StopControl");

        if (alsoTouch)
        {
            input.enabled = false;
        }
		else
		{
			input.enabled = true;
		}
        joystick.activated = false;
        joystick.visible = false;
		
		if (alsoTouch)
		{
			easyTouch.enable = false;
		}
		else
		{
			easyTouch.enable = true;
		}
		

		OnAxesReset();
		
		controlsStopped = true;
    }

    /// <summary>
    /// Shows or hides the joystick and sets the stopped flag to match, so finger handlers resume or
    /// ignore touches.
    /// </summary>
    public void EnableJoystick(bool value = true)
	{
		joystick.activated = value;
		joystick.visible = value;
        controlsStopped = !value;
    }
	
	private bool controlsStopped = false;

	public void Vibrate()
	{
		if(gameData.vibration == false)
        {
            return;
        }
		Handheld.Vibrate();
	}

    /// <summary>
    /// Restores touch and input but leaves the joystick invisible, the same look as after the
    /// fingers lift.
    /// </summary>
    public void ResetControls()
    {
		easyTouch.enable = true;
		joystick.visible = false;
		joystick.activated = true;
        controlsStopped = false;
        input.enabled = true;
		OnAxesReset();
    }

	protected StepSoundCategory currentStepSoundCategory = new StepSoundCategory();
	
	/// <summary>
	/// Plays a footstep for the current floor at the interval of the current step category, and a
	/// turn sound while turning on the spot. Nothing plays during a scene load or when there is no
	/// hero.
	/// </summary>
	protected void DoStepSounds()
    {
        if (!canLoadNewScene)
        {
            return;
        }

        if (Hero.current == null)
		{
			return;
		}
			
			// Both timers start at -1 and are set on the first call, so the first step or turn
			// sound waits a full interval.
			if (timeSinceLastStep < 0) {
				timeSinceLastStep = Time.realtimeSinceStartup;
			}
			if (lastTurnTime < 0) {
				lastTurnTime = Time.realtimeSinceStartup;
			}
			
			// At most one turn sound per 1.2 s; the hero's current sound is stopped first so they
			// do not overlap.
			if (isTurning) {
				if (Time.realtimeSinceStartup - lastTurnTime > 1.2f) {
					Hero.current.audioSource.Stop ();
					Hero.current.audioSource.PlayOneShot(turnSound);
					lastTurnTime = Time.realtimeSinceStartup;
				}
			}
			
			currentPosition = Hero.current.transform.position;
			float distanceFromLastPosition = Vector3.Distance(currentPosition, lastPosition);
			// When the hero has not moved, this returns before lastPosition is updated, so no step
			// plays while standing or only turning.
			if (distanceFromLastPosition <= Mathf.Epsilon)
			{
				return;
			}

			// Against a wall, short moves return without updating lastPosition, so movement
			// accumulates until it exceeds 0.6 units from the last recorded position.
			if (Hero.current.wall != null)
			{
				if (distanceFromLastPosition <= 0.6f)
				{
                    return;
                }
			}

			if (currentStepSoundCategory == null)
			{
				return;
			}
			
			// The timer and step position reset only when a step sound is attempted, so the
			// interval sets the step rate.
			if ((Time.realtimeSinceStartup - timeSinceLastStep) >= currentStepSoundCategory.timeInterval )
			{
				FloorScript floor = Hero.current.currentFloor;

				// On le bon son en fonction du floorType courant
				if (floor != null)
				{
					// The floor type name is upper-cased to form the type key for the sound
					// lookup.
					List<Sound> categoryList = AudioManager.instance.getSoundListCategoryType(currentStepSoundCategory.category, floor.floorType.ToString().ToUpper());
					if (categoryList != null)
					{
						Sound s = AudioManager.instance.getRandomSoundFromList(categoryList);

						if (s != null)
						{
							s.playOneShot(Hero.current.audioSource, currentStepSoundCategory.gain);
						}
					}
				}
				// Sinon on prend le bon selon la scène courante
				else
				{
					// Without a floor under the hero, the scene's default floor type name is used
					// as the key, unchanged.
					List<Sound> categoryList = AudioManager.instance.getSoundListCategoryType(currentStepSoundCategory.category, SceneConfig.current.defaultFloorType.ToString());
					if (categoryList != null)
					{
						Sound s = AudioManager.instance.getRandomSoundFromList(categoryList);

						if (s != null)
						{
							s.playOneShot(Hero.current.audioSource, currentStepSoundCategory.gain);
						}
					}
				}

				timeSinceLastStep = Time.realtimeSinceStartup;
				lastStepPosition = currentPosition;
			}
			// Updated only after the movement checks pass, which is what lets wall-side movement
			// accumulate.
			lastPosition = currentPosition;
	}

	protected Vector3 currentPosition;
	protected Vector3 lastPosition = Vector3.zero;
	protected Vector3 lastStepPosition = Vector3.zero;
	
	protected float timeSinceLastStep = -1;
	protected float lastTurnTime = -1;

	/// <summary>
	/// Stops the hero body. It is used on every control change so no velocity set by Update
	/// lingers.
	/// </summary>
	private void OnAxesReset()
	{
		if (heroRigidBody != null)
		{
			heroRigidBody.velocity = Vector3.zero;
			heroRigidBody.angularVelocity = Vector3.zero;
		}
	}

	/// <summary>
	/// Runs call after an optional delay in scaled seconds, always at the end of a frame, so a call
	/// with no duration still runs later in the current frame.
	/// </summary>
	public void DelayCall(System.Action call, float duration = -1)
	{
		StartCoroutine(waitDelay(call, duration));
	}
	
	private IEnumerator waitDelay(System.Action call, float duration = -1)
	{
		if ( duration > 0)
		{
			yield return new WaitForSeconds(duration);
		}		
		yield return new WaitForEndOfFrame();
		if (call != null)
		{
			call();
		}
	}
	
	/// <summary>
	/// The screen hider is active exactly when gameData.screen is false.
	/// </summary>
	public void RefreshScreenHider()
	{
		screenHider.SetActive(!gameData.screen);
	}
	
	/// <summary>
	/// Releases gameData and removes the hero event handlers that DoStart added, then tears down
	/// the active state and the input component.
	/// </summary>
	private void OnDestroy()
	{
		if(gameData != null)
		{
			gameData.Destroy();
		}
		gameData = null;
		
		if (Hero.current != null)
			Hero.current.OnDeath -= handleHeroDeath;
		Hero.onAreaEnter -= handleAreaEnter;
		Hero.onAreaExit -= handleAreaExit;

		if (_gameState) {
			_gameState.Destroy ();
		}
        Destroy(input);
	}
}
