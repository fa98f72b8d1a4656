/*
 * On Awake, registers itself as the SpawnPoint reached through current.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour
{
	public static SpawnPoint current;

	void Awake()
	{
		current = this;
	}
}
