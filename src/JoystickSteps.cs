using System;
using UnityEngine;

[System.Serializable]
public class JoystickSteps
{
    public JoystickValue[] steps;
    public JoystickSteps()
    {

    }
}
