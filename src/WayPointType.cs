/*
 * Marks a waypoint as either passable or an obstacle.
 */
using UnityEngine;
using System;

[Serializable]
public enum WayPointType
{
	PASS,
	OBSTACLE,
}
