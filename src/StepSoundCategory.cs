/*
 * One step sound category: palier key, time interval, gain from 0 to 1, category name.
 */
using System;
using UnityEngine;

[System.Serializable]
public class StepSoundCategory
{
    public int palier;
	public float timeInterval = 0.1f;
    [Range(0, 1)]
	public float gain = 1;
    public string category = "category";
}
