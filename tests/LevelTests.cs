/*
 * Xunit tests of level systems driven by simulated touches, keys and game time. They cover Louise
 * following the hero along her waypoint path, checkpoint chains and what they unlock, and touch
 * gestures for walking, shielding and sword swipes. They also cover cloud and canvas visuals, and
 * the bench, notification, joystick and URL test scenes. Each Touches call sets the touch list for
 * exactly one Host.Step, so one call is one frame and an empty call lifts every finger. Most tests
 * start from Play.ToLevel; the bare checkpoint test starts from Play.Fresh and the test-scene test
 * from Play.Start.
 */
using Prime31;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests
{
	static float Z(Component c) => c.transform.position.z;
	/// <summary>
	/// A touch at screen pixel (x, y) with deltaPosition (0, dy) over one frame at 30 per second.
	/// The default dy of 100 is therefore a fast move of 100 × 30 = 3000 px/s, and the light touch
	/// below, with dy 0, is no move at all.
	/// </summary>
	static Touch T(int id, float x, float y, TouchPhase ph = TouchPhase.Moved, float dy = 100) => new Touch { fingerId = id, position = new Vector2(x, y), deltaPosition = new Vector2(0, dy), deltaTime = 1f / 30, phase = ph };
	static void Touches(params Touch[] t) { Host.SetTouches(t); Host.Step(); }
	/// <summary>
	/// Began, then Ended at the same point, then a frame with no touch: a tap takes three frames.
	/// </summary>
	static void Tap() { Touches(T(0, 540, 900, TouchPhase.Began)); Touches(T(0, 540, 900, TouchPhase.Ended)); Touches(); }

	static GameObject Go(string name, bool active = true) { var g = new GameObject(name); g.SetActive(active); return g; }
	/// <summary>
	/// A fixed-value ExternFloat, used below for delays and durations.
	/// </summary>
	static ExternFloat F(float v) { var f = new ExternFloat(); f.setFixedValue(v); return f; }

	[Fact]
	public void LouiseLeadsStopsAtTheObstacleUntilItsCheckpointAndCallsOnTap()
	{
		Play.ToLevel();
		var louise = Louise.current;
		var hero = Hero.current.transform;
		// Space starts Louise's follow, and after 2 s she is past z 3.
		Play.Press("space");
		Assert.True(Play.WaitFor("louise_follow", 2));
		Host.Run(2);
		Assert.True(Z(louise) > 3, "Louise leads from the spawn");

		hero.position = new Vector3(0, 0, 12);
		Host.Run(8);
		// With the hero at z 12 she comes to rest at z 10 to two decimal places, having played her
		// steps.
		Assert.Equal(10, Z(louise), 2);
		Assert.True(Play.Heard("louise_step"));

		// With the hero back at z 8 the tree's voice plays and Louise goes on to between z 11 and
		// 12.5; space then makes her wait.
		hero.position = new Vector3(0, 0, 8);
		Assert.True(Play.WaitFor("tree_voice", 2));
		Host.Run(5);
		Assert.InRange(Z(louise), 11, 12.5f);
		Play.Mark();
		Play.Press("space");
		Assert.True(Play.WaitFor("louise_wait", 2));

		var path = Waypoints.currentLouiseWaypoint;
		var ahead = path.herowp; // the hero's place 4 m ahead on the path, as a share of the whole path
		// totalTime = (accDistance + lineTime × distance) × invWaypointsDistance. For a line
		// starting 10 m into a 40 m path, 8 m long, with lineTime 0.5, this gives (10 + 4) / 40 =
		// 0.35.
		Assert.Equal((ahead.line.accDistance + ahead.lineTime * ahead.line.distance) * path.invWaypointsDistance, ahead.totalTime, 3);
		var stray = Go("Stray").AddComponent<WayPoint>();
		path.waypoints.Add(new WayPointItem { wp = stray, waypointObject = stray.gameObject });
		// After RefreshList, the list with the extra item added must hold no item without its
		// waypointObject.
		path.RefreshList();
		Assert.DoesNotContain(path.waypoints, w => !w.waypointObject);
	}

	[Fact]
	public void CheckpointChainEnablesDisablesAndStartsDialogueAndMove()
	{
		Play.ToLevel();
		// Sword Out fires on the SWORD_OUT game event and has Gate as its child. Watch checks the
		// value of Gate's isActivated. Both are activated only after their fields are set.
		var swordOut = Go("Sword Out", false).AddComponent<GameEventCheckpoint>();
		swordOut.onGameEvent = GameEvent.SWORD_OUT;
		var gate = Go("Gate").AddComponent<CheckPoint>();
		swordOut.children = new[] { gate };
		var watch = Go("Watch", false).AddComponent<CheckPoint>();
		watch.component = gate;
		watch.propertyName = "isActivated";
		watch.checkForComponentValue = true;
		swordOut.gameObject.SetActive(true);
		watch.gameObject.SetActive(true);

		var endGo = Go("End");
		// The cinematic trigger on End is asserted able to trigger only after Sword Out, Gate and
		// Watch are all activated.
		endGo.AddComponent<CheckPointEnd>().checkpoints = new CheckPoint[] { swordOut, gate, watch };
		var cine = endGo.AddComponent<CinematicTrigger>();
		var bridge = Go("Bridge").AddComponent<EnableOnCheckpoint>();
		// The bridge is tied to Gate and must be inactive after Gate fires.
		bridge.checkpoint = gate;

		var dialog = Go("Dialog").AddComponent<DialogueSequence>();
		dialog.gameObject.AddComponent<AudioSource>();
		dialog.dseq = new System.Collections.Generic.List<DialogueSequenceItem> { new DialogueSequenceItem { name = "gate_talk",
			m_audioClip = new ExternAudioClip { m_fixedValue = Host.MakeClip("gate_talk", 1) }, m_delay = F(0), m_duration = F(0), targetSource = dialog.gameObject } };
		var cart = Go("Cart").AddComponent<MovingObject>();
		cart.target = Go("Cart Stop").transform;
		cart.target.position = new Vector3(3, 0, 0);
		cart.speed = 2;
		var ev = Go("Gate Event").AddComponent<ABLEventTrigger>();
		// When Watch unlocks, this trigger starts the dialogue at once and the cart's move after
		// 0.5 s.
		ev.doOnCheckpointUnlock = true;
		ev.checkpoint = watch;
		ev.triggerItems = new System.Collections.Generic.List<ABLEventTriggerItem> {
			new ABLEventTriggerItem { gameobject = dialog.gameObject, triggerType = ABLEventTriggerItemType.StartDialogue, m_delay = F(0), m_forceClip = new ExternAudioClip() },
			new ABLEventTriggerItem { gameobject = cart.gameObject, triggerType = ABLEventTriggerItemType.StartMoveObject, m_delay = F(0.5f), m_forceClip = new ExternAudioClip() } };
		Host.Run(1);
		// One second without input activates nothing.
		Assert.False(gate.isActivated || watch.isActivated || cine.canTrigger);

		// Return draws the sword, which switches to Combat and runs the SWORD_OUT chain through to
		// the dialogue and the cart ending at x 3 to two decimal places.
		Play.Press("return");
		Assert.Equal(GameStates.Combat, GameController.current.state);
		Assert.True(Play.WaitFor("gate_talk", 3));
		Host.Run(2);
		Assert.True(swordOut.isActivated);
		Assert.True(gate.isActivated);
		Assert.True(watch.isActivated);
		Assert.False(bridge.gameObject.activeSelf);
		Assert.True(cine.canTrigger);
		Assert.Equal(3, cart.transform.position.x, 2);
	}

	[Fact]
	public void TouchesPlayTheHeroAndTheJoystickMovesHim()
	{
		Play.ToLevel();
		var game = GameController.current;
		var hero = Hero.current.transform;
		// Finger 0 slides from y 400 to 550 over 15 frames, then stays at 550 for 15 more; this
		// drag walks the hero forward on grass.
		for (int i = 0; i <= 30; i++) Touches(T(0, 540, 400 + 10 * System.Math.Min(i, 15), i == 0 ? TouchPhase.Began : TouchPhase.Moved));
		Touches();
		Assert.True(Z(hero) > 0.3f);
		Assert.True(Play.Heard("step_grass"));

		Tap();
		Assert.True(Play.WaitFor("louise_follow", 1));
		// Two fingers start 500 px apart and close by 40 px per frame, down to 220 at the eighth
		// frame; this pinch raises the shield.
		for (int i = 0; i < 8; i++) Touches(T(0, 300 + 20 * i, 900, i == 0 ? TouchPhase.Began : TouchPhase.Moved), T(1, 800 - 20 * i, 900, i == 0 ? TouchPhase.Began : TouchPhase.Moved));
		Assert.True(Play.Heard("blake_shield"));
		Touches();
		Host.Run(0.5f);

		for (int i = 0; i <= 30; i++) Touches(T(0, 540, i == 0 ? 400 : 407, i == 0 ? TouchPhase.Began : TouchPhase.Moved, 0)); // a light touch, below every step
		Touches();
		Tap();
		// Two taps after the light touch put the game into Combat.
		Tap();
		Host.Run(0.2f);
		Assert.Equal(GameStates.Combat, game.state);
		Play.Mark();
		// Began at y 600, then Moved to 700 with dy 100, then Ended: a fast swipe up shows a sword
		// trail, and a later frame plays sword_swing_front.
		Touches(T(0, 540, 600, TouchPhase.Began));
		Touches(T(0, 540, 700));
		Touches(T(0, 540, 700, TouchPhase.Ended));
		Assert.Contains(game.swordSwipePool.trails, t => t.gameObject.activeSelf);
		Touches();
		Host.Step();
		Assert.True(Play.Heard("sword_swing_front"));
	}

	[Fact]
	public void SlowPinchesAndSwipesAreNoMoves()
	{
		Play.ToLevel();
		// The same pinch at 4 px per frame (500 down to 472) raises no shield.
		for (int i = 0; i < 8; i++) Touches(T(0, 300 + 2 * i, 900, i == 0 ? TouchPhase.Began : TouchPhase.Moved), T(1, 800 - 2 * i, 900, i == 0 ? TouchPhase.Began : TouchPhase.Moved));
		Touches();
		Host.Run(0.5f);
		Assert.False(Play.Heard("blake_shield"));
		Play.Press("return");
		// Once return has drawn the sword, a swipe of 20 px per frame with dy 20 (600 px/s) swings
		// nothing.
		for (int i = 0; i < 10; i++) Touches(T(0, 540, 600 + 20 * i, i == 0 ? TouchPhase.Began : TouchPhase.Moved, 20));
		Touches();
		Host.Run(0.5f);
		Assert.True(Play.Heard("sword_draw"));
		Assert.False(Play.Heard("sword_swing"));
	}

	[Fact]
	public void CheckpointsClearOnceWaitForTheirValueAndCountTowardTheirEnd()
	{
		Play.Fresh();
		var a = Go("A").AddComponent<CheckPoint>();
		var b = Go("B", false).AddComponent<CheckPoint>();
		var again = Go("Again").AddComponent<CheckPoint>();
		// Again may be activated more than once.
		again.enableMultipleActivation = true;
		a.children = new[] { b };
		b.component = a;
		b.propertyName = "children";
		// B checks with OBJNULL whether A's children field is null, so it stays inactive until
		// children is set to null below.
		b.checkType = CheckPoint.CheckPointCheckType.OBJNULL;
		b.checkForComponentValue = true;
		b.gameObject.SetActive(true);
		var endGo = Go("End");
		endGo.AddComponent<CheckPointEnd>().checkpoints = new[] { a, b, again };
		var cine = endGo.AddComponent<CinematicTrigger>();
		Host.Step();
		// Repeated OnCheckPointDone calls on A and on Again do not activate B or let the cinematic
		// trigger while A's children is still set.
		a.OnCheckPointDone();
		a.OnCheckPointDone();
		again.OnCheckPointDone();
		again.OnCheckPointDone();
		Host.Step();
		Assert.False(b.isActivated);
		Assert.False(cine.canTrigger);
		a.children = null;
		Host.Step();
		Assert.True(b.isActivated);
		Assert.True(cine.canTrigger);
	}

	[Fact]
	public void CloudsDriftAndFlashAndTheCanvasFitsTheScreen()
	{
		Play.ToLevel();
		var clouds = GameController.current.clouds;
		var uv = clouds.cloud1.uvRect;
		Color white = clouds.cloud1.color;
		Host.Step();
		// The first cloud's uvRect changes from one step to the next.
		Assert.NotEqual(uv, clouds.cloud1.uvRect);
		// A hit turns cloud2 to a colour with green 0, and it is back to its starting white within
		// 0.3 s.
		Hero.current.ReceiveHit(new CharacterCombatStats { attack = 1 }, false);
		Assert.Equal(0, clouds.cloud2.color.g);
		Host.Run(0.3f);
		Assert.Equal(white, clouds.cloud2.color);
		// FlashWhite sets the flat colour's alpha to 0.5, and it is 0 again within 0.2 s.
		clouds.FlashWhite();
		Assert.Equal(0.5f, clouds.FlatColor.color.a);
		Host.Run(0.2f);
		Assert.Equal(0, clouds.FlatColor.color.a);

		var canvas = Go("Canvas");
		var cm = canvas.AddComponent<CanvasManager>();
		cm.canvas = canvas.AddComponent<Canvas>();
		cm.scaler = canvas.AddComponent<CanvasScaler>();
		Host.Step();
		// In the 1080 by 1920 portrait the scaler matches width (0). The landscape screen makes it
		// match height (1), and finally restores portrait for the tests that follow.
		Assert.Equal(0, cm.scaler.matchWidthOrHeight);
		try
		{
			Screen.width = 1920;
			Screen.height = 1080;
			Host.Run(0.2f);
			Assert.Equal(1, cm.scaler.matchWidthOrHeight);
		}
		finally { Screen.width = 1080; Screen.height = 1920; }
	}

	[Fact]
	public void TestScenesBenchNotificationJoystickCaptureAndUrl()
	{
		Play.Start();
		Host.Step();
		var bench = Go("Bench").AddComponent<BenchMarkOne>();
		bench.audioClips = new[] { Host.MakeClip("bench_loop", 2) };
		Host.Step();
		// Two Add Source presses play bench_loop twice. Deactivate and Reactivate mute and unmute
		// Source0, and Remove leaves the bench one child.
		Host.PressGuiButton("Add Source");
		Host.Step();
		Host.PressGuiButton("Add Source");
		Host.Step();
		Assert.Equal(2, Host.Sounds.Count(s => s.clip == "bench_loop"));
		var first = GameObject.Find("Source0").GetComponent<AudioSource>();
		Host.PressGuiButton("Deactivate Source");
		Host.Step();
		Assert.True(first.mute);
		Host.PressGuiButton("Reactivate Source");
		Host.Step();
		Assert.False(first.mute);
		Host.PressGuiButton("Remove Source");
		Host.Step();
		Assert.Equal(1, bench.transform.childCount);

		// scheduledNotifications is static, so the new entry is counted and indexed from its size
		// before the press.
		int n = EtceteraAndroid.scheduledNotifications.Count;
		Go("Notifications").AddComponent<LocalNotificationsTest>();
		Host.PressGuiButton("Notification in 7s");
		Host.Step();
		Assert.Equal(n + 1, EtceteraAndroid.scheduledNotifications.Count);
		Assert.Equal(7, EtceteraAndroid.scheduledNotifications[n].secondsFromNow);

		Host.SetJoysticks("Gamepad");
		Go("Capture").AddComponent<JoystickCaptureTest>();
		Host.Step();
		var log = new System.IO.StringWriter();
		var err = System.Console.Error;
		// JoystickCaptureTest's output is read from standard error, which is redirected to a
		// StringWriter and restored in finally even if a step throws.
		System.Console.SetError(log);
		try
		{
			Host.SetAxis("joystick 1 X axis", 0.5f);
			Host.SetKey("joystick 1 button 3", true);
			Host.Step();
		}
		finally { System.Console.SetError(err); }
		Assert.Contains("joystick 1 X axis :0.5", log.ToString());
		Assert.Contains("(Down)] joystick 1 button 3", log.ToString());

		var url = Go("Link").AddComponent<OpenUrl>();
		url.url = "http://example.org/game";
		// SendMessage calls OpenURL by name on the object's components, after which
		// Host.OpenedUrls must hold the URL.
		url.gameObject.SendMessage("OpenURL");
		Assert.Contains("http://example.org/game", Host.OpenedUrls);
	}
}
