/*
 * Drives the game with xUnit facts. Each fact starts a new game, lets the first location's start
 * scenario finish, then feeds taps, presses and waits through Game.Do and checks what the scenario
 * interpreter changed: labels on screen, object visibility, inventory, camera, sound and cursor.
 * Location resets the game, Run loads a script and advances a tenth of a second, and Act performs
 * the classic star-then-object gesture. Many facts append "hide key" to a command and watch the
 * key's visibility to tell whether that command held the script. Strings and items are looked up
 * by the hash of their key, the id the scripts also accept.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The scenario interpreter (Main.scenario) as the game runs it: object actions, transitions,
/// items, dialogs, the commands scripts use, the Console, and the waiting and skipping rules.
/// </summary>
public class ScenarioTests
{
	/// <summary>A new game in the first location, its start scenario played out.</summary>
	static void Location(bool easy = false)
	{
		Game.Start();
		Game.NewGame(easy);
		// Start must come before NewGame, and twelve seconds of game time let the start scenario
		// end before the scene dump is read, so no fact begins mid-script.
		string look = Game.Do("wait 12", "look");
		Assert.True(look.Contains("scene Location01"), look);
		Assert.False(Main.scenario.IsRunning());
	}

	/// <summary>Runs a script the way the Console does.</summary>
	static void Run(string script)
	{
		// Load returns false for an unknown command or a blank script, so a typo in a test script
		// fails here; the short wait lets the first command begin.
		Assert.True(Main.scenario.Load(script));
		Game.Do("wait 0.1");
	}

	static string Line(string speaker, string text)
	{
		// Builds the subtitle text: the speaker's string, a colon and a space, then the line's
		// string, each looked up by its key's hash, e.g. Line("petka", "DOOR_WATCH").
		return Main.strings.GetString(speaker.GetHashCode()) + ": " + Main.strings.GetString(text.GetHashCode());
	}

	static bool Labelled(string text)
	{
		// An exact match against a whole label, not a substring.
		return Host.labels.Contains(text);
	}

	static GameObject Thing(string path)
	{
		return Commands.Find("Things/" + path);
	}

	static Vector3 Position(string name)
	{
		return Thing(name).transform.position;
	}

	/// <summary>Classic: the star's action, then the object.</summary>
	static void Act(string action, string path)
	{
		// The path must include the "Things/" prefix. The right tap opens the star at the object,
		// the half second lets it open, and the tap on the object after the action starts the job.
		Game.Do("rtap " + path, "wait 0.5", "tap ui/Star/" + action, "wait 0.3", "tap " + path);
	}

	//------------------------------------------------------------------------
	//  Jobs

	[Fact]
	public void WatchInClassicSpeaksWithSubtitleThenUnlocks()
	{
		Location();
		Act("watch", "Things/door");
		Assert.True(Main.scene.IsPlayScenario());
		Assert.False(Main.ui.ShowCursor());
		Game.Do("wait 0.1");
		// The subtitle appears within a tenth of a second and is gone three seconds later, when
		// the cursor returns.
		Assert.True(Labelled(Line("petka", "DOOR_WATCH")));
		Game.Do("wait 3");
		Assert.False(Labelled(Line("petka", "DOOR_WATCH")));
		Assert.False(Main.scene.IsPlayScenario());
		Assert.True(Main.ui.ShowCursor());
	}

	[Fact]
	public void UseInEasyPlaysTheSoundThenTheLine()
	{
		Location(true);
		Game.Do("tap Things/door", "wait 0.3", "tap ui/Circle/item1/icon");
		AudioSource voice = Main.instance.GetComponent<AudioSource>();
		// In easy mode the sound starts first; the line is labelled only after about 0.6 seconds.
		Assert.Equal("KNOCK", voice.clip.name);
		Assert.True(voice.isPlaying);
		Assert.False(Labelled(Line("petka", "DOOR_USE_1")));
		Game.Do("wait 0.6");
		Assert.True(Labelled(Line("petka", "DOOR_USE_1")));
		Game.Do("wait 4");
		Assert.False(Main.scene.IsPlayScenario());
	}

	[Fact]
	public void TakeWalksHidesTheObjectAndPutsTheItemIntoTheCase()
	{
		Location();
		Act("take", "Things/key");
		Game.Do("wait 8");
		Assert.False(Thing("key").activeSelf);
		Assert.NotNull(Main.instance.InventoryFind("iKEY".GetHashCode()));
		Game.Do("press Case", "wait 0.5");
		// The first slot of the opened Case carries the item's key as its label.
		Assert.Equal("iKEY", Commands.Find("ui/Case/Item1").GetComponent<UISpeedButton>().label);
	}

	[Fact]
	public void GivingAnItemRunsTheObjectsReactionAndDropRemovesIt()
	{
		Location();
		Run("take iKEY");
		// The hand, the item from the Case, then the door (the first tap outside closes the Case).
		Game.Do("rtap 640 600", "wait 0.5", "tap ui/Star/take", "wait 0.3", "press Case", "wait 1",
			"tap ui/Case/Item1", "wait 0.5", "tap Things/door", "wait 0.5", "tap Things/door", "wait 0.1");
		Assert.True(Labelled(Line("petka", "DOOR_KEY")));
		Game.Do("wait 4");
		// In the hand: the cursor is the item.
		Run("select iKEY");
		// An item in the hand turns the cursor into the custom one, and dropping it restores
		// another cursor.
		Assert.Equal("Custom", Main.ui.cursorName);
		// Dropped while the Case is open: the Case no longer shows it.
		Game.Do("press Case", "wait 1");
		Assert.True(Commands.Find("ui/Case/Item1").activeInHierarchy);
		Run("drop iKEY");
		Assert.Null(Main.instance.InventoryFind("iKEY".GetHashCode()));
		Assert.NotEqual("Custom", Main.ui.cursorName);
		Assert.False(Commands.Find("ui/Case/Item1").activeInHierarchy);
	}

	[Fact]
	public void APressOnTheWayToATransitionAbortsIt()
	{
		Location();
		// The taps start a walk toward a transition; the tap at 640 150 must stop petka where he
		// stands, keep the scenario from running and leave the location unchanged.
		Game.Do("tap 200 150", "wait 5", "tap 1250 305", "wait 0.5");
		Assert.True(Main.scene.IsPlayScenario());
		Game.Do("tap 640 150");
		Vector3 stopped = Position("SORTED/petka");
		Game.Do("wait 5");
		Assert.True(stopped.x < 0);
		Assert.Equal(stopped, Position("SORTED/petka"));
		Assert.False(Main.scene.IsPlayScenario());
		Assert.True(Main.ui.ShowCursor());
		Assert.Equal("Location01", Main.scene.GetLocationName());
	}

	[Fact]
	public void InfoAndShowAnim()
	{
		Location();
		Run("info INFO_FIRE");
		Assert.True(Main.ui.GetControl<Info>("Info").Visible);
		Assert.Contains(Main.strings.GetString("INFO_FIRE".GetHashCode()), string.Join("\n", Host.labels));
		// The animation holds the next line until it ends, within one second, and hides itself.
		Run("showAnim ANIM_BIRDS\nhide key");
		Assert.True(Main.ui.GetControl<UIAnim>("Anim").Visible);
		Assert.True(Thing("key").activeSelf);
		Game.Do("wait 1");
		Assert.False(Thing("key").activeSelf);
		Assert.False(Main.ui.GetControl<UIAnim>("Anim").Visible);
	}

	[Fact]
	public void FaderHoldsTheScriptUntilItHasFadedIn()
	{
		Location();
		// The fader holds the script for its fade-in, under three seconds; removeFader is a
		// separate script and hides it within two.
		Run("fader L02_TITLE\nhide key");
		UIFader fader = Main.ui.GetControl<UIFader>("fader");
		Assert.True(fader.Visible);
		Assert.True(Thing("key").activeSelf);
		Game.Do("wait 3");
		Assert.False(Thing("key").activeSelf);
		Run("removeFader");
		Game.Do("wait 2");
		Assert.False(fader.Visible);
	}

	[Fact]
	public void CreditsHoldTheScriptWhileShownAndAPressSkipsAScreen()
	{
		Location();
		// A tap moves from screen1 to screen2, while the script waits until the credits close,
		// within sixty seconds.
		Run("credits\nhide key");
		Credits credits = Main.ui.GetControl<Credits>("Credits");
		Game.Do("wait 0.5");
		Assert.True(credits.GetControl("screen1").Visible);
		Game.Do("tap 640 360", "wait 0.1");
		Assert.False(credits.GetControl("screen1").Visible);
		Assert.True(credits.GetControl("screen2").Visible);
		Assert.True(Thing("key").activeSelf);
		Game.Do("wait 60");
		Assert.False(credits.Visible);
		Assert.False(Thing("key").activeSelf);
	}

	[Fact]
	public void QuakeShakesTheLocationForItsMilliseconds()
	{
		Location();
		GameObject things = GameObject.Find("Things");
		// Load is called directly, without Run's extra wait, so the shake is caught at 0.02
		// seconds; after 300 milliseconds the Things root is back at zero.
		Assert.True(Main.scenario.Load("quake 300"));
		Game.Do("wait 0.02");
		Assert.NotEqual(0f, things.transform.position.x);
		Game.Do("wait 0.4");
		Assert.Equal(Vector3.zero, things.transform.position);
	}

	[Fact]
	public void SoundHoldsTheScriptForItsLength()
	{
		Location();
		// The BELL clip holds the script between 1.2 and 1.5 seconds.
		Run("sound BELL\nhide key");
		AudioSource source = Main.instance.GetComponent<AudioSource>();
		Assert.Equal("BELL", source.clip.name);
		Game.Do("wait 1.2");
		Assert.True(Thing("key").activeSelf);
		Game.Do("wait 0.3");
		Assert.False(Thing("key").activeSelf);
	}

	[Fact]
	public void PlayWaitsForTheAnimation()
	{
		Location();
		Run("play door open\nhide key");
		BaseAnimatedSceneObject door = Thing("door").GetComponent<BaseAnimatedSceneObject>();
		// The current animation is the hash of "open", and the script waits under a second for it.
		Assert.Equal("open".GetHashCode(), door.GetCurrentAnimation());
		Assert.True(Thing("key").activeSelf);
		Game.Do("wait 1");
		Assert.False(Thing("key").activeSelf);
	}

	[Fact]
	public void ShowAndHide()
	{
		Location();
		Run("hide door");
		Assert.False(Thing("door").activeSelf);
		Run("show door");
		Assert.True(Thing("door").activeSelf);
	}

	[Fact]
	public void CameraFollowsAnObjectInAWideLocation()
	{
		Location();
		Run("saveAndLoadScene Location02");
		Game.Do("wait 15");
		// With camera off, cameraTo moves the view to the cart (x above 3); camera on returns it
		// to following petka.
		Run("camera off\ncameraTo cart");
		Game.Do("wait 3");
		Assert.True(Camera.main.transform.position.x > 3);
		Run("camera on");
		Game.Do("wait 3");
		Assert.True(Camera.main.transform.position.x < 3);
	}

	[Fact]
	public void ConsoleRunsTypedCommandsAndShowsErrorForUnknown()
	{
		Location();
		// The Case is opened and its HideConsole button tapped before the console keys can be
		// reached.
		Game.Do("press Case", "wait 0.5", "tap ui/Case/HideConsole", "wait 0.5");
		UITextButton text = Main.ui.GetControl<UITextButton>("Console/TextConsole");
		// Two lines: Enter starts the second.
		foreach (string key in new string[] { "h", "i", "d", "e", "Space", "k", "e", "y", "Enter", "t", "a", "k", "e", "Space", "i", "CapsText", "k", "e", "y", "CapsText" })
			Game.Do("tap ui/Console/" + key);
		// CapsText switches case around "key", so the typed "i", "key" gives "iKEY".
		Assert.Equal("hide key\ntake iKEY", text.text);
		Game.Do("tap ui/Console/Execute", "wait 0.2");
		Assert.False(Thing("key").activeSelf);
		Assert.NotNull(Main.instance.InventoryFind("iKEY".GetHashCode()));

		Game.Do("press Case", "wait 0.5", "tap ui/Case/HideConsole", "wait 0.5");
		// One BackSpace per character empties the text.
		foreach (char c in text.text)
			Game.Do("tap ui/Console/BackSpace");
		foreach (string key in new string[] { "h", "u", "p", "Space", "d", "o", "o", "r" })
			Game.Do("tap ui/Console/" + key);
		Game.Do("tap ui/Console/Execute", "wait 0.2");
		// An unknown command replaces the text with "Error" and runs nothing, so the door stays
		// shown.
		Assert.Equal("Error", text.text);
		Assert.True(Thing("door").activeSelf);
	}

	//------------------------------------------------------------------------
	//  Rules

	[Fact]
	public void AWaitEndsWhenItsTimePassesAndNotBefore()
	{
		Location();
		// The wait ends exactly at its time: still running at 0.8 seconds, done at 1.0.
		Run("wait 1\nhide key");
		Game.Do("wait 0.8");
		Assert.True(Thing("key").activeSelf);
		Assert.True(Main.scenario.IsRunning());
		Game.Do("wait 0.2");
		Assert.False(Thing("key").activeSelf);
		Assert.False(Main.scenario.IsRunning());
	}

	[Fact]
	public void APressEndsASpeechEarly()
	{
		Location();
		Act("watch", "Things/SORTED/grandpa");
		Game.Do("wait 0.2");
		Assert.True(Labelled(Line("petka", "GRANDPA_WATCH")));
		// A single tap ends the speech and its scenario.
		Game.Do("tap 640 600", "wait 0.1");
		Assert.False(Labelled(Line("petka", "GRANDPA_WATCH")));
		Assert.False(Main.scene.IsPlayScenario());
	}

	[Fact]
	public void OnlyADoublePressJumpsAWalkToItsEnd()
	{
		Location();
		Act("speak", "Things/SORTED/grandpa");
		Game.Do("wait 0.5");
		Vector3 walking = Position("SORTED/petka");
		// One tap during the walk neither jumps petka nor opens the dialog; the double tap puts
		// him at the bench locator (compared without z) and the dialog opens.
		Game.Do("wait 0.5", "tap 640 600");
		Assert.NotEqual(walking, Position("SORTED/petka"));
		Assert.False(Main.ui.GetControl<Dialog>("dialog").Visible);
		Game.Do("wait 0.5", "tap 640 600", "tap 640 600", "wait 0.1");
		Assert.Equal((Vector2)Main.scene.FindSceneObject("bench".GetHashCode()).getLocatorPos(), (Vector2)Position("SORTED/petka"));
		Assert.True(Main.ui.GetControl<Dialog>("dialog").Visible);
	}

	[Fact]
	public void AnUnknownCommandOrAnEmptyScriptFailsTheLoadAndRunsNothing()
	{
		Location();
		// One bad line fails the whole load, and a script of only whitespace fails too; neither
		// runs anything.
		Assert.False(Main.scenario.Load("hide key\nfly key"));
		Assert.False(Main.scenario.Load("\r\n \n"));
		Game.Do("wait 0.5");
		Assert.False(Main.scenario.IsRunning());
		Assert.True(Thing("key").activeSelf);
		// An object that is no controller is not turned and does not move its mouth: the script goes on
		Run("turn barrel 1\nspeak barrel KEY_WATCH\nhide key");
		Assert.True(Labelled(Line("barrel", "KEY_WATCH")));
		Assert.True(Thing("key").activeSelf);
		Game.Do("wait 5");
		Assert.False(Thing("key").activeSelf);
	}

	[Fact]
	public void IdsAreNameHashesOrDigits()
	{
		Location();
		// The text id is given as the decimal digits of its hash instead of the key.
		Run("speak petka " + "KEY_WATCH".GetHashCode());
		Assert.True(Labelled(Line("petka", "KEY_WATCH")));
	}
}
