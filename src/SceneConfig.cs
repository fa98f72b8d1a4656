/*
 * Runs the per-scene start sequence. Start registers this component as current, removes any
 * leftover loader, and initialises GameController only the first time. It then places the hero,
 * resets input with movement locked, picks the mixer snapshot by language, starts the fade-in and
 * records the scene's names. DelayStart runs on the GameController: it unlocks movement, enters
 * the starting game state, allows new scene loads and then raises onSceneStarted. When the fade-in
 * ends, OnEndFadeIn completes the listed checkpoints and raises onGameStarted.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class SceneConfig : MonoBehaviour {

	private GameController game;

    // ALl scenes
    public static string currentSceneName;

    /// <summary>
    /// Start sets this field, so it refers to the most recently started scene's config.
    /// </summary>
    public static SceneConfig current;
    /// <summary>
    /// Matched against SceneDescriptor.index in the active build; if nothing matches, the analytics
    /// and the onSceneStarted step are skipped.
    /// </summary>
    [SerializeField] public int currentSceneIndex;
    [SerializeField] public int nextSceneIndex;

    [SerializeField] public bool nextIsTheEnd;

    [SerializeField] public bool sayLoading = true;

    ///////////////////////////////////////////////
    /// SOUND TEST SCENE
    ///////////////////////////////////////////////
    private AudioMixerSnapshot activeMixerSnapshot;
    public AudioMixerSnapshot mixerSnapshot;
    public AudioMixerSnapshot mixerSnapshotEN;

    public GameStates startingGameState = GameStates.Explore;
    public bool blakeStartsWithSword = true;

    [HideInInspector] public string[] scenes;

    ///////////////////////////////////////////////
    /// ALL SCENES
    ///////////////////////////////////////////////
    [HideInInspector] public CinematicTrigger cinematicTrigger;

    ///////////////////////////////////////////////
    /// COMBAT SCENE
    ///////////////////////////////////////////////
    [HideInInspector] public EnemyCombatQueue combatQueue;

    ///////////////////////////////////////////////
    /// RACE SCENE CONFIG
    ///////////////////////////////////////////////
    public FloorTypes defaultFloorType;

    ///////////////////////////////////////////////
    /// CHECKPOINTS
    ///////////////////////////////////////////////
    public List<CheckPoint> checkpointsToActivate;

    public static string currentFullSceneName;

    ///////////////////////////////////////////////
    /// AWAKE
    ///////////////////////////////////////////////
    void Awake(){
    }

    ///////////////////////////////////////////////
    /// ON GUI
    ///////////////////////////////////////////////
    void OnGUI(){
        // In developer menu mode, a button that jumps straight to nextSceneIndex.
        if (GameController.MENU_DEV)
        {
            if (GUILayout.Button("Transport"))
            {
                TransportToNextScene();

            }
        }
    }

    ///////////////////////////////////////////////
    /// START
    ///////////////////////////////////////////////
    void Start () {
        current = this;
        if (SceneLoaderAsync.current != null)
        {
            // The loading screen's object is destroyed once the new scene starts, which also runs
            // its OnDestroy cleanup.
            Destroy(SceneLoaderAsync.current.gameObject);
        }

        game = GameController.current;
        // A GameOver on this scene object overrides the GameController's own GameOver for this
        // scene.
        var gameOver = this.GetComponent<GameOver>();
        if (gameOver != null) { 
            game.defaultGameOver = gameOver;
        }else{
            game.defaultGameOver = game.GetComponent<GameOver>();
        }

        // Make sure we  init only once!
        if (!game.hasStarted)
        {
            game.DoStart();
            game.hasStarted = true;
        }else{
            game.setupBlakeAudio();
        }


        ///////////////////////////////////////////////
        /// BLAKE START LOGIC
        ///////////////////////////////////////////////
        Hero.current.hasSword = blakeStartsWithSword;

        ///////////////////////////////////////////////
        /// SETUP GAME FOR EACH NEW LOAD
        ///////////////////////////////////////////////
        // Respawn at the spawn point (or transported) active at scene start
        game.setupHeroAtSpawn();
        // SETUP INPUT
        game.input.ResetAllActions();
        game.input.MoveAxesConfig();
        game.input.enabled = true;
        game.ResetControls();
        // Movement stays locked until DelayStart unlocks it.
        game.allowMovement = false;
        game.allowMoveStraight = false;
        GameOver.gameOverCause = null;

        // Any language other than FR or EN leaves the snapshot null here, which selects the
        // fallback below.
        switch (game.gameData.lang)
        {
            case Lang.FR:
                activeMixerSnapshot = mixerSnapshot;
                break;
            case Lang.EN:
                activeMixerSnapshot = mixerSnapshotEN;
                break;
        }
        if (activeMixerSnapshot == null) activeMixerSnapshot = Hero.current.masterMix.FindSnapshot("mix-par-defaut");
        // Mixer values are cleared first, then the snapshot is applied instantly with a transition
        // time of 0, and only then are the default values laid on top.
        Hero.current.ClearMixerValues();
        activeMixerSnapshot.TransitionTo(0);
        Hero.current.SetupDefaultMixValues();

        ///////////////////////////////////////////////
        /// SCENE START LOGIC
        ///////////////////////////////////////////////

        // Fake fade start transition
        Hero.current.MasterFade(true, OnEndFadeIn);

        // ANALYTICS
        SceneDescriptor s = game.gameData.buildConfig.getSceneDescriptor(currentSceneIndex);
        // If no descriptor matches, the static scene names keep the previous scene's values.
        if (s != null)
        {
            GameController.current.analytics.SendEvent("scene.start", "name", s.fullName);
            GAnalytics.gua.sendEventHit("scene.start", "name", s.fullName, -1);
            currentFullSceneName = s.fullName;
            currentSceneName = s.sceneName;
        }
        

        // make sure we clear the loader
        if (SceneLoaderAsync.current != null)
        {
            Destroy(SceneLoaderAsync.current.gameObject);
        }

        // Delayed Start
        game.StartCoroutine(DelayStart());

    }

    ///////////////////////////////////////////////
    /// DEV - JUMP TO NEXT SCENE
    ///////////////////////////////////////////////
    public void TransportToNextScene()
    {
        game.LoadScene(nextSceneIndex);
    }

    ///////////////////////////////////////////////
    /// DELAY START
    ///////////////////////////////////////////////
    IEnumerator DelayStart()
    {
        // Movement is unlocked before the first wait, so it is already allowed during the frame
        // the scene starts.
        game.allowMovement = true;
        game.allowMoveStraight = true;
        yield return new WaitForEndOfFrame();
        
        game.UpdateLifeCounter(false);
            
        // A cinematic start does not call StartState; it relies on components on this object that
        // answer OnCheckPointEnd and StartCinematic. DontRequireReceiver keeps the message quiet
        // when none exist.
        if (startingGameState == GameStates.Cinematic)
        {
            // ... we start at checkpoint ...
            gameObject.SendMessage("OnCheckPointEnd", SendMessageOptions.DontRequireReceiver);

            // ... play a cinematic ...
            gameObject.SendMessage("StartCinematic", SendMessageOptions.DontRequireReceiver);

        }
        else if (startingGameState == GameStates.Combat)
        {
            // The queue is handed over before StartState so that the combat state can pick it up
            // when it begins.
            Combat.nextCombatQueue = combatQueue;
            game.StartState(startingGameState);
        }
        else
        {
            game.StartState(startingGameState);
        }

        // New scene loads are only allowed once the starting state has been entered.
        game.canLoadNewScene = true;

        yield return new WaitForEndOfFrame();

        SceneDescriptor currentSceneDesc = game.gameData.buildConfig.getSceneDescriptor(currentSceneIndex);

        if (currentSceneDesc != null)
        {
            // Records the started scene's fullName in the game data before listeners hear of it.
            game.gameData.currentScene = currentSceneDesc.fullName;
            
            if (GameController.onSceneStarted != null)
            {
                GameController.onSceneStarted(currentSceneDesc);
            }
        }

    }


    private void OnEndFadeIn()
    {

        // Null entries in the list are skipped; each checkpoint is completed with a null argument.
        if (checkpointsToActivate != null)
        {
            foreach (var ck in checkpointsToActivate)
            {
                if (ck != null)
                {
                    ck.OnCheckPointDone(null);
                }
            }
        }

        if (game.onGameStarted != null)
        {
            game.onGameStarted();
        }
    }
}
