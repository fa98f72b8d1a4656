// Stand-in for the Unity engine: the input device (buttons and axes from the input settings file, keys, touches).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public TouchPhase phase { get; set; }
	}

	public sealed class Input
	{
		class Axis { public string name = "", positive = null, negative = null; public bool invert = false; }

		static List<Axis> axes;
		static readonly HashSet<string> held = new HashSet<string>(), hit = new HashSet<string>();
		static HashSet<string> prevFrame = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
		internal static readonly Dictionary<string, float> axisOverrides = new Dictionary<string, float>();
		internal static Touch[] touches = new Touch[0];

		public static bool simulateMouseWithTouches { get; set; }
		public static int touchCount => touches.Length;
		public static Touch GetTouch(int index) => touches[index];
		internal static string[] joysticks = new string[0];
		public static string[] GetJoystickNames() => joysticks;

		static List<Axis> Axes
		{
			get
			{
				if (axes == null)
				{
					axes = new List<Axis>();
					if (File.Exists(Host.InputSettingsPath))
						foreach (JToken a in JObject.Parse(File.ReadAllText(Host.InputSettingsPath))["axes"] ?? new JArray())
							axes.Add(a.ToObject<Axis>());
				}
				return axes;
			}
		}

		internal static void SetKey(string key, bool isDown) { Press("k:" + key, isDown); }
		static void Press(string id, bool isDown)
		{
			if (isDown) { held.Add(id); hit.Add(id); } else held.Remove(id);
		}

		internal static void Clear()
		{
			held.Clear(); hit.Clear(); prevFrame.Clear(); down.Clear(); up.Clear(); axisOverrides.Clear(); axes = null;
		}

		static bool Key(string key, HashSet<string> set) => key != null && set.Contains("k:" + key);
		static bool Button(string name, HashSet<string> set) =>
			Axes.Any(a => a.name == name && (Key(a.positive, set) || Key(a.negative, set)));

		internal static void BeginFrame()
		{
			var now = new HashSet<string>(held.Concat(hit));
			foreach (Axis a in Axes)
				if (Button(a.name, now)) now.Add("b:" + a.name);
			down = new HashSet<string>(now.Where(n => !prevFrame.Contains(n)));
			up = new HashSet<string>(prevFrame.Where(n => !now.Contains(n)));
			prevFrame = now;
			hit.Clear();
		}

		/// <summary>
		/// Returns an instant -1, 0 or 1 from held keys, without the sensitivity and gravity
		/// smoothing Unity applies to GetAxis; an axis name that is not defined gives 0 here, where
		/// Unity throws.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			if (axisOverrides.TryGetValue(axisName, out float v)) return v;
			float sum = 0;
			foreach (Axis a in Axes.Where(a => a.name == axisName))
			{
				float s = (Key(a.positive, held) ? 1 : 0) - (Key(a.negative, held) ? 1 : 0);
				if (a.invert) s = -s;
				if (Math.Abs(s) > Math.Abs(sum)) sum = s;
			}
			return sum;
		}

		/// <summary>
		/// A button name with no axis entry gives false here, unlike Unity, which throws for a
		/// button that is not set up.
		/// </summary>
		public static bool GetButtonDown(string buttonName) => down.Contains("b:" + buttonName);
		public static bool GetButtonUp(string buttonName) => up.Contains("b:" + buttonName);
		/// <summary>
		/// An unknown key name gives false here, where Unity throws.
		/// </summary>
		public static bool GetKeyDown(string name) => down.Contains("k:" + name);
	}
}
