/*
 * Runs the startup sequence once its start CheckPoint validates. It first reads a streamed
 * lastupdate.txt to decide whether a download is needed and picks a localized audio library from
 * the system language. On a first load it plays the audio-only headphone warning screens, then
 * runs CheckConfigs. CheckConfigs saves the application version, shows the language menu when
 * needed, may fetch Android expansion files, and ends in Completed. Completed either goes straight
 * to the next scene for a language change, or plays the intro with logo sounds before moving on.
 * The screen coroutines share the skipScreen flag with PlayAudioLibraryLocSound, so a validate
 * input cuts short both the narration and the wait loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TBE.UI.CustomUI;
using System.IO;

public class CheckInitConfigs : MonoBehaviour {

	/// <summary>
	/// Two localized voice libraries; audioLibraryloc points at one of them, and every localized
	/// prompt is looked up there.
	/// </summary>
	public EmbedAudioLibrary soundsEN, soundsFR;
	public EmbedAudioLibrary generic;
	public UIBottomProgressBar progressUI;
	public CanvasIntro canvasIntro;
	public GameObject headphonesWarningGO;
	public bool forceFailure = false;

	[HideInInspector]
	public bool doneWithLangChange = false;

	private GameController game;

	private bool downloadIsRequired = true;


	/// <summary>
	/// Must be set before any PlayAudioLibraryLocSound or OnLogoDisplay call. StartSequence assigns
	/// it from the system language unless changeLanguage is set, and the language menu assigns it
	/// again.
	/// </summary>
	private EmbedAudioLibrary audioLibraryloc;

	/// <summary>
	/// Created only on a first load; NextScreen calls Stop on it, so the warning screens that call
	/// NextScreen rely on it having been created.
	/// </summary>
	private AudioSource leftOnlySource;

	public string versionDisplay;
	public bool showVersionOnGui = true;

	private void OnGUI(){
		if(showVersionOnGui){
			GUI.Label(new Rect(10, 30, Screen.width, Screen.height), "Version : " + versionDisplay);
		}
	}

	private InputActionName inputValidate = InputActionName.DRAW;

	private InputActionName sayAgain = InputActionName.TAP;

	public string[] assetBundleNames;

	public int maxRetries = 4;

	public List<AssetDesc> loadingQueue;
	public List<AssetDesc> assetsWithErrors;



	public class AssetDesc{
		public string fileName;
		public int retries;
		public string error;
	}
	public CheckPoint start;



	/// <summary>
	/// Static, so it can be set before this scene's object starts; OnDestroy resets it to false.
	/// </summary>
	[HideInInspector]
	public static bool changeLanguage = false;



	/// <summary>
	/// Registering this GameObject makes start's OnCheckPointDone send OnCheckPointValidation here
	/// through SendMessage; the checkpoint clears its registered objects after each validation.
	/// </summary>
	void Start(){
		if(start != null){
			start.RegisterGameObject(this.gameObject);
		}
	}

	private void OnCheckPointValidation(CheckPoint c){
		// Every registered checkpoint sends the same message name, so any checkpoint other than
		// start is ignored.
		if(c != start)
			return;

		StartCoroutine(StartSequence());
	}

	IEnumerator StartSequence(){
		yield return new WaitForSeconds(2f);
		game = GameController.current;


		string urlToTestText = game.assetBundles.getStreamingAssetsPath(false) + "lastupdate.txt";
		WWW wwwTest = new WWW(game.assetBundles.EscapeURI(urlToTestText));
		yield return wwwTest;

		// An empty body and a request error both count as missing, so a download is assumed to be
		// required; only a readable, non-empty file clears the flag.
		if(string.IsNullOrEmpty(wwwTest.text) || !string.IsNullOrEmpty(wwwTest.error)){
			downloadIsRequired = true;
		}else{
			downloadIsRequired = false;
		}



		Debug.Log("lastupdate.txt url : " + urlToTestText);
		Debug.Log("lastupdate.txt : " + wwwTest.text);
		Debug.Log("downloadIsRequired : " + downloadIsRequired);
		wwwTest.Dispose();

		// if not changing language, then set the ILC lang to system lang
		if(!changeLanguage) {
			// Any system language other than French falls back to English.
			switch (Application.systemLanguage) {
				case SystemLanguage.French:
					game.gameData.lang = Lang.FR;
					audioLibraryloc = soundsFR;
					Debug.Log ("Warning Screen FR");
					break;
				default:
					game.gameData.lang = Lang.EN;
					audioLibraryloc = soundsEN;
					Debug.Log ("Warning Screen EN");
					break;
			}
		}

		if(!game.gameData.firstLoadDone){

			// A 2D source that bypasses effects and is panned fully left, so the second warning
			// screen plays only in the left channel.
			leftOnlySource = this.gameObject.AddComponent<AudioSource>();
			leftOnlySource.spatialBlend = 0.0f; 
			leftOnlySource.bypassEffects = true;
			leftOnlySource.bypassListenerEffects = true;
			leftOnlySource.loop = false;
			leftOnlySource.panStereo = -1.0f;
			leftOnlySource.reverbZoneMix = 0.0f;
			leftOnlySource.maxDistance = 5001;
			leftOnlySource.minDistance = 5000;

			yield return StartCoroutine(WarningScreen());
			Destroy(leftOnlySource);
		}

		Destroy(headphonesWarningGO);

		game.gameData.ReadPlayerPrefs();

		yield return StartCoroutine(CheckConfigs());
	}

	/// <summary>
	/// Lets other code run the configuration step again without the warning screens; CheckConfigs
	/// fetches GameController.current itself when game is still null.
	/// </summary>
	public Coroutine ForceCheckConfigs(){
		return StartCoroutine(CheckConfigs());
	}

	/// <summary>
	/// Stops both the left-only source and the shared SFX source, then plays the selection click as
	/// feedback between screens.
	/// </summary>
	void NextScreen(){
		leftOnlySource.Stop();
		game.audioSFX.Stop();
		game.audioSFX.PlayOneShot(generic.getSoundByName("selection").getAudioClip());
	}

	IEnumerator WarningScreen(){
		headphonesWarningGO.SetActive(true);

		// Screen1 repeats its prompts 3 seconds after they finish until tapped; Screen2 uses a 1
		// second gap and the left-only source.
		yield return StartCoroutine(Screen1(3.0f));
		this.NextScreen();
		yield return StartCoroutine(Screen2(1.0f));
		this.NextScreen();

		// When bundles live in streaming assets, the old local bundle directory is removed;
		// deletion errors are caught and ignored, so the warning sequence continues.
		if(GameController.AB_IN_STREAMING_ASSETS){
			// delete old assetbundle directory
			string oldABPath = game.assetBundles.getLocalPathToAssetBundles(true, true);

			if(Directory.Exists(oldABPath))
			{
				Debug.LogWarning("Deleting old assetbundle storage directory : " + oldABPath);
				try
				{
					Directory.Delete(oldABPath, true);
				}
				catch
				
				{

				}
			}
		}

		// The download notice screen appears only when lastupdate.txt could not be read.
		if(downloadIsRequired){
			yield return StartCoroutine(Screen3(3.0f));
			this.NextScreen();
		}

		headphonesWarningGO.SetActive(false);

		yield return null;
	}

	/// <summary>
	/// Plays two prompts, waits loopinterval seconds and repeats. WaitForTap runs alongside, and
	/// its callback sets skipScreen and looping, which ends both the gap wait here and any prompt
	/// still playing in PlayAudioLibraryLocSound.
	/// </summary>
	IEnumerator Screen1(float loopinterval = 10.0f){
		bool looping = true;
		// Reset before WaitForTap starts, so a tap that ended the previous screen does not also
		// skip this one.
		skipScreen = false;

		StartCoroutine(WaitForTap(delegate {
			skipScreen = true;
			looping = false;
		}));

		while(looping){
			yield return StartCoroutine(PlayAudioLibraryLocSound("START_METTEZCASQUE_M_1"));
	
			yield return StartCoroutine(PlayAudioLibraryLocSound("START_CONTINUER_M_1"));

			float startTime = Time.time;
			while(Time.time - startTime < loopinterval && looping == true){

				// exit this loop if skipScreen is true
				if(skipScreen){
					yield break;
				}
				yield return null;
			}
		}
	}

	IEnumerator Screen2(float loopinterval = 10.0f){
		bool looping = true;
		skipScreen = false;

		StartCoroutine(WaitForTap(delegate {
			skipScreen = true;
			looping = false;
		}));

		while(looping){
			yield return StartCoroutine(PlayAudioLibraryLocSound("START_VOIXGAUCHE_M_1", leftOnlySource));

			yield return StartCoroutine(PlayAudioLibraryLocSound("START_CONTINUER_M_1", leftOnlySource));

			float startTime = Time.time;
			while(Time.time - startTime < loopinterval && looping == true){

				// exit this loop if skipScreen is true
				if(skipScreen){
					yield break;
				}
				yield return null;
			}
		}
	}

	IEnumerator Screen3(float loopinterval = 10.0f){
		bool looping = true;
		skipScreen = false;

		StartCoroutine(WaitForTap(delegate {
			skipScreen = true;
			looping = false;
		}));

		while(looping){
			yield return StartCoroutine(PlayAudioLibraryLocSound("START_VATELECHARGER_M_1"));

			yield return StartCoroutine(PlayAudioLibraryLocSound("START_CONTINUER_M_1"));

			float startTime = Time.time;
			while(Time.time - startTime < loopinterval && looping == true){

				// exit this loop if skipScreen is true
				if(skipScreen){
					yield break;
				}
				yield return null;
			}
		}
	}

	/// <summary>
	/// Same loop as the other screens but with a single prompt, and timed with
	/// realtimeSinceStartup, so the gap ignores Time.timeScale.
	/// </summary>
	IEnumerator ScreenController(float loopinterval = 10.0f){
		bool looping = true;
		skipScreen = false;

		StartCoroutine(WaitForTap(delegate {
			skipScreen = true;
			looping = false;
		}));

		while(looping){
			yield return StartCoroutine(PlayAudioLibraryLocSound("controller"));

			float startTime = Time.realtimeSinceStartup;
			while(Time.realtimeSinceStartup - startTime < loopinterval && looping == true){

				// exit this loop if skipScreen is true
				if(skipScreen){
					yield break;
				}
				yield return null;
			}
		}
	}

	private bool skipScreen = false;
	/// <summary>
	/// Checks once per frame, starting on the next frame, until justDid returns non-null, then runs
	/// onComplete once.
	/// </summary>
	IEnumerator WaitForTap(System.Action onComplete = null) {
		bool tapped = false;
		while(tapped == false){
			yield return null;
			if(game.input.justDid(inputValidate) != null){
				tapped = true;
			}
		}

		if(onComplete != null)
			onComplete();
	}


	/// <summary>
	/// Plays a clip from the current localized library on the given source or on the shared SFX
	/// source, then waits the clip's length in real time. skipScreen ends the wait early, but the
	/// clip already started keeps playing unless NextScreen stops it. If data[0] holds a boxed
	/// bool, it is set to true only after the full length was waited.
	/// </summary>
	IEnumerator PlayAudioLibraryLocSound(string soundName, AudioSource source = null, object[] data = null){
		EmbedAudioClip sound = audioLibraryloc.getSoundByName(soundName);
		float len = sound.getAudioClip().length;

		// look for playback source
		if(source == null){
			game.audioSFX.PlayOneShot(sound.getAudioClip());
		}else{
			source.PlayOneShot(sound.getAudioClip());
		}

		// loop for length of clip
		float startTime = Time.realtimeSinceStartup;
		while(Time.realtimeSinceStartup - startTime < len){
			// exit if need to move screen
			if(skipScreen)
				yield break;
			yield return null;
		}

		// set 1st of data to true if user data has been given
		if(data != null && data[0] is System.Boolean){
			data[0] = true;
		}
	}

	//	called when using back options
	IEnumerator CheckConfigs() {
		// Needed when ForceCheckConfigs runs before StartSequence has set game. Further down, the
		// language menu appears on any first load, and on later loads only when changeLanguage is
		// set.
		if(game == null){
			game = GameController.current;
		}

		// let's create one for all our asset info.
		loadingQueue = new List<AssetDesc>();
		assetsWithErrors = new List<AssetDesc>();

		// Writes the current version only when it differs from the saved one, so the save happens
		// once per version change.
		if(game.gameData.savedApplicationVersion != GameController.VERSION){
			game.gameData.savedApplicationVersion = GameController.VERSION;
			game.gameData.SaveApplicationVersion();
		}


		// check if user has the language or is forcing the change then, launch menu
		if((changeLanguage && game.gameData.firstLoadDone) || !game.gameData.firstLoadDone)
			yield return StartCoroutine(LanguageChangeMenu());

		//=========================================================
		//=========================================================
		//=========================================================
		// download asset bundles.
		if(GooglePlayDownloader.RunningOnAndroid () && downloadIsRequired)
		{
			// These are the file paths
			string expPath = GooglePlayDownloader.GetExpansionFilePath(); 
			// These paths are only logged. The expansion fetch starts two seconds later, and
			// Completed is called after a further fixed two seconds.
			string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
			string patchPath = GooglePlayDownloader.GetPatchOBBPath(expPath);
			Debug.Log("OBB expPath " + expPath);
			Debug.Log("OBB mainPath " + mainPath);
			Debug.Log("OBB patchPath " + patchPath);

			yield return new WaitForSeconds(2.0f);

			GooglePlayDownloader.FetchOBB();
			Debug.Log("OBB Fetch Called.");
			yield return new WaitForSeconds(2.0f);

			Completed();
		}
		else 
		{
			Completed();
		}

		yield return null;
	}

	/// <summary>
	/// Logs every file under sDir recursively; a missing directory logs one line and returns, and
	/// errors during the listing are logged, not thrown.
	/// </summary>
	void DirTrace(string sDir)
	{
		if(!Directory.Exists(sDir))
		{
			Debug.Log("DirTrace : Directory " + sDir + " doesn't exist.");
			return;
		}
      
         try 
		{
            string[] arrFiles = Directory.GetFiles(sDir, "*.*", SearchOption.AllDirectories);
            foreach(string strFilePath in arrFiles)
			{
               Debug.Log("DirTrace: " + strFilePath);
            }
         }
		catch(System.Exception e ) 
		{
            Debug.Log("DirTrace exception: " + e);
        }
    }

	void OnDestroy(){
		// Clears the static flag, so a later load of this scene runs the normal sequence rather
		// than the language-change one.
		changeLanguage = false;
	}


	bool languageHasChanged = false;

	bool languageFilesSwitch;

	IEnumerator LanguageChangeMenu(){
		// Builds a MenuLanguageSelector with both languages' prompt clips and polls each frame
		// until it reports done. It then applies and saves the chosen language and switches
		// audioLibraryloc to match.
		languageHasChanged = false;

		Lang oldLang = game.gameData.lang;

		// not using artist voices
		Lang[] langs = new Lang[]{ Lang.EN, Lang.FR };
		Lang chosenLang = Lang.FR;

		// prepare language overrides
		EmbedAudioClip francais = soundsFR.getSoundByName("langue");
		EmbedAudioClip english = soundsEN.getSoundByName("langue");
		EmbedAudioClip frConfirm = soundsFR.getSoundByName("confirm");
		EmbedAudioClip enConfirm = soundsEN.getSoundByName("confirm");
		EmbedAudioClip frChange = soundsFR.getSoundByName("slide");
		EmbedAudioClip enChange = soundsEN.getSoundByName("slide");

		MenuLanguageSelector menu = this.gameObject.AddComponent<MenuLanguageSelector>();
		menu.selection     = generic.getSoundByName("selection").getAudioClip();
		menu.francais      = francais.getAudioClip();
		menu.english       = english.getAudioClip();
		menu.frConfirm     = frConfirm.getAudioClip();
		menu.enConfirm     = enConfirm.getAudioClip();
		menu.frChange      = frChange.getAudioClip();
		menu.enChange      = enChange.getAudioClip();
		menu.audioLibrary = generic;
		menu.onlyFrench = false;
		menu.StartWithLanguage();
		
		while(menu.done == false) {
			yield return null;
		}
		
		chosenLang = menu.selectedLanguage;
		Destroy(menu);

		game.gameData.lang = chosenLang;

		// tell the gameData to write this chosen language to PlayerPrefs
		game.gameData.WritePlayerPrefs();

		audioLibraryloc = (chosenLang == Lang.FR) ? soundsFR : soundsEN;

		// set to true if language has changed
		// this will switch the _en and _fr language files
		if(oldLang != chosenLang || !game.gameData.firstLoadDone){
			// if we've done first load already and we've switched smth then essentially we will switch _en and _fr files.
			if(game.gameData.firstLoadDone){
				languageFilesSwitch = false;
			}
			// Set on any first load, or whenever the chosen language differs from the one held
			// before the menu.
			languageHasChanged = true;
		}
	}

	#region loader_sequence
	/// <summary>
	/// Plays a looping heartbeat and a loading prompt, then works through loadingQueue from the
	/// front, updating the progress bar and, at most every 14 seconds of real time, a spoken
	/// update. After the queue it plays failure and exit prompts if assetsWithErrors holds any
	/// entry; otherwise it calls Completed.
	/// </summary>
	IEnumerator ProcessQueue(EmbedAudioLibrary audiolib){

		AudioSource heartbeat = this.gameObject.AddComponent<AudioSource>();
		heartbeat.spatialBlend = 0.0f; 
		heartbeat.bypassEffects = true;
		heartbeat.bypassReverbZones = true;
		heartbeat.bypassListenerEffects = true;
		heartbeat.clip = generic.getSoundByName("heartbeat").getAudioClip();
		heartbeat.loop = true;
		heartbeat.Play();
		

		AudioSource source = game.audioSFX;
		EmbedAudioClip loading = audiolib.getSoundByName("loading");
		source.PlayOneShot(loading.getAudioClip());
		float startTime = Time.time;
		while((Time.time - startTime) < loading.getAudioClip().length){
			yield return null;
		}

		float totalCount = loadingQueue.Count;

		float space = 10f;

		float percent = 0;
		float lastPercent = 0;
		// Starts 10 seconds in the past, so the first spoken update can come 4 seconds after the
		// loop begins instead of 14.
		float time = Time.realtimeSinceStartup - space;

		int downloadingSoundCounter = 0;
		while(loadingQueue.Count > 0){
			AssetDesc asset = loadingQueue[0];

			// Boxed pair read by the loop below: [0] is taken as the current file's fraction and
			// [1] as a stop flag; the loop runs until the fraction exceeds 1 or the flag is true.
			object[] progress = new object[]{ 0f, false };
			// while not done with progress and no errors
			float filesSoFar = totalCount - loadingQueue.Count;

			while(((float)progress[0]) <= 1 && (bool)progress[1] == false){

				// calculate progress and sound out %
				percent = (filesSoFar + (float)progress[0]) / totalCount;


				// The overall fraction counts finished files plus the current file's part: with 4
				// files, 1 finished and the current one at 0.5, percent is (1 + 0.5) / 4 = 0.375
				// for the bar, and 37.5 after the scaling below.
				progressUI.Progress(percent);

				percent *= 100; // make percent readable

				// A spoken update is due. It is a percent clip if progress rose at least space
				// (10) points since the last one; otherwise the downloading clip plays on every
				// third due check, and the other two stay silent.
				if(Time.realtimeSinceStartup - time >= 14f){
					Debug.Log(percent - lastPercent);
					
					// Update how soon we should get percent sounds
					if(percent - lastPercent >= space){
						// get the closest ten
						source.Stop();
						// Rounds down to a multiple of ten, so 37.5 picks the clip named
						// percent30.
						int nearest10 = Mathf.FloorToInt(percent / 10) * 10;
						EmbedAudioClip p = audiolib.getSoundByName("percent" + nearest10.ToString());
						if(p != null){
							source.PlayOneShot(p.getAudioClip());
						}
						
						lastPercent = percent;
						downloadingSoundCounter = 0;
					}else if(downloadingSoundCounter >= 2) // Do we need the player to wait for us to hit the 100%?
					{
						source.Stop();
						EmbedAudioClip p = audiolib.getSoundByName("downloading");
						if(p != null){
							source.PlayOneShot(p.getAudioClip());
						}
						
						downloadingSoundCounter = 0;
					}else{
						
						downloadingSoundCounter ++;
					}

					
					time = Time.realtimeSinceStartup;
					
					yield return null;
				}

				
				yield return null;
			}



			IEnumerator load = null;
			
		}
		
		Destroy(heartbeat);

		// if there are any errors
		if(assetsWithErrors.Count > 0){
			EmbedAudioClip failed = audiolib.getSoundByName("failed");
			source.Stop();
			source.PlayOneShot(failed.getAudioClip());
			yield return new WaitForSeconds(failed.getAudioClip().length);
			
			EmbedAudioClip exit = audiolib.getSoundByName("exit");
			source.PlayOneShot(exit.getAudioClip());
			yield return new WaitForSeconds(exit.getAudioClip().length);
			CompletedWithErrors();
		}else{
			Completed();
		}
	}

	#endregion

	// tracking method for intro
	void OnLogoDisplay(string logoname){
		// Maps intro logo names to clip names in the localized library; unknown names and missing
		// clips play nothing.
		string soundName = null;
		switch(logoname){
		case "VelraniaLogo":
			soundName = "velrania";
			break;
		case "FranceCultureLogo":
			soundName = "frculture";
			break;
		case "presentent":
			soundName = "present";
			break;
		case "ABL":
			soundName = "abl";
			break;
		case "partenaires":
			soundName = "partenaires";
			break;
		}

		if(soundName == null)
			return;

		EmbedAudioClip sound = audioLibraryloc.getSoundByName(soundName);
		if(sound != null){
			game.audioSFX.PlayOneShot(sound.getAudioClip());
		}
	}

	/// <summary>
	/// Only resets the bar and logs each failed file with its error; it does not leave the scene.
	/// </summary>
	private void CompletedWithErrors(){
		progressUI.Progress(0);

		Debug.Log("Completed with errors...");

		foreach(AssetDesc asset in assetsWithErrors){
			Debug.Log("Error with asset " + asset.fileName + " error: " + asset.error);
		}
	}

	private void Completed(){
		// A language change skips the intro and the analytics and goes straight to the next scene.
		if(changeLanguage){
			progressUI.Progress(0);
			SceneConfig.current.TransportToNextScene();
		}else{
			progressUI.Progress(0);

			// The normal path marks the first load done, reports and saves the language, then
			// leaves the scene change to the intro's completion callback.
			Debug.Log("[CheckInitConfigs] Completed...");
			
			// attach intro complete
			canvasIntro.onChange = new System.Action<string>(OnLogoDisplay);

			// notify gameData first load done
			game.gameData.firstLoadDone = true;

			// send lang choice event
			game.analytics.SendEvent("game.lang", "using", game.gameData.lang.ToString());
			GAnalytics.gua.sendEventHit("lang", "using", game.gameData.lang.ToString(), -1);

			// save gameData if edited
			game.gameData.WritePlayerPrefs();



			// execute provided callback after intro completion
			canvasIntro.onComplete = new System.Action(delegate {
				SceneConfig.current.TransportToNextScene();
			});

			// start canvas intro
			canvasIntro.StartAnimation();
		}
	}

	/// <summary>
	/// Unlike Completed, this does not change scene; it only resets the bar and the flags.
	/// </summary>
	private void CompletedWithLangChange(){
		progressUI.Progress(0);
		Debug.Log("[CheckInitConfigs] Completed...");

		changeLanguage = false;

		doneWithLangChange = true;
	}
}
