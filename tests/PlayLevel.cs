using UnityEngine;
using Xunit;

public static partial class Play
{
	// Into "Level 1 - Forest" as the player gets there: a second start (a save with the language chosen, so no
	// headphone warnings), the intro, the main menu, then what the menu's new game does (GameData reset, LoadScene).
	public static void ToLevel()
	{
		Fresh();
		PlayerPrefs.SetInt("firstLoadDone", 1);
		PlayerPrefs.SetString("lang", "EN");
		Host.LoadScene(Scenes.First);
		Assert.True(WaitFor("speech_menuprincipal", 60), "main menu");
		var game = GameController.current;
		game.gameData.Reset();
		game.gameData.StatsReset();
		game.gameData.Sync();
		game.LoadScene(SceneConfig.current.nextSceneIndex);
		Assert.True(Host.RunUntil(() => SceneConfig.current != null && SceneConfig.current.currentSceneIndex == 4 && game.state == GameStates.Explore, 60), "level");
		Mark();
	}
}
