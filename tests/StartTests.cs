/*
 * Tests of the first start, the intro, scene loading, asset-bundle versioning and the audio
 * library. StartAgainInFrench presets a French language and a finished first load, so the first
 * scene skips the warnings and the language choice. The start tests follow the spoken clips with
 * Play.Mark and WaitFor. The bundle test works on plain files under a fresh save folder. The
 * library test calls the components directly.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
	// A later start: the warnings and the language choice were done on an earlier one.
	static void StartAgainInFrench()
	{
		Play.Fresh();
		PlayerPrefs.SetString("lang", "FR");
		PlayerPrefs.SetInt("firstLoadDone", 1);
		Host.LoadScene(Scenes.First);
	}

	[Fact]
	public void FirstStartWarnsChoosesLanguageAndReachesTheMenu()
	{
		Play.Start();
		// Before any language is chosen, the warnings use the English clips, and the second
		// warning comes from the CheckInitConfigs source.
		Assert.True(Play.WaitFor("START_METTEZCASQUE_M_1_en", 5));
		Play.Press("return");
		Assert.True(Play.WaitFor("START_VOIXGAUCHE_M_1_en", 5));
		Assert.Contains(Host.Sounds, s => s.clip == "START_VOIXGAUCHE_M_1_en" && s.source == "CheckInitConfigs");
		Play.Press("return");
		Assert.True(Play.WaitFor("langue_en", 5));
		Play.Mark();
		Play.Press("right");
		Assert.True(Play.WaitFor("langue_fr", 5));
		Play.Press("return");
		Assert.True(Play.WaitFor("confirm_fr", 5));
		Play.Mark();
		// After French is chosen, the presentation and the loading clips use the French variants,
		// and the menu is in scene index 1.
		Assert.True(Play.WaitFor("bienvenue", 30));
		Assert.True(Play.Heard("present_fr"));
		Assert.True(Play.Heard("chargement_fr"));
		Assert.Equal(1, SceneConfig.current.currentSceneIndex);

		// A second start with the same save skips the warnings and the language choice; return skips the slideshow.
		Play.Start(Host.PersistentDataPath);
		Play.Mark();
		Assert.True(Play.WaitFor("bgm", 10));
		Play.Press("return");
		Assert.True(Play.WaitFor("bienvenue", 10));
		// These are substring checks on Said, so no clip with these names was played on the second
		// start.
		Assert.DoesNotContain("START_", Play.Said);
		Assert.DoesNotContain("langue", Play.Said);
		Assert.DoesNotContain("present", Play.Said);
		Assert.True(Play.Heard("chargement_fr"));
	}

	// Each slide is whole once faded in; stay times stored for fewer slides than the intro shows do not halt it.
	[Fact]
	public void TheIntroShowsEachSlideWholeAndPlaysOnWithFewerStayTimesThanSlides()
	{
		StartAgainInFrench();
		var intro = GameObject.Find("CanvasIntro").GetComponent<CanvasIntro>();
		// The private stay times are replaced by a single entry, while the intro shows more slides
		// than that.
		typeof(CanvasIntro).GetField("m_stayTimeArray", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(intro, new[] { 2f });
		intro.OnAfterDeserialize(); // as the engine does once it has read the stored fields
		Assert.True(Play.WaitFor("present", 10));
		// Once "present" is heard, its slide is fully opaque; later slides still follow and the
		// menu arrives.
		Assert.Equal(1, GameObject.Find("presentent").GetComponent<Image>().color.a);
		Assert.True(Play.WaitFor("partenaires", 10));
		Assert.True(Play.WaitFor("bienvenue", 30));
	}

	[Fact]
	public void SceneChangeGoesThroughTheLoaderAndPlaysBundleClipsInTheChosenLanguage()
	{
		StartAgainInFrench();
		Assert.True(Play.WaitFor("retourmenu2", 40));
		Play.Mark();
		GameController.current.LoadScene(Scenes.Level);
		Assert.True(Host.RunUntil(() => SceneConfig.current != null && SceneConfig.current.currentSceneIndex == 4, 20));
		// Loading a level goes through the loader's cue and the French loading clip before the
		// level's heartbeat loop starts, in exactly this order.
		Assert.Equal("loading_cue chargement_fr heartbeat_loop", Play.Said);
		Host.Run(3);
		Play.Mark();
		Play.Press("space");
		Assert.True(Play.WaitFor("louise_follow_fr", 3));
		// Holding up for 2 s walks far enough to play a grass step.
		Play.Press("up", 2);
		Assert.True(Play.Heard("step_grass"));
	}

	[Fact]
	public void BundleUpdateKeepsUnchangedBundlesAndDropsOldVersionFolders()
	{
		string root = Path.Combine(Play.Fresh(), "bundles") + "/";
		foreach (string f in new[] { "0.8/level1.commun", "0.9/level1.commun", "0.9/level1.en", "0.9/prologue.commun", "1.0/level1.en" })
		{
			Directory.CreateDirectory(Path.GetDirectoryName(root + f));
			// Each file holds its own relative path, so the copy found afterwards shows which
			// version it came from.
			File.WriteAllText(root + f, f);
		}
		AssetBundleVersioning.ApplyAssetBundleDifference(root, "0.9", "1.0");
		// Updating from 0.9 to 1.0 leaves only the 1.0 folder. The unchanged level1.commun is
		// copied in from 0.9, 1.0 keeps its own level1.en, and prologue.commun is not carried
		// over.
		Assert.Equal(new[] { "1.0" }, Directory.GetDirectories(root).Select(Path.GetFileName));
		Assert.Equal(new[] { "level1.commun", "level1.en" }, Directory.GetFiles(root + "1.0").Select(Path.GetFileName).OrderBy(n => n));
		Assert.Equal("0.9/level1.commun", File.ReadAllText(root + "1.0/level1.commun"));
		Assert.Equal("1.0/level1.en", File.ReadAllText(root + "1.0/level1.en"));

		// A bundle modified in a version between the two is not taken as unchanged since the older one.
		var sum = ScriptableObject.CreateInstance<AssetBundlesDiffFile>();
		sum.diffs = new List<AssetBundleDiff>();
		foreach (var type in new[] { AssetBundleDiff.AssetBundleDiffType.NEW, AssetBundleDiff.AssetBundleDiffType.MODIFIED, AssetBundleDiff.AssetBundleDiffType.UNCHANGED })
		{
			var diff = ScriptableObject.CreateInstance<AssetBundlesDiffFile>();
			diff.diffs = new List<AssetBundleDiff> { new AssetBundleDiff { assetBundleName = "level1.en", diffType = type } };
			// Concatenating NEW, MODIFIED then UNCHANGED for one bundle name must give a single
			// entry, and that entry stays MODIFIED.
			sum = AssetBundlesDiffFile.Concat(sum, diff);
		}
		Assert.Equal(AssetBundleDiff.AssetBundleDiffType.MODIFIED, sum.diffs.Single().diffType);
	}

	[Fact]
	public void ALibraryKeepsTheRestOfACategoryAndAClipWithoutItsClipHasNoName()
	{
		Play.Start();
		Host.Step();
		var library = GameObject.Find("Sounds Generic").GetComponent<EmbedAudioLibrary>();
		EmbedAudioClip wind1 = new EmbedAudioClip { name = "wind_1", category = "wind" }, wind2 = new EmbedAudioClip { name = "wind_2", category = "wind" };
		library.Add(wind1);
		library.Add(wind2);
		library.Remove(wind1);
		// After wind_1 is removed, wind_2 is the only clip left in its category, so the random
		// pick must return it.
		Assert.Same(wind2, library.getRandomSoundByCategory("wind"));
		// An ExternAudioClip with only a default path converts to a null string.
		Assert.Null((string)new ExternAudioClip { m_defaultAudioClipPath = "Audio/intro.wav" });
	}
}
