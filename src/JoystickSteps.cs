/*
 * Holds a serializable array of JoystickValue steps, with constants WALK = 0 and RUN = 2.
 */
using System;
using UnityEngine;

[System.Serializable]
public class JoystickSteps
{
    public const int WALK = 0;
    public const int RUN = 2;
    public JoystickValue[] steps;
    public JoystickSteps()
    {

    }
}
