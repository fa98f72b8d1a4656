/*
 * Plain holder grouping an audio source, its tbeFiter control, a game object and an activation
 * flag.
 */
using UnityEngine;
using TBE.Components;
using KitchenDebugGUI;


using KitchenMods;

public class BenchMarkSourceObject{
	public AudioSource audioSource;
	public TBE_SourceControl tbeFiter;
	public GameObject gameObject;
	public bool activated = false;
}
