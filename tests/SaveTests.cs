/*
 * Tests of what the menu saves and restores across starts that share a save folder. ToMenu goes
 * either through a first start or, when given a folder, through a later start that reuses it.
 * SavedAt records a reached scene and starts again in the same folder. Say presses a key and waits
 * for a clip, and Reach waits until GameData reports a scene. Most tests act once, start again
 * with the returned folder, then check the menu entries offered and the GameData values read back.
 */
using UnityEngine;
using Xunit;

public class SaveTests
{
	// First start (warnings, language) with a new save folder, or a later start with the given one; returns at the menu's first entry.
	static string ToMenu(string dir = null)
	{
		Play.Start(dir);
		// The loop runs only on a first start. There are up to 6 rounds, and each waits for a
		// warning or the language prompt and presses return. It stops right after the return that
		// answers "langue".
		for (int i = 0; dir == null && i < 6; i++)
		{
			Play.Mark();
			Assert.True(Host.RunUntil(() => Play.Heard("START_CONTINUER") || Play.Heard("langue"), 30));
			Play.Press("return");
			if (Play.Heard("langue")) break;
		}
		// The menu opens on "continue" when a save exists and on "new game" otherwise.
		Assert.True(Host.RunUntil(() => Play.Heard("speech_continuer") || Play.Heard("speech_nouveaujeu"), 60));
		return Host.PersistentDataPath;
	}

	// The game records the given scene as reached, then the player starts again.
	static string SavedAt(string scene, string dir)
	{
		GameData.instance.currentScene = scene;
		// The scene is written to the save before the restart, so the next menu is built from it.
		GameData.instance.SaveProgression();
		return ToMenu(dir);
	}

	static void Say(string key, string clip)
	{
		Play.Mark();
		Play.Press(key);
		// On failure, the message lists everything spoken since the key was pressed.
		Assert.True(Play.WaitFor(clip, 5), clip + " not in: " + Play.Said);
		Host.Run(1.5f); // some entries take no key while they speak
	}

	static void Reach(string scene) => Assert.True(Host.RunUntil(() => GameData.instance.currentScene == scene, 30));

	[Fact]
	public void NewHardcoreGameIsSavedAndAnotherNewGameWarnsOfTheOverwrite()
	{
		string dir = ToMenu();
		Say("return", "difficulty_normal");
		Say("right", "difficulty_hardcore");
		// On an empty save, return on new game asks for the difficulty first; choosing hardcore
		// starts loading.
		Say("return", "loading_en");
		Reach(Scenes.Level);

		ToMenu(dir);
		Assert.True(Play.Heard("speech_continuer"));
		var data = GameData.instance;
		Assert.Equal(GameData.GameDifficulty.Hardcore, data.difficulty);
		Assert.Equal(Scenes.Level, data.lastSavedScene);
		Assert.Equal(5, data.heroDefaultStats.lives);
		// Once a game is saved, new game first warns that it will overwrite the save, and the
		// difficulty question only comes after that warning is confirmed.
		Say("right", "speech_nouveaujeu");
		Say("return", "overwrite");
		Assert.False(Play.Heard("difficulty_normal"));
		Say("return", "difficulty_normal");
	}

	[Fact]
	public void ContinueLoadsTheLastSavedSceneAndWithoutLivesIsRefused()
	{
		string dir = SavedAt(Scenes.Level2, ToMenu());
		Say("return", "loading_en");
		Reach(Scenes.Level2);

		var data = GameData.instance;
		data.stats.lives = 0; // the last life lost just now
		// Zero lives with the last life added just now means a full interval is still to wait.
		// Continue is refused, the wait is given as 20 minutes, buying lives is offered, and the
		// player stays in the menu.
		data.lastLivesAddedTime = Utils.TimeMSDouble();
		data.WriteFULLStats();
		ToMenu(dir);
		Say("return", "plusdevies");
		Assert.True(Play.WaitFor("M_VIES_20MIN_M_1", 10));
		Assert.True(Play.WaitFor("ouachetervies", 10));
		Assert.Equal(Scenes.Menu, GameData.instance.currentScene);
	}

	[Fact]
	public void SceneSelectionListsOnlyReachedScenes()
	{
		string dir = SavedAt(Scenes.Level, ToMenu());
		Play.Mark();
		// Ten moves right go round the whole menu; with only the first level saved, scene
		// selection is not among the entries.
		for (int i = 0; i < 10; i++) { Play.Press("right"); Host.Run(1); }
		Assert.Contains("speech_quitter", Play.Said);
		Assert.DoesNotContain("CHEAT_SELECTIONNERSCENE_M_1", Play.Said);

		SavedAt(Scenes.Level2, dir);
		Say("right", "speech_nouveaujeu");
		Say("right", "CHEAT_SELECTIONNERSCENE_M_1");
		Say("return", "SCENE_M_1_01");
		Say("right", "SCENE_M_1_02");
		// Only the two reached scenes are listed, so right from the second goes back to the first.
		Say("right", "SCENE_M_1_01");
		Say("return", "loading_en");
		Reach(Scenes.Level);
	}

	[Fact]
	public void DeveloperMenuTogglesGodModeAndOffersAnyScene()
	{
		// MENU_DEV and UNLIMITED_HP are static and outlive the test, so the finally clears both
		// even when an assert fails.
		GameController.MENU_DEV = true;
		try
		{
			ToMenu();
			Say("left", "speech_quitter");
			Say("left", "CHEAT_DEVELOPPEMENT_M_1");
			Say("return", "CHEAT_ACTIVERTRICHE_M_1");
			Say("return", "CHEAT_TRICHEON_M_1");
			Assert.True(GameController.UNLIMITED_HP);
			// Turning the cheat on sets hp to int.MaxValue, and turning it off sets it back to 30.
			Assert.Equal(int.MaxValue, GameData.instance.stats.hp);
			Say("return", "CHEAT_ACTIVERTRICHE_M_1");
			Say("right", "CHEAT_DESACTIVERTRICHE_M_1");
			Say("return", "CHEAT_TRICHEOFF_M_1");
			Assert.False(GameController.UNLIMITED_HP);
			Assert.Equal(30, GameData.instance.stats.hp);
			Say("return", "CHEAT_ACTIVERTRICHE_M_1");
			Say("left", "CHEAT_SELECTIONNERSCENE_M_1");
			Say("return", "SCENE_M_1_01");
			// On a fresh save, the developer menu still offers the second scene.
			Say("right", "SCENE_M_1_02");
			Say("return", "loading_en");
			Reach(Scenes.Level2);
		}
		finally { GameController.MENU_DEV = GameController.UNLIMITED_HP = false; }
	}

	[Fact]
	public void SettingsSetTheVolumeKeepTheTogglesAndChangeTheLanguageFromTheFirstScene()
	{
		string dir = ToMenu();
		Say("right", "langue");
		Say("right", "speech_parametres");
		Say("return", "speech_volume");
		Say("return", "speech_100");
		Say("right", "speech_10");
		Say("return", "speech_volume");
		// Choosing 10 from the list sets the listener volume to 0.1. The next "speech_volume" is
		// already played at that level, compared to three decimal places.
		Assert.Equal(0.1f, AudioListener.volume);
		Assert.Equal(0.1f, Host.Sounds.Last(s => s.clip == "speech_volume").volume, 3);
		Say("right", "vibrationOff");
		Say("return", "vibrationOn");
		Say("right", "notifOff");
		Say("return", "notifOn");
		Say("right", "screenOff");
		Say("return", "screenOn");
		Assert.True(GameController.current.screenHider.activeSelf);

		ToMenu(dir);
		// After the toggles and a restart, vibration, notifications and the screen option read
		// back as off.
		Assert.False(GameData.instance.vibration);
		Assert.False(GameData.instance.notification);
		Assert.False(GameData.instance.screen);
		Say("right", "langue");
		Say("return", "langue_en");
		// Return on the language entry reopens the language choice in the first scene, at index 0.
		Assert.Equal(0, SceneConfig.current.currentSceneIndex);
	}

	[Fact]
	public void ALifeComesBackOneIntervalAfterTheLastAndTheNextIsAnnounced()
	{
		ToMenu();
		var data = GameData.instance; // normal: 5 lives
		var notes = Prime31.EtceteraAndroid.scheduledNotifications;
		Say("right", "langue");
		Say("right", "speech_parametres");
		Say("right", "mesviesrestantes");

		data.stats.lives = 3;
		// Three lives with one minute left: no life is added yet. The one notification is due
		// about 60 + 1200 = 1260 s ahead, and the range leaves room for test time.
		data.lastLivesAddedTime = Utils.TimeMSDouble() - GameController.lifeInterval + 60000; // 19 minutes ago
		data.WriteFULLStats();
		notes.Clear();
		Say("return", "M_VIES_COMPTE_M_03");
		Assert.True(Play.WaitFor("M_VIES_1MIN_M_1", 10));
		Assert.Equal(3, data.stats.lives);
		Assert.InRange(Assert.Single(notes).secondsFromNow, 1255, 1260);

		// A full interval ago, one life is added, making 4 and stored in PlayerPrefs. Only one
		// notification remains, about 1200 s ahead.
		data.lastLivesAddedTime = Utils.TimeMSDouble() - GameController.lifeInterval; // 20 minutes ago
		data.WriteFULLStats();
		Say("return", "M_VIES_COMPTE_M_04");
		Assert.True(Play.WaitFor("M_VIES_20MIN_M_1", 10));
		Assert.Equal(4, PlayerPrefs.GetInt("lives"));
		Assert.InRange(Assert.Single(notes).secondsFromNow, 1195, 1200);

		// At five lives, no next life is announced and no notification is scheduled.
		data.stats.lives = 5;
		notes.Clear();
		Say("return", "M_VIES_COMPTE_M_05");
		Host.Run(3);
		Assert.False(Play.Heard("M_VIES_PROCHAINE_M_1"));
		Assert.Empty(notes);
	}
}
