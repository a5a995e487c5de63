using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The game in progress (new game, locations, map, inventory, variables, save, load,
/// continue, F2P), played through the example's scenes and input lines.
/// </summary>
public class GameStateTests
{
	/// <summary>
	/// Always starts as a desktop host, not a mobile one. The returned folder lets a test start
	/// again on the same saves and PlayerPrefs.
	/// </summary>
	static string Start(string dataPath = null)
	{
		return Game.Start(false, dataPath);
	}

	static string Look()
	{
		return Game.Do("look");
	}

	static bool Shown(string path)
	{
		var go = Commands.Find(path);
		// Uses activeInHierarchy, not activeSelf, so an object under a hidden parent counts as not
		// shown. A path that finds nothing is also not shown.
		return null != go && go.activeInHierarchy;
	}

	/// <summary>Classic: the star opened on the key, "take", the key: petka takes iKEY.</summary>
	static void TakeKey()
	{
		// The second tap at 740 100 applies "take" to the key. The 5 s wait leaves time for the
		// pick-up before the next step.
		Game.Do("rtap 740 100", "wait 0.5", "tap ui/Star/take", "wait 0.3", "tap 740 100", "wait 5");
	}

	/// <summary>Classic: "move" from the star, then TRANSITION_02 of Location01 (above its locator).</summary>
	static void GoToLocation02()
	{
		Game.Do("rtap 640 600", "wait 0.5", "tap ui/Star/move", "wait 0.3", "tap 1260 300", "wait 12");
	}

	/// <summary>Classic: speak to grandpa, ask "where are we" (it removes itself), then "bye".</summary>
	static void AskGrandpaWhereWeAre()
	{
		// Choose reads the positions of the dialog's lines, so the 8 s wait must let the dialog
		// open before Choose(0).
		Game.Do("rtap 640 360", "wait 0.5", "tap ui/Star/speak", "wait 0.5", "tap Things/SORTED/grandpa", "wait 8");
		Game.Choose(0);
		Game.Do("wait 10");
		// Index 1 is "bye" only because the first question has just removed itself: the items left
		// are D_GRANDPA_Q2 and D_GRANDPA_BYE.
		Game.Choose(1);
		Game.Do("wait 6");
	}

	static void AssertGrandpaOffersNoMoreWhereWeAre()
	{
		// Dialog ids are the hash codes of their names, so the expected list is built the same
		// way. The order counts: Q2 comes before BYE.
		Assert.Equal(new[] { "D_GRANDPA_Q2".GetHashCode(), "D_GRANDPA_BYE".GetHashCode() }, Main.scene.Dialogs().GetItemsDialog("D_GRANDPA".GetHashCode()));
	}

	/// <summary>The Case opened and closed (the screenshot is taken), then settings, Save game, the slot.</summary>
	static void Save(int slot)
	{
		Game.Do("press Case", "wait 1", "press Case", "wait 1", "press Settings", "wait 1", "tap ui/SettingsMenu/SaveGame", "wait 1", "tap ui/SaveLoadMenu/Slot" + slot, "wait 1");
	}

	/// <summary>Types a script in the Case's console and runs it.</summary>
	static void Console(string text)
	{
		// caps follows the console's caps key. It starts off and is switched back off at the end,
		// so each call begins in lower case.
		bool caps = false;
		Game.Do("press Case", "wait 1", "tap ui/Case/HideConsole", "wait 1");
		// the console keeps the last text typed
		foreach (char c in Commands.Find("ui/Console/TextConsole").GetComponent<TextMesh>().text)
			Game.Do("tap ui/Console/BackSpace");
		// Each character left in the field gets one BackSpace, which empties it before the new
		// text.
		foreach (char c in text)
		{
			// Caps is tapped only when a letter's case differs from the current state. For "set
			// MAPVZRIV" it goes on at M and stays on to the end.
			if (char.IsLetter(c) && char.IsUpper(c) != caps)
			{
				caps = !caps;
				Game.Do("tap ui/Console/CapsText");
			}
			// A space taps the Space key; every other character is tapped by its lower-case name.
			Game.Do("tap ui/Console/" + (' ' == c ? "Space" : char.ToLower(c).ToString()));
		}
		if (caps)
			Game.Do("tap ui/Console/CapsText");
		Game.Do("tap ui/Console/Execute", "wait 1");
	}

	static void QuitToMainMenu()
	{
		// QuitGame here leaves the game for the main menu, not the program.
		Game.Do("press Settings", "wait 1", "tap ui/SettingsMenu/QuitGame", "wait 1");
	}

	//------------------------------------------------------------------------
	//  Jobs

	[Fact]
	public void NewGameAsksWhenAGameExistsThenStartsTheFirstLocationAfresh()
	{
		Start();
		Game.NewGame();
		Game.Do("wait 8");
		TakeKey();
		QuitToMainMenu();

		// With a game in progress, New game first asks: No goes back to the main menu, and Yes
		// goes on to the choice of controls.
		Game.Do("tap ui/mainMenu/MAIN/NewGame", "wait 1");
		Assert.True(Shown("ui/mainMenu/sureMenu"));
		Game.Do("tap ui/mainMenu/sureMenu/No", "wait 1");
		Assert.True(Shown("ui/mainMenu/MAIN/NewGame"));
		Game.Do("tap ui/mainMenu/MAIN/NewGame", "wait 1", "tap ui/mainMenu/sureMenu/Yes", "wait 1");
		Assert.True(Shown("ui/mainMenu/controlMenu"));
		// Looks are taken between the skips and waits, so the start scenario's speech is caught
		// while it is on screen.
		string seen = Game.Do("tap ui/mainMenu/controlMenu/Easy", "wait 1", "tap ui/videoPanel/Skip", "wait 0.5", "look",
			"tap ui/videoPanel/Skip", "wait 0.5", "look", "wait 1", "look", "wait 2", "look");

		Assert.Equal(UIInterfaceType.kiddy, Main.instance.SettingsGetInterface());
		Assert.Equal((int)UIInterfaceType.kiddy, PlayerPrefs.GetInt("Interface"));
		Assert.Equal("Location01", Main.scene.GetLocationName());
		// The key taken before quitting is back in its place: the new game starts with an empty
		// inventory.
		Assert.Empty(Main.instance.InventoryGetNames());
		Assert.Contains("Things/key", Look());
		// the start scenario speaks, the default one puts grandpa on the bench
		Assert.Contains("Ну вот мы и в деревне", seen);
		Assert.Contains("grandpa/model (140,330)", Look());
	}

	[Fact]
	public void WalkingOntoATransitionLoadsTheLocationAtTheWayBackAndPlaysTheEndScenarioLeft()
	{
		Start();
		Game.NewGame();
		Game.Do("wait 8");
		// 1260 300 lies over TRANSITION_02 at the right edge. Half a second after the tap,
		// Location02 is already loaded.
		string seen = Game.Do("tap 1260 300", "wait 0.5", "look");

		Assert.Equal("Location02", Main.scene.GetLocationName());
		Assert.Equal("Location02", Main.instance.StatesFindCurrentSceneName());
		Assert.Equal("Location01", Main.instance.GetPreviousLocationName());
		// Leaving a location stores its whole state. A later visit and a save both rely on it.
		Assert.True(Main.instance.StatesFindCompletelyStoredLocationState("Location01"));
		// entered at the locator of TRANSITION_01, the way back
		var locator = GameObject.Find("TRANSITION_01").transform.Find("locator").position;
		// Precision 1 compares the two x values rounded to one decimal place.
		Assert.Equal(locator.x, GameObject.Find("petka").transform.position.x, 1);
		Assert.Contains("Пошли, Петька, время не ждёт.", seen);
	}

	[Fact]
	public void MapShowsTheOverlaysOfTheVariablesAndLoadsALocation()
	{
		Start();
		Game.NewGame();
		Game.Do("wait 8", "press Case", "wait 1", "tap ui/Case/Map", "wait 1");
		// With no map variable set, the LOC21a overlay shows and PALM does not. Setting MAPPALMA
		// swaps them.
		Assert.True(Shown("ui/Map1/LOC21a"));
		Assert.False(Shown("ui/Map1/PALM"));
		Game.Do("rtap ui/Map1", "wait 0.5");

		Console("set MAPPALMA");
		Game.Do("press Case", "wait 1", "tap ui/Case/Map", "wait 1");
		Assert.True(Shown("ui/Map1/PALM"));
		Assert.False(Shown("ui/Map1/LOC21a"));
		Assert.False(Shown("ui/Map1/TRASH"));

		// Map1 hides its F2P button whenever it shows.
		Assert.False(Shown("ui/Map1/F2PMapX2"));
		// Tapping a location on the map loads it and closes the map.
		Game.Do("tap ui/Map1/LOC02", "wait 3");
		Assert.Equal("Location02", Main.scene.GetLocationName());
		Assert.False(Shown("ui/Map1"));
	}

	[Fact]
	public void CaseShowsTheItemsTakenAndSelectsThemInClassic()
	{
		Start();
		Game.NewGame();
		Game.Do("wait 8");
		TakeKey();
		Assert.Equal(new[] { "iKEY" }, Main.instance.InventoryGetNames());
		Assert.NotNull(Main.instance.InventoryFind("iKEY".GetHashCode()));
		Assert.Null(Main.instance.InventoryFind("iBOTTLE".GetHashCode()));
		// InventoryFind answers only for items held; InventoryFindType answers for any known item
		// type, held or not.
		Assert.NotNull(Main.instance.InventoryFindType("iBOTTLE".GetHashCode()));

		Game.Do("press Case", "wait 1", "move ui/Case/Item1");
		Assert.Contains("ui/Case/Item1 (290,100) sprite iKEY", Look());
		Assert.Contains("label \"Ключ\"", Look());
		// scrolling stops at the last item
		Game.Do("tap ui/Case/ScrollR", "wait 0.5");
		Assert.True(Shown("ui/Case/Item1"));
		// watch -> the item's INFO_ text
		Game.Do("press Case", "wait 1", "rtap 640 400", "wait 0.5", "tap ui/Star/watch", "wait 0.3", "press Case", "wait 1");
		Assert.Contains("Старый ржавый ключ.", Game.Do("tap ui/Case/Item1", "wait 1", "look"));
		// take -> the key is the cursor and is given to the door
		Game.Do("tap 640 600", "wait 1", "press Case", "wait 1", "rtap 640 400", "wait 0.5", "tap ui/Star/take", "wait 0.3", "press Case", "wait 1", "tap ui/Case/Item1", "wait 0.5", "tap 640 600", "wait 1");
		Assert.Contains("Ключ не подходит к этой двери.", Game.Do("tap Things/door", "wait 3", "look"));
	}

	[Fact]
	public void ChipperPicksVaslyAndHintReadsTheNextHintOfTheLocation()
	{
		Start();
		Game.NewGame(easy: true);
		Game.Do("wait 8", "press Case", "wait 1", "tap ui/Case/Chipper", "wait 0.5");
		// Chipper toggles the action between toVich and toWalk, and shows chipperOn while it is
		// on.
		Assert.Equal(Assets.Project.Scripts.Base.Scenario.Action.toVich, Main.ui.GetAction());
		Assert.Contains("chipperOn", Look());
		Game.Do("tap ui/Case/Chipper", "wait 0.5");
		Assert.Equal(Assets.Project.Scripts.Base.Scenario.Action.toWalk, Main.ui.GetAction());

		Assert.Contains("Поговорите с дедом на скамейке.", Game.Do("tap ui/Case/Hint", "wait 1", "look"));
		// After the first hint is closed with a tap, asking again gives Location01's next hint,
		// not the same one.
		Game.Do("tap 640 600", "wait 1");
		Assert.Contains("Возле костра в траве лежит ключ.", Game.Do("tap ui/Case/Hint", "wait 1", "look"));
	}

	[Fact]
	public void ScriptsSetAndResetVariables()
	{
		Start();
		Game.NewGame();
		Game.Do("wait 8");
		Console("set MAPVZRIV");
		Assert.True(Main.instance.VariablesFind("MAPVZRIV".GetHashCode()));
		Console("reset MAPVZRIV");
		Assert.False(Main.instance.VariablesFind("MAPVZRIV".GetHashCode()));
	}

	[Fact]
	public void SaveWritesTheStateAndTheScreenshotAndTheMenuShowsTheTimeStamp()
	{
		string data = Start();
		Game.NewGame();
		Game.Do("wait 8");
		Save(2);

		Assert.True(File.Exists(Path.Combine(data, "save2.xml")));
		// LoadImage returning true checks that shot2.png is a readable image, not only that the
		// file exists.
		Assert.True(new Texture2D(1, 1).LoadImage(File.ReadAllBytes(Path.Combine(data, "shot2.png"))));
		Game.Do("tap ui/SettingsMenu/SaveGame", "wait 1");
		string seen = Look();
		Assert.Contains("ui/SaveLoadMenu/SSlot2", seen);
		// The menu numbers slots from one, and slot 0 is the autosave. Slot 2 shows as "3." with
		// the date and time of the save; the empty slot 0 shows as "1. Пусто" with the autosave
		// note.
		Assert.Matches("Slot2 .* \"3\\. \\d\\d\\.\\d\\d\\.\\d{4} \\d\\d:\\d\\d\"", seen);
		Assert.Contains("\"1. Пусто\\n(автосохранение)\"", seen);
	}

	[Fact]
	public void ContinueResumesTheGameLeftForTheMainMenuAcrossARestartThenAsksToRate()
	{
		string data = Start();
		Game.Do("wait 5");
		Assert.False(Main.instance.CanContinueGame());
		Assert.True(Shown("ui/mainMenu/MAIN/continueGameGrayed"));
		Game.NewGame();
		Game.Do("wait 8");
		GoToLocation02();
		QuitToMainMenu();
		// Quitting to the menu unloads the scene, yet Continue is offered.
		Assert.Null(Main.scene);
		Assert.True(Shown("ui/mainMenu/MAIN/ContinueGame"));
		Assert.True(Main.instance.CanContinueGame());
		Game.Do("tap ui/mainMenu/MAIN/ContinueGame", "wait 3");
		Assert.Equal("Location02", Main.scene.GetLocationName());

		// A second start on the same folder, this time as a mobile host, stands for a restart.
		// Continue must rebuild the game from what was written, and RateUs then shows.
		Game.Start(true, data);
		Game.Do("wait 5", "tap ui/mainMenu/MAIN/ContinueGame", "wait 3");
		Assert.Equal("Location02", Main.scene.GetLocationName());
		Assert.Equal("Location01", Main.instance.GetPreviousLocationName());
		Assert.True(Shown("ui/RateUs"));
	}

	[Fact]
	public void StatesAnswerFromTheGameInProgress()
	{
		Start();
		Game.Do("wait 5");
		Assert.False(Main.instance.StatesCanPlayGame());
		Assert.False(Main.instance.StatesCanStoreOrSave());
		Assert.Null(Main.instance.StatesFindCurrentSceneName());
		Game.NewGame();
		// the start scenario runs: no playing, no saving
		Assert.False(Main.instance.StatesCanPlayGame());
		Assert.False(Main.instance.StatesCanStoreOrSave());
		// Slot 3 is still empty here. After Save(3) it can be loaded, while slot 4, never written,
		// cannot.
		Assert.False(Main.instance.StatesCanLoad(3));
		Game.Do("wait 8");
		Assert.True(Main.instance.StatesCanPlayGame());
		Assert.True(Main.instance.StatesCanStoreOrSave());
		Assert.Equal("Location01", Main.instance.StatesFindCurrentSceneName());
		Save(3);
		Assert.True(Main.instance.StatesCanLoad(3));
		Assert.False(Main.instance.StatesCanLoad(4));
	}

	[Fact]
	public void F2PWindowsTakeTheBuyTapAndABoughtGameClosesThemAndGoesToLocation29()
	{
		Start();
		Game.NewGame();
		// Nothing in this version shows F2PWindow (Map1 hides F2PMapX2): it is shown as its button would.
		Game.Do("wait 8");
		Main.ui.GetControl("F2PWindow").Show(true);
		Game.Do("wait 1", "tap ui/F2PWindow/Buy", "wait 1");
		Assert.True(Shown("ui/F2PWindow"));
		Assert.False(Main.instance.buyFullVersion);
		// The flag is set back in finally, so a failed assertion does not leave the full version
		// bought for the rest of the test.
		try
		{
			Main.instance.buyFullVersion = true;
			Game.Do("wait 1");
			Assert.False(Shown("ui/F2PWindow"));
		}
		finally
		{
			Main.instance.buyFullVersion = false;
		}

		Console("f2p");
		Assert.True(Shown("ui/F2PWindow2"));
		Game.Do("tap ui/F2PWindow2/Buy", "wait 1");
		// The Buy tap alone changes nothing. Only the bought flag closes the window, and with it
		// the game moves from Location01 to Location29.
		Assert.True(Shown("ui/F2PWindow2"));
		Assert.Equal("Location01", Main.scene.GetLocationName());
		try
		{
			Main.instance.buyFullVersion = true;
			Game.Do("wait 3");
		}
		finally
		{
			Main.instance.buyFullVersion = false;
		}
		Assert.False(Shown("ui/F2PWindow2"));
		Assert.Equal("Location29", Main.scene.GetLocationName());
		// map part two: the plane follows CRASHPLANE
		Game.Do("wait 8", "press Case", "wait 1", "tap ui/Case/Map", "wait 1");
		Assert.True(Shown("ui/Map2/PLANE-LEFT"));
		Assert.False(Shown("ui/Map2/PLANE-RIGHT"));
	}

	//------------------------------------------------------------------------
	//  Rules

	[Fact]
	public void SaveAndLoadRestoreLocationInventoryVariablesAndObjectsInAFreshStartAndRedirectTheAutosave()
	{
		string data = Start();
		Game.NewGame();
		Game.Do("wait 8");
		TakeKey();
		AskGrandpaWhereWeAre();
		GoToLocation02();
		Console("set MAPVZRIV");
		Save(4);
		QuitToMainMenu();

		// A new start on the same folder, so the load of slot 4 has to come from what Save wrote.
		Game.Start(false, data);
		Game.Do("wait 5", "tap ui/mainMenu/MAIN/LoadGame", "wait 1", "tap ui/SaveLoadMenu/Slot4", "wait 3");
		Assert.Equal("Location02", Main.scene.GetLocationName());
		Assert.Equal(new[] { "iKEY" }, Main.instance.InventoryGetNames());
		Assert.True(Main.instance.VariablesFind("MAPVZRIV".GetHashCode()));
		Assert.True(Main.instance.StatesFindCompletelyStoredLocationState("Location01"));
		// After the load, the autosave slot 0 holds the same file as the slot that was loaded.
		Assert.Equal(File.ReadAllText(Path.Combine(data, "save4.xml")), File.ReadAllText(Path.Combine(data, "save0.xml")));
		// Location01 comes back with the key gone
		Game.Do("wait 8", "tap 60 300", "wait 8");
		Assert.Equal("Location01", Main.scene.GetLocationName());
		Assert.DoesNotContain("Things/key", Look());
		AssertGrandpaOffersNoMoreWhereWeAre();
	}

	[Fact]
	public void AnEmptySlotShowsEmptyAndCannotLoad()
	{
		Start();
		Game.Do("wait 5", "tap ui/mainMenu/MAIN/LoadGame", "wait 1");
		Assert.Contains("\"2. Пусто\"", Look());
		// Tapping the empty slot 1 loads nothing: the menu stays open and no scene exists.
		Game.Do("tap ui/SaveLoadMenu/Slot1", "wait 3");
		Assert.True(Shown("ui/SaveLoadMenu"));
		Assert.Null(Main.scene);
		// Switching the language in settings relabels the empty slots, from Пусто to Empty.
		Game.Do("tap ui/SaveLoadMenu/Back", "wait 1", "tap ui/mainMenu/MAIN/Settings", "wait 1", "tap ui/SettingsMenu/Language", "wait 0.5",
			"tap ui/SettingsMenu/LoadGame", "wait 1");
		Assert.Contains("\"2. Empty\"", Look());
	}

	[Fact]
	public void ARevisitedLocationKeepsItsStateAndSkipsItsStartScenario()
	{
		Start();
		Game.NewGame();
		Game.Do("wait 8");
		TakeKey();
		AskGrandpaWhereWeAre();
		GoToLocation02();
		// The revisit must not replay the start scenario's speech, while grandpa is still on the
		// bench.
		string seen = Game.Do("tap 60 300", "wait 0.5", "look", "wait 1", "look", "wait 2", "look");
		Assert.Equal("Location01", Main.scene.GetLocationName());
		Assert.DoesNotContain("Things/key", Look());
		Assert.DoesNotContain("Ну вот мы и в деревне", seen);
		Assert.Contains("grandpa/model (140,330)", Look());
		AssertGrandpaOffersNoMoreWhereWeAre();
	}
}
