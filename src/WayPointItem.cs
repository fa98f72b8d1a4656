/*
 * Serialized pairing of a waypoint, its object and its node data.
 */
using UnityEngine;

[System.Serializable]
public class WayPointItem
{
	public WayPoint wp;
	public GameObject waypointObject;
	public WayPointNodeData data = new WayPointNodeData();
}
