/*
 * Builds and runs an audio-driven main menu in which every entry is a TreeNode that speaks a
 * prompt when selected and acts when validated. Start assembles the whole tree, creates the
 * CoroutineSequencer that queues the spoken clips, and then starts a greeting coroutine that
 * initialises the tree and opens input. Update turns swipe-style input actions into tree moves
 * (left, right, up, down, repeat) and plays a short cue for each move. Two flags gate Update:
 * allowInput opens once the greeting ends, and started is cleared by every prompt or sub-screen
 * coroutine while it owns the audio or the input, then set again. Clips are looked up by name only
 * in menuSounds, so every clip named here must be in that list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using datastructure;

using System;

public class MainMenu : MonoBehaviour {

	/////////////////////////////
	//	member datastructure.TreeStructure
	//
	protected datastructure.TreeStructure menuTree = null;
	/// <summary>
	/// Holds the "speech" category plus four navigation cues; getSoundByName searches only this
	/// list, and the in-app screen is handed the same list.
	/// </summary>
	protected List<Sound> menuSounds;

	/// <summary>
	/// Queues spoken prompts one after another; it is only created near the end of Start, after
	/// every node delegate that uses it has been defined.
	/// </summary>
	protected CoroutineSequencer soundSequencer;
	/// <summary>
	/// The game's SFX source; stopping it cuts off whichever prompt is currently playing.
	/// </summary>
	protected AudioSource source = null;
	protected GameController game;
	protected InputController input;

	protected DialogueSequence tuto;
	/// <summary>
	/// True while the tutorial dialogue plays; it suppresses "say again" and is cleared when the
	/// user backs out.
	/// </summary>
	protected bool tutoPlaying=false;

	bool started=false;	//permet de brider le temps PENDANT la creation du menu dans Start à cause de la SetupDifficultySelection()
	bool allowInput=false;

	/// <summary>
	/// Input actions: DRAW descends into or validates the current node, and TAP repeats the current
	/// node's prompt.
	/// </summary>
	private InputActionName inputValidate = InputActionName.DRAW;
	private InputActionName sayAgain = InputActionName.TAP;

	private TreeNode continuer;

	/// <summary>
	/// Set by the difficulty nodes' onSelect, so it holds the last difficulty the user heard
	/// announced; the shared new-game handler reads it.
	/// </summary>
	private TreeNode selectedDifficultyNode;


	//INAPP
	private bool inInApp;
	/// <summary>
	/// Order matters here: the tree's delegates read soundSequencer when they run, not when they
	/// are created, so none of them may fire before the sequencer is created at the end of this
	/// method.
	/// </summary>
	void Start () {
		game = GameController.current;
		input = game.input;
		source = game.audioSFX;
		// The extra cues are appended because getSoundByName can only find clips that are in this
		// list.
		menuSounds = AudioManager.instance.getSoundCategoryList("speech", false);
		menuSounds.Add(AudioManager.instance.getSoundByName("droite-gauche"));
		menuSounds.Add(AudioManager.instance.getSoundByName("gauche-droite"));
		menuSounds.Add(AudioManager.instance.getSoundByName("retour"));
		menuSounds.Add(AudioManager.instance.getSoundByName("selection"));

		GameObject tutoObj = GameObject.Find("Menu Instructions Dialogue");
		if(tutoObj != null){
			tuto = tutoObj.GetComponent<DialogueSequence>();
		}

		AudioClip clip =null;
		foreach(Sound s in menuSounds){
			if(s != null){
				clip= s.m_clip.audioClip;
			}
		}

		menuTree = new TreeStructure();
		// Runs for every validated node in addition to that node's own onValidate.
		menuTree.onAnyValidate = delegate(TreeNode node) {
			soundSequencer.AddPlay(PlaySoundCoroutine("selection", false, -0.3f));
		};

		menuTree.root.onSelect = delegate(TreeNode node) {
			soundSequencer.AddPlay(PlaySoundCoroutine("selection", false, -0.3f));
			// Passing true stops the current source first, so the main-menu prompt cuts off
			// anything still playing.
			soundSequencer.AddPlay(PlaySoundCoroutine("speech_menuprincipal", true, 0f));
		};

		TreeNode menuChildNode;

		// NOUVEAU JEU
		TreeNode jouerNode = new TreeNode { name = "nouveaujeu" };
			// Without a save, selecting this node runs the Introduction prompt, which also blocks
			// input until the speech ends.
			jouerNode.onSelect = delegate (TreeNode node) {
				if (!game.gameData.saveExists){
					StartCoroutine(Introduction());

				}
				else
				{
					soundSequencer.AddPlay(PlaySoundCoroutine("speech_nouveaujeu", false, 0.3f));
				}

			};
			jouerNode.onValidate = delegate(TreeNode node) {
				if(!game.gameData.saveExists){
					soundSequencer.AddPlay(PlaySoundCoroutine("glhf", false, -0.3f));
					GameController.current.analytics.SendEvent("menu.nouveauJeu");
					GAnalytics.gua.sendAppScreenHit("menu.nouveauJeu");
					game.gameData.Reset();
					game.gameData.StatsReset();
					game.LoadScene(SceneConfig.current.nextSceneIndex);
				}

			};

		//		continuer menu node
		continuer = new TreeNode { name = "continuer" };
		continuer.onSelect = delegate(TreeNode node) {
			// Refreshes the life counter before lives are logged or checked.
			game.UpdateLifeCounter(false);
			Debug.Log("continuer : lives " + game.gameData.stats.lives + " + " + game.gameData.stats.boughtLives);
			soundSequencer.AddPlay(PlaySoundCoroutine("speech_continuer", false, -0.3f));
			soundSequencer.AddPlay(PlaySoundCoroutine("retourmenu", false, 0.3f));
			soundSequencer.AddPlay(PlaySoundCoroutine("retourmenu2", false, 0.3f));
		};

		continuer.onValidate = delegate(TreeNode node) {
			// Continuing needs at least one life, unless lives are unlimited.
			bool livesOk = (game.gameData.stats.totalLives > 0 || GameController.UNLIMITED_LIVES);
			if(livesOk){
				GameController.current.analytics.SendEvent("menu.continue", "difficulty", game.gameData.difficulty.ToString().ToLower());
				GAnalytics.gua.sendEventHit("menu.continue","difficulty", game.gameData.difficulty.ToString().ToLower());
				// Reloads stored preferences before the saved scene is loaded.
				GameController.current.gameData.ReadPlayerPrefs();


				// Resumes at the last saved scene; with no saved scene it falls back to the
				// configured next scene.
				SceneDescriptor lastScene = game.gameData.getLastSavedScene();
				if(lastScene != null){
					game.LoadScene(lastScene.index);
				}else{
					game.LoadScene(SceneConfig.current.nextSceneIndex);
				}
			}
			else{
				StartCoroutine(CantContinueSpeech());
			}
		};

		// With a save, "continuer" is added first, so it becomes child 0 of the root and is where
		// a cancelled quit returns; a new game then goes through an overwrite warning before the
		// difficulty choice.
		if (game.gameData.saveExists)
		{
			menuTree.root.AddChild(continuer);
            menuTree.root.AddChild(jouerNode);
            SetupDifficultySelection(jouerNode, true);
        }
		else
		{
      menuTree.root.AddChild(jouerNode);
      SetupDifficultySelection(jouerNode, false);
		}

	

			// SELECTIONNER UNE SCENE


		if(!game.gameData.IsLastSavedSceneOrAfter(game.gameData.gameScenes [0])){



			menuChildNode = new TreeNode { name = "Selectionner une scene" };
			menuChildNode.onSelect = delegate (TreeNode node) {
				soundSequencer.AddPlay(PlaySoundCoroutine("CHEAT_SELECTIONNERSCENE_M_1", false, 0f));
			};
			menuChildNode.onValidate = delegate(TreeNode node) {
				game.UpdateLifeCounter(false);
				GameController.current.analytics.SendEvent("menu.sceneSelect");
				GAnalytics.gua.sendAppScreenHit("menu.sceneSelect");
				Debug.Log("Selectionner Scene sans cheat");
			};
			menuTree.root.AddChild(menuChildNode);
			TreeNode sceneSelectionNode = menuChildNode;

			// A 1-based counter stored in each node's data; it picks the numbered clips, so the
			// third scene speaks "CHEAT_COUNT_M_1_03" and "SCENE_M_1_03".
			int sceneCount = 1;
			foreach (SceneDescriptor scene in game.gameData.gameScenes)
			{
				// Stops at the first scene past the last save, so later scenes get no node.
				if(game.gameData.IsAfterLastSavedScene(scene)){
					Debug.Log("[MainMenu] scenes : scene " +scene.fullName+" is after last saved : "+game.gameData.lastSavedScene);
					break;
				}
				Debug.Log("[MainMenu] scenes : scene " +scene.fullName +" ");
				menuChildNode = new TreeNode();
				// data layout is {1-based position, full name, build index}; the delegates cast
				// the items back by position.
				menuChildNode.data = new object[] {sceneCount, scene.fullName, scene.index};
				menuChildNode.name = "Scene Launch : " + scene.fullName;
				menuChildNode.onSelect = delegate(TreeNode node) {

					print("Scene Selectionnée :" + ((int)node.data[0]).ToString("D2")+" "+ node.data[1]);
					soundSequencer.AddPlay(PlaySoundCoroutine("CHEAT_SCENE_M_1", false, 0f));
					soundSequencer.AddPlay(PlaySoundCoroutine("CHEAT_COUNT_M_1_" + ((int)node.data[0]).ToString("D2"), false, 0f));
					soundSequencer.AddPlay(PlaySoundCoroutine("SCENE_M_1_" + ((int)node.data[0]).ToString("D2"), false, 0f));
				};
				menuChildNode.onValidate = delegate (TreeNode node){

					game.UpdateLifeCounter(false);
					// Launching a scene from this list requires totalLives above zero.
					bool livesOk = game.gameData.stats.totalLives > 0;
					if(livesOk){
						game.LoadScene((int)node.data[2]);
					}
					else{
						StartCoroutine(CantContinueSpeech());
					}
				};

				sceneSelectionNode.AddChild(menuChildNode);
				sceneCount++;
			}

		}

		menuChildNode = new TreeNode { name = "langue" };
		menuChildNode.onSelect = delegate(TreeNode node) {
			soundSequencer.AddPlay(PlaySoundCoroutine("langue", false, -0.3f));
		};

	

		menuChildNode.onValidate = delegate(TreeNode node) {
			// Runs as a coroutine so the scene reload happens a frame after the validate.
			StartCoroutine(ChangeLangSelection());
		};
		menuTree.root.AddChild(menuChildNode);

		menuChildNode = new TreeNode { name = "parametres" };
		menuChildNode.onSelect = delegate(TreeNode node) {
			soundSequencer.AddPlay(PlaySoundCoroutine("speech_parametres", false, -0.3f));
		};
		menuTree.root.AddChild(menuChildNode);



			// VOLUME
			menuChildNode = new TreeNode { name = "volume" };
			menuChildNode.onSelect = delegate(TreeNode node) {
				soundSequencer.AddPlay(PlaySoundCoroutine("speech_volume", false, -0.3f));
			};
			// Each volume step is attached under the "parametres" > "volume" path and is reached
			// by name lookups, so those names must not change.
			menuTree.root.GetChildByName("parametres").AddChild(menuChildNode);
			TreeNode volumeNode = menuChildNode;
			// Points the volume node's default child at the current volume step: volume 0.5 gives
			// (int)5 - 1 = 4, the fifth child added, which is "volume50"; a value between steps
			// truncates down, so 0.55 also gives 4, and volume 0 gives -1.
			Action setVolumeDefaultChildIndex = () => {
				volumeNode.defaultChildIndex = (int) (AudioListener.volume*10f)-1;
			};
			// Called once now and again after every volume change, so re-entering the volume menu
			// starts on the level in effect.
			setVolumeDefaultChildIndex();

		/// VOLUME 10
		menuChildNode = new TreeNode { name = "volume10" };
		menuChildNode.onSelect = delegate(TreeNode node) {
			soundSequencer.AddPlay(PlaySoundCoroutine("speech_10", false, 0f));
		};
		// Each step sets the global listener volume, updates the default child, silences speech
		// and returns focus to the volume node.
		menuChildNode.onValidate = delegate(TreeNode node) {
			AudioListener.volume = 0.1f;
			setVolumeDefaultChildIndex();
			source.Stop();
			soundSequencer.StopSequence();
			menuTree.Goto(volumeNode);
		};
		menuTree.root.GetChildByName("parametres").GetChildByName("volume").AddChild(menuChildNode);


		/// VOLUME 20
		menuChildNode = new TreeNode { name = "volume20" };
		menuChildNode.onSelect = delegate(TreeNode node) {
			soundSequencer.AddPlay(PlaySoundCoroutine("speech_20", false, 0f));
		};
		menuChildNode.onValidate = delegate(TreeNode node) {
			AudioListener.volume = 0.2f;
			setVolumeDefaultChildIndex();
			source.Stop();
			soundSequencer.StopSequence();
			menuTree.Goto(volumeNode);
		};
		menuTree.root.GetChildByName("parametres").GetChildByName("volume").AddChild(menuChildNode);

		/// VOLUME 30
		menuChildNode = new TreeNode { name = "volume30" };
		menuChildNode.onSelect = delegate(TreeNode node) {
			soundSequencer.AddPlay(PlaySoundCoroutine("speech_30", false, 0f));
		};
		menuChildNode.onValidate = delegate(TreeNode node) {
			AudioListener.volume = 0.3f;
			setVolumeDefaultChildIndex();
			source.Stop();
			soundSequencer.StopSequence();
			menuTree.Goto(volumeNode);
		};
		menuTree.root.GetChildByName("parametres").GetChildByName("volume").AddChild(menuChildNode);

		/// VOLUME 40
		menuChildNode = new TreeNode { name = "volume40" };
		menuChildNode.onSelect = delegate(TreeNode node) {
			soundSequencer.AddPlay(PlaySoundCoroutine("speech_40", false, 0f));
		};
		menuChildNode.onValidate = delegate(TreeNode node) {
			AudioListener.volume = 0.4f;
			setVolumeDefaultChildIndex();
			source.Stop();
			soundSequencer.StopSequence();
			menuTree.Goto(volumeNode);
		};
		menuTree.root.GetChildByName("parametres").GetChildByName("volume").AddChild(menuChildNode);

		/// VOLUME 50
		menuChildNode = new TreeNode { name = "volume50" };
		menuChildNode.onSelect = delegate(TreeNode node) {
			soundSequencer.AddPlay(PlaySoundCoroutine("speech_50", false, 0f));
		};
		menuChildNode.onValidate = delegate(TreeNode node) {
			AudioListener.volume = 0.5f;
			setVolumeDefaultChildIndex();
			source.Stop();
			soundSequencer.StopSequence();
			menuTree.Goto(volumeNode);
		};
		menuTree.root.GetChildByName("parametres").GetChildByName("volume").AddChild(menuChildNode);

		/// VOLUME 60
		menuChildNode = new TreeNode { name = "volume60" };
		menuChildNode.onSelect = delegate(TreeNode node) {
			soundSequencer.AddPlay(PlaySoundCoroutine("speech_60", false, 0f));
		};
		menuChildNode.onValidate = delegate(TreeNode node) {
			AudioListener.volume = 0.6f;
			setVolumeDefaultChildIndex();
			source.Stop();
			soundSequencer.StopSequence();
			menuTree.Goto(volumeNode);
		};
		menuTree.root.GetChildByName("parametres").GetChildByName("volume").AddChild(menuChildNode);

		/// VOLUME 70
		menuChildNode = new TreeNode { name = "volume70" };
		menuChildNode.onSelect = delegate(TreeNode node) {
			soundSequencer.AddPlay(PlaySoundCoroutine("speech_70", false, 0f));
		};
		menuChildNode.onValidate = delegate(TreeNode node) {
			AudioListener.volume = 0.7f;
			setVolumeDefaultChildIndex();
			source.Stop();
			soundSequencer.StopSequence();
			menuTree.Goto(volumeNode);
		};
		menuTree.root.GetChildByName("parametres").GetChildByName("volume").AddChild(menuChildNode);

		/// VOLUME 80
		menuChildNode = new TreeNode { name = "volume80" };
		menuChildNode.onSelect = delegate(TreeNode node) {
			soundSequencer.AddPlay(PlaySoundCoroutine("speech_80", false, 0f));
		};
		menuChildNode.onValidate = delegate(TreeNode node) {
			AudioListener.volume = 0.8f;
			setVolumeDefaultChildIndex();
			source.Stop();
			soundSequencer.StopSequence();
			menuTree.Goto(volumeNode);
		};
		menuTree.root.GetChildByName("parametres").GetChildByName("volume").AddChild(menuChildNode);

		/// VOLUME 90
		menuChildNode = new TreeNode { name = "volume90" };
		menuChildNode.onSelect = delegate(TreeNode node) {
			soundSequencer.AddPlay(PlaySoundCoroutine("speech_90", false, 0f));
		};
		menuChildNode.onValidate = delegate(TreeNode node) {
			AudioListener.volume = 0.9f;
			setVolumeDefaultChildIndex();
			source.Stop();
			soundSequencer.StopSequence();
			menuTree.Goto(volumeNode);
		};
		menuTree.root.GetChildByName("parametres").GetChildByName("volume").AddChild(menuChildNode);

		/// VOLUME 100
		menuChildNode = new TreeNode { name = "volume100" };
		menuChildNode.onSelect = delegate(TreeNode node) {
			soundSequencer.AddPlay(PlaySoundCoroutine("speech_100", false, 0f));
		};
		menuChildNode.onValidate = delegate(TreeNode node) {
			AudioListener.volume = 1f;
			setVolumeDefaultChildIndex();
			source.Stop();
			soundSequencer.StopSequence();
			menuTree.Goto(volumeNode);
		};
		menuTree.root.GetChildByName("parametres").GetChildByName("volume").AddChild(menuChildNode);



		// VIBRATION
		menuChildNode = new TreeNode { name = "vibration" };
		menuChildNode.onSelect = delegate(TreeNode node) {
			// The prompt depends on the current state: when vibration is off it plays the
			// "vibrationOn" clip, and otherwise the "vibrationOff" clip.
			if (!game.gameData.vibration) {
				soundSequencer.AddPlay(PlaySoundCoroutine("vibrationOn", false, -0.3f));
			} else {
				soundSequencer.AddPlay(PlaySoundCoroutine("vibrationOff", false, -0.3f));
			}
		};
		menuChildNode.onValidate = delegate(TreeNode node) {
			// The setting is flipped and saved before the prompt is chosen, so the clip is picked
			// from the new value in the same way onSelect picks it.
			game.gameData.vibration = !game.gameData.vibration;
			game.gameData.WritePlayerPrefs();
			if (!game.gameData.vibration) {
				soundSequencer.AddPlay(PlaySoundCoroutine("vibrationOn", false, -0.3f));
			} else {
				soundSequencer.AddPlay(PlaySoundCoroutine("vibrationOff", false, -0.3f));
			}
		};
		menuTree.root.GetChildByName("parametres").AddChild(menuChildNode);

		//NOTIFICATION
		menuChildNode = new TreeNode { name = "notification" };
		menuChildNode.onSelect = delegate(TreeNode node) {
			if (!game.gameData.notification) {
				soundSequencer.AddPlay(PlaySoundCoroutine("notifOn", false, -0.3f));
			} else {
				soundSequencer.AddPlay(PlaySoundCoroutine("notifOff", false, -0.3f));
			}
		};
		menuChildNode.onValidate = delegate(TreeNode node) {
			game.gameData.notification = !game.gameData.notification;
			game.gameData.WritePlayerPrefs();
			if (!game.gameData.notification) {
				soundSequencer.AddPlay(PlaySoundCoroutine("notifOn", false, -0.3f));
			} else {
				soundSequencer.AddPlay(PlaySoundCoroutine("notifOff", false, -0.3f));
			}
			// Refreshes the life counter after the notification setting changes.
			game.UpdateLifeCounter(false);
		};
		menuTree.root.GetChildByName("parametres").AddChild(menuChildNode);

		menuChildNode = new TreeNode { name = "screen" };
		menuChildNode.onSelect = delegate(TreeNode node) {			
			if (!game.gameData.screen) {
				soundSequencer.AddPlay(PlaySoundCoroutine("screenOn", false, -0.3f));
			} else {
				soundSequencer.AddPlay(PlaySoundCoroutine("screenOff", false, -0.3f));
			}
		};
		menuChildNode.onValidate = delegate(TreeNode node) {
			game.gameData.screen = !game.gameData.screen;
			game.gameData.WritePlayerPrefs();
			// Applies the new screen setting right away instead of waiting for a scene change.
			game.RefreshScreenHider();
			if (!game.gameData.screen) {
				soundSequencer.AddPlay(PlaySoundCoroutine("screenOn", false, -0.3f));
			} else {
				soundSequencer.AddPlay(PlaySoundCoroutine("screenOff", false, -0.3f));
			}
		};
		menuTree.root.GetChildByName("parametres").AddChild(menuChildNode);


		TreeNode tutoChildNode = new TreeNode { name = "tutojeu" };//contient le prompt "Voulez-vous regarder le tutoriel ?"
		tutoChildNode.onSelect = delegate(TreeNode node) {
			soundSequencer.AddPlay(PlaySoundCoroutine("instructions", false, -0.3f));
		};

		TreeNode tutoChildChildNode = new TreeNode { name = "tutodialog" };//contient le reader TUTO
		tutoChildChildNode.onSelect = delegate(TreeNode node) {
			if(tuto != null){
				tuto.StartDialogue();
				tutoPlaying = true;
			}
		};


		// Only added when lives are limited; the in-app and login flows can hide it later by name.
		TreeNode viesNode = new TreeNode { name = "viestats" };//contient le prompt "Mes vies restantes" ;  IL PEUT ETRE HIDE EN MODE CHEAT SI GOD MODE
		viesNode.onSelect = delegate(TreeNode node) {
			soundSequencer.AddPlay(PlaySoundCoroutine("mesviesrestantes", false, -0.3f));
		};
		viesNode.onValidate = delegate (TreeNode node) {
			// Passing true also announces when the next life comes, as long as fewer than five
			// regular lives remain.
			StartCoroutine(RemainingLives(true));
		};
		if(!GameController.UNLIMITED_LIVES){
			menuTree.root.AddChild(viesNode);
		}





		//INAPP
		if (GameController.MENU_INAPP && !GameController.UNLIMITED_LIVES) {
			menuChildNode = new TreeNode { name = "Acheter" };
			menuChildNode.onSelect = delegate(TreeNode node) {
				soundSequencer.AddPlay(PlaySoundCoroutine("buy", false, 0f));
				soundSequencer.AddPlay(PlaySoundCoroutine("inappaide", false, 0f));

				// Announces the remaining lives right after the purchase prompt.
				StartCoroutine(RemainingLives());
			};
			menuChildNode.onValidate = delegate(TreeNode node) {
				print("INAPP");
				// Stops Update from navigating while the in-app coroutine runs; INAPP sets it back
				// when done.
				started=false;
				StartCoroutine(INAPP());
			};
			menuTree.root.AddChild(menuChildNode);
		}

		// CREDITS
		menuChildNode = new TreeNode { name = "credits" };
		menuChildNode.onSelect = delegate(TreeNode node) {
			soundSequencer.AddPlay(PlaySoundCoroutine("credits", false, -0.3f));
		};
		menuChildNode.onValidate = delegate(TreeNode node) {
			game.menuMode = true;
			// Input stays blocked until this scene is unloaded.
			started=false;
			game.LoadScene("Nav - Credits");
		};
		menuTree.root.AddChild(menuChildNode);

		// Login
		if (GameController.MENU_NEWSLETTER) {
			menuChildNode = new TreeNode { name = "Login" };
			menuChildNode.onSelect = delegate(TreeNode node) {
				soundSequencer.AddPlay(PlaySoundCoroutine("login", false, 0f));
				soundSequencer.AddPlay(PlaySoundCoroutine("inappaide", false, 0f));
			};
			menuChildNode.onValidate = delegate(TreeNode node) {
				print("LOGIN BACKER");
				// LOGIN does not clear started itself, so it is cleared here before the form
				// opens.
				started=false;
				StartCoroutine(LOGIN());
			};
			menuTree.root.AddChild(menuChildNode);
		}

		if (GameController.MENU_DEV) {
			menuChildNode = new TreeNode { name = "Developpement" };
			menuChildNode.onSelect = delegate(TreeNode node) {
				soundSequencer.AddPlay(PlaySoundCoroutine("CHEAT_DEVELOPPEMENT_M_1", false, 0f));
			};
			menuChildNode.onValidate = delegate(TreeNode node) {
				print("DEV");
			};
			menuTree.root.AddChild(menuChildNode);


			TreeNode cheatNode = menuChildNode;

			// Captured once while the menu is built; turning the cheat off restores this value.
			int defaultHeroHp = game.gameData.heroDefaultStats.hp;

			// BEGIN TRICHE ON
			menuChildNode = new TreeNode { name = "Activer Triche" };
			menuChildNode.onSelect = delegate(TreeNode node) {
				soundSequencer.AddPlay(PlaySoundCoroutine("CHEAT_ACTIVERTRICHE_M_1", false, 0f));
			};
			menuChildNode.onValidate = delegate(TreeNode node) {
				GameController.current.analytics.SendEvent("menu.cheatON");
				GAnalytics.gua.sendAppScreenHit("menu.cheatON");
				GameController.UNLIMITED_HP = true;

				// Sets both the default and the current hit points to int.MaxValue with one
				// chained assignment.
				game.gameData.heroDefaultStats.hp = GameController.current.gameData.stats.hp = int.MaxValue;
				soundSequencer.AddPlay(PlaySoundCoroutine("CHEAT_TRICHEON_M_1", false, 0f));
				// Returns focus to the development node after the cheat prompt is queued.
				menuTree.Goto(cheatNode);

			};
			cheatNode.AddChild(menuChildNode);

			// BEGIN TRICHE OFF
			menuChildNode = new TreeNode { name = "Desactiver Triche" };
			menuChildNode.onSelect = delegate(TreeNode node) {
				soundSequencer.AddPlay(PlaySoundCoroutine("CHEAT_DESACTIVERTRICHE_M_1", false, 0f));
			};
			menuChildNode.onValidate = delegate(TreeNode node) {
				GameController.current.analytics.SendEvent("menu.cheatOFF");
				GAnalytics.gua.sendAppScreenHit("menu.cheatOFF");
				GameController.UNLIMITED_HP = false;

				game.gameData.heroDefaultStats.hp = game.gameData.stats.hp = defaultHeroHp;
				soundSequencer.AddPlay(PlaySoundCoroutine("CHEAT_TRICHEOFF_M_1", false, 0f));
				menuTree.Goto(cheatNode);
			};
			cheatNode.AddChild(menuChildNode);

			// SELECTIONNER UNE SCENE
			menuChildNode = new TreeNode { name = "Selectionner une scene" };
			menuChildNode.onSelect = delegate(TreeNode node) {
				soundSequencer.AddPlay(PlaySoundCoroutine("CHEAT_SELECTIONNERSCENE_M_1", false, 0f));
			};
			menuChildNode.onValidate = delegate(TreeNode node) {
				GameController.current.analytics.SendEvent("menu.sceneSelect");
				GAnalytics.gua.sendAppScreenHit("menu.sceneSelect");
				Debug.Log("Selectionner Scene");
			};
			cheatNode.AddChild(menuChildNode);
			TreeNode sceneSelectionNode = menuChildNode;

			int sceneCount = 1;
			// Unlike the player list, this lists every scene and launches without checking lives.
			foreach (SceneDescriptor scene in game.gameData.gameScenes)
			{
				menuChildNode = new TreeNode();
				menuChildNode.data = new object[] {sceneCount, scene.fullName, scene.index};
				menuChildNode.name = "Scene Launch : " + scene.fullName;
				menuChildNode.onSelect = delegate(TreeNode node) {

					print("Scene Selectionnée :" + ((int)node.data[0]).ToString("D2")+" "+ node.data[1]);
					soundSequencer.AddPlay(PlaySoundCoroutine("CHEAT_SCENE_M_1", false, 0f));
					soundSequencer.AddPlay(PlaySoundCoroutine("CHEAT_COUNT_M_1_" + ((int)node.data[0]).ToString("D2"), false, 0f));
					soundSequencer.AddPlay(PlaySoundCoroutine("SCENE_M_1_" + ((int)node.data[0]).ToString("D2"), false, 0f));
				};
				menuChildNode.onValidate = delegate (TreeNode node){
				
					game.LoadScene((int)node.data[2]);

				};
				sceneSelectionNode.AddChild(menuChildNode);
				sceneCount++;
			}
		}

		// QUITTER

		menuChildNode = new TreeNode { name = "quitter" };
		menuChildNode.onSelect = delegate(TreeNode node) {
			soundSequencer.AddPlay(PlaySoundCoroutine("speech_quitter", false, -0.3f));
		};
		menuChildNode.onValidate = delegate(TreeNode node) {
			// The confirmation is sent through the sequencer as a zero-delay step instead of being
			// started directly.
			soundSequencer.AddPlay(DelayCallCoroutine(delegate() { 
				StartCoroutine(CONFIRM_QUIT());
			}, 0));
		};
		menuTree.root.AddChild(menuChildNode);

		// The sequencer is created on this GameObject, and OnDestroy destroys it along with this
		// component.
		soundSequencer = CoroutineSequencer.CreateSequencer(gameObject, false);

		// The greeting coroutines run on the GameController instead of this component; only the
		// first visit plays the full spoken instructions.
		if (game.gameData.menuPassed) {
			game.StartCoroutine(AlreadyVisited());
		} else {
			game.StartCoroutine(Welcome());
		}
	}

	/// <summary>
	/// Puts the difficulty choice under the new-game node; whatever onValidate the caller set on
	/// that node is replaced by one that only sends analytics. With addOverwriteConfirmation set,
	/// an "ecraseok" warning node sits between the new-game node and the difficulty node.
	/// </summary>
	private void SetupDifficultySelection(TreeNode newGameTreeNode, bool addOverwriteConfirmation)
	{
		newGameTreeNode.onValidate = delegate(TreeNode node)
		{
			GameController.current.analytics.SendEvent("menu.newgame", "difficulty", game.gameData.difficulty.ToString().ToLower());

			GAnalytics.gua.sendEventHit ("menu.newgame", "difficulty", game.gameData.difficulty.ToString ().ToLower ());
		};
		TreeNode difficultySelectNode = new TreeNode { name = "difficultyNode" };//contient les deux propositions de difficulté, prompt
		difficultySelectNode.onSelect = delegate(TreeNode node)
		{
			soundSequencer.AddPlay(PlaySoundCoroutine("difficulty_select", false, 0.3f));
		};

		difficultySelectNode.onValidate = delegate(TreeNode node)
		{
		};

		// Marks the difficulty node to skip.
		difficultySelectNode.skip = true;

		TreeNode difficultyNormalNode = new TreeNode { name = "normal" };
		difficultyNormalNode.onSelect = delegate(TreeNode node) {
			soundSequencer.AddPlay(PlaySoundCoroutine("difficulty_normal", false, 0.3f));

			selectedDifficultyNode = node;
		};
		difficultySelectNode.AddChild(difficultyNormalNode);

		TreeNode difficultyHardNode = new TreeNode { name = "hard" };
		difficultyHardNode.onSelect = delegate(TreeNode node) {
			soundSequencer.AddPlay(PlaySoundCoroutine("difficulty_hardcore", false, 0.3f));
			selectedDifficultyNode = node;
		};
		difficultySelectNode.AddChild(difficultyHardNode);


		// Shared by both difficulty children: it resets the game data, applies the last announced
		// difficulty, then resets stats, syncs and loads the first scene. When no difficulty node
		// was ever selected, the difficulty field is left as Reset made it.
		System.Action<TreeNode> newGameOnValidate = delegate (TreeNode node) {
			GameController.current.analytics.SendEvent("menu.nouveauJeu");
			GAnalytics.gua.sendAppScreenHit("menu.nouveauJeu");
			game.gameData.Reset();

			// The difficulty is assigned after Reset and before StatsReset, Sync and the scene
			// load, so the chosen value is in place for all three.
			if (selectedDifficultyNode != null)
			{
				if (selectedDifficultyNode.name == "normal")
				{
					game.gameData.difficulty = GameData.GameDifficulty.Normal;
				}
				else if (selectedDifficultyNode.name == "hard")
				{
					game.gameData.difficulty = GameData.GameDifficulty.Hardcore;
				}
			}

			game.gameData.StatsReset();
			game.gameData.Sync();
			game.LoadScene(SceneConfig.current.nextSceneIndex);
		};
		difficultyNormalNode.onValidate = newGameOnValidate;
		difficultyHardNode.onValidate = newGameOnValidate;


		// Ecraser sauvegarde ?
		System.Func<TreeNode, TreeNode> OverwriteConfirm = (parent) => {
			var node = new TreeNode { name = "ecraseok" };//Contient les deux propositions de confirmations, prompt
			node.onSelect = delegate(TreeNode _node) {
				StartCoroutine(OverwriteWarning());
			};
			parent.AddChild(node);
			return node;
		};
		if(addOverwriteConfirmation){
			var confirm = OverwriteConfirm(newGameTreeNode);
			confirm.AddChild(difficultySelectNode);
		}else{
			newGameTreeNode.AddChild(difficultySelectNode);
		}
	}

	/// <summary>
	/// Waits one frame before descending into the tree.
	/// </summary>
	IEnumerator CoroutineAutoDown(TreeStructure tree) {
		yield return null;
		tree.Down();
	}

	/// <summary>
	/// Plays the greeting on the SFX source and polls elapsed time until the clip length has
	/// passed. After that it initialises the tree, descends to the first entry and opens input;
	/// until then Update returns at once.
	/// </summary>
	IEnumerator AlreadyVisited() {
		allowInput = false;
		Sound s = getSoundByName("bienvenue");
		float duration = s.audioClip.length;
		float startTime = Time.time;
		s.playOneShot(game.audioSFX);

		// stop if sound is skipped
		while (duration > (Time.time - startTime)) {
			yield return null;
		}
		menuTree.init();
		menuTree.Down();
		allowInput = true;
		started=true;
	}
	/// <summary>
	/// Plays the greeting, then queues the usage instructions and waits for the sequencer to drain.
	/// It sets menuPassed and saves it, so later visits take the shorter AlreadyVisited path, then
	/// opens the menu the same way AlreadyVisited does.
	/// </summary>
	IEnumerator Welcome() {
		allowInput = false;
		Sound s = getSoundByName("bienvenue");

		float duration = s.audioClip.length;
		float startTime = Time.time;
		s.playOneShot(game.audioSFX);

			// stop if sound is skipped
		while ( duration > (Time.time - startTime) ) {
			yield return null;
		}
		soundSequencer.AddPlay(PlaySoundCoroutine("instruction_selectionner", false, 0.3f));
		soundSequencer.AddPlay(PlaySoundCoroutine("instruction_retourner", false, 0.3f));
		soundSequencer.AddPlay(PlaySoundCoroutine("retourmenu", false, 0.3f));
		soundSequencer.AddPlay(PlaySoundCoroutine("retourmenu2", false, 0.3f));

		while (soundSequencer.isPlaying) {
			yield return null;
		}
		game.gameData.menuPassed = true;
		game.gameData.WritePlayerPrefs();
		menuTree.init();
		menuTree.Down();
		allowInput = true;
		started=true;
	}

	/// <summary>
	/// Like the other prompt coroutines below, it clears started for as long as the queued speech
	/// plays, so the user cannot navigate over it.
	/// </summary>
	IEnumerator Introduction()
	{
		started = false;
		soundSequencer.AddPlay(PlaySoundCoroutine("speech_nouveaujeu", false, -0.3f));
		while (soundSequencer.isPlaying)
		{
			yield return null;
		}
		started = true;
	}


	IEnumerator OverwriteWarning() {
		started = false;
		soundSequencer.AddPlay(PlaySoundCoroutine("overwrite", false, -0.3f));
		while (soundSequencer.isPlaying) {
			yield return null;
		}
		started=true;
	}

	IEnumerator CantContinueSpeech() {
		started = false;
		soundSequencer.AddPlay(PlaySoundCoroutine("plusdevies", false, -0.3f));
		// GameOver.NextLivesIn is queued as one step between the two clips, so the three play in
		// order.
		soundSequencer.AddPlay(GameOver.NextLivesIn(game));
		soundSequencer.AddPlay(PlaySoundCoroutine("ouachetervies", false, -0.3f));
		while (soundSequencer.isPlaying) {
			yield return null;
		}
		started=true;
	}


	/// <summary>
	/// Speaks the life count. Zero or fewer plays "plusdevies"; French puts the "remaining" phrase
	/// before the number and English puts it after. Counts above 25 share the "26" clip, so 7 lives
	/// plays "M_VIES_COMPTE_M_07" and 40 plays "M_VIES_COMPTE_M_26"; other languages hear no count.
	/// </summary>
	IEnumerator RemainingLives(bool sayDelay=false) {
		if (GameController.UNLIMITED_LIVES) yield break;
		game.UpdateLifeCounter(false);
		// totalLives decides what is spoken, and the regular lives value only decides whether the
		// next-life delay is added.
		int totalLives = game.gameData.stats.totalLives;
		int normalLives = game.gameData.stats.lives;
		if(totalLives <= 0){
			soundSequencer.AddPlay(PlaySoundCoroutine("plusdevies", false, -0.3f));
		}else if(game.gameData.lang == Lang.FR){
			soundSequencer.AddPlay(PlaySoundCoroutine("M_VIES_RESTE_M_1", false, -0.3f));
			string soundName = "M_VIES_COMPTE_M_";
			if(totalLives > 25){
				soundName += "26";
			}else{
				soundName += totalLives.ToString("D2");
			}
			soundSequencer.AddPlay(PlaySoundCoroutine(soundName, false, -0.3f));

		}else if(game.gameData.lang == Lang.EN){
			string soundName = "M_VIES_COMPTE_M_";
			if(totalLives > 25){
				soundName += "26";
			}else{
				soundName += totalLives.ToString("D2");
			}
			soundSequencer.AddPlay(PlaySoundCoroutine(soundName, false, -0.3f));
			soundSequencer.AddPlay(PlaySoundCoroutine("M_VIES_RESTE_M_1", false, -0.3f));
		}
		if(sayDelay && normalLives < 5){
			soundSequencer.AddPlay(GameOver.NextLivesIn(game));
		}

		yield return null;

	}

	//INAPP
	IEnumerator INAPP() {
		started=false;
		yield return null;
		yield return null;
		yield return null;
		yield return null;

		// Looked up before the purchase screen runs, so focus can return here afterwards.
		TreeNode buyLivesNode = menuTree.root.GetChildByName("Acheter");
		if (!inInApp) {
			inInApp = true;
			GAnalytics.gua.sendAppScreenHit("menu.inapp");
			bool iappDone = false;
			// Compared in onExit to tell whether the purchase raised the total number of lives.
			int previousLives = GameController.current.gameData.stats.totalLives;
			InAppMenu iapp = game.gameObject.AddComponent<InAppMenu>();
			// Two frames pass before the menu sounds are handed over and Init is called.
			yield return null;
			yield return null;
			iapp.menuSounds = menuSounds;
			iapp.onExit = delegate {
				// If lives became unlimited, the lives and buy entries are hidden; otherwise the
				// new count is spoken only if it went up.
				if(GameController.UNLIMITED_LIVES){
					menuTree.Hide("viestats");
					menuTree.Hide("Acheter");
				}else if(previousLives < GameController.current.gameData.stats.totalLives){
					StartCoroutine(RemainingLives());
				}
				iappDone = true;
			};
			iapp.Init();
			while (!iappDone) {
				yield return null;
			}

			Destroy(iapp);
		}
		menuTree.Goto(buyLivesNode);




		started=true;
		inInApp = false;

	}
	/// <summary>
	/// Shows a prefab with an e-mail field and waits until editing ends (a submission) or
	/// ATTACK_FRONT is pressed (a cancel). A submission is checked by LoginBacker, and one of three
	/// spoken results follows. In every case the form and component are destroyed, focus returns to
	/// "Login" and input reopens.
	/// </summary>
	IEnumerator LOGIN() {
		GAnalytics.gua.sendAppScreenHit("menu.login");
		GameObject loginForm = (GameObject)Instantiate(Resources.Load("LoginForm"));

		InputField inputfield = loginForm.GetComponentInChildren<InputField>();
		string placeHolderText = string.Empty;
		switch (game.gameData.lang)
		{
		case Lang.EN:
			// The placeholder text is English for Lang.EN and French for every other language.
			placeHolderText = "E-mail...";
			break;
		default:
			placeHolderText = "Adresse mail...";
			break;
		}
		inputfield.placeholder.GetComponent<Text>().text = placeHolderText;

		LoginBacker loginbacker = game.gameObject.AddComponent<LoginBacker>();
		yield return null;
		yield return null;

		bool waitingForInput = true;
		bool cancel = false;
		bool valid = false;
		// Any end of editing counts as a submission; the address itself is only judged by
		// TestUser.
		inputfield.onEndEdit.AddListener(delegate(string str) {
			waitingForInput = false;
			valid = true;
			print("On End Edit Ok");
		});
		while (waitingForInput) {
			if (game.input.justDid(InputActionName.ATTACK_FRONT) != null)
			{
				cancel = true;
				waitingForInput = false;
			}
			yield return null;
		}



		if (valid) {

			// Yielding the TestUser result makes this coroutine wait for that check before reading
			// loginIsOk and subscribed.
			yield return loginbacker.TestUser(inputfield,game.gameData.lang.ToString());
			print("[NEWSLETTER] login is ok : " +loginbacker.loginIsOk);
			if(loginbacker.subscribed){

				//LOGIN OK
				if(loginbacker.loginIsOk)
				{
					game.DeleteNotifications();
					GameController.USER_LOGGED_IN = true;
					game.gameData.isLoggedIn = true;
					// A successful login restores lives to the hero's default, writes the full
					// stats and hides the lives entry.
					game.gameData.stats.lives = game.gameData.heroDefaultStats.lives;
					game.gameData.WriteFULLStats();
					menuTree.Hide("viestats");
					// These two clips are played one after the other by waiting on each coroutine,
					// not through the sequencer.
					yield return StartCoroutine(PlaySoundCoroutine("inscriptionvalide", false, -0.3f));
					yield return StartCoroutine(PlaySoundCoroutine("godmodeon", false, -0.3f));

				}
				//BACKER ALREADY ADDED
				else{

					yield return StartCoroutine(PlaySoundCoroutine("inscriptionvalide", false, -0.3f));
				}


			}
			else{

				yield return StartCoroutine(PlaySoundCoroutine("inscriptionimpossible", false, -0.3f));
			}
		}
		else if(cancel)
		{

		}
		Destroy(loginForm);
		Destroy(loginbacker);
		menuTree.Goto(menuTree.root.GetChildByName("Login"));
		started=true;
	}

	/// <summary>
	/// Waits one frame before clearing started, then asks for confirmation and polls every frame:
	/// ATTACK_FRONT declines and the validate action (DRAW) quits. Declining returns to the root's
	/// first child, which is "continuer" when a save exists and the new-game node otherwise.
	/// </summary>
	IEnumerator CONFIRM_QUIT(){
		yield return null;
		started = false;
		// Clear, unlike StopSequence in Update, is used to empty the queue before the question is
		// asked.
		soundSequencer.Clear();
		soundSequencer.AddPlay(PlaySoundCoroutine("really_quit", true, -0.3f));
		bool doQuit = false;
		while (true) {
			if(input.justDid(InputActionName.ATTACK_FRONT) != null){
				doQuit = false;
				break;
			}
			if(input.justDid(inputValidate) != null){
				doQuit = true;
				break;
			}
			yield return null;
		}
		soundSequencer.Clear();
		soundSequencer.AddPlay(PlaySoundCoroutine("selection", true, -0.3f));
		if(doQuit){
			// Application.Quit is left until the end of the frame; it has no effect in the Unity
			// editor, which is why the log follows it.
			yield return new WaitForEndOfFrame();
			//stop execution
			Application.Quit();
			Debug.Log("QUIT");
		}else{
			yield return null;
			menuTree.Goto(menuTree.root.GetChildAt(0));
			// One more frame passes before input reopens after the focus move.
			yield return null;
			started=true;
		}
		yield break;
	}

	/// <summary>
	/// Plays a clip once and calls onComplete after its length; clips shorter than 0.1 s wait a
	/// full second instead, so a 0.05 s clip waits 1 s. It returns null, and never calls
	/// onComplete, when the name is not found.
	/// </summary>
	public Coroutine PlaySound(string soundName, Action onComplete=null, float v = 1f){
		Sound s = getSoundByName(soundName);
		if (s != null) {
			s.playOneShot(source);
			return game.StartCoroutine(WaitForSoundEnd(s.audioClip.length < 0.1f ? 1f : s.audioClip.length, onComplete));
		} else {
			print("Sound " + soundName + " not found");
		}
		return null;
	}

	protected IEnumerator DelayCallCoroutine(Action call, float duration=0) {
		yield return new WaitForSeconds(duration);
		if(call != null)
			call();
	}

	/// <summary>
	/// The wait is the clip length plus delay, and the sequencer moves on after it: the usual -0.3
	/// lets a 2.0 s clip hand over after 1.7 s, overlapping the next clip, while +0.3 leaves a gap.
	/// A missing clip logs an error and the step ends at once.
	/// </summary>
	protected IEnumerator PlaySoundCoroutine(string soundName, bool stop=false, float delay=-0.3f) {
		Sound s = getSoundByName(soundName);
		if (s != null) {
			if (stop) {
				source.Stop();
			}
			s.playOneShot(source, -1f);
			yield return new WaitForSeconds(s.audioClip.length + delay);
		}
		else
		{
			Debug.LogError("Couldn't find sound named : " + soundName);
		}
	}



	protected IEnumerator WaitForSoundEnd(float duration, Action onComplete) {
		yield return new WaitForSeconds(duration);
		if (onComplete != null)
			onComplete();
	}

	void OnApplicationPause(bool paused) {
	}
		
	/// <summary>
	/// Counts the non-null entries in menuSounds.
	/// </summary>
	private int CountMenuSounds() {
		int count = 0;
		foreach(Sound sound in menuSounds) {
			if (sound != null)
				count++;
		}
		return count;
	}
	/// <summary>
	/// Counts the entries that have a description.
	/// </summary>
	private int CountMenuSoundsDesc() {
		int count = 0;
		foreach(Sound sound in menuSounds) {
			if (sound != null && sound.description != null)
				count++;
		}
		return count;
	}

	/// <summary>
	/// Linear search that returns the first entry with a matching description name and a loaded
	/// clip; an entry with a null clip is passed over, so a later entry with the same name can
	/// still match.
	/// </summary>
	protected Sound getSoundByName(string name) {
		foreach(Sound s in menuSounds) {
			if (s != null && s.description.name == name) {
				if(s.audioClip != null){
					return s;

				}
			}
		}
		return null;
	}



	IEnumerator ChangeLangSelection()
	{
		// Sets the language-change flag, then reloads scene 0.
		yield return null;
		started = false;
		CheckInitConfigs.changeLanguage = true;
		game.LoadScene(0);
	}

	/// <summary>
	/// Handles at most one action per frame, tested in this order: right, left, back, validate, say
	/// again. Moves to the side or up stop the current speech before the move cue is queued, so the
	/// new node's prompt is not talked over.
	/// </summary>
	void Update () {

		if(!started)
			return;
		if (!allowInput) {
			return;
		}
		if (input.justDid(InputActionName.ATTACK_RIGHT) != null && menuTree.HasRight()) {
			source.Stop();
			soundSequencer.StopSequence();
			soundSequencer.AddPlay(PlaySoundCoroutine("gauche-droite", false, -0.3f));
			menuTree.Right();
		} else if (input.justDid(InputActionName.ATTACK_LEFT) != null && menuTree.HasLeft()) {
			source.Stop();
			soundSequencer.StopSequence();
			soundSequencer.AddPlay(PlaySoundCoroutine("droite-gauche", false, -0.3f));
			menuTree.Left();
		} else if (input.justDid(InputActionName.ATTACK_FRONT) != null){
			// Below the first level, back cancels the tutorial if it is playing and moves up; at
			// the top level it asks whether to quit instead.
			if(menuTree.currentNode.parent.name != "root"){




				if (tutoPlaying){
					tuto.StopDialogue();
					source.Stop();	
					tutoPlaying=false;
				}
				source.Stop();
				soundSequencer.StopSequence();
				soundSequencer.AddPlay(PlaySoundCoroutine("retour", false, -0.3f));

				menuTree.Up();

			}else{
				StartCoroutine(CONFIRM_QUIT());
			}
		}else {

			if (input.justDid(inputValidate)!=null){
				source.Stop();
				soundSequencer.StopSequence();
				soundSequencer.AddPlay(PlaySoundCoroutine("selection", false, -0.3f));
				menuTree.Down();
			} else if (input.justDid(sayAgain) != null) {
				// Repeats the prompt only when nothing is queued and the tutorial is silent, so
				// repeated taps do not stack clips.
				if(!soundSequencer.isPlaying && !tutoPlaying){
					menuTree.currentNode.onSelect(menuTree.currentNode);
				}
			}
		}
	}

	/// <summary>
	/// Removes the sequencer created in Start and releases the tree.
	/// </summary>
	void OnDestroy() {
		if(soundSequencer != null){
			Destroy(soundSequencer);
		}
		if (menuTree != null) {
			menuTree.Destroy();
		}
	}

}
