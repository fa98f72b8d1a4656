/*
 * Tests for the main menu that play it the way a player does: they press keys, let the engine run,
 * then compare the names of the clips it spoke with the expected ones. ToMenu starts a later run
 * in English by presetting the PlayerPrefs the first scene reads, and To steps right through the
 * entries until a name is heard. Each check is preceded by Play.Mark, so Heard, WaitFor and Said
 * only look at sounds played after it. Static state such as Host.HostMap, Console.Out and the
 * GameController flags carries from one test to the next. Tests that need the network start a
 * local BackendServer through Backend and dispose of it with using.
 */
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using Prime31;
using UnityEngine;
using Xunit;

public class MenuTests
{
	// A later start in English (warnings, language and menu instructions done before) up to the first menu entry.
	static void ToMenu(bool bypassLangCheck = true)
	{
		// The PlayerPrefs must be set after Fresh, which resets the engine, and before LoadScene,
		// so that the first scene finds them already set.
		Play.Fresh();
		PlayerPrefs.SetString("lang", "EN");
		PlayerPrefs.SetInt("firstLoadDone", 1);
		PlayerPrefs.SetInt("menuPassed", 1);
		Host.LoadScene(Scenes.First);
		Assert.True(Host.RunUntil(() => GameObject.Find("ABLInit"), 30));
		// When the check is not bypassed, nothing is awaited here, and the caller waits for the
		// language prompt or the menu itself.
		GameObject.Find("ABLInit").GetComponent<ABLInit>().bypassLangCheck = bypassLangCheck;
		if (bypassLangCheck) Assert.True(Play.WaitFor("speech_nouveaujeu", 10));
	}

	// Moves right along the menu until the entry's name is spoken.
	static void To(string clip)
	{
		// The loop makes at most 12 presses, 1.5 s apart. Heard is tested after each press against
		// the sounds played since that press, so an entry spoken earlier does not end the loop.
		for (int i = 0; i < 12 && !Play.Heard(clip); i++) { Play.Mark(); Play.Press("right"); Host.Run(1.5f); }
		Assert.True(Play.Heard(clip));
	}

	static BackendServer Backend()
	{
		// The server is given port 0, and the host map below uses server.Port as read after Start,
		// so it points at whatever port the server reports.
		var server = new BackendServer(0, Path.Combine(Play.DataDir, "backend"));
		server.Start();
		// Both host names lead to the same local server, which serves the login check and the
		// language list.
		Host.HostMap["backend.example"] = Host.HostMap["labs.example"] = "127.0.0.1:" + server.Port;
		return server;
	}

	[Fact]
	public void MainMenuSpeaksAndMovesWithTheKeys()
	{
		Play.Start();
		// Return is pressed once a second, up to 30 times, to get through the warnings, the
		// language choice and the intro until the welcome is heard.
		for (int i = 0; i < 30 && !Play.Heard("bienvenue"); i++) { Play.Press("return"); Host.Run(1); }
		Play.Mark();
		Assert.True(Play.WaitFor("speech_nouveaujeu", 20));
		Assert.Equal("instruction_selectionner instruction_retourner retourmenu retourmenu2 selection speech_menuprincipal speech_nouveaujeu", Play.Said);
		Play.Mark();
		foreach (var key in new[] { "right", "right", "left" }) { Play.Press(key); Host.Run(1.5f); }
		// Each move plays a direction sound followed by the new entry's name. Right, right, left
		// goes from new game to language, then to settings, then back to language.
		Assert.Equal("gauche-droite langue gauche-droite speech_parametres droite-gauche langue", Play.Said);
		Play.Press("right");
		Play.Mark();
		// Return enters the settings entry, so "selection" is followed by the name of its first
		// child.
		Play.Press("return");
		Host.Run(2);
		Assert.Equal("selection speech_volume", Play.Said);
		Play.Mark();
		// Space speaks the current entry again and does not move.
		Play.Press("space");
		Host.Run(2);
		Assert.Equal("speech_volume", Play.Said);
		Play.Mark();
		// Up leaves the submenu, playing "retour" and the parent entry's name.
		Play.Press("up");
		Host.Run(2);
		Assert.Equal("retour speech_parametres", Play.Said);
	}

	// A sound missing from the menu's libraries is skipped; an entry whose children are all hidden validates as a leaf.
	[Fact]
	public void AMissingSoundOrHiddenChildrenLeaveTheMenuWorking()
	{
		// menuPassed is left unset, so the menu's own instructions still play and its sounds are
		// loaded while the test waits.
		Play.Fresh();
		PlayerPrefs.SetString("lang", "EN");
		PlayerPrefs.SetInt("firstLoadDone", 1);
		Host.LoadScene(Scenes.First);
		Assert.True(Host.RunUntil(() => GameObject.Find("ABLInit"), 30));
		var sounds = AudioManager.instance;
		var speech = sounds.getSoundCategoryList("speech");
		speech.Remove(sounds.getSoundByName("droite-gauche"));
		sounds.soundByName.Remove("droite-gauche");
		speech.Remove(sounds.getSoundByName("selection")); // in another category, so found only among the sounds the menu adds
		Play.Mark();
		Assert.True(Play.WaitFor("speech_nouveaujeu", 30));
		Assert.True(Play.Heard("selection"));
		Play.Mark();
		// Left from the first entry reaches quit, and the menu keeps working even though the
		// left-move sound "droite-gauche" has been removed.
		Play.Press("left");
		Assert.True(Play.WaitFor("speech_quitter", 3));

		var tree = new datastructure.TreeStructure();
		var entry = new datastructure.TreeNode { name = "entry" };
		bool validated = false;
		entry.onValidate = node => validated = true;
		tree.root.AddChild(entry);
		entry.AddChild(new datastructure.TreeNode { name = "hidden" });
		// Two Downs follow. The first enters entry from the root. The second finds only a hidden
		// child, so entry stays current and its onValidate runs, as the asserts require.
		tree.Hide("hidden");
		tree.Down();
		tree.Down();
		Assert.Same(entry, tree.currentNode);
		Assert.True(validated);
	}

	[Fact]
	public void StoreRefusesTheUnpaidPurchaseAndReturnsToTheMenu()
	{
		ToMenu();
		To("buy");
		Play.Mark();
		Play.Press("return");
		// Return on "buy" opens the store, which first speaks "inappGold"; right moves to the
		// second product.
		Assert.True(Play.WaitFor("inappGold", 5));
		Play.Press("right");
		Assert.True(Play.WaitFor("inapp2", 5));
		Play.Mark();
		Play.Press("return");
		// Without a paid store, the purchase is refused, the menu comes back to "buy", and
		// boughtLives stays 0.
		Assert.True(Play.WaitFor("achatindisponible", 5));
		Play.Mark();
		Assert.True(Play.WaitFor("buy", 5));
		Assert.Equal(0, GameData.instance.stats.boughtLives);
		Play.Mark();
		Play.Press("right");
		Assert.True(Play.WaitFor("credits", 3));
	}

	// What a paid store sends: its own success event, raised here by the test alone.
	static void Paid(string storeEvent, GooglePurchase purchase) =>
		((Action<GooglePurchase>)typeof(GoogleIABManager).GetField(storeEvent, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))?.Invoke(purchase);

	[Fact]
	public void PaidPurchaseAddsTheBoughtLivesAndRecordsTheSale()
	{
		ToMenu();
		To("buy");
		Play.Press("return");
		Assert.True(Play.WaitFor("inappGold", 5));
		// The product list is read from InAppMenu's private field. The index used below depends on
		// the order in which the store was asked for the products.
		var skus = (List<GoogleSkuInfo>)typeof(InAppMenu).GetField("_skus", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(InAppMenu.instance);
		var purchase = new GooglePurchase { productId = skus[2].productId }; // the five-lives pack, third of the products the store asks for
		Paid("purchaseSucceededEvent", purchase);
		Host.Run(0.5f);
		// A successful purchase alone adds nothing; the lives are only counted once the consume
		// event arrives.
		Assert.Equal(0, GameData.instance.stats.boughtLives);
		Play.Mark();
		Paid("consumePurchaseSucceededEvent", purchase);
		Assert.Equal(5, GameData.instance.stats.boughtLives);
		// The total is spoken with two digits, so 7 lives give "M_VIES_COMPTE_M_07" and 12 give
		// "M_VIES_COMPTE_M_12".
		Assert.True(Play.WaitFor("M_VIES_COMPTE_M_" + GameData.instance.stats.totalLives.ToString("D2"), 5));
		Assert.Contains("inapp buy=EN_5_vies systemLang=English", UnityEngine.Analytics.Analytics.Events);
	}

	[Theory]
	[InlineData("player@example.com", "inscriptionvalide", "check player@example.com")]
	[InlineData("stranger@example.com", "inscriptionimpossible", "check stranger@example.com")]
	[InlineData("not-an-address", "inscriptionimpossible", null)]
	public void LoginChecksTheAddressWithTheBackerService(string mail, string answer, string request)
	{
		using var server = Backend();
		var log = new StringWriter();
		var console = Console.Out;
		// Console output is captured to check which requests reached the backend. The finally
		// restores the console even when an assert fails.
		Console.SetOut(log);
		try
		{
			ToMenu();
			To("login");
			Play.Press("return");
			Host.Run(0.5f);
			Play.Mark();
			Host.TypeText(mail);
			Assert.True(Play.WaitFor(answer, 5));
			Play.Mark();
			// Whatever the answer, the menu returns to the login entry, and the user is not left
			// logged in.
			Assert.True(Play.WaitFor("login", 5));
			Play.Press("left");
			Assert.True(Play.WaitFor("credits", 3));
		}
		finally { Console.SetOut(console); }
		// A malformed address must give no backend line at all; the other cases must send a check
		// carrying the address.
		if (request == null) Assert.DoesNotContain("[backend]", log.ToString());
		else Assert.Contains("[backend] " + request, log.ToString());
		Assert.False(GameController.USER_LOGGED_IN);
	}

	[Fact]
	public void QuitAsksForConfirmation()
	{
		ToMenu();
		To("speech_quitter");
		Play.Mark();
		Play.Press("return");
		Assert.True(Play.WaitFor("really_quit", 3));
		Play.Mark();
		// Up cancels the confirmation and returns the menu to its first entry, without requesting
		// a quit.
		Play.Press("up");
		Assert.True(Play.WaitFor("speech_nouveaujeu", 3));
		Assert.False(Host.QuitRequested);
		To("speech_quitter");
		Play.Press("return");
		Assert.True(Play.WaitFor("really_quit", 3));
		Play.Press("return");
		Assert.True(Host.QuitRequested);
		Assert.Contains("quit systemLang=English", UnityEngine.Analytics.Analytics.Events);
	}

	[Fact]
	public void CreditsScrollWithTheirDialogueThenReturnToTheMenu()
	{
		ToMenu();
		To("credits");
		Play.Mark();
		Play.Press("return");
		Assert.True(Play.WaitFor("credits_music", 10));
		// After 9 s, space is pressed while the credits play from the menu. This leaves the
		// effects sound unmuted and lets the dialogue be heard.
		Host.Run(9);
		Play.Press("space");
		Assert.False(GameController.current.audioSFX.mute);
		Assert.True(Play.Heard("credits_dialogue"));
		Play.Mark();
		// When the credits end, the menu comes back with its welcome and the credits are recorded
		// as read.
		Assert.True(Play.WaitFor("bienvenue", 30));
		Assert.True(GameData.instance.allCreditsRead);
	}

	[Fact]
	public void TapTogglesTheCreditsVoiceOutsideTheMenu()
	{
		ToMenu();
		Host.LoadScene(Scenes.Credits);
		var game = GameController.current;
		Host.Run(8.2f);
		// With the Credits scene loaded directly, the cinematic track is at 0.1 after 8.2 s. Each
		// tap then swaps the muted effects and the lowered cinematic volume, and a second tap
		// restores both.
		Assert.Equal(0.1f, game.audioCinematic.volume);
		Play.Press("space");
		Assert.True(game.audioSFX.mute);
		Assert.NotEqual(0.1f, game.audioCinematic.volume);
		Host.Run(0.5f);
		Play.Press("space");
		Assert.False(game.audioSFX.mute);
		Assert.Equal(0.1f, game.audioCinematic.volume);
	}

	[Fact]
	public void OnlineLanguageSetupListsTheServersLanguagesAndStoresTheChoice()
	{
		Host.HostMap["labs.example"] = "127.0.0.1:1"; // no language server: the menu comes all the same
		ToMenu(false);
		Assert.True(Play.WaitFor("speech_nouveaujeu", 10));
		Assert.Equal(Lang.EN, GameData.instance.lang);

		using var server = Backend();
		// The second start finds the backend's language list. It offers Francais first, so right
		// then left comes back to it before return confirms.
		ToMenu(false);
		Assert.True(Play.WaitFor("Francais", 10));
		Play.Press("right");
		Assert.True(Play.WaitFor("English", 3));
		Play.Press("left");
		Play.Mark();
		Play.Press("return");
		Assert.True(Play.WaitFor("bienvenue", 5));
		// The choice is applied to GameData and also stored in PlayerPrefs, where a later start
		// reads it.
		Assert.Equal(Lang.FR, GameData.instance.lang);
		Assert.Equal("FR", PlayerPrefs.GetString("lang"));
	}
}
