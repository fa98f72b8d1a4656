/*
 * Defines the joystick threshold entries used by JoystickSteps, a comparer that orders them, and
 * StepSounds, which looks up step sound categories by palier. JoystickValue pairs a palier with a
 * minimum threshold, a speed and a turn speed, each with an inspector range.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class JoystickValue
{
    public int palier;
    [Range(0, 1)]
    public float minThreshold;
    [Range(0, 10)] 
	public float speed = 1;
    [Range(0, 100)] 
	public float turnSpeed = 30;
}

/// <summary>
/// Orders entries by descending minThreshold. For thresholds 0.2 and 0.8 it returns 1, so 0.8 sorts
/// first; equal thresholds compare as 0, and any object that is not a JoystickValue fails the cast.
/// </summary>
class JoystickValueSorter : IComparer
{
    public int Compare(object a, object b)
    {
        if (((JoystickValue)a).minThreshold == ((JoystickValue)b).minThreshold)
        {
            return 0;
        }
        return ((JoystickValue)a).minThreshold < ((JoystickValue)b).minThreshold ? 1 : -1;
    }
}

[System.Serializable]
public class StepSounds
{
    public List<StepSoundCategory> categories = new List<StepSoundCategory>();

    /// <summary>
    /// List.Find returns the first category whose palier matches, or null when none does.
    /// </summary>
    public StepSoundCategory GetByPalier(int palier)
    {
        return categories.Find(c => c.palier == palier);
    }
}
