// Stand-in for the Unity engine: Debug, Screen, settings, Handheld, GUI, Camera, renderers, Gizmos, Analytics, CrashReporting, Android bridge.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SystemLanguage { English, French, German, Spanish, Italian, Unknown }
	public enum RuntimePlatform { LinuxPlayer, WindowsPlayer, OSXPlayer, Android, IPhonePlayer, LinuxEditor, WindowsEditor, OSXEditor }
	public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

	public class Debug
	{
		static void Write(string prefix, object message) => Console.Error.WriteLine(prefix + (message ?? "Null"));
		public static void Log(object message) { Write("[log] ", message); }
		public static void LogWarning(object message) { Write("[warning] ", message); }
		public static void LogError(object message) { Write("[error] ", message); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public sealed class Screen
	{
		/// <summary>
		/// Settable here and 1080 by 1920 until set, whereas Unity's Screen.width and Screen.height
		/// are read-only and report the real display.
		/// </summary>
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static int sleepTimeout { get; set; } = -2;
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public sealed class QualitySettings : Object
	{
		public static int vSyncCount { get; set; }
	}

	public class Handheld
	{
		public static void Vibrate() { Console.WriteLine("[vibrate]"); }
	}

	public sealed class GUILayoutOption { }

	public class GUI
	{
		/// <summary>
		/// Draws nothing; it returns true only when Host.PressGuiButton has queued this exact text,
		/// and each queued press is used up by one call, instead of reacting to a click as in
		/// Unity.
		/// </summary>
		public static bool Button(Rect position, string text) => Host.TakeGuiPress(text);
		public static void Label(Rect position, string text) { }
	}

	public class GUILayout
	{
		public static bool Button(string text, params GUILayoutOption[] options) => Host.TakeGuiPress(text);
	}

	public sealed class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	public sealed class Camera : Behaviour
	{
		public float fieldOfView = 60;

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float k = 2 * position.z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) / Screen.height;
			var local = new Vector3((position.x - Screen.width / 2f) * k, (position.y - Screen.height / 2f) * k, position.z);
			return transform.position + transform.rotation * local;
		}
	}

	public sealed class Canvas : Behaviour { }

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
	}

	public sealed class TrailRenderer : Renderer { }

	public class AndroidJavaObject : IDisposable
	{
		protected readonly string className;
		public AndroidJavaObject(string className) { this.className = className; }

		/// <summary>
		/// No Java method runs: the call is printed and the return type's default value is
		/// returned.
		/// </summary>
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			Console.WriteLine("[android] " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
			return default;
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

	public static class Analytics
	{
		public static readonly List<string> Events = new List<string>();

		static AnalyticsResult Record(string line)
		{
			Events.Add(line);
			Console.WriteLine("[analytics] " + line);
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) =>
			Record(customEventName + (eventData == null ? "" : " " + string.Join(" ", eventData.Select(p => p.Key + "=" + p.Value))));

		public static AnalyticsResult SetUserId(string userId) => Record("user " + userId);

		public static AnalyticsResult Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature) =>
			Record("transaction " + productId + " " + amount + " " + currency);
	}
}

namespace UnityEngine.CrashLog
{
	public static class CrashReporting
	{
		public static void Init(string cloudProjectId, string appVersion = "", string appName = "") { }
	}
}
