/*
 * Walks Louise along the Waypoints path that is current for her, never past the hero's point on
 * that path and never past her next waypoint. She also plays her steps and the sounds of the
 * waypoints she reaches. Her progress is kept as a distance along the path, which the path turns
 * into a position. Each waypoint she reaches sets her state, and while stateLock is above zero she
 * stays where she is.
 */
using UnityEngine;

public class Louise : MonoBehaviour
{
	public enum States { Lead, Idle }
	public enum FollowInstructions { Call, Follow, Wait }

	public static Louise current;

	public States currentState;
	public float speed = 1.5f;
	public float stepsInterval = 0.5f;
	public AudioSource audioSource;
	public AudioGameObject mouth;

	protected Waypoints path;
	protected WayPoint node, next;
	protected float dist, stepTime;
	protected Waypoints.WPData wpd = new Waypoints.WPData();

	protected int _stateLock;
	public int stateLock
	{
		get { return _stateLock; }
		set
		{
			_stateLock = value;
			// When the lock drops back to zero, her state is taken again from the waypoint she is
			// at.
			if (_stateLock == 0 && node != null)
				currentState = node.wpi.data.louiseState;
		}
	}

	void Awake()
	{
		current = this;
		if (audioSource == null)
			audioSource = GetComponent<AudioSource>();
	}

	void Update()
	{
		if (stateLock > 0 || Waypoints.currentLouiseWaypoint == null)
			return;

		if (path != Waypoints.currentLouiseWaypoint)
		{
			path = Waypoints.currentLouiseWaypoint;
			path.Init();
			path.trackHero = true;
			dist = 0;
			Reach(path.waypoints[0].wp);
		}

		if (currentState == States.Idle)
			return;

		WayPointNodeData d = node.wpi.data;
		float end = PathDistance(next);
		// Only a PASS waypoint is passed on its own; before any other kind she halts at its
		// distance.
		if (!path.IsLastWaypoint(node) && dist >= end && next.wpi.data.type == WayPointType.PASS)
		{
			Reach(next);
			return;
		}

		if (d.waitForBlake && !path.HeroIsFurtherThan(node))
			return;

		Waypoints.WPData h = path.herowp;
		if (h.line == null)
			return;
		float target = Mathf.Clamp(h.line.accDistance + h.lineTime * h.line.distance, dist, end);
		if (target <= dist)
			return;

		dist = Mathf.Clamp(dist + speed * d.speedMultiplier * Time.deltaTime, dist, target);
		transform.position = path.GetPositionAtTime(dist * path.invWaypointsDistance, wpd).to;

		stepTime += Time.deltaTime;
		if (stepTime >= (d.stepsInterval > 0 ? d.stepsInterval : stepsInterval))
		{
			stepTime = 0;
			Sound s = AudioManager.instance.getRandomSoundByCategory("louise_steps");
			// A stealth waypoint scales the sound's default volume; -1 leaves playOneShot to use
			// the default volume itself.
			if (s != null)
				s.playOneShot(audioSource, d.stealthMode ? s.description.defaultVolume * d.stealthGainRatio : -1f);
		}
	}

	void Reach(WayPoint wp)
	{
		node = wp;
		next = path.GetNextWaypoint(wp);
		transform.position = wp.transform.position;
		WayPointNodeData d = wp.wpi.data;
		currentState = d.louiseState;
		if (d.triggerSound)
		{
			Sound s = AudioManager.instance.getSoundByName(d.triggerSoundName);
			if (s != null)
				s.playOneShot(mouth.audioSource);
		}
	}

	float PathDistance(WayPoint wp)
	{
		int i = wp.wpi.data.index;
		if (i == 0)
			return 0;
		WayPointLine l = path.waypointLines[i - 1];
		return l.accDistance + l.distance;
	}

	public void GiveDirections()
	{
		if (stateLock > 0 || node == null || !node.wpi.data.canCallLouise)
			return;
		// The instruction's name picks the clip, so Wait plays louise_wait.
		mouth.PlaySound("louise_" + node.wpi.data.followInstructions.ToString().ToLower());
	}
}
