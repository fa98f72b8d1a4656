// Stand-in for the Unity engine: the host's device side (paths, platform, input, audio out, GUI presses, URLs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine.UI;

namespace UnityEngine
{
	public static partial class Host
	{
		public class PlayedSound
		{
			public string source;
			public string clip;
			public float volume;
			public bool muted;
			public override string ToString() => source + ": " + clip + " vol=" + volume.ToString("0.00", CultureInfo.InvariantCulture) + (muted ? " (muted)" : "");
		}

		static string DataDir => Path.Combine(AppContext.BaseDirectory, "data");
		public static string PersistentDataPath = Path.Combine(AppContext.BaseDirectory, "persistent");
		public static string StreamingAssetsPath = Path.Combine(DataDir, "StreamingAssets");
		public static string ResourcesPath = Path.Combine(DataDir, "Resources");
		public static string InputSettingsPath = Path.Combine(DataDir, "InputSettings.json");
		/// <summary>
		/// Application.systemLanguage reads this: English unless set, unlike Unity, which gives the
		/// operating system's language.
		/// </summary>
		public static SystemLanguage SystemLanguage = SystemLanguage.English;
		/// <summary>
		/// Application.platform reads this: LinuxPlayer unless set, unlike Unity, which gives the
		/// platform actually running.
		/// </summary>
		public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;

		static Dictionary<string, string> hostMap;
		public static Dictionary<string, string> HostMap
		{
			get
			{
				if (hostMap == null)
				{
					hostMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					foreach (string pair in (Environment.GetEnvironmentVariable("GAME_HOSTS") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
					{
						int eq = pair.IndexOf('=');
						if (eq > 0) hostMap[pair.Substring(0, eq).Trim()] = pair.Substring(eq + 1).Trim();
					}
				}
				return hostMap;
			}
		}

		public static readonly List<PlayedSound> Sounds = new List<PlayedSound>();
		public static TextWriter AudioOut = Console.Out;
		public static readonly List<string> OpenedUrls = new List<string>();
		internal static readonly List<string> GuiPresses = new List<string>();

		public static void SetKey(string key, bool down) { Input.SetKey(key, down); }
		public static void SetAxis(string name, float v) { Input.axisOverrides[name] = v; }
		public static void SetTouches(params Touch[] touches) { Input.touches = touches ?? new Touch[0]; }
		public static void SetJoysticks(params string[] names) { Input.joysticks = names; }

		public static AudioClip MakeClip(string name, float seconds) => AudioClip.Make(name, seconds);

		internal static void RecordSound(string source, string clip, float volume, bool muted)
		{
			var s = new PlayedSound { source = source, clip = clip, volume = volume, muted = muted };
			Sounds.Add(s);
			AudioOut.WriteLine("[sound] " + s);
		}

		public static void PressGuiButton(string label) { GuiPresses.Add(label); }

		internal static bool TakeGuiPress(string label) => GuiPresses.Remove(label);

		public static void TypeText(string text) { InputField.TypeIntoFocused(text); }

		/// <summary>
		/// Application.OpenURL ends here: the address is only recorded and printed, unlike Unity,
		/// which has the system open it.
		/// </summary>
		internal static void OpenUrl(string url)
		{
			OpenedUrls.Add(url);
			Console.WriteLine("[url] " + url);
		}

		static partial void ResetDevices()
		{
			Input.Clear();
			Input.touches = new Touch[0];
			Input.joysticks = new string[0];
			Sounds.Clear();
			OpenedUrls.Clear();
			GuiPresses.Clear();
			UnityEngine.Analytics.Analytics.Events.Clear();
			PlayerPrefs.Reload();
			AudioListener.volume = 1;
			InputField.all.Clear();
		}

		static partial void BeginFrameDevices()
		{
			WWW.WaitForPending(15);
			Input.BeginFrame();
		}

	}
}
