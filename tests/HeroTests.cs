/*
 * Xunit tests that drive the hero through the level with simulated keys and game time, then assert
 * on his position, the clips heard, HP, lives, the game state and the scene index. Nearly every
 * test starts from Play.ToLevel and advances time with Host.Step, Host.Run or Host.RunUntil,
 * asserting on RunUntil's result so a condition not met in time fails the test. Tests call
 * Play.Mark before the steps whose sounds they then check with Play.Heard or Play.WaitFor. The
 * helpers Reload, IntoCombat, Area, Rock, Die and Source build the scene changes, encounters and
 * objects several tests share.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;
using Object = UnityEngine.Object;

public class HeroTests
{
	/// <summary>
	/// These are read on every use, not cached, so after a reload they give whatever
	/// GameController.current and Hero.current hold at that moment.
	/// </summary>
	static GameController Game => GameController.current;
	static Hero H => Hero.current;

	// The level again through the game's scene change, with extra laid into it as the scene would hold it.
	static void Reload(System.Action<SceneConfig> extra)
	{
		// BuildLevel is non-public, so it is reached through reflection; its argument 4 is also
		// the scene index loaded below.
		var build = typeof(Scenes).GetMethod("BuildLevel", BindingFlags.NonPublic | BindingFlags.Static);
		// The builder registered for Scenes.Level runs BuildLevel and then the caller's extra on
		// the new scene's SceneConfig, so extra changes the freshly built level.
		Host.RegisterScene(Scenes.Level, () => { build.Invoke(null, new object[] { 4 }); extra(GameObject.Find("SceneConfig").GetComponent<SceneConfig>()); });
		// The old SceneConfig is kept so the wait below can tell when a new one has replaced it.
		var old = SceneConfig.current;
		Play.Mark();
		Game.LoadScene(4);
		// Both conditions must hold within the limit of 30: a new SceneConfig and canLoadNewScene.
		// This keeps the test from going on in a half-loaded scene.
		Assert.True(Host.RunUntil(() => SceneConfig.current != old && Game.canLoadNewScene, 30));
	}

	/// <summary>
	/// The key is held for the given time, then released, and one more step runs so the game sees
	/// the release before the caller checks anything.
	/// </summary>
	static void Hold(string key, float seconds) { Host.SetKey(key, true); Host.Run(seconds); Host.SetKey(key, false); Host.Step(); }

	/// <summary>
	/// Reads a named exposed float of the hero's master mixer. In the first test, MasterVolume is
	/// below -1 right after loading and 0 once the fade-in is over.
	/// </summary>
	static float Mix(string p) { H.masterMix.GetFloat(p, out float v); return v; }

	[Fact]
	public void LevelStartsAtTheSpawnWithTheLanguageSnapshotFadesInAndSaves()
	{
		Play.ToLevel();
		// The hero is moved off the spawn and the saved scene is cleared, so the asserts after
		// Reload show that loading itself put him back at the origin and wrote lastSavedScene.
		H.transform.position = new Vector3(3, 0, 5);
		PlayerPrefs.SetString("lastSavedScene", "");
		Reload(sc => { });
		Assert.Equal(Vector3.zero, H.transform.position);
		Assert.Equal("mix-en", AudioMixerSnapshot.Active.name);
		Assert.True(Mix("MasterVolume") < -1);
		var start = GameObject.Find("CP Start").GetComponent<CheckPoint>();
		Assert.False(start.isActivated);
		// After 1.2 s the fade has reached 0, CP Start is activated and lastSavedScene names the
		// level.
		Host.Run(1.2f);
		Assert.Equal(0, Mix("MasterVolume"));
		Assert.True(start.isActivated);
		Assert.Equal(Scenes.Level, PlayerPrefs.GetString("lastSavedScene"));
	}

	[Fact]
	public void WalkingOnStoneStepsOnStoneAndAWallBlocks()
	{
		Play.ToLevel();
		// Walking from z 28 to past 29 must give only stone steps, never grass steps.
		H.transform.position = new Vector3(0, 0, 28);
		Host.Step();
		Hold("up", 1.5f);
		Assert.True(H.transform.position.z > 29);
		Assert.True(Play.Heard("step_stone"));
		Assert.False(Play.Heard("step_grass"));
		H.transform.position = new Vector3(-2, 0, 10);
		// A rotation of -90° about the up axis turns forward from +z to -x, so holding up walks
		// him from x -2 toward the wall, which keeps him above -3.6 for the 4 s.
		H.transform.rotation = Quaternion.AngleAxis(-90, Vector3.up);
		Host.Step();
		Hold("up", 4);
		Assert.True(H.transform.position.x > -3.6f);
		Assert.Equal("Wall", H.wall.name);
		Play.Mark();
		// Holding s raises the shield (blake_shield) and releasing it lowers it (blake_shieldOff);
		// each 0.2 s run gives the game time to play the clip.
		Host.SetKey("s", true); Host.Run(0.2f);
		Assert.True(Play.Heard("blake_shield"));
		Host.SetKey("s", false); Host.Run(0.2f);
		Assert.True(Play.Heard("blake_shieldOff"));
		Play.Press("p");
		Assert.True(Play.Heard("blake_pushback"));
		// Escape leaves the level for scene 1 within the limit of 10.
		Play.Press("escape");
		Assert.True(Host.RunUntil(() => SceneConfig.current.currentSceneIndex == 1, 10));
	}

	// Walks into the combat area of the level; the bandit wears no armour so that no strike is parried by chance.
	static EnemyCombatQueue IntoCombat()
	{
		// The bandit's data is changed before combat begins, so this must run after the level is
		// loaded and before the hero reaches the combat area.
		GameObject.Find("Bandit").GetComponent<EnemyDefinition>().data.stats.armor = 0;
		H.transform.position = new Vector3(0, 0, 21);
		// From z 21, holding up enters combat within 3. The key is then released and one step
		// taken so the hero stops before the caller's checks.
		Host.SetKey("up", true);
		Assert.True(Host.RunUntil(() => Game.state == GameStates.Combat, 3));
		Host.SetKey("up", false);
		Host.Step();
		// The mark is set here, so callers check only sounds from the start of combat on.
		Play.Mark();
		return CombatSystem.current.currentQueue;
	}

	[Fact]
	public void StrikesInTheEnemysDirectionDuringItsAttackEndTheCombat()
	{
		Play.ToLevel();
		var queue = IntoCombat();
		// A strike to the left during the first attack must not hurt the bandit.
		Assert.True(Play.WaitFor("bandit_attack", 10));
		Play.Press("left");
		Assert.False(Play.Heard("bandit_hurt"));
		// The wait ends on either combat ending or HP dropping below 30. The next assert requires
		// that HP dropped while combat went on, so the uncountered attack landed.
		Assert.True(Host.RunUntil(() => Game.state == GameStates.Explore || Game.gameData.stats.hp < 30, 30));
		Assert.Equal(GameStates.Combat, Game.state);
		Play.Mark();
		// Each round waits for an attack, then strikes up for a NORTH attack and right otherwise,
		// and hears blake_hit. Time.time < 100 bounds the loop if combat never ends.
		while (Game.state == GameStates.Combat && Time.time < 100)
		{
			Assert.True(Play.WaitFor("bandit_attack", 10));
			Play.Press(queue.currentCombatQueueElement.direction == CombatDirection.NORTH ? "up" : "right");
			Assert.True(Play.Heard("blake_hit"));
			Play.Mark();
			Host.RunUntil(() => Game.state != GameStates.Combat || Play.Heard("bandit_attack"), 10);
		}
		// Over the whole Host.Sounds log the test expects two bandit deaths and four hero hits,
		// and HP at 20 after the one blow taken earlier.
		Assert.Equal(2, Host.Sounds.Count(s => s.clip.StartsWith("bandit_death")));
		Assert.Equal(4, Host.Sounds.Count(s => s.clip.StartsWith("blake_hit")));
		Assert.Equal(GameStates.Explore, Game.state);
		Assert.Equal(20, Game.gameData.stats.hp);
	}

	[Fact]
	public void ABanditWithoutAHurtStepFightsOnAndACycleBringsTheNextInFromHisFirstStep()
	{
		Play.ToLevel();
		var seq = GameObject.Find("Bandit Sequence").GetComponent<EnemyCombatSequence>();
		// With every HURT step removed from the bandit's reactions, a hit is followed by a further
		// attack, which the next wait requires.
		seq.reactionList.RemoveAll(r => r.step == CombatSequenceStepType.HURT);
		IntoCombat();
		Assert.True(Play.WaitFor("bandit_attack", 10));
		Play.Press("up");
		Assert.True(Play.Heard("blake_hit"));
		Play.Mark();
		Assert.True(Play.WaitFor("bandit_attack", 10));

		// This second part runs on a freshly loaded level. A SOUND step is inserted first and a
		// CYCLE step at index 2 of the active sequence.
		Play.ToLevel();
		seq = GameObject.Find("Bandit Sequence").GetComponent<EnemyCombatSequence>();
		seq.activeCombatSequenceList.Insert(0, new EnemyCombatSequenceItem { step = CombatSequenceStepType.SOUND, sound = "birds", duration = 0.5f });
		seq.activeCombatSequenceList.Insert(2, new EnemyCombatSequenceItem { step = CombatSequenceStepType.CYCLE, duration = 0.5f });
		// The second queue element gets a sequence made by EnemyCombatSequence.Clone from the
		// changed one, on a new GameObject.
		GameObject.Find("Combat Queue").GetComponent<EnemyCombatQueue>().elements[1].sequence = EnemyCombatSequence.Clone(seq, new GameObject("Second Bandit Sequence"));
		IntoCombat();
		Assert.True(Play.WaitFor("bandit_death", 10)); // the first bandit steps aside for the second
		Play.Mark();
		// The wait ends on the next bandit's intro or arm clip, and by then both birds and
		// bandit_intro must have played.
		Assert.True(Host.RunUntil(() => Play.Heard("bandit_intro") || Play.Heard("bandit_arm"), 10));
		Assert.True(Play.Heard("birds") && Play.Heard("bandit_intro"));
	}

	[Fact]
	public void AnAttackThroughAnOpenGuardCostsHpAndAHeldShieldNone()
	{
		Play.ToLevel();
		IntoCombat();
		// With no input the first attack lands and leaves 20 HP.
		Assert.True(Play.WaitFor("blake_hurt", 10));
		Assert.Equal(20, Game.gameData.stats.hp);
		Play.Mark();
		Assert.True(Play.WaitFor("bandit_arm", 10));
		// s is held from the arming clip on. blake_shield must follow within 5, and over the next
		// 2 s HP stays at 20 with no hurt clip.
		Host.SetKey("s", true);
		Play.Mark();
		Assert.True(Play.WaitFor("blake_shield", 5));
		Host.Run(2);
		Assert.Equal(20, Game.gameData.stats.hp);
		Assert.False(Play.Heard("blake_hurt"));
	}

	// A trigger box laid around the hero's place, as a level designer lays an area (inactive until its fields are set).
	static T Area<T>(string name, float size = 4) where T : Component
	{
		var go = new GameObject(name);
		go.SetActive(false);
		go.transform.position = H.transform.position;
		var box = go.AddComponent<BoxCollider>();
		// With the default size 4, the trigger is 4 by 2 by 4 centred on the hero, so he stands
		// inside it once it is activated.
		box.size = new Vector3(size, 2, size);
		box.isTrigger = true;
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Builds a falling obstacle offset x along the x axis from the hero: attack 10, a drop one
	/// second after its start checkpoint fires, and the start sound category birds.
	/// </summary>
	static FallingObstacleArea Rock(float x)
	{
		var rock = Area<FallingObstacleArea>("Rock");
		rock.transform.position += new Vector3(x, 0, 0);
		rock.obstacleStats = new EnemyStats { attack = 10 };
		rock.timeTillDrop = 1;
		rock.startSoundCategory = "birds";
		rock.gameObject.AddComponent<AudioSource>();
		rock.audioGameObject = rock.gameObject.AddComponent<AudioGameObject>();
		// The start checkpoint sits on the rock itself; tests fire it directly with
		// OnCheckPointDone.
		rock.startFallCheckpoint = rock.gameObject.AddComponent<CheckPoint>();
		rock.gameObject.SetActive(true);
		return rock;
	}

	[Fact]
	public void AHurtAreaTicksHpDownAndAFallingObstacleHitsOnlyTheHeroBeneath()
	{
		Play.ToLevel();
		var thorns = Area<HurtArea>("Thorns");
		// With tickTime 1, HP is 20 after 2.5 s inside the thorns and stays 20 for 2 s once the
		// area is off.
		thorns.tickTime = 1;
		thorns.gameObject.SetActive(true);
		Host.Run(2.5f);
		Assert.Equal(20, Game.gameData.stats.hp);
		Assert.True(Play.Heard("blake_hurt"));
		thorns.gameObject.SetActive(false);
		Host.Run(2);
		Assert.Equal(20, Game.gameData.stats.hp);

		// Of the two rocks, only the one on the hero may cost HP: the far one leaves 20 and the
		// near one brings 10.
		var far = Rock(10);
		var near = Rock(0);
		Host.Step();
		Play.Mark();
		// Firing the far rock's checkpoint plays its birds start sound at once, and after 1.5 s HP
		// is unchanged.
		far.startFallCheckpoint.OnCheckPointDone();
		Assert.True(Play.Heard("birds"));
		Host.Run(1.5f);
		Assert.Equal(20, Game.gameData.stats.hp);
		near.startFallCheckpoint.OnCheckPointDone();
		Host.Run(1.5f);
		Assert.Equal(10, Game.gameData.stats.hp);
		Assert.True(Play.Heard("blake_hurt"));

		// The third rock is given a GameOver, the area name rockfall and an end checkpoint. Its
		// hit must log a gameOver analytics event naming rockfall and the level, and leave
		// endFallCheckpoint unactivated.
		var lethal = Rock(0);
		lethal.areaName = "rockfall";
		lethal.gameOver = lethal.gameObject.AddComponent<GameOver>();
		lethal.endFallCheckpoint = new GameObject("After the fall").AddComponent<CheckPoint>();
		Host.Step();
		lethal.startFallCheckpoint.OnCheckPointDone();
		Host.Run(1.5f);
		Assert.Contains("gameOver cause=rockfall scene=" + Scenes.Level + " systemLang=English", UnityEngine.Analytics.Analytics.Events);
		Assert.False(lethal.endFallCheckpoint.isActivated);
	}

	static void Die()
	{
		// A hurt area taking 100 HP per tick kills the hero; the wait then requires the game state
		// NULL within 3.
		var a = Area<HurtArea>("Pit");
		a.hpLostPerTick = 100;
		a.gameObject.SetActive(true);
		Play.Mark();
		Assert.True(Host.RunUntil(() => Game.state == GameStates.NULL, 3));
	}

	[Fact]
	public void ADeathReloadsTheLevelAndTheLastLifeEndsOnTheMenu()
	{
		Play.ToLevel();
		new GameObject("Idle Runner").AddComponent<Runner>();
		Host.Step();
		Die();
		// One death leaves 4 lives. The level is then reloaded as scene 4 and reaches Explore with
		// HP back at 30, and jingle_go and both lives clips are heard.
		Assert.Equal(4, Game.gameData.stats.lives);
		Assert.True(Host.RunUntil(() => Game.state == GameStates.Explore, 30));
		Assert.Equal(4, SceneConfig.current.currentSceneIndex);
		Assert.True(Play.Heard("jingle_go") && Play.Heard("M_VIES_COMPTE_M_04") && Play.Heard("M_VIES_RESTE_M_1"));
		Assert.Equal(30, Game.gameData.stats.hp);
		// With lives set to 1, the next death goes to scene 1, plays jingle_go and plays no clip
		// starting with M_VIES_COMPTE_M.
		Game.gameData.stats.lives = 1;
		Die();
		Assert.True(Host.RunUntil(() => SceneConfig.current.currentSceneIndex == 1, 30));
		Assert.True(Play.Heard("jingle_go"));
		Assert.False(Play.Heard("M_VIES_COMPTE_M"));
	}

	static AudioGameObject Source(string name, Transform parent = null)
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		// The AudioSource is added before the AudioGameObject on the new object.
		go.AddComponent<AudioSource>();
		return go.AddComponent<AudioGameObject>();
	}

	[Fact]
	public void TheRunnerHitsTheHeroWhoStaysAndNotTheOneWhoDodges()
	{
		Play.ToLevel();
		var go = new GameObject("Runner");
		go.transform.position = new Vector3(30, 0, 0);
		// The runner is built inactive and activated only once all its fields are set.
		go.SetActive(false);
		var r = go.AddComponent<Runner>();
		r.startCheckpoint = go.AddComponent<CheckPoint>();
		r.speed = 4;
		// Four waypoints: a start, two with an obstacle in the centre after 2 s each, and a last
		// one after 2 s.
		r.obstacles = new List<RunnerWaypoint> { new RunnerWaypoint(), new RunnerWaypoint { delay = 2, obstacleCenter = true },
			new RunnerWaypoint { delay = 2, obstacleCenter = true }, new RunnerWaypoint { delay = 2 } };
		r.railContainer = new GameObject("Rail");
		r.container = new GameObject("Runner Container");
		r.sourceSteps = Source("Steps", r.container.transform);
		r.sourceInstructions = Source("Instructions", r.container.transform);
		r.sourceEnvSound = Source("Env");
		r.sourceObstacleSound = Source("Obstacle");
		r.runningSoundCategory = "steps_run";
		r.obstacleSoundCategory = "birds";
		go.SetActive(true);
		Host.Step();
		Play.Mark();
		r.startCheckpoint.OnCheckPointDone();
		// Once the run starts, the hero does not move, so the first centre obstacle must cost HP
		// within 3.
		Assert.True(Host.RunUntil(() => Game.gameData.stats.hp < 30, 3));
		Assert.True(Play.Heard("blake_hurt"));
		// The container runs along z, past 13 within 3, while its x stays 30 to one decimal place.
		Assert.True(Host.RunUntil(() => r.container.transform.position.z > 13, 3));
		Assert.Equal(30, r.container.transform.position.x, 1);
		Play.Mark();
		// A dodge to the left gets past the second obstacle. The run ends in Explore with HP still
		// 20, and the obstacle sound has played.
		Play.Press("left");
		Assert.True(Host.RunUntil(() => Game.state == GameStates.Explore, 5));
		Assert.Equal(20, Game.gameData.stats.hp);
		Assert.True(Play.Heard("birds"));
	}

	[Fact]
	public void ACinematicPlaysItsSoundThenExploreAndTheEndingQuits()
	{
		Play.ToLevel();
		var louise = Louise.current;
		var talk = new GameObject("Tree talk").AddComponent<DialogueSequence>();
		// A one-item dialogue that starts on awake and whose length follows its 1 s clip: Louise's
		// stateLock is 1 while it plays and 0 after.
		talk.dseq = new List<DialogueSequenceItem> { new DialogueSequenceItem { m_audioClip = new ExternAudioClip { m_fixedValue = Host.MakeClip("tree_talk", 1) },
			m_delay = new ExternFloat(), m_duration = new ExternFloat(), useSoundDuration = true, targetSource = GameObject.Find("Old Tree") } };
		talk.startOnAwake = true;
		Assert.True(Play.WaitFor("tree_talk", 1));
		Assert.Equal(1, louise.stateLock);
		Host.Run(1.5f);
		Assert.Equal(0, louise.stateLock);
		// Destroying a dialogue that never started leaves the lock of the running one at 1;
		// destroying the running one releases it.
		var unplayed = new GameObject("Unplayed talk").AddComponent<DialogueSequence>();
		talk.StartDialogue();
		Object.Destroy(unplayed.gameObject);
		Host.Step();
		Assert.Equal(1, louise.stateLock);
		Object.Destroy(talk.gameObject);
		Host.Step();
		Assert.Equal(0, louise.stateLock);

		// A cinematic area around the hero with no checkpoint unlock. It must switch to Cinematic,
		// play birds, return to Explore within 10 and mark donePlaying.
		var cine = Area<CinematicTrigger>("Cinematic");
		cine.soundName = "birds";
		cine.soundVolume = 1;
		cine.checkpointUnlock = false;
		cine.gameObject.SetActive(true);
		Play.Mark();
		Assert.True(Host.RunUntil(() => Game.state == GameStates.Cinematic, 1));
		Assert.True(Play.WaitFor("birds", 1));
		Assert.True(Host.RunUntil(() => Game.state == GameStates.Explore, 10));
		Assert.True(cine.donePlaying);

		var end = new GameObject("End").AddComponent<ProtoEnd>();
		// The end clip of 2 s must start within 1, and a quit request must follow within 4.
		end.endClip = Host.MakeClip("the_end", 2);
		Assert.True(Play.WaitFor("the_end", 1));
		Assert.True(Host.RunUntil(() => Host.QuitRequested, 4));
	}

	[Fact]
	public void AmbientSourcesFadeWithDistanceAndRandomSoundsPlayInAreas()
	{
		Play.ToLevel();
		var river = Source("River");
		river.transform.position = new Vector3(0, 0, -20);
		// With distance disabling and fading on, the river 20 away plays at volume 0. Its volume
		// reaches 1 with the hero 5 away and drops back to 0 once he is at the origin again.
		river.disableByDistance = river.fade = true;
		river.audioClip = new ExternAudioClip { m_fixedValue = Host.MakeClip("river", 5) };
		Assert.True(Play.WaitFor("river", 1));
		Assert.Equal(0, river.audioSource.volume);
		H.transform.position = new Vector3(0, 0, -15);
		Host.Run(1.5f);
		Assert.Equal(1, river.audioSource.volume);
		H.transform.position = Vector3.zero;
		Host.Run(1.5f);
		Assert.Equal(0, river.audioSource.volume);

		var birds = Area<RandomSoundArea>("Birds");
		birds.colliderNames = new[] { "Main Camera" };
		birds.soundCategory = "birds";
		birds.soundCategorySlow = birds.soundCategorySlower = ""; // as the inspector leaves them
		// stepDistance 1 with the hero then moving 1 along z; the Main Camera collider is what the
		// area reacts to.
		birds.stepDistance = 1;
		birds.gameObject.SetActive(true);
		Play.Mark();
		H.transform.position = new Vector3(0, 0, 1);
		Host.Run(0.5f);
		// One of the last three logged sounds must be a birds clip on the source named sound, with
		// a volume above 0.
		Assert.Contains(Host.Sounds.Skip(Host.Sounds.Count - 3), s => s.source == "sound" && s.clip.StartsWith("birds") && s.volume > 0);

		var library = GameObject.Find("Level Sounds");
		// birds can be found only while the Level Sounds library is active. SoundDescription.Clone
		// must keep the path and type of step_grass_1.
		library.SetActive(false);
		Assert.Null(AudioManager.instance.getSoundByName("birds"));
		library.SetActive(true);
		Assert.NotNull(AudioManager.instance.getSoundByName("birds"));
		var grass = AudioManager.instance.getSoundByName("step_grass_1").description;
		var copy = SoundDescription.Clone(grass);
		Assert.Equal((grass.path, grass.type), (copy.path, copy.type));
	}

	[Fact]
	public void InstructionsPlayAndAreSkippedOnValidateToTheNextScene()
	{
		Play.ToLevel();
		// Builds a level that starts in the Instructions state, with its own library holding a 3 s
		// ABL_instructions clip at fixed volume 1.
		System.Action<SceneConfig> withInstructions = sc => {
			sc.startingGameState = GameStates.Instructions;
			var d = new SoundDescription("ABL_instructions", "", "Assets/Resources/ABL_instructions.wav", ".wav") { category = "speech", type = "",
				m_defaultVolume = new ExternFloat(), m_forcedDuration = new ExternFloat(), m_stepDelay = new ExternFloat() };
			d.m_defaultVolume.setFixedValue(1);
			var lib = new GameObject("Instructions Sounds").AddComponent<AudioLibrary>();
			lib.sounds = new List<Sound> { new Sound { uniqueID = "ABL_instructions", description = d, m_clip = new ExternAudioClip { m_fixedValue = Host.MakeClip("ABL_instructions", 3) } } };
		};
		Reload(withInstructions);
		Assert.Equal(GameStates.Instructions, Game.state);
		Assert.True(Play.WaitFor("ABL_instructions", 1));
		Host.Run(2);
		// Return, pressed 2 s into the 3 s clip, leads to scene 1 within 15.
		Play.Press("return");
		Assert.True(Host.RunUntil(() => SceneConfig.current.currentSceneIndex == 1, 15));

		Reload(withInstructions); // played to its end, the loading screen speaks on
		Play.Mark();
		Assert.True(Play.WaitFor("loading_en", 5));
		Host.Step();
		// One step after loading_en is heard, the game's SFX source must still be playing.
		Assert.True(Game.audioSFX.isPlaying);
		Assert.True(Host.RunUntil(() => SceneConfig.current.currentSceneIndex == 1, 15));
	}
}
