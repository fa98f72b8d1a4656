using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Drives the game as the player does: the player's own scenes, stepped frames, keys in, sounds read off the audio device.
public static partial class Play
{
	public static string DataDir => Path.Combine(AppContext.BaseDirectory, "data");
	static int mark;

	// A fresh engine with an empty save folder (or the given one, to play a second start) and the player's scenes.
	public static string Fresh(string saveDir = null)
	{
		Host.Reset();
		GameController.onSceneStarted = null; // a new process has no handlers of earlier, destroyed controllers
		GameController.onNewState = null;
		Host.AudioOut = TextWriter.Null;
		Host.PersistentDataPath = saveDir ?? Directory.CreateTempSubdirectory("game-save").FullName;
		Scenes.Register(DataDir);
		mark = 0;
		return Host.PersistentDataPath;
	}

	public static void Start(string saveDir = null) { Fresh(saveDir); Host.LoadScene(Scenes.First); }

	// Sounds heard since the last Mark().
	public static void Mark() => mark = Host.Sounds.Count;
	public static bool Heard(string clip) => Host.Sounds.Skip(mark).Any(s => s.clip == clip || s.clip.StartsWith(clip + "_"));
	public static bool WaitFor(string clip, float seconds = 60) => Host.RunUntil(() => Heard(clip), seconds);

	public static void Press(string key, float hold = 0.1f)
	{
		Host.SetKey(key, true);
		Host.Run(hold);
		Host.SetKey(key, false);
		Host.Step();
	}

	public static string Said => string.Join(" ", Host.Sounds.Skip(mark).Select(s => s.clip));
}
