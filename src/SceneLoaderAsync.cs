/*
 * Runs the loading screen between scenes. The previous scene sets the static nextSceneIndex; Start
 * resolves it to a descriptor, cleans the game for loading, plays a cue and an optional spoken
 * "loading" line, and then starts a looping heartbeat. StartLoading loads that scene's SceneData
 * from Resources and asks the asset bundle loader for its bundles. The loader's completion event
 * leads to GoToNextScene, which stops the heartbeat and loads the scene by fullName. The next
 * SceneConfig destroys this object, and OnDestroy puts the statics back to their defaults.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SceneLoaderAsync : MonoBehaviour
{
    // assigned by previous scene
    public static int nextSceneIndex;

    /// <summary>
    /// Set to the voice clip's length plus 1 s when the voice plays, so a 3.2 s clip gives 4.2;
    /// OnDestroy resets it to 0.5.
    /// </summary>
    public static float duration = 0.5f;
    public static bool sayLoading = true;

    public AudioClip clip;
    public AudioClip clipLoadingVoiceFr;
    public AudioClip clipLoadingVoiceEn;
    public AudioClip clipLoop;

    public static SceneLoaderAsync current;
    
    private GameController game;
    private SceneDescriptor scene;
    private SceneData nextSceneData;
    ///////////////////////////////////////////////
    /// START
    ///////////////////////////////////////////////
    private AudioSource heartBeatLoopSource;
    void Start()
    {
        current = this;
        game = GameController.current;
        scene = game.gameData.buildConfig.getSceneDescriptor(nextSceneIndex);

        game.CleanForLoading();

        Debug.Log("[SceneLoaderAsync] Start()");

        if (GameController.current != null && GameController.current.audioSFX != null)
        {
            GameController.current.audioSFX.PlayOneShot(clip);
        } 

        if (sayLoading)
        {
            // An EN setting picks the English line; every other language gets the French one.
            AudioClip voiceover = clipLoadingVoiceFr;
            if (game.gameData.lang == Lang.EN) voiceover = clipLoadingVoiceEn;
            duration = voiceover.length + 1f;
            GameController.current.audioSFX.PlayOneShot(voiceover);
        }

        Debug.Log("[SceneLoaderAsync] Beating heart and start loading.");
        // start the beating heart
        StartLoading();

    }

    ///////////////////////////////////////////////
    /// START LOADING
    ///////////////////////////////////////////////
    private void StartLoading()
    {
        StartHeart();

        // When no path is set, the default "SceneData/<fullName>" is written back into the shared
        // descriptor, so later loads reuse it.
        if (string.IsNullOrEmpty(scene.sceneDataPath))
        {
	    // no custom path set, put the default
            scene.sceneDataPath = "SceneData/" + scene.fullName;
        }
	// otherwise use custom scene data path

	// Grab the asset data if anythings.
        nextSceneData = Resources.Load<SceneData>(scene.sceneDataPath);

        // Check if we have assets to load
        if (nextSceneData != null)
        {
            // The handler is subscribed before the load is requested, so it is in place however
            // soon the completion event fires.
            game.assetBundles.DoneLoadingNextSceneBundles += GoToNextScene;
            game.assetBundles.LoadNextSceneABundles(nextSceneData, game.gameData.lang);
        }
        else
        {
            // Without scene data, no bundle load or scene change is started, and the heartbeat
            // keeps looping.
            Debug.Log("[SceneLoaderAsync] NO SCENE DATA FOR " + scene.fullName);
        }
    }

    ///////////////////////////////////////////////
    /// GO TO NEXT SCENE
    ///////////////////////////////////////////////
    private void GoToNextScene()
    {
        Resources.UnloadAsset(nextSceneData);
        StopHeart();

        // The handler is removed so that a later completion event does not call it again.
        game.assetBundles.DoneLoadingNextSceneBundles -= GoToNextScene;
        if (GameController.MENU_DEV)
        {
            try
            {
                Debug.LogWarning("[SceneLoaderAsync] diff:" + game.gameData.difficulty);
                Debug.LogWarning("[SceneLoaderAsync] lang:" + game.gameData.lang);
                Debug.LogWarning("[SceneLoaderAsync] scene to load:" + nextSceneData.sceneFileName);
            }catch(Exception ){}
        }

        // Loads the scene by fullName, not by index; fullName has to match a scene in the build
        // settings.
        SceneManager.LoadScene(scene.fullName);
    }
    
    private void StartHeart()
    {
        // heart beat loop
        heartBeatLoopSource = GameController.current.audioSourceSelf.gameObject.AddComponent<AudioSource>();
        heartBeatLoopSource.outputAudioMixerGroup = GameController.current.audioSFX.outputAudioMixerGroup;
        heartBeatLoopSource.clip = clipLoop;
        heartBeatLoopSource.loop = true;
        heartBeatLoopSource.Play();
    }
    private void StopHeart()
    {
        // The null check lets StopHeart run both after loading and again in OnDestroy; only the
        // AudioSource component is destroyed.
        if (heartBeatLoopSource != null)
        {
            heartBeatLoopSource.Stop();
            Destroy(heartBeatLoopSource);
        }
    }

    ///////////////////////////////////////////////
    /// CLEANUP
    ///////////////////////////////////////////////
    void OnDestroy()
    {
        game.assetBundles.DoneLoadingNextSceneBundles -= GoToNextScene;

        // The static settings are restored so that the next loading screen starts from defaults
        // unless a scene changes them.
        duration = 0.5f;
        sayLoading = true;
        StopAllCoroutines();
        StopHeart();
    }

}
