using UnityEngine;
using System;

public class JoystickCaptureTest : MonoBehaviour {
	private string[] joystickNames;
	private string[] axes = new string[] { "X", "Y", "3rd", "4th", "5th", "6th", "7th", "8th" };
	
	void Start () {
		String[] nameArray = Input.GetJoystickNames();
		joystickNames = new string[nameArray.Length];
		for (int i=0; i<joystickNames.Length; ++i) {
			joystickNames[i] = "joystick " + (i+1);
		}
	}
	
	void Update () {
		// Iterate over every joystick and output the id of every key pressed
		foreach (string name in joystickNames) {
			float v;
			foreach (string a in axes)
			{
				try {
					if ((v = Input.GetAxis(name+" "+a+" axis")) != 0)
					{
						Debug.Log ("[Joystic Capture (Down)] "+ name + " "+a+" axis :" +v);
					}
				}
				catch (Exception) {
					// do nothing, likely to have dur some invalid names
				}
			}
			for (int i=0; i<30; ++i) {
				try {
					if (Input.GetKeyDown(name+" button "+i)) {
						Debug.Log ("[Joystic Capture (Down)] " + name + " button " + i);
					}
				}
				catch (Exception) {
					// do nothing, likely to have dur some invalid names
				}
			}
		}
	}
}
