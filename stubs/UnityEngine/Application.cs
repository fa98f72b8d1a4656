// Stand-in for the Unity engine: Application (paths, language and platform from the host, Quit, frame settings).
namespace UnityEngine
{
	public sealed class Application
	{
		public static string persistentDataPath => Host.PersistentDataPath;
		public static string streamingAssetsPath => Host.StreamingAssetsPath;
		public static SystemLanguage systemLanguage => Host.SystemLanguage;
		public static RuntimePlatform platform => Host.Platform;
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static void OpenURL(string url) { Host.OpenUrl(url); }
		public static void Quit() { Host.QuitRequested = true; }
	}
}
