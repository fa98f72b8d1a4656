/*
 * Builds an ordered path from a list of waypoint items, split into WayPointLine segments whose
 * lengths, cumulative distances and normalized times are computed in MakeLines. Queries map a
 * world position onto the path (nearest segment, parameter on it and overall fraction 0..1) and
 * map a fraction back to a position, optionally stopping at obstacle waypoints. With trackHero on,
 * Update projects the hero each frame and marks reached waypoint indexes in wpCheckedByHero, in
 * order. Init, RefreshList or Remove must build the lines first, since several queries index
 * waypointLines[0] directly.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class WayPointNodeData
{
    public bool canCallLouise = true;
    public WayPointType type;
    public bool waitForBlake = true;
    public float speedMultiplier = 1f;
    public int index;
    public float stepsInterval = -1f;
    public bool stealthMode = false;
    public float stealthGainRatio = 0.2f;
    public Louise.FollowInstructions followInstructions;
    public bool triggerSound = false;
	public string triggerSoundName;
    public Louise.States louiseState;
    public CheckPoint checkpoint;

	/// <summary>
	/// Copies all 13 fields from the other node.
	/// </summary>
	public void CopyFrom (WayPointNodeData wpnd)
	{
		type = wpnd.type;
		index = wpnd.index;
		speedMultiplier = wpnd.speedMultiplier;
		stepsInterval = wpnd.stepsInterval;
		stealthMode = wpnd.stealthMode;
		stealthGainRatio = wpnd.stealthGainRatio;
		waitForBlake = wpnd.waitForBlake;
		canCallLouise = wpnd.canCallLouise;
		followInstructions = wpnd.followInstructions;
		louiseState = wpnd.louiseState;
		triggerSound = wpnd.triggerSound;
		triggerSoundName = wpnd.triggerSoundName;
		checkpoint = wpnd.checkpoint;
	}
}

public class Waypoints : MonoBehaviour
{
	public List<WayPointItem>		waypoints				= new List<WayPointItem>();
	[HideInInspector] public List<WayPointLine>		waypointLines			= new List<WayPointLine>();
	/// <summary>
	/// Kept in step with waypointsDistance by its setter. Every conversion between distance and
	/// 0..1 path time multiplies by it.
	/// </summary>
	[HideInInspector] public float invWaypointsDistance = 0;
	[HideInInspector] public float sqrwaypointsDistance = 0;

	public bool	isLouiseWaypoints = false;
	/// <summary>
	/// Set by Start on the latest path flagged isLouiseWaypoints. Being static, it is shared by all
	/// instances.
	/// </summary>
	public static Waypoints currentLouiseWaypoint;
	
	protected float _waypointsDistance		= 0;
	[HideInInspector]
	public float waypointsDistance {
		get {
			return _waypointsDistance;
		}
		set {
			_waypointsDistance = value;
			invWaypointsDistance = 1f / _waypointsDistance;
		}
	}
	
	[HideInInspector]
	public WayPointLine currentWaypointLine = null;
	[HideInInspector]
	public Vector3 startPos;
	
	[HideInInspector]
	public bool[] wpCheckedByHero;
	private int lastHeroWpIndex = 0;
	[HideInInspector] public bool trackHero = false;
	
	public class WPData
	{
		public Vector3 from;
		public Vector3 to;
		public float lineTime;
		public float totalTime;
		public WayPointLine line;
		
		/// <summary>
		/// A shared sentinel returned when no line matches. Its line is null and its vectors are
		/// zero, so callers reading line must check for it.
		/// </summary>
		public static WPData NULL = new WPData();
		
		public override string ToString ()
		{
			return from + " " + to + " " + lineTime + " " + line;
		}
		
	}
	
	protected WPData heroTrack = new WPData();
	
	void Awake()
	{
		name = "Waypoints";
			
		// Stored so Init can restore the path's position after detaching it from its parent.
		startPos = transform.position;
	}

	void Start ()
	{
		for (int i = 0; i < waypoints.Count; i++)
		{
			var w = waypoints[i];
			if (w.data.checkpoint != null)
			{
				w.data.checkpoint.RegisterGameObject(gameObject);
			}
		}

		if(isLouiseWaypoints)
		{
			currentLouiseWaypoint = this;
			// One flag per waypoint index; index 0 counts as reached from the start.
			wpCheckedByHero = new bool[waypoints.Count];
			wpCheckedByHero[0] = true;
		}
	}
	
	void OnCheckPointValidation (CheckPoint chk)
	{
		for (int i = 0; i < waypoints.Count; i++)
		{
			var w = waypoints[i];
			// Turning these waypoints to PASS means GetPositionAtTime no longer stops at them as
			// obstacles.
			if (w.data.checkpoint != null && w.data.checkpoint == chk)
				w.data.type = WayPointType.PASS;
		}
	}
	
	public void Init ()
	{
		transform.parent = null;
		transform.position = startPos;
		MakeLines();
	}
	
	public Waypoints.WPData herowp
	{
		get { return heroTrack; }
	}
	
	void Update ()
	{
		if (Hero.current != null && trackHero)
		{
			heroTrack.from = Hero.current.transform.position;
			// Projects the hero, then advances 4 units along the path, so heroTrack describes a
			// point ahead of the hero.
			GetWPDataAtPosition (heroTrack, 4f);
			
			Debug.DrawLine (heroTrack.to, heroTrack.to + Vector3.up, Color.green);
			
			WPData wpdata = GetPreviousLine (heroTrack);
			WPData wpdata2 = GetNextLine (heroTrack);
			Debug.DrawLine (wpdata.from, wpdata.from + Vector3.up, Color.blue);
			Debug.DrawLine (wpdata2.from, wpdata2.from + Vector3.up, Color.blue);

			// The start waypoint index of the segment containing that point serves as the hero's
			// progress marker.
			int heroWpIndex = heroTrack.line.w0.wpi.data.index;
			if(heroWpIndex != lastHeroWpIndex)
			{
				if (HeroWalkedThere(heroWpIndex))
				{
					wpCheckedByHero[heroWpIndex] = true;
					bool isNextInLine = false;
					// Lines further on that end at the same position as the hero's line also mark
					// their start waypoints. The scan stops at the first non-matching line after a
					// match.
					foreach (WayPointLine line in waypointLines)
					{
						if(line.w1.wpi.data.index <= heroWpIndex)
							continue;
						if((line.w1.transform.position == heroTrack.line.w1.transform.position) && (line != heroTrack.line))
						{
							wpCheckedByHero[line.w0.wpi.data.index] = true;
							isNextInLine = true;
						}
						else
						{
							if(isNextInLine)
								break;
						}
					}
				}
				lastHeroWpIndex = heroWpIndex;
			}
		}
	}

	public bool HeroIsFurtherThan(WayPoint wp)
	{
		// True only when the hero's current start index has been marked and wp's index is at or
		// behind it.
		if (!trackHero || heroTrack.line == null)
			return false;

		var line = heroTrack.line;
		if(line != null && wpCheckedByHero != null)
		{
			int heroWpIndex = heroTrack.line.w0.wpi.data.index;
			if(wpCheckedByHero[heroWpIndex])
				return wp.wpi.data.index <= heroWpIndex;
		}
		return false;
	}

	/// <summary>
	/// True when every flag below heroWpIndex is set; for example, index 3 needs flags 0, 1 and 2.
	/// Index 0 passes unconditionally, and skipping an index leaves the ones after it unmarked.
	/// </summary>
	public bool HeroWalkedThere(int heroWpIndex)
	{
		int i = 0;
		foreach (var ok in wpCheckedByHero)
		{
			if(heroWpIndex < 1)
				return true;
			
			if(!ok)
				return false;
			
			if((heroWpIndex - 1) == i)
				return true;
			i++;
		}
		return false;
	}
	
	/// <summary>
	/// Linear search by order that returns WPData.NULL when no line has that order.
	/// </summary>
	public WPData getWPDataByLineOrder (int order)
	{
		foreach (var n in waypointLines)
		     if (n.order == order)
		         return new WPData {from = n.p0, to = n.p1, lineTime = 1, line=n};
		
		return WPData.NULL;
	}
	
	public WPData GetNextLine (WPData wpdata)
	{
		int i=0;
		int n = waypointLines.Count;
		WPData wpd = WPData.NULL;
		
		var wl = waypointLines [n - 1];
		for (i=0; i < n; i++)
		{
			wl = waypointLines [i];
			if (wl.order + 1 == wpdata.line.order)
				break;
		}
		
		wpd = new WPData();
		wpd.from = wl.p0;
		wpd.to = wl.p1;
		wpd.lineTime = 0;
		wpd.line = wl;
		
		return wpd;
	}
	
	public WPData GetPreviousLine (WPData wpdata)
	{
		int i = 0;
		int n = waypointLines.Count;
		WPData wpd = WPData.NULL;
		
		var wl = waypointLines [0];
		for (i=0; i < n; i++)
		{
			wl = waypointLines [i];
			if (wl.order - 1 == wpdata.line.order)
				break;
		}
		
		wpd = new WPData();
		wpd.from = wl.p0;
		wpd.to = wl.p1;
		wpd.lineTime = 0;
		wpd.line = wl;
		
		return wpd;
	}

	/// <summary>
	/// Returns the item after wp. If wp is last or absent, r ends on the last item, so the last
	/// waypoint is returned; the list must not be empty.
	/// </summary>
	public WayPoint GetNextWaypoint (WayPoint wp)
	{
		WayPointItem r = null;
		bool f = false;
		foreach (var w in waypoints)
		{
			r = w;
			if (f)
				break;

			if (w.wp == wp)
				f = true;
		}
		
		return r.wp;
	}

	public bool IsLastWaypoint(WayPoint wp)
	{
		WayPointItem r = null;
		foreach (var w in waypoints)
			r = w;
		return r.wp == wp;
	}

	/// <summary>
	/// Tests one endpoint as a candidate. It flattens from.y to the segment's start height,
	/// measures the straight distance to p and, if that beats the best so far, snaps the result
	/// onto the endpoint with the given time.
	/// </summary>
	private bool checkpoint (Vector3 p, WayPointLine wl, WPData wpd, ref float closestLineDistance, float time)
	{
		wpd.from.y = wl.p0.y;
		float ll = (p - wpd.from).magnitude;
		if (ll < closestLineDistance)
		{
			closestLineDistance = ll;
			wpd.line = wl;
			wpd.lineTime = time;
			wpd.to = p;
			return true;
		}
		return false;
	}
	
	public WPData GetWPDataAtPosition (WPData wpd = null, float forward = 0)
	{
		if (wpd == null)
			wpd = new WPData ();
		
		wpd.to = Vector3.zero;
		float closestLineDistance = float.MaxValue;

		foreach (var wl in waypointLines)
		{
			// Heights are ignored by moving the query point to the segment's start height.
			wpd.from.y = wl.p0.y;
			Vector3 p = wl.p0 - wpd.from;
			// p2 is the part of p perpendicular to the segment, so from + p2 is the foot of the
			// perpendicular. Example: a segment (0,0,0)-(10,0,0) and a point (4,0,3) give p2 =
			// (0,0,-3).
			Vector3 p2 = p - Vector3.Dot (p, wl.direction) * wl.direction;
		
			Vector3 v = p2 + wpd.from - wl.p0;
			// Distance of that foot along the segment from p0; in the example, 40 / 10 = 4, so
			// lineTime becomes 0.4 and the offset is 3.
			float dot = Vector3.Dot (v, wl.p0p1) / wl.distance;
		
			// Feet more than 0.1 units before the start or past the end are skipped, which
			// tolerates seams at corners.
			if (dot < -0.1f || dot > (wl.distance + 0.1f))
				continue;

			float wll = p2.magnitude;

			if (wll < closestLineDistance)
			{
				closestLineDistance = wll;
				wpd.line = wl;
				wpd.lineTime = dot * wpd.line.invDistance;
				wpd.to = p2 + wpd.from;
			}
		}
		
		// Testing the path's first and last points clamps positions beyond either end of the path
		// onto them.
		var firstW = waypointLines [0];
		checkpoint (firstW.p0, firstW, wpd, ref closestLineDistance, 0);
		
		var lastW = waypointLines [waypointLines.Count - 1];
		checkpoint (lastW.p1, lastW, wpd, ref closestLineDistance, 1);
		
		// Overall fraction: a line with accDistance 20 on a 50-unit path, and a point 4 units into
		// it, gives (20 + 4) / 50 = 0.48.
		wpd.totalTime = (wpd.line.accDistance + (wpd.to - wpd.line.p0).magnitude) * invWaypointsDistance;
		
		// The forward distance becomes a fraction, is added and clamped to 0..1, and the point is
		// resampled ignoring obstacles. For example, 4 units on 50 gives 0.48 + 0.08 = 0.56.
		if (forward != 0)
		{
			forward *= invWaypointsDistance;
			forward += wpd.totalTime;

			if (forward >= 1)
				forward = 1;
			if (forward <= 0)
				forward = 0;
			
			wpd = GetPositionAtTime (forward, wpd, false);
		}

		return wpd;
	}
	
	/// <summary>
	/// time is a 0..1 fraction of the total length. With no wpd given, time is ignored and the
	/// start of the first line is returned.
	/// </summary>
	public WPData GetPositionAtTime (float time = 0, WPData wpd = null, bool considerObstacles=true)
	{
		float l = Mathf.Lerp (0, waypointsDistance, time);
		if (wpd == null)
		{
			wpd = new WPData ();
			
			var n = waypointLines [0];
			wpd.from = n.p0;
			wpd.to = n.p1;
			wpd.line = n;
			wpd.lineTime = 0;

			return wpd;
		}

		float curLinesDistance = 0f;
		foreach (var n in waypointLines)
		{
			// Stops at the first line whose cumulative end reaches l, or whose end waypoint is an
			// OBSTACLE when considerObstacles is set.
			if ((curLinesDistance + n.distance) >= l || (considerObstacles && n.w1.wpi.data.type == WayPointType.OBSTACLE ))
			{
				if (wpd == null)
					wpd = new WPData ();
				
				float invPercentOfLineDistance = n.distance - (l - curLinesDistance);
				wpd.line = n;
				// Example: lines of 10, 20 and 20 with time 0.5 give l = 25. The second line
				// matches with 20 - 15 = 5 left, so lineTime = 0.75 and totalTime = 25 / 50 = 0.5.
				wpd.lineTime = 1f - (invPercentOfLineDistance * n.invDistance);
				wpd.totalTime = (wpd.line.accDistance + (l - curLinesDistance)) * invWaypointsDistance;
				// Vector3.Lerp clamps its parameter, so when an obstacle stops the walk before l,
				// to lands on that obstacle waypoint.
				wpd.to = Vector3.Lerp (n.p0, n.p1, wpd.lineTime);
				return wpd;
			}
			curLinesDistance += n.distance;
		}
		return WPData.NULL;
	}
	
	public void RefreshList ()
	{
		// Items whose object is already gone are dropped first, so the name comparison below can
		// read waypointObject.name.
		waypoints.RemoveAll (item => item.waypointObject == null);
		Transform[] ts = GetComponentsInChildren<Transform>();
		
		foreach (var w in waypoints)
		{
			bool isInChildren = false;
			foreach (Transform t in ts)
			{
				// Matches by name only, so any child with the same name keeps the waypoint.
				if (t.gameObject.name == w.waypointObject.name)
				{
					isInChildren = true;
				}
			}
			
			if (!isInChildren)
			{
				DestroyImmediate (w.waypointObject);
			}
		}
		// Objects destroyed above now compare equal to null, so this pass drops their items.
		waypoints.RemoveAll (item => item.waypointObject == null);
		
		MakeLines ();
	}
	
	void OnDrawGizmos ()
	{
		if (waypoints == null || waypoints.Count < 1)
			return;
		// Starting wi0 at the first item makes the first drawn segment a point; each later one
		// joins consecutive waypoints.
		var wi0 = waypoints [0];
		foreach (var wi in waypoints)
		{
			Gizmos.color = Color.black;

			if (currentWaypointLine != null && currentWaypointLine.w1 == wi.wp)
				Gizmos.color = Color.yellow;
			float s = 0.2f;
			Gizmos.DrawLine (wi0.waypointObject.transform.position, wi.waypointObject.transform.position);

			Gizmos.color = Color.black;
			if (wi.data.type == WayPointType.OBSTACLE)
			{
				Gizmos.color = Color.red;
				s = 0.8f;
			}
			Gizmos.DrawCube (wi.waypointObject.transform.position, Vector3.one * s);

			wi0 = wi;
		}
	}

	public void Remove (GameObject waypoint)
	{
		WayPointItem wpi = null;
		foreach (var w in waypoints)
		{
			if (w.waypointObject == waypoint)
				wpi = w;
		}
		
		if (wpi != null)
			waypoints.Remove (wpi);
		
		// Lines are rebuilt even when no item held the object.
		MakeLines ();
	}

	private void MakeLines ()
	{
		waypointLines.Clear ();
		// Reset through the property, so the reciprocal is recomputed on every change as lines are
		// added.
		waypointsDistance = 0;
		WayPoint wp0 = null;
		WayPointItem wpi0 = null;
		int idx = 0;
		foreach (var w in waypoints)
		{
			// Indexes are renumbered to list positions, since wpCheckedByHero and the
			// hero-tracking code use them as array indexes.
			w.data.index = idx;
			idx++;
		}
		
		idx = 0;
		foreach (var w in waypoints)
		{
			if (wp0 != null)
			{
				WayPointLine wpl = new WayPointLine ();
				wpl.w0 = wp0;
				wpl.w1 = w.wp;
				
				// Links each WayPoint back to its item, so lines can read node data such as type
				// and index through wpi.
				wpl.w0.wpi = wpi0;
				wpl.w1.wpi = w;

				waypointsDistance += wpl.distance;
				wpl.order = idx;
				idx++;
				
				waypointLines.Add (wpl);
			}
			
			wp0 = w.wp;
			wpi0 = w;
		}
		
		// This pass needs the final total; for example, lengths 10, 20 and 20 give accDistance 0,
		// 10, 30, accTime 0, 0.2, 0.6 and time 0.2, 0.4, 0.4.
		float dd = 0;
		foreach (var w in waypointLines)
		{
			w.accDistance = dd;
			w.accTime = dd * invWaypointsDistance;
			w.time = w.distance * invWaypointsDistance;
			dd += w.distance;
		}
		
		sqrwaypointsDistance = waypointsDistance * waypointsDistance;
		
		// Within this class it is read only by OnDrawGizmos.
		if (waypointLines.Count > 0)
			currentWaypointLine = waypointLines [0];
	}
}
