/*
 * Builds, in code, the object graph of each scene and of the login-form prefab, and registers each
 * builder with Host under its scene name. Register must run before any scene loads, because it
 * creates the one mixer all scenes share and sets the data paths. The builders use small helpers
 * that create GameObjects, colliders, audio sources, sound entries and configs, and Set, which
 * writes fields by reflection whatever their access. The scene indices given to Config match the
 * build list created in BuildFirst.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TBE.UI.CustomUI;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

// The scenes of the build list, built the way the Unity editor had them, and the LoginForm prefab.
public static class Scenes
{
	/// <summary>
	/// These names are both the keys given to Host.RegisterScene and the fullName of the build-list
	/// descriptors.
	/// </summary>
	public const string First = "Nav - Init", Menu = "Nav - Menu", Loader = "Nav - SceneLoader", Credits = "Nav - Credits", Level = "Level 1 - Forest", Level2 = "Level 2 - Clearing";

	// The project's mixer asset: its groups, the default snapshot and one snapshot per language.
	static AudioMixer mixer;

	public static void Register(string dataDir)
	{
		// The hero setup in BuildFirst looks up these group names, and BuildLevel looks up these
		// snapshot names, so renaming one here means renaming it there too.
		mixer = new AudioMixer("Master", new[] { "Dialogue", "SFX", "Cinematics", "Environmental" }, new[] { "mix-par-defaut", "mix-fr", "mix-en" });
		Host.StreamingAssetsPath = Path.Combine(dataDir, "StreamingAssets");
		Host.ResourcesPath = Path.Combine(dataDir, "Resources");
		Host.InputSettingsPath = Path.Combine(dataDir, "InputSettings.json");
		Host.RegisterScene(First, BuildFirst);
		Host.RegisterScene(Menu, BuildMenu);
		Host.RegisterScene(Loader, BuildLoader);
		Host.RegisterScene(Credits, BuildCredits);
		// Both levels share one builder and differ only in the build index, 4 or 5, which matches
		// their descriptors.
		Host.RegisterScene(Level, () => BuildLevel(4));
		Host.RegisterScene(Level2, () => BuildLevel(5));
		Host.RegisterPrefab("LoginForm", BuildLoginForm);
	}

	// ---- helpers ----
	static GameObject Go(string name, Transform parent = null, float x = 0, float z = 0)
	{
		var go = new GameObject(name);
		// The parent is set before the position, so x and z are local to it; y is always 0.
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, 0, z);
		return go;
	}

	static T Add<T>(string name, Transform parent = null, float x = 0, float z = 0) where T : Component => Go(name, parent, x, z).AddComponent<T>();

	/// <summary>
	/// Reflection reaches instance fields, public or private. GetField returns null for an unknown
	/// name, so a misspelled field throws when the scene builds.
	/// </summary>
	static void Set(object o, string field, object v) => o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(o, v);

	static ExternFloat F(float v) { var f = new ExternFloat(); f.setFixedValue(v); return f; }

	/// <summary>
	/// Makes the object read its value from external data under the given key, by setting its
	/// extern flag and key fields through Set; T must have both fields.
	/// </summary>
	static T Extern<T>(string key) where T : new()
	{
		var c = new T();
		Set(c, "m_extern", true);
		Set(c, "m_externDataKey", key);
		return c;
	}

	static BoxCollider Box(GameObject go, float w, float d, bool trigger = true)
	{
		var b = go.AddComponent<BoxCollider>();
		// Height is fixed at 2; w spans x and d spans z, centred on the object. Only non-trigger
		// boxes, such as the wall, produce collisions.
		b.size = new Vector3(w, 2, d);
		b.isTrigger = trigger;
		return b;
	}

	static AudioSource Source(GameObject go)
	{
		var s = go.AddComponent<AudioSource>();
		// playOnAwake is off, so nothing sounds at scene start.
		s.playOnAwake = false;
		return s;
	}

	// A sound of an AudioLibrary: "name" or "name:category:type" (category defaults to the name).
	// A given clip is fixed; otherwise the clip comes from the asset bundles, by the language table
	// when ext, else by the path that the AudioTimingData gives for its uniqueID.
	static Sound Snd(string spec, AudioClip clip = null, bool ext = false)
	{
		// For example, "step_grass_1:steps:GRASS" gives uniqueID step_grass_1, category steps,
		// type GRASS and path Assets/Resources/step_grass_1.wav, while "birds" gives category
		// birds and an empty type.
		string[] p = spec.Split(':');
		var d = new SoundDescription(p[0], "", "Assets/Resources/" + p[0] + ".wav", ".wav");
		d.category = p.Length > 1 ? p[1] : p[0];
		d.type = p.Length > 2 ? p[2] : "";
		d.m_defaultVolume = F(1);
		d.m_forcedDuration = F(0);
		d.m_stepDelay = F(0);
		// The fixed clip is set in both branches; for an extern sound built without a clip it
		// stays null.
		var m = ext ? Extern<ExternAudioClip>(p[0]) : new ExternAudioClip();
		m.m_fixedValue = clip;
		return new Sound { uniqueID = p[0], description = d, m_clip = m };
	}

	static AudioLibrary Library(string name, IEnumerable<Sound> sounds)
	{
		var al = Add<AudioLibrary>(name);
		al.sounds = sounds.ToList();
		return al;
	}

	static EmbedAudioLibrary Embed(GameObject go, string suffix, params string[] names)
	{
		var l = go.AddComponent<EmbedAudioLibrary>();
		l.name = go.name;
		// Each name gets a generated 1.5 s clip named with the suffix, so "langue" with "_en"
		// becomes "langue_en"; the library takes the name of its GameObject.
		l.sounds = names.Select(n => new EmbedAudioClip { name = n, category = "", audioClip = Host.MakeClip(n + suffix, 1.5f) }).ToArray();
		return l;
	}

	static CheckPoint Checkpoint(string name, float x = 0, float z = 0)
	{
		var c = Add<CheckPoint>(name, null, x, z);
		c.checkPointName = name;
		return c;
	}

	static SceneConfig Config(int index, int next, GameStates state, bool sword, params CheckPoint[] checkpoints)
	{
		var sc = Add<SceneConfig>("SceneConfig");
		sc.currentSceneIndex = index;
		sc.nextSceneIndex = next;
		sc.startingGameState = state;
		sc.blakeStartsWithSword = sword;
		sc.checkpointsToActivate = checkpoints.ToList();
		return sc;
	}

	/// <summary>
	/// The scene ID and the index are the same number, as are the next ID and the next index; the
	/// path is built from fullName.
	/// </summary>
	static SceneDescriptor Desc(int index, string fullName, int next, bool canSave = false, string level = null) =>
		new SceneDescriptor { sceneID = index, index = index, nextSceneIndex = next, nextSceneID = next, fullName = fullName, sceneName = fullName, scenePath = "Assets/Scenes/" + fullName + ".unity", canSave = canSave, level = level };

	static JoystickValue Step(int palier, float threshold, float speed, float turn) => new JoystickValue { palier = palier, minThreshold = threshold, speed = speed, turnSpeed = turn };

	// ---- the first scene: the GameController and its hero, then the start sequence ----
	static void BuildFirst()
	{
		var gcGo = Go("GameController");
		var gc = gcGo.AddComponent<GameController>();
		var build = gcGo.AddComponent<BuildConfig>();
		// Indices 0 to 5 match the Config call of each builder. The loader's next index is -1, and
		// only the two levels can save, which makes them the candidates for GameData.gameScenes.
		build.builds = new List<BuildDescriptor> { new BuildDescriptor { buildName = "desktop", scenes = new List<SceneDescriptor> {
			Desc(0, First, 1), Desc(1, Menu, 4), Desc(2, Loader, -1), Desc(3, Credits, 1), Desc(4, Level, 1, true, "1"), Desc(5, Level2, 1, true, "2") } } };
		gc.buildConfigComponent = build;
		gc.defaultGameOver = gcGo.AddComponent<GameOver>();
		// Steps are listed from the highest threshold down: 0.8 gives palier 2 at speed 2, 0.3
		// gives palier 1 at speed 1, and 0 gives palier 0 at speed 0.5. These paliers match the
		// step-sound categories set on the hero below.
		gc.joystickForwardSpeedConfig = new JoystickSteps { steps = new[] { Step(2, 0.8f, 2, 60), Step(1, 0.3f, 1, 45), Step(0, 0, 0.5f, 30) } };
		gc.joystickBackwardSpeedConfig = new JoystickSteps { steps = new[] { Step(1, 0, 0.5f, 30) } };
		gc.joystickTurnSpeed = 45;
		// Touch and gamepad turning share one curve object, which rises from 0.1 at 0 to 0.5 at 1.
		gc.joystickTurn = gc.joystickTurnGamepad = new AnimationCurve(new Keyframe(0, 0.1f), new Keyframe(1, 0.5f));
		gc.turnSound = Host.MakeClip("turn", 0.3f);
		gc.easyTouch = gcGo.AddComponent<HedgehogTeam.EasyTouch.EasyTouch>();
		gc.joystick = Add<ETCJoystick>("Joystick", gcGo.transform);
		gc.swordSwipePool = Add<SwordSwipePool>("SwordSwipePool", gcGo.transform);
		gc.swordSwipePool.trails = new[] { "Swipe1", "Swipe2" }.Select(n => Add<TrailRenderer>(n, gc.swordSwipePool.transform)).ToArray();
		foreach (var t in gc.swordSwipePool.trails) t.gameObject.SetActive(false);
		gc.trail = Add<TrailRenderer>("Trail", gcGo.transform);
		gc.virtualControl = VirtualControllerType.NONE;
		var canvas = Add<Canvas>("Canvas", gcGo.transform).transform;
		gc.clouds = Add<CloudUI>("Clouds", canvas);
		gc.clouds.cloud1 = Add<RawImage>("Cloud1", gc.clouds.transform);
		gc.clouds.cloud2 = Add<RawImage>("Cloud2", gc.clouds.transform);
		gc.clouds.FlatColor = Add<RawImage>("FlatColor", gc.clouds.transform);
		gc.screenHider = Add<Image>("ScreenHider", canvas).gameObject;

		// The camera is the player: it carries the listener, the physics body, the collider whose
		// contacts reach the trigger and collision handlers of Hero, and the Hero itself.
		var cam = Go("Main Camera");
		gc.cameraObject = cam;
		gc.cam = cam.AddComponent<Camera>();
		cam.AddComponent<AudioListener>();
		cam.AddComponent<Rigidbody>();
		cam.AddComponent<SphereCollider>().radius = 0.5f;
		Source(cam);
		// Child names must equal the CombatDirection names, because Hero.Awake finds each combat
		// slot by that name. These children and the camera's own source exist before the Hero is
		// added.
		foreach (var d in new[] { "NORTH", "EAST", "SOUTH", "WEST" }) Source(Go(d, cam.transform));
		var hero = cam.AddComponent<Hero>();
		hero.masterMix = mixer;
		hero.DialogueMixGroup = mixer.FindMatchingGroups("Dialogue")[0];
		hero.SFXMixGroup = mixer.FindMatchingGroups("SFX")[0];
		hero.CinematicsMixGroup = mixer.FindMatchingGroups("Cinematics")[0];
		hero.EnvironmentalMixGroup = mixer.FindMatchingGroups("Environmental")[0];
		// Palier 0 plays a step every 0.8 s at gain 0.6, palier 1 every 0.5 s, and palier 2 every
		// 0.3 s from steps_run, which is the category of the level's running sounds.
		hero.stepsSoundCategories.categories = new List<StepSoundCategory> {
			new StepSoundCategory { palier = 0, timeInterval = 0.8f, gain = 0.6f, category = "steps" },
			new StepSoundCategory { palier = 1, timeInterval = 0.5f, category = "steps" },
			new StepSoundCategory { palier = 2, timeInterval = 0.3f, category = "steps_run" } };

		var start = Checkpoint("Start");
		// Index 0 leads to index 1, the menu, as the first build-list entry does.
		Config(0, 1, GameStates.Menu, false, start);
		var init = Go("CheckInitConfigs");
		var ci = init.AddComponent<CheckInitConfigs>();
		// One name list serves both languages; Embed appends _en or _fr to each clip name.
		string[] loc = { "START_METTEZCASQUE_M_1", "START_CONTINUER_M_1", "START_VOIXGAUCHE_M_1", "START_VATELECHARGER_M_1", "controller", "langue", "confirm", "slide", "present", "partenaires" };
		ci.soundsEN = Embed(Go("Sounds EN", init.transform), "_en", loc);
		ci.soundsFR = Embed(Go("Sounds FR", init.transform), "_fr", loc);
		ci.generic = Embed(Go("Sounds Generic", init.transform), "", "selection", "bgm", "heartbeat");
		ci.progressUI = Add<UIBottomProgressBar>("ProgressBar", init.transform);
		ci.headphonesWarningGO = Go("HeadphonesWarning", init.transform);
		ci.headphonesWarningGO.SetActive(false);
		ci.start = start;
		ci.versionDisplay = GameController.VERSION;
		ci.canvasIntro = Add<CanvasIntro>("CanvasIntro", init.transform);
		// The images and their stay times are private fields set by reflection; both arrays have
		// two entries, one per intro image.
		Set(ci.canvasIntro, "images", new[] { "presentent", "partenaires" }.Select(n => Add<Image>(n, ci.canvasIntro.transform)).ToArray());
		foreach (Transform t in ci.canvasIntro.transform) t.gameObject.SetActive(false);
		Set(ci.canvasIntro, "m_stayTimeArray", new[] { 2f, 2f });
		ci.canvasIntro.fadeInTime = ci.canvasIntro.fadeOutTime = ci.canvasIntro.outTime = 0.5f;
		ci.canvasIntro.genericEmbedAudioLib = ci.generic;
	}

	// ---- the loading screen between two scenes ----
	static void BuildLoader()
	{
		var l = Add<SceneLoaderAsync>("SceneLoader");
		l.clip = Host.MakeClip("loading_cue", 0.5f);
		l.clipLoadingVoiceFr = Host.MakeClip("chargement_fr", 1.5f);
		l.clipLoadingVoiceEn = Host.MakeClip("loading_en", 1.5f);
		l.clipLoop = Host.MakeClip("heartbeat_loop", 1);
	}

	// ---- the main menu ----
	static readonly string[] menuSounds = new[] { "bienvenue", "instruction_selectionner", "instruction_retourner", "retourmenu", "retourmenu2",
		"speech_menuprincipal", "selection", "gauche-droite", "droite-gauche", "retour", "speech_nouveaujeu", "glhf", "speech_continuer",
		"CHEAT_SELECTIONNERSCENE_M_1", "CHEAT_SCENE_M_1", "CHEAT_DEVELOPPEMENT_M_1", "CHEAT_ACTIVERTRICHE_M_1", "CHEAT_TRICHEON_M_1",
		"CHEAT_DESACTIVERTRICHE_M_1", "CHEAT_TRICHEOFF_M_1", "langue", "speech_parametres", "speech_volume", "vibrationOn", "vibrationOff",
		"notifOn", "notifOff", "screenOn", "screenOff", "instructions", "mesviesrestantes", "buy", "inappaide", "credits", "login",
		"speech_quitter", "really_quit", "difficulty_select", "difficulty_normal", "difficulty_hardcore", "overwrite", "plusdevies",
		"ouachetervies", "inscriptionvalide", "inscriptionimpossible", "godmodeon", "achatindisponible", "inappGold", "inappGoldUnlocked",
		"inapp2", "inapp5", "inapp10", "inapp20", "M_VIES_RESTE_M_1", "M_VIES_PROCHAINE_M_1", "M_VIES_24H_M_1", "M_VIES_20MIN_M_1",
		"M_VIES_15MIN_M_1", "M_VIES_10MIN_M_1", "M_VIES_5MIN_M_1", "M_VIES_1MIN_M_1" }
		.Concat(Enumerable.Range(1, 10).Select(i => "speech_" + i * 10))
		.Concat(Enumerable.Range(0, 27).Select(i => "M_VIES_COMPTE_M_" + i.ToString("D2")))
		.Concat(Enumerable.Range(1, 5).SelectMany(i => new[] { "CHEAT_COUNT_M_1_" + i.ToString("D2"), "SCENE_M_1_" + i.ToString("D2") })).ToArray();

	static void BuildMenu()
	{
		var start = Checkpoint("Menu Start");
		// The menu is index 1 and continues to index 4, the first level, as its descriptor does.
		Config(1, 4, GameStates.Menu, false, start);
		// Every menu sound gets category speech and a generated 1.2 s clip. The list also holds
		// speech_10 to speech_100, M_VIES_COMPTE_M_00 to _26, and CHEAT_COUNT_M_1_01 to _05 with
		// SCENE_M_1_01 to _05.
		Library("Menu Sounds", menuSounds.Select(n => Snd(n + ":speech", Host.MakeClip(n, 1.2f))));
		var abl = Add<ABLInit>("ABLInit");
		abl.start = start;
	}

	// ---- the credits ----
	static void BuildCredits()
	{
		// The credits activate no checkpoint, because the empty params array becomes an empty
		// list.
		Config(3, 1, GameStates.Credits, false);
		var canvas = Go("Canvas");
		canvas.AddComponent<RectTransform>();
		var credits = Go("Credits", canvas.transform);
		credits.AddComponent<RectTransform>();
		credits.AddComponent<VerticalLayoutGroup>().minHeight = 1000;
		credits.AddComponent<ScrollingCredits>();
		var fader = Go("CinemaFader");
		var dialog = Add<DialogueSequence>("Dialog credits");
		dialog.startOnAwake = dialog.louiseCanTalk = true;
		// Two 4 s clips, each after a 0.5 s delay, both aimed at the fader object.
		dialog.dseq = new[] { "credits_music", "credits_dialogue" }.Select(n => new DialogueSequenceItem {
			name = n, m_audioClip = new ExternAudioClip { m_fixedValue = Host.MakeClip(n, 4) }, m_delay = F(0.5f), m_duration = F(0),
			targetSource = fader }).ToList();
	}

	// ---- the playable level ----
	static readonly string[] levelSfx = { "step_grass_1:steps:GRASS", "step_grass_2:steps:GRASS", "step_stone_1:steps:STONE",
		"step_stone_2:steps:STONE", "run_grass_1:steps_run:GRASS", "run_stone_1:steps_run:STONE", "sword_draw", "sword_back", "blake_shield",
		"blake_shieldOff", "blake_pushback", "blake_pushback_hit", "sword_swing_left", "sword_swing_right", "sword_swing_front",
		"sword_swing_rear", "blake_hit", "blake_hurt", "heartbeat", "breath_hard", "breath_medium", "breath_soft", "jingle_go", "birds",
		"bandit_intro", "bandit_watchful", "bandit_arm", "bandit_attack", "bandit_pushback", "bandit_protected", "bandit_riposte",
		"bandit_hurt", "bandit_death", "bandit_hit", "louise_step_1:louise_steps", "louise_step_2:louise_steps" };
	/// <summary>
	/// Twelve named lines plus M_VIES_COMPTE_M_00 to _26; these become extern sounds keyed by their
	/// own names.
	/// </summary>
	static readonly string[] levelSpeech = new[] { "louise_go", "louise_call", "louise_follow", "louise_wait", "M_VIES_RESTE_M_1", "M_VIES_PROCHAINE_M_1", "M_VIES_24H_M_1",
		"M_VIES_20MIN_M_1", "M_VIES_15MIN_M_1", "M_VIES_10MIN_M_1", "M_VIES_5MIN_M_1", "M_VIES_1MIN_M_1" }
		.Concat(Enumerable.Range(0, 27).Select(i => "M_VIES_COMPTE_M_" + i.ToString("D2"))).ToArray();

	/// <summary>
	/// The step name is the enum name in lower case, so INTRO becomes intro.
	/// </summary>
	static EnemyCombatSequenceItem CombatStep(CombatSequenceStepType step, string id, bool fromSound = false) => new EnemyCombatSequenceItem {
		step = step, stepName = step.ToString().ToLower(), stepUniqueID = id, durationFromSound = fromSound, m_delay = F(0), m_duration = F(0), m_stepDelay = F(0) };

	static void BuildLevel(int index)
	{
		// Only the start checkpoint is active at load; the second one is reached through the
		// forest trigger and the obstacle waypoint.
		var start = Checkpoint("CP Start");
		var entered = Checkpoint("CP Forest Entered", 0, 8);
		var sc = Config(index, 1, GameStates.Explore, true, start);
		sc.defaultFloorType = FloorTypes.GRASS;
		// The French snapshot is the default one; English has its own field.
		sc.mixerSnapshot = mixer.FindSnapshot("mix-fr");
		sc.mixerSnapshotEN = mixer.FindSnapshot("mix-en");
		var lang = Add<LangConfig>("LangConfig");
		lang.id = "level1";
		lang.SceneUsesAssetBundles = true;
		lang.langData = new[] { "en", "fr" }.Select(l => new LangConfigLanguages { lang = l }).ToArray();
		// Effect sounds carry no clip and no extern key; speech sounds are extern, keyed by their
		// own names.
		Library("Level Sounds", levelSfx.Select(n => Snd(n)).Concat(levelSpeech.Select(n => Snd(n, null, true))));
		Add<CombatSystem>("CombatSystem");
		Add<SpawnPoint>("Spawn");

		// Grass covers z -2 to 22 and stone covers z 22 to 38, both across x -5 to 5. The solid
		// wall spans x -4.5 to -3.5 along z 0 to 40.
		Box(Go("Floor Grass", null, 0, 10), 10, 24).gameObject.AddComponent<FloorScript>().floorType = FloorTypes.GRASS;
		Box(Go("Floor Stone", null, 0, 30), 10, 16).gameObject.AddComponent<FloorScript>().floorType = FloorTypes.STONE;
		Box(Go("Wall", null, -4, 20), 1, 40, false);

		var wps = Add<Waypoints>("Louise Waypoints");
		wps.isLouiseWaypoints = true;
		// Waypoints sit at x 0 on these z values, and instruction i goes to waypoint i. Waypoint
		// 1, at z 10, is the obstacle tied to the forest checkpoint.
		int[] wz = { 2, 10, 18, 30, 36 };
		wps.waypoints = wz.Select((z, i) => { var w = Add<WayPoint>("WP" + i, wps.transform, 0, z); return new WayPointItem { wp = w, waypointObject = w.gameObject }; }).ToList();
		var instructions = new[] { Louise.FollowInstructions.Follow, Louise.FollowInstructions.Wait, Louise.FollowInstructions.Follow, Louise.FollowInstructions.Call, Louise.FollowInstructions.Call };
		for (int i = 0; i < wz.Length; i++) wps.waypoints[i].data.followInstructions = instructions[i];
		wps.waypoints[1].data.type = WayPointType.OBSTACLE;
		wps.waypoints[1].data.checkpoint = entered;
		// Louise starts on the first waypoint, at z 2.
		var louise = Add<Louise>("Louise", null, 0, 2);
		louise.audioSource = Source(louise.gameObject);
		var mouth = Go("Mouth", louise.transform);
		Source(mouth);
		louise.mouth = mouth.AddComponent<AudioGameObject>();

		var tree = Go("Old Tree", null, 3, 9);
		Source(tree);
		// The trigger band covers z 7 to 9 and reacts to the object named Main Camera, which is
		// the hero's. It plays the tree's voice with a delay and clip read by key, then activates
		// the forest checkpoint after 1 s.
		var trigger = Box(Go("Forest Trigger", null, 0, 8), 10, 2).gameObject.AddComponent<ABLEventTrigger>();
		trigger.triggers = new List<string> { "Main Camera" };
		trigger.triggerItems = new List<ABLEventTriggerItem> {
			new ABLEventTriggerItem { gameobject = tree, triggerType = ABLEventTriggerItemType.PlayAudioObject, m_delay = Extern<ExternFloat>("tree_voice_delay"), m_forceClip = Extern<ExternAudioClip>("tree_voice") },
			new ABLEventTriggerItem { gameobject = entered.gameObject, triggerType = ABLEventTriggerItemType.ActivateCheckpoint, m_delay = F(1), m_forceClip = new ExternAudioClip() } };

		var enemy = Add<EnemyDefinition>("Bandit");
		enemy.data = new EnemyDefinitionData { enemyName = "Bandit", stats = new EnemyStats(), introSoundName = "bandit_intro", watchfulSoundName = "bandit_watchful",
			armSoundName = "bandit_arm", attackSoundName = "bandit_attack", pushbackSoundName = "bandit_pushback", protectedSoundName = "bandit_protected",
			riposteSoundName = "bandit_riposte", hurtSoundName = "bandit_hurt", deathSoundName = "bandit_death", hitSoundName = "bandit_hit" };
		var seq = Add<EnemyCombatSequence>("Bandit Sequence");
		seq.sequenceName = "bandit";
		seq.activeCombatSequenceList = new List<EnemyCombatSequenceItem> { CombatStep(CombatSequenceStepType.INTRO, "bandit_intro", true),
			CombatStep(CombatSequenceStepType.ARM, "bandit_arm"), CombatStep(CombatSequenceStepType.ATTACK, "bandit_attack") };
		seq.reactionList = new List<EnemyCombatSequenceItem> { CombatStep(CombatSequenceStepType.HURT, "bandit_hurt", true),
			CombatStep(CombatSequenceStepType.DIE, "bandit_die", true), CombatStep(CombatSequenceStepType.PUSHBACK, "bandit_pushback", true),
			CombatStep(CombatSequenceStepType.PROTECTED, "bandit_protected", true) };
		var queue = Add<EnemyCombatQueue>("Combat Queue");
		queue.combatName = "forest bandits";
		// One queue element per direction, north and east, named bandit north and bandit east,
		// both sharing the same definition and sequence.
		queue.elements = new[] { CombatDirection.NORTH, CombatDirection.EAST }.Select(d => new EnemyCombatQueueElement {
			name = "bandit " + d.ToString().ToLower(), direction = d, definition = enemy, sequence = seq }).ToList();
		// The area covers z 22 to 26, across the seam of the two floors; Hero raises its
		// area-enter event when the camera enters it.
		var area = Box(Go("Combat Area", null, 0, 24), 10, 4).gameObject.AddComponent<EventArea>();
		area.type = EventArea.EventAreaTypes.COMBAT;
		area.combatQueue = queue;
	}

	// ---- prefab: the newsletter login form ----
	static GameObject BuildLoginForm()
	{
		// A canvas holding one input field with a placeholder text.
		var form = Go("LoginForm");
		form.AddComponent<Canvas>();
		var field = Add<InputField>("InputField", form.transform);
		field.placeholder = Add<Text>("Placeholder", field.transform);
		return form;
	}
}
