/*
 * A straight segment between two WayPoint objects. Whenever either end is assigned, it caches the
 * endpoints, the vector between them, the unit direction, the midpoint, the length and the inverse
 * length. time, accTime, accDistance and order are plain fields left for the owning path to fill.
 */
using UnityEngine;
public class WayPointLine
{
	protected WayPoint _w0;
	protected WayPoint _w1;
	
	public float time;
	public float accTime;
	public float accDistance;
	public int order;
	
	private float _distance;
	private float _invDistance;
	
	protected Vector3 _p0 = Vector3.zero;
	protected Vector3 _p1 = Vector3.zero;
	protected Vector3 _p0p1 = Vector3.zero;
	private Vector3 _direction = Vector3.zero;
	
	protected Vector3 _center = Vector3.zero;
	
	public WayPoint w0
	{
		get { return _w0; }
		set
		{
			_w0 = value;
			// Positions are captured at assignment; moving the waypoint later does not update them
			// until an end is set again.
			_p0 = value.transform.position;
			setup();
		}
	}
	public WayPoint w1
	{
		get { return _w1; }
		set
		{
			_w1 = value;
			_p1 = value.transform.position;
			setup();
		}
	}
	
	protected void setup ()
	{
		// Until both ends are set, the derived values keep their defaults, so assign w0 and w1
		// before reading them.
		if (_w0 == null || _w1 == null)
			return;
		
		_p0p1 = _w1.transform.position - _w0.transform.position;
		_direction = _p0p1.normalized;
		_center = Vector3.Lerp( _p0 , _p1, 0.5f );
		
		_distance = _p0p1.magnitude;
		// Cached so callers can turn a distance along the line into a 0..1 parameter by
		// multiplying.
		_invDistance = 1f / _distance;
	}

	public bool valid
	{
		get
		{
			return w0 && w1;
		}
	}
	
	public Vector3 p0
	{
		get
		{
			return _p0;
		}
	}
	public Vector3 p1
	{
		get
		{
			return _p1;
		}
	}
	public Vector3 p0p1
	{
		get
		{
			return _p0p1;
		}
	}
	
	public Vector3 direction
	{
		get
		{
			return _direction;
		}
	}
	
	public Vector3 center
	{
		get
		{
			return _center;
		}
	}
	
	public float distance
	{
		get
		{
			return _distance;
		}
	}

    public float invDistance
	{
		get
		{
			return _invDistance;
		}
	}
}
