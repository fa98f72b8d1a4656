using Prime31;
using UnityEngine;
using Xunit;

public class SaveTests
{
	// First start (warnings, language) with a new save folder, or a later start with the given one; returns at the menu's first entry.
	static string ToMenu(string dir = null)
	{
		GameController.onSceneStarted = null; // a fresh process has no handlers of earlier, destroyed controllers
		GameController.onNewState = null;
		Play.Start(dir);
		for (int i = 0; dir == null && i < 6; i++)
		{
			Play.Mark();
			Assert.True(Host.RunUntil(() => Play.Heard("START_CONTINUER") || Play.Heard("langue"), 30));
			Play.Press("return");
			if (Play.Heard("langue")) break;
		}
		Assert.True(Host.RunUntil(() => Play.Heard("speech_continuer") || Play.Heard("speech_nouveaujeu"), 60));
		return Host.PersistentDataPath;
	}

	// Plays the given scene as reached: the game records it as its last saved scene.
	static string SavedAt(string scene, string dir = null)
	{
		dir = ToMenu(dir);
		GameData.instance.currentScene = scene;
		GameData.instance.SaveProgression();
		return ToMenu(dir);
	}

	static void Say(string key, string clip)
	{
		Play.Mark();
		Play.Press(key);
		Assert.True(Play.WaitFor(clip, 5), clip + " not in: " + Play.Said);
		Host.Run(1.5f);
	}

	static void Reach(string scene) => Assert.True(Host.RunUntil(() => GameData.instance.currentScene == scene, 30));

	[Fact]
	public void NewHardcoreGameIsSavedAndAnotherNewGameWarnsOfTheOverwrite()
	{
		string dir = ToMenu();
		Say("return", "difficulty_normal");
		Say("right", "difficulty_hardcore");
		Say("return", "loading_en");
		Reach(Scenes.Level);

		Play.Mark();
		ToMenu(dir);
		Assert.True(Play.Heard("speech_continuer"));
		var data = GameData.instance;
		Assert.Equal(GameData.GameDifficulty.Hardcore, data.difficulty);
		Assert.Equal(Scenes.Level, data.lastSavedScene);
		Assert.Equal(3, data.heroDefaultStats.lives);
		Say("right", "speech_nouveaujeu");
		Say("return", "overwrite");
		Assert.False(Play.Heard("difficulty_normal"));
		Say("return", "difficulty_normal");
	}
}
