/*
 * The player's persistent state: settings, language, difficulty, progression, hero stats and the
 * lives timer. Everything is kept in PlayerPrefs, so a later start finds the same save, settings
 * and lives.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class GameData
{
	public enum GameDifficulty { Normal, Hardcore }

	public static GameData instance;

	public BuildConfig buildConfig;
	public Lang lang = Lang.EN;
	public GameDifficulty difficulty = GameDifficulty.Normal;
	public HeroStats heroDefaultStats;
	public HeroStats stats = new HeroStats();
	public double lastLivesAddedTime;

	public bool vibration = true, notification = true, screen = true;
	public bool menuPassed, isLoggedIn, allCreditsRead, firstLoadDone;
	public string savedApplicationVersion;

	public string currentScene;
	public string lastSavedScene;
	/// <summary>
	/// An empty scene name means there is no save; Reset produces that state.
	/// </summary>
	public bool saveExists { get { return !string.IsNullOrEmpty(lastSavedScene); } }

	public List<SceneDescriptor> gameScenes {
		// Holds the scenes of the active build that can save and are enabled, in build order.
		// SceneOrder is an index into this list, and -1 for a name not in it.
		get { return buildConfig.builds[buildConfig.activeBuildIndex].scenes.FindAll(s => s.canSave && s.enabled); }
	}

	public GameData(GameController game, BuildConfig buildConfig)
	{
		instance = this;
		this.buildConfig = buildConfig;
		// The order matters: difficulty is read before StatsReset picks the stats for it, and
		// StatsReset runs before ReadFULLStats, whose default lives come from the fresh defaults.
		ReadPlayerPrefs();
		savedApplicationVersion = PlayerPrefs.GetString("applicationVersion", string.Empty);
		lastSavedScene = PlayerPrefs.GetString("lastSavedScene", string.Empty);
		difficulty = (GameDifficulty)PlayerPrefs.GetInt("difficulty", 0);
		StatsReset();
		ReadFULLStats();
	}

	public static string GetDifficultyFolder(GameDifficulty difficulty)
	{
		return difficulty.ToString();
	}

	public void ReadPlayerPrefs()
	{
		string l = PlayerPrefs.GetString("lang", string.Empty);
		// An empty value keeps the current language; a name outside Lang makes Enum.Parse throw.
		if (l != string.Empty) lang = (Lang)Enum.Parse(typeof(Lang), l);
		vibration = PlayerPrefs.GetInt("vibration", 1) == 1;
		notification = PlayerPrefs.GetInt("notification", 1) == 1;
		screen = PlayerPrefs.GetInt("screen", 1) == 1;
		menuPassed = PlayerPrefs.GetInt("menuPassed", 0) == 1;
		isLoggedIn = PlayerPrefs.GetInt("isLoggedIn", 0) == 1;
		allCreditsRead = PlayerPrefs.GetInt("allCreditsRead", 0) == 1;
		firstLoadDone = PlayerPrefs.GetInt("firstLoadDone", 0) == 1;
	}

	public void WritePlayerPrefs()
	{
		// NULL is stored as empty, so reading it back keeps the language already set, which is EN
		// for a new GameData.
		PlayerPrefs.SetString("lang", lang == Lang.NULL ? string.Empty : lang.ToString());
		PlayerPrefs.SetInt("vibration", vibration ? 1 : 0);
		PlayerPrefs.SetInt("notification", notification ? 1 : 0);
		PlayerPrefs.SetInt("screen", screen ? 1 : 0);
		PlayerPrefs.SetInt("menuPassed", menuPassed ? 1 : 0);
		PlayerPrefs.SetInt("isLoggedIn", isLoggedIn ? 1 : 0);
		PlayerPrefs.SetInt("allCreditsRead", allCreditsRead ? 1 : 0);
		PlayerPrefs.SetInt("firstLoadDone", firstLoadDone ? 1 : 0);
		PlayerPrefs.Save();
	}

	public void SaveApplicationVersion()
	{
		PlayerPrefs.SetString("applicationVersion", savedApplicationVersion);
		PlayerPrefs.Save();
	}

	// lives and bought lives belong to the lives timer: only it, deaths and purchases change them
	public void ReadFULLStats()
	{
		stats.lives = PlayerPrefs.GetInt("lives", heroDefaultStats.lives);
		stats.boughtLives = PlayerPrefs.GetInt("boughtLives", 0);
		// Invariant culture and the round-trip format keep the stored time exact across locales.
		lastLivesAddedTime = double.Parse(PlayerPrefs.GetString("lastLivesAddedTime", "0"), CultureInfo.InvariantCulture);
	}

	public void WriteFULLStats()
	{
		PlayerPrefs.SetInt("lives", stats.lives);
		PlayerPrefs.SetInt("boughtLives", stats.boughtLives);
		PlayerPrefs.SetString("lastLivesAddedTime", lastLivesAddedTime.ToString("R", CultureInfo.InvariantCulture));
		PlayerPrefs.Save();
	}

	public void StatsReset()
	{
		// The asset path uses the difficulty name, Normal or Hardcore, as its folder.
		BlakeData data = Resources.Load<BlakeData>(string.Format(BlakeData.resourceAssetPath, GetDifficultyFolder(difficulty)));
		heroDefaultStats = new HeroStats();
		heroDefaultStats.copyFrom(data.heroStats);
		// Lives survive the reset; every other stat returns to the difficulty's defaults.
		int lives = stats.lives;
		stats.copyFrom(heroDefaultStats);
		stats.lives = lives;
	}

	public void Reset()
	{
		currentScene = lastSavedScene = string.Empty;
		// Nothing is written here; Sync or SaveProgression stores the change.
		difficulty = GameDifficulty.Normal;
	}

	public void SaveProgression()
	{
		lastSavedScene = currentScene;
		WriteProgression();
	}

	public void Sync()
	{
		WritePlayerPrefs();
		WriteFULLStats();
		WriteProgression();
	}

	void WriteProgression()
	{
		PlayerPrefs.SetString("lastSavedScene", lastSavedScene);
		PlayerPrefs.SetInt("difficulty", (int)difficulty);
		PlayerPrefs.Save();
	}

	public SceneDescriptor getLastSavedScene()
	{
		return saveExists ? buildConfig.getSceneDescriptor(lastSavedScene) : null;
	}

	int SceneOrder(string fullName)
	{
		return gameScenes.FindIndex(s => s.fullName == fullName);
	}

	public bool IsLastSavedSceneOrAfter(SceneDescriptor scene)
	{
		// For example, with the two levels listed and level 1 saved, level 2 gives 1 >= 0. With no
		// save the right side is -1, so any scene passes, even an unlisted one.
		return SceneOrder(scene.fullName) >= SceneOrder(lastSavedScene);
	}

	public bool IsAfterLastSavedScene(SceneDescriptor scene)
	{
		return SceneOrder(scene.fullName) > SceneOrder(lastSavedScene);
	}

	public void Log()
	{
		Debug.Log("[GameData] lang " + lang + ", difficulty " + difficulty + ", scene " + currentScene + ", last saved " + lastSavedScene
			+ ", lives " + stats.lives + " + " + stats.boughtLives + ", hp " + stats.hp);
	}

	public void Destroy()
	{
		// Leaves instance alone if a newer GameData has replaced it.
		if (instance == this) instance = null;
	}
}
