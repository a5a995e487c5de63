using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Project.Scripts.Base.Scene.Delineation;
using Assets.Project.Scripts.Base.Scene.Dialog;
using UnityEngine;
using Xunit;
using Action = Assets.Project.Scripts.Base.Scenario.Action;

/// <summary>The locations, their objects, actions, data and dialogs, and the ui's lookups.</summary>
public class SceneTests
{
	//------------------------------------------------------------------------
	//  Helpers

	static Scene Location { get { return (Scene)Main.scene; } }

	static T Thing<T>(string path) where T : Component
	{
		return Commands.Find("Things/" + path).GetComponent<T>();
	}

	/// <summary>A new classic game, the start scenario of Location01 played out.</summary>
	static void InLocation01(bool easy = false)
	{
		Game.Start();
		Game.NewGame(easy);
		Game.Do("wait 12");
	}

	/// <summary>A text of the strings is on screen (a subtitle, a label or a dialog line).</summary>
	static bool Shows(string key)
	{
		string text = Main.strings.GetString(key.GetHashCode());
		return Host.labels.Any(label => null != label && label.Contains(text));
	}

	/// <summary>Classic: the star at the centre, an action, then the object (a tap on it).</summary>
	static void Act(string action, string thing)
	{
		Game.Do("rtap 640 360", "wait 0.5", "tap ui/Star/" + action, "wait 0.5", "tap Things/" + thing);
	}

	static void AssertAt(Vector2 expected, Component thing)
	{
		Assert.True(((Vector2)thing.transform.position - expected).magnitude < 0.01f, thing.name + " at " + thing.transform.position);
	}

	//------------------------------------------------------------------------
	//  The jobs

	[Fact]
	public void ALocationStartsFromItsData()
	{
		Game.Start();
		Game.NewGame();
		Assert.Equal("Location01", Location.GetLocationName());
		// The location's own entries, the shared ones, the characters' defaults
		Assert.Equal("speak petka DOOR_WATCH", Thing<SceneObject>("door").actions.GetScenarioString(Action.toWatch, false));
		Assert.Equal("speak vasly VASLY_NO", Thing<SceneObject>("SORTED/vasly").actions.GetScenarioString(Action.defaultScenarios, false));
		Assert.Equal("speak petka PETKA_USE_1", Thing<ControllerObject>("SORTED/petka").defaultActions.GetScenarioString(Action.toUse, false));
		Assert.Equal("D_GRANDPA", Location.Dialogs().DialogItems.Single().NameDialog);
		Assert.Equal("speak vasly L01_END", Main.instance.storedEndScenario);
		// Placed at the (only) transition; the start scenario sat grandpa on the bench and speaks
		Vector2 entrance = Thing<SceneObject>("TRANSITION_02").getLocatorPos();
		AssertAt(entrance, Thing<SceneObject>("SORTED/petka"));
		AssertAt(entrance, Thing<SceneObject>("SORTED/vasly"));
		AssertAt(Thing<SceneObject>("bench").getLocatorPos(), Thing<SceneObject>("SORTED/grandpa"));
		Assert.True(Shows("L01_START_1"));
	}

	[Fact]
	public void WalkingFollowsTheFeet()
	{
		InLocation01();
		var petka = Thing<ControllerObject>("SORTED/petka");
		var model = petka.GetObject<SpriteRenderer>("model");
		var barrel = Thing<SpriteRenderer>("SORTED/barrel");
		Assert.True(model.sortingOrder < barrel.sortingOrder);
		// A tap on the ground before the barrel: petka walks down-left and ends in front of it
		Game.Do("tap 1090 40", "wait 0.2");
		Assert.Equal("W_SW".GetHashCode(), petka.GetObject<BaseAnimatedSceneObject>("model").GetCurrentAnimation());
		Game.Do("wait 1.5");
		AssertAt(new Vector2(4.5f, -3.2f), petka);
		Assert.NotEqual("W_SW".GetHashCode(), petka.GetObject<BaseAnimatedSceneObject>("model").GetCurrentAnimation());
		Assert.True(model.sortingOrder > barrel.sortingOrder);
	}

	[Fact]
	public void PointingNamesAndHighlights()
	{
		InLocation01(true);
		var door = Thing<SpriteRenderer>("door");
		Game.Do("move Things/door", "wait 0.1");
		Assert.True(Shows("door"));
		Assert.Same(Main.ui.highlightMaterial, door.sharedMaterial);
		// A transition is outlined from its collider (where petka does not stand before it); a
		// collider path with no points adds no loop
		Thing<PolygonCollider2D>("TRANSITION_02").pathCount = 2;
		Game.Do("move 1270 300", "wait 0.1");
		Assert.True(Shows("TRANSITION_02"));
		Assert.Same(Main.ui.defaultMaterial, door.sharedMaterial);
		Assert.NotEmpty(Location.GetComponent<MeshFilter>().mesh.vertices);
	}

	[Fact]
	public void VerbsPlayTheirScenariosInTurn()
	{
		InLocation01(true);
		// Easy: a tap on the door offers the verbs it has scenarios for
		Game.Do("tap Things/door", "wait 1");
		var icons = new List<string>();
		for (int i = 0; Commands.Find("ui/Circle/item" + i) != null; i++)
			if (Commands.Find("ui/Circle/item" + i).activeSelf)
				icons.Add(Commands.Find("ui/Circle/item" + i + "/icon").GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal(new[] { "cursorEyes_0", "cursorHand1_0", "cursorChip_0" }, icons);
		// use: the first variant, then the next, which stays
		foreach (string said in new[] { "DOOR_USE_1", "DOOR_USE_2", "DOOR_USE_2" })
		{
			if (!Commands.Find("ui/Circle").activeSelf)
				Game.Do("tap Things/door", "wait 1");
			Game.Do("tap ui/Circle/item1/icon", "wait 0.7");
			Assert.True(Shows(said), said);
			Game.Do("wait 5");
		}
		// vasly: the door's reaction to him, he opens it
		Game.Do("tap Things/door", "wait 1", "tap ui/Circle/item2/icon", "wait 8");
		Assert.Contains("Things/door (890,400) sprite dooropen", Game.Do("look"));
	}

	[Fact]
	public void ADialogOffersItsLinesUntilTheExit()
	{
		InLocation01();
		Act("speak", "SORTED/grandpa");
		Game.Do("wait 8");
		Assert.True(Location.Dialogs().IsPlay());
		Assert.Equal(3, Game.DialogLines().Count);
		Game.Choose(0);
		Game.Do("wait 0.3");
		Assert.True(Shows("D_GRANDPA_Q1"));
		Game.Do("wait 10");
		// Q1 removed itself; the rest are offered again
		Assert.Equal(new[] { "D_GRANDPA_Q2", "D_GRANDPA_BYE" }.Select(k => "— " + Main.strings.GetString(k.GetHashCode())), Game.DialogLines().Select(l => l.text));
		Game.Choose(1);
		Game.Do("wait 6");
		Assert.False(Location.Dialogs().IsPlay());
		Assert.False(Main.ui.GetObject<Dialog>("dialog").Visible);
	}

	[Fact]
	public void EveryControlFindsItsParts()
	{
		InLocation01();
		// "settingsMenu" is SettingsMenu; it shows ContinueGame while "../MainMenu" (mainMenu) is hidden
		Game.Do("press Settings", "wait 1");
		var settings = Main.ui.GetObject<SettingsMenu>("SettingsMenu");
		Assert.True(settings.Visible);
		Assert.True(Commands.Find("ui/SettingsMenu/ContinueGame").activeSelf);
		Game.Do("press Settings", "wait 1");
		Assert.False(settings.Visible);
		// The case's Map opens Map1: its places are highlighted, but not its Close (looked up as "CLOSE")
		Game.Do("press Case", "wait 1", "tap ui/Case/Map", "wait 1");
		var map = Main.ui.GetObject<Map1>("Map1");
		Assert.True(map.Visible);
		Assert.Same(map.highlightMaterial, Commands.Find("ui/Map1/LOC02").GetComponent<Renderer>().sharedMaterial);
		Assert.NotSame(map.highlightMaterial, Commands.Find("ui/Map1/Close").GetComponent<Renderer>().sharedMaterial);
		Game.Do("rtap 640 360", "wait 1");
		Assert.False(map.Visible);
	}

	[Fact]
	public void AVideoObjectPlaysItsClip()
	{
		InLocation01();
		var fire = Thing<VideoSceneObject>("fire");
		Assert.Equal("PLAY".GetHashCode(), fire.GetCurrentAnimation());
		Assert.NotEmpty(fire.GetComponent<MeshFilter>().mesh.vertices);
		var frames = new HashSet<int>();
		for (int i = 0; i < 8; i++)
		{
			Game.Do("wait 0.125");
			frames.Add(fire.GetCurrentFrame());
		}
		Assert.True(frames.Count > 1);
	}

	//------------------------------------------------------------------------
	//  The rules

	[Fact]
	public void GetObjectWalksPathsWithoutRegardToCase()
	{
		Game.Start();
		var ui = Main.ui;
		var close = ui.GetObject<UISpeedButton>("Case/Close");
		Assert.NotNull(close);
		Assert.Same(close, ui.GetObject<UISpeedButton>("case/CLOSE"));
		Assert.Same(ui.GetObject<Star>("Star"), ui.GetObject<Star>("star"));
		Assert.Same(ui.GetObject<SettingsMenu>("SettingsMenu"), ui.GetObject<SettingsMenu>("Case/../settingsMenu"));
		Assert.Same(ui, close.GetObject<UI>("../../"));
		Assert.Same(ui, ui.GetObject<Case>("Case").GetObject<UI>(".."));
		Assert.NotNull(ui.GetObject<Camera>(".."));
		Assert.Null(ui.GetObject<Camera>("../.."));
		Assert.Null(ui.GetObject<UIControl>("Case/Nothing"));
		Assert.Null(ui.GetObject<Star>("Case"));
	}

	[Fact]
	public void ExecuteScenarioPicksInItsOrder()
	{
		InLocation01();
		Main.instance.InventoryAdd("iKEY".GetHashCode());
		var order = new[]
		{
			new[] { "door", "iKEY", "DOOR_KEY" },     // the object's reaction to the held item
			new[] { "door", null, "DOOR_USE_1" },     // the object's own variant
			new[] { "bench", "iKEY", "KEY_NO" },      // the item's default
			new[] { "bench", null, "PETKA_USE_1" },   // the active controller's default
		};
		foreach (var step in order)
		{
			Assert.True(Location.ExecuteScenario(Action.toUse, step[0], step[1]));
			Game.Do("wait 0.7");
			Assert.True(Shows(step[2]), step[2]);
			Game.Do("wait 5");
		}
		// Classic, the Chipper on: the door's reaction to vasly, then vasly's own fallback for grandpa
		Game.Do("press Case", "wait 1", "tap ui/Case/Chipper", "wait 0.5", "press Case", "wait 1", "tap Things/door", "wait 8");
		Assert.Contains("Things/door (890,400) sprite dooropen", Game.Do("look"));
		Game.Do("tap Things/SORTED/grandpa", "wait 0.5");
		Assert.True(Shows("VASLY_NO"));
		Game.Do("wait 4", "press Case", "wait 1", "tap ui/Case/Chipper", "wait 0.5", "press Case", "wait 1");
		Assert.False(Location.ExecuteScenario(Action.toWalk, "bench"));
		// Walking to a transition is generated: the next location, entered at the way back
		Assert.True(Location.ExecuteScenario(Action.toWalk, "TRANSITION_02"));
		Game.Do("wait 8");
		Assert.Equal("Location02", Location.GetLocationName());
		AssertAt(Thing<SceneObject>("TRANSITION_01").getLocatorPos(), Thing<SceneObject>("SORTED/petka"));
	}

	[Fact]
	public void SetDefaultLooksInTheLocationFirstThenTheSharedList()
	{
		string resources = Host.resourcesPath;
		Host.resourcesPath = Game.NewDataPath();
		try
		{
			File.WriteAllText(Path.Combine(Host.resourcesPath, "AllLocations.xml"), "<Root><ObjectsScene>"
				+ "<DelineationObject><name>pot</name><toWatch><item>shared pot</item></toWatch></DelineationObject>"
				+ "<DelineationObject><name>cup</name><name4>mug</name4><toWatch><item>shared cup</item></toWatch></DelineationObject>"
				+ "</ObjectsScene></Root>");
			File.WriteAllText(Path.Combine(Host.resourcesPath, "LocationT.xml"), "<Root><ObjectsScene>"
				+ "<DelineationObject><name>lid</name><name2>pot</name2><toWatch><item>own pot</item></toWatch></DelineationObject>"
				+ "</ObjectsScene></Root>");
			var delineation = new Delineation();
			delineation.LoadList("AllLocations");
			delineation.Load("LocationT");
			var pot = new SceneObjectActions();
			var mug = new SceneObjectActions();
			var jug = new SceneObjectActions();
			delineation.SetDefault(pot, "pot");
			delineation.SetDefault(mug, "mug");
			delineation.SetDefault(jug, "jug");
			Assert.Equal("own pot", pot.GetScenarioString(Action.toWatch, false));
			Assert.Equal("shared cup", mug.GetScenarioString(Action.toWatch, false));
			Assert.Null(jug.GetScenarioString(Action.toWatch, false));
		}
		finally
		{
			Host.resourcesPath = resources;
		}
	}

	[Fact]
	public void DialogNodesTransitionAndComeBack()
	{
		InLocation01();
		Act("speak", "SORTED/grandpa");
		Game.Do("wait 8");
		Game.Choose(1);                             // Q2 -> node "door"
		Game.Do("wait 8");
		Assert.Equal(2, Game.DialogLines().Count);
		Assert.True(Shows("D_GRANDPA_Q3"));
		Game.Choose(0);                             // Q3 removes itself, back to "root"
		Game.Do("wait 8");
		Assert.Equal(3, Game.DialogLines().Count);
		Game.Choose(1);                             // Q2 again: only "back" is left there
		Game.Do("wait 8");
		Assert.Single(Game.DialogLines());
		Assert.True(Shows("D_GRANDPA_BACK"));
	}

	[Fact]
	public void AnEmptiedNodeIsNoLongerOfferedAndEndsTheDialog()
	{
		var dialogs = new Dialogs();
		var dialog = new DialogItem("D");
		var root = new DialogNode { NameNode = "root", DialogNodeItems = new List<DialogNodeItem>
		{
			new DialogNodeItem("ASK", "ask", false, "more", true, false),
			new DialogNodeItem("BYE", "bye", false, string.Empty, true, true),
		} };
		var more = new DialogNode { NameNode = "more", DialogNodeItems = new List<DialogNodeItem>
		{
			new DialogNodeItem("ONCE", "once", true, string.Empty, true, false),
		} };
		dialog.DialogNodes.Add(root);
		dialog.DialogNodes.Add(more);
		dialogs.DialogItems = new List<DialogItem> { dialog };
		int id = "D".GetHashCode();
		Assert.True(dialogs.PlayDialog(id));
		Assert.Equal("ask", dialogs.PlayItemDialog(id, 0));
		Assert.Equal(new[] { "ONCE".GetHashCode() }, dialogs.GetItemsDialog(id));
		// The last line of "more" goes: ASK leads nowhere now, and the dialog is over
		Assert.Equal("once", dialogs.PlayItemDialog(id, 0));
		Assert.False(dialogs.IsPlay());
		Assert.False(root.DialogNodeItems[0].Enable);
		Assert.True(dialogs.PlayDialog(id));
		Assert.Empty(dialogs.GetItemsDialog(id));
	}

	[Fact]
	public void MoveToIsPulledIntoTheZoneAndStops()
	{
		InLocation01();
		var petka = Thing<ControllerObject>("SORTED/petka");
		Vector2 from = petka.transform.position;
		// Above the zone (top -0.8): the walk ends on its edge, at the speed's time
		float time = petka.MoveTo(new Vector3(from.x, 3, 0));
		Assert.Equal((-0.8f - from.y) / petka.speed, time, 3);
		Game.Do("wait " + (time + 0.1f).ToString(System.Globalization.CultureInfo.InvariantCulture));
		AssertAt(new Vector2(from.x, -0.8f), petka);
		// Stop halts midway; Stop(true) jumps to the end
		petka.MoveTo(new Vector3(0, -2, 0));
		Game.Do("wait 0.5");
		petka.Stop(false);
		Vector2 halted = petka.transform.position;
		Game.Do("wait 1");
		AssertAt(halted, petka);
		Assert.True(halted.x > 0);
		petka.MoveTo(new Vector3(0, -2, 0));
		petka.Stop(true);
		AssertAt(new Vector2(0, -2), petka);
	}
}
