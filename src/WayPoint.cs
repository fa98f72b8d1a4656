/*
 * A scene waypoint marker whose wpi link is not serialized with it.
 */
using UnityEngine;

public class WayPoint : MonoBehaviour
{
	[System.NonSerialized] public WayPointItem wpi;
}
