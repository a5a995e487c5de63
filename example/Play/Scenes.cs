/*
 * Builds in code the objects a scene file would hold and registers each builder with Host under a
 * scene name. The start scene makes the orthographic camera, the whole ui tree under it and "Main"
 * with its components. Each location makes a scene object, a background and a "Things" root that
 * holds the walk zone, the characters, the objects and the exits. Placeholder sprites come from
 * Blank, at 10 texels per unit, and each clickable object gets a rectangular PolygonCollider2D
 * from Box. BuildStart fills the shared font and materials first, because the ui builders it calls
 * read them.
 */
using System.Collections.Generic;
using UnityEngine;
using MapPart = Assets.Project.Scripts.Base.Scene.MapPart;

/// <summary>
/// What the scene files of the game would hold: the start scene (camera, ui tree, Main) and the
/// locations, built as objects with the inspector values set, blank placeholder art and box
/// colliders. The game's own scenes and art are not in the repository.
/// </summary>
public static class Scenes
{
	// Camera: 1280x720 pixels at 100 pixels per unit, so the screen is 12.8 x 7.2 units.
	const float screenW = 12.8f;
	/// <summary>
	/// Half of this, 3.6, becomes the camera's orthographicSize.
	/// </summary>
	const float screenH = 7.2f;

	/// <summary>
	/// Set only in BuildStart and read by Text and the ui builders; they stay null until the start
	/// scene has been built.
	/// </summary>
	static Font font;
	static Material spriteMaterial;
	static Material highlightMaterial;

	/// <summary>
	/// Scenes are passed as delegates and built when loaded, but the achievement prefab is built
	/// right away, during Register.
	/// </summary>
	public static void Register()
	{
		Host.RegisterScene("Start", BuildStart);
		Host.RegisterScene("Location01", BuildLocation01);
		Host.RegisterScene("Location02", BuildLocation02);
		Host.RegisterScene("Location29", BuildLocation29);
		Host.RegisterPrefab("AchievementPanel", BuildAchievementPanel());
	}

	//------------------------------------------------------------------------
	//  Building blocks

	/// <summary>A blank sprite w x h world units (10 texels per unit), named for look.</summary>
	static Sprite Blank(string name, float w, float h, float pixelsPerUnit = 10)
	{
		// Rounded to the nearest texel with a floor of 1: 0.8 units at 10 per unit gives 8, and a
		// width of 0 still gives a 1-texel texture.
		int pw = Mathf.Max(1, (int)(w * pixelsPerUnit + 0.5f));
		int ph = Mathf.Max(1, (int)(h * pixelsPerUnit + 0.5f));
		var sprite = Sprite.Create(new Texture2D(pw, ph), new Rect(0, 0, pw, ph), new Vector2(0.5f, 0.5f), pixelsPerUnit);
		sprite.name = name;
		return sprite;
	}

	static Sprite[] Frames(string name, int count, float w, float h, float pixelsPerUnit = 10)
	{
		var frames = new Sprite[count];
		for (int i = 0; i < count; i++)
			frames[i] = Blank(name + "_" + i, w, h, pixelsPerUnit);
		return frames;
	}

	static AnimatedSceneObject.SpriteAnimation Anim(string name, string spriteName, float w, float h, int frames = 1, bool loop = false, bool skip = false, float frameRate = 8)
	{
		var anim = new AnimatedSceneObject.SpriteAnimation();
		anim.name = name;
		anim.loop = loop;
		anim.skip = skip;
		anim.frameRate = frameRate;
		anim.sprites = Frames(spriteName, frames, w, h);
		return anim;
	}

	/// <summary>
	/// The local position is set after parenting, so x, y and z are relative to the parent, or
	/// world coordinates when there is no parent.
	/// </summary>
	static GameObject Node(string name, Transform parent, float x, float y, float z = 0)
	{
		var go = new GameObject(name);
		if (null != parent)
			go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>A box path w x h round the object's pivot.</summary>
	static PolygonCollider2D Box(GameObject go, float w, float h, float cx = 0, float cy = 0)
	{
		// The corners run anticlockwise from bottom-left around (cx, cy) in local space; for
		// example, Box(go, 0.8, 1.6, 0, 0.8) spans x -0.4 to 0.4 and y 0 to 1.6.
		var collider = go.AddComponent<PolygonCollider2D>();
		collider.pathCount = 1;
		collider.SetPath(0, new Vector2[]
		{
			new Vector2(cx - w * 0.5f, cy - h * 0.5f),
			new Vector2(cx + w * 0.5f, cy - h * 0.5f),
			new Vector2(cx + w * 0.5f, cy + h * 0.5f),
			new Vector2(cx - w * 0.5f, cy + h * 0.5f),
		});
		return collider;
	}

	/// <summary>A ui control: a sprite of w x h (none when w is 0), a box collider when clickable.</summary>
	static T Control<T>(string name, Transform parent, float x, float y, float w, float h, bool clickable, bool active = true) where T : UIControl
	{
		var go = Node(name, parent, x, y);
		// A SpriteRenderer is always added, even with no sprite, so every control has a renderer.
		var spriteRenderer = go.AddComponent<SpriteRenderer>();
		if (w > 0)
			spriteRenderer.sprite = Blank(name, w, h);
		var control = go.AddComponent<T>();
		if (clickable)
			Box(go, w, h);
		// Deactivation comes last, after the component and collider are attached, so hidden
		// controls are complete but start invisible.
		go.SetActive(active);
		return control;
	}

	static UIControl Picture(string name, Transform parent, float x, float y, float w, float h, bool active = true)
	{
		return Control<UIControl>(name, parent, x, y, w, h, false, active);
	}

	static UISpeedButton Button(string name, Transform parent, float x, float y, float w, float h, bool active = true)
	{
		return Control<UISpeedButton>(name, parent, x, y, w, h, true, active);
	}

	/// <summary>
	/// A text button. With no text its label is built from the object names below "ui"
	/// (UITextButton.TranslateWrapAndAssign), e.g. mainMenuMAINNewGame.
	/// </summary>
	static UITextButton Text(string name, Transform parent, float x, float y, float w, float h, bool clickable, string text = null, bool translate = true, int fontSize = 3, bool active = true)
	{
		var go = Node(name, parent, x, y);
		go.AddComponent<SpriteRenderer>();
		// The TextMesh takes the shared font, so this must run after BuildStart has set it; w and
		// h matter only for the collider.
		var textMesh = go.AddComponent<TextMesh>();
		textMesh.font = font;
		var button = go.AddComponent<UITextButton>();
		button.text = text;
		button.translate = translate;
		button.fontSize = fontSize;
		button.speedColor = new Color(1, 1, 0.5f);
		button.normalColor = Color.white;
		if (clickable)
			Box(go, w, h);
		go.SetActive(active);
		return button;
	}

	static T Panel<T>(string name, Transform parent, float w, float h, float speed, bool modal = true) where T : UIControl
	{
		// Panels are built inactive and without a collider; a w of 0, as for dialog, leaves the
		// renderer without a sprite.
		var panel = Control<T>(name, parent, 0, 0, w, h, false, false);
		panel.modal = modal;
		panel.attenuationSpeed = speed;
		panel.cursorName = "Kursor";
		return panel;
	}

	static AudioClip Clip(string name, float seconds)
	{
		// The clip is mono at 22050 Hz with a truncated sample count: 1.5 seconds gives 33075
		// samples.
		return AudioClip.Create(name, (int)(22050 * seconds), 1, 22050, false);
	}

	static UI.Cursor2 Cursor(string name, int frames)
	{
		var cursor = new UI.Cursor2();
		cursor.name = name;
		// Cursor frames are 32 by 32 at 1 texel per unit; "Custom" with 0 frames gets an empty
		// array.
		cursor.sprites = Frames("cursor" + name, frames, 32, 32, 1);
		return cursor;
	}

	//------------------------------------------------------------------------
	//  The start scene: "Main Camera" with the ui tree, and "Main"

	static void BuildStart()
	{
		// Shared resources are made before BuildUI, whose controls and maps read them.
		font = new Font();
		spriteMaterial = new Material(Shader.Find("Sprites/Default"));
		highlightMaterial = new Material(Shader.Find("Sprites/Default"));
		highlightMaterial.color = new Color(1, 1, 0.6f);

		// The camera is placed at z -10; its orthographicSize of 3.6 shows 7.2 units of height.
		var cameraObject = Node("Main Camera", null, 0, 0, -10);
		var camera = cameraObject.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = screenH * 0.5f;
		cameraObject.AddComponent<MainCamera>();

		BuildUI(cameraObject.transform);

		var main = Node("Main", null, 0, 0);
		main.AddComponent<AudioSource>();
		main.AddComponent<Main>();
		main.AddComponent<Strings>();
		main.AddComponent<Subtitles>();
		main.AddComponent<Speak>();
		var audio = main.AddComponent<Audio>();
		audio.clips = new AudioClip[] { Clip("BELL", 1.5f), Clip("SPLASH", 1.0f) };
	}

	static void BuildUI(Transform cameraTransform)
	{
		// The ui is a child of the camera, 1 unit in front of it, so it follows the camera
		// wherever it moves.
		var uiObject = Node("ui", cameraTransform, 0, 0, 1);
		uiObject.AddComponent<SpriteRenderer>();
		var ui = uiObject.AddComponent<UI>();
		// The root takes every tap that no control above it takes: the scene.
		Box(uiObject, screenW, screenH);
		uiObject.AddComponent<UIEventHandler>();
		ui.cursorName = "Kursor";
		ui.cursors = new UI.Cursor2[]
		{
			Cursor("Kursor", 1), Cursor("Run", 2), Cursor("Eyes", 2), Cursor("Rot", 2),
			Cursor("Hand1", 2), Cursor("Hand2", 2), Cursor("Chip", 2), Cursor("Custom", 0),
		};
		// A private serialized field: the scene file sets it, here reflection does.
		typeof(UI).GetField("font", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(ui, font);
		ui.defaultMaterial = spriteMaterial;
		ui.highlightMaterial = highlightMaterial;
		ui.shapeTexture = new Texture2D(4, 1);
		ui.extendedCollision = true;
		// The two case button frames, each 0.8 units square.
		ui.caseSprites = Frames("caseButton", 2, 0.8f, 0.8f);
		var t = uiObject.transform;

		// Children in draw order: later ones are on top and take events first.
		BuildStar(t);
		BuildCircle(t);
		Button("StartButton", t, 5.9f, 3.1f, 0.8f, 0.8f, false);
		BuildCase(t);
		BuildConsole(t);
		BuildMap1(t);
		BuildMap2(t);
		// The dialog panel has a width of 0, so its renderer gets no sprite; its background sprite
		// goes into the dialog's own field.
		var dialog = Panel<Dialog>("dialog", t, 0, 0, 4);
		dialog.sprite = Blank("dialogBack", 3, 1);
		var anim = Control<UIAnim>("Anim", t, 0, 1, 0, 0, false, false);
		anim.frameRate = 8;
		var info = Panel<Info>("Info", t, 0, 0, 4);
		info.sprite = Blank("infoBack", 3, 1);
		BuildMainMenu(t);
		BuildIntroMenu(t);
		BuildVideoPanel(t);
		BuildSettingsMenu(t);
		BuildGamePad(t);
		BuildSaveLoadMenu(t);
		BuildCredits(t);
		// The F2P windows and RateUs share child names such as Title and Close, so a path must
		// include the parent, e.g. "Main Camera/ui/RateUs/Close".
		var f2p = Panel<F2PWindow>("F2PWindow", t, 8, 5, 4);
		Text("Title", f2p.transform, 0, 1.5f, 7, 0.5f, false);
		Text("Buy", f2p.transform, -1.5f, -1.5f, 2.5f, 0.6f, true);
		Text("Close", f2p.transform, 1.5f, -1.5f, 2.5f, 0.6f, true);
		var f2p2 = Panel<F2PWindow2>("F2PWindow2", t, 8, 5, 4);
		Text("Title", f2p2.transform, 0, 1.5f, 7, 0.5f, false);
		Text("Buy", f2p2.transform, -1.5f, -1.5f, 2.5f, 0.6f, true);
		Text("Close", f2p2.transform, 1.5f, -1.5f, 2.5f, 0.6f, true);
		var rateUs = Panel<RateUs>("RateUs", t, 8, 5, 4);
		Text("Title", rateUs.transform, 0, 1.5f, 7, 0.5f, false);
		Text("ImReadyNow", rateUs.transform, 0, 0.4f, 4, 0.6f, true);
		Text("Later", rateUs.transform, 0, -0.4f, 4, 0.6f, true);
		Text("NoThanks", rateUs.transform, 0, -1.2f, 4, 0.6f, true);
		Button("Close", rateUs.transform, 3.6f, 2.1f, 0.6f, 0.6f);
		// Added last, so the fader lies above every other control.
		BuildFader(t);
	}

	static void BuildStar(Transform ui)
	{
		// The star starts hidden, with a 2.4-unit square collider around it.
		var star = Control<Star>("Star", ui, 0, 0, 2.4f, 2.4f, true, false);
		star.attenuationSpeed = 6;
		star.cursorName = "Kursor";
		star.animations = new List<AnimatedSceneObject.SpriteAnimation>();
		string[] items = { "case", "watch", "move", "use", "take", "speak" };
		// "base" comes first, followed by one animation per item, seven in all.
		star.animations.Add(Anim("base", "star", 2.4f, 2.4f));
		foreach (string item in items)
			star.animations.Add(Anim(item, "star" + item, 2.4f, 2.4f));
		// The five actions round the star, the case in the middle.
		Control<UIControl>("case", star.transform, 0, 0, 0.6f, 0.6f, true);
		for (int i = 1; i < items.Length; i++)
		{
			// Starting at i = 1, the five actions lie 0.85 from the centre, 72° apart clockwise:
			// "watch" at (0, 0.85) and "move" at about (0.81, 0.26).
			var direction = Quaternion.AngleAxis(-72 * (i - 1), new Vector3(0, 0, 1)) * new Vector3(0, 0.85f, 0);
			Control<UIControl>(items[i], star.transform, direction.x, direction.y, 0.6f, 0.6f, true);
		}
	}

	static void BuildCircle(Transform ui)
	{
		// The circle has no sprite of its own; its backgrounds are three frames in circleSprites.
		var circle = Control<Circle>("Circle", ui, 0, 0, 0, 0, false, false);
		circle.attenuationSpeed = 4;
		circle.cursorName = "Kursor";
		circle.circleSprites = Frames("circleBack", 3, 0.6f, 0.6f);
		// item0 is the template that SetNumChildren clones.
		var item0 = Picture("item0", circle.transform, 0, 0, 0.6f, 0.6f);
		Button("icon", item0.transform, 0, 0, 0.5f, 0.5f);
	}

	static void BuildCase(Transform ui)
	{
		// The case bar is hidden at the bottom of the screen, with a 10 by 2 collider so taps on
		// it do not reach the scene.
		var caseControl = Control<Case>("Case", ui, 0, -2.6f, 10, 2, true, false);
		caseControl.modal = true;
		caseControl.attenuationSpeed = 5;
		caseControl.cursorName = "Kursor";
		var t = caseControl.transform;
		Button("ScrollL", t, -4.6f, 0, 0.5f, 1);
		for (int i = 0; i < 6; i++)
			Button("Item" + (i + 1), t, -3.5f + i * 1.05f, 0, 0.9f, 0.9f);
		Button("ScrollR", t, 2.9f, 0, 0.5f, 1);
		var chipper = Button("Chipper", t, 3.6f, 0.45f, 0.7f, 0.7f);
		chipper.animations = new List<AnimatedSceneObject.SpriteAnimation>();
		chipper.animations.Add(Anim("OFF", "chipperOff", 0.7f, 0.7f));
		chipper.animations.Add(Anim("ON", "chipperOn", 0.7f, 0.7f));
		Button("Map", t, 4.4f, 0.45f, 0.7f, 0.7f);
		Button("Hint", t, 3.6f, -0.45f, 0.7f, 0.7f);
		Button("Disketa", t, 4.4f, -0.45f, 0.7f, 0.7f);
		Button("HideConsole", t, -4.6f, 0.8f, 0.4f, 0.3f);
		Button("Close", t, 4.8f, 0.85f, 0.3f, 0.3f);
	}

	static void BuildConsole(Transform ui)
	{
		var console = Control<Console>("Console", ui, 0, -1, 12, 5, true, false);
		console.modal = true;
		console.attenuationSpeed = 5;
		console.cursorName = "Kursor";
		var t = console.transform;
		Text("TextConsole", t, 0, 2, 11, 0.6f, false, "", false);
		// The keys type their own names.
		const string keys = "1234567890qwertyuiopasdfghjkl_zxcvbnm.";
		for (int i = 0; i < keys.Length; i++)
		{
			string key = keys.Substring(i, 1);
			// With 13 keys per row, the 38 keys fill rows of 13, 13 and 12, at y 1.1, 0.3 and
			// -0.5.
			Text(key, t, -5.4f + (i % 13) * 0.9f, 1.1f - (i / 13) * 0.8f, 0.8f, 0.7f, true, key, false);
		}
		Text("CapsText", t, -5, -1.3f, 1.6f, 0.7f, true);
		// The caps lamp has no collider and no speed effect and starts on its "off" animation;
		// taps go to CapsText.
		var capsButton = Control<UISpeedButton>("Caps", t, -5.9f, -1.3f, 0.3f, 0.3f, false);
		capsButton.enableSpeed = false;
		capsButton.animations = new List<AnimatedSceneObject.SpriteAnimation>();
		capsButton.animations.Add(Anim("off", "capsOff", 0.3f, 0.3f));
		capsButton.animations.Add(Anim("on", "capsOn", 0.3f, 0.3f));
		capsButton.startAnimation = "off";
		Text("Space", t, -1, -1.3f, 4, 0.7f, true);
		Text("BackSpace", t, 2.5f, -1.3f, 2, 0.7f, true);
		Text("Enter", t, 4.6f, -1.3f, 1.6f, 0.7f, true);
		Text("Execute", t, 3, -2.1f, 2.4f, 0.7f, true);
		Text("Close", t, 5.2f, -2.1f, 1.4f, 0.7f, true);
	}

	static UISpeedButton Location(string name, string label, Transform map, float x, float y)
	{
		// Each map button is 1.2 by 0.8, and its label is the same string as a scene name given to
		// RegisterScene.
		var button = Button(name, map, x, y, 1.2f, 0.8f);
		button.label = label;
		return button;
	}

	static void BuildMap1(Transform ui)
	{
		var map = Panel<Map1>("Map1", ui, screenW, screenH, 4);
		// An empty array rather than null for the map sprites.
		map.sprites = new Sprite[0];
		map.highlightMaterial = highlightMaterial;
		var t = map.transform;
		Location("LOC01", "Location01", t, -3, -1);
		Location("LOC02", "Location02", t, 1, 0.5f);
		// Overlays for the map flags MAPVZRIV and MAPPALMA.
		Picture("LOC21a", t, -1, 2, 1.2f, 0.8f);
		// The b overlay sits at the same spot as the a overlay and starts hidden.
		Picture("LOC21b", t, -1, 2, 1.2f, 0.8f, false);
		Picture("PALM", t, -1.6f, 2.2f, 0.5f, 0.8f, false);
		Picture("LOC27a", t, 3.5f, -1.5f, 1.2f, 0.8f);
		Picture("LOC27b", t, 3.5f, -1.5f, 1.2f, 0.8f, false);
		Picture("TRASH", t, 4, -1, 0.8f, 0.5f, false);
		Button("F2PMapX2", t, 5.2f, 2.8f, 1.6f, 1);
		Button("Close", t, 6, 3.2f, 0.6f, 0.6f);
	}

	static void BuildMap2(Transform ui)
	{
		var map = Panel<Map2>("Map2", ui, screenW, screenH, 4);
		map.sprites = new Sprite[0];
		map.highlightMaterial = highlightMaterial;
		var t = map.transform;
		Location("LOC29", "Location29", t, 0, 0);
		// The plane and the places round it follow the map flag CRASHPLANE.
		Picture("PLANE-LEFT", t, -4, 1, 1.5f, 0.8f);
		// The left-hand places start shown and the right-hand ones hidden.
		foreach (string name in new string[] { "LOC38", "LOC43", "LOC44", "LOC45" })
			Picture(name, t, -4, -1, 1.2f, 0.8f);
		Picture("PLANE-RIGHT", t, 4, 1, 1.5f, 0.8f, false);
		foreach (string name in new string[] { "LOC50", "LOC51", "LOC52", "LOC54", "LOC58", "LOC59" })
			Picture(name, t, 4, -1, 1.2f, 0.8f, false);
		Button("Close", t, 6, 3.2f, 0.6f, 0.6f);
	}

	static void BuildMainMenu(Transform ui)
	{
		var menu = Panel<MainMenu>("mainMenu", ui, 0, 0, 4);
		menu.music = Clip("menuMusic", 60);
		var t = menu.transform;
		// The menu background is twice the screen width.
		Picture("background", t, 0, 0, screenW * 2, screenH);
		Picture("moon", t, 4, 2.2f, 1.4f, 1.4f);
		// LOGO and MAIN have a width of 0, so they carry no sprite and serve only as parents that
		// group their children.
		var logo = Picture("LOGO", t, 0, 2.5f, 0, 0);
		Picture("RUS", logo.transform, 0, 0, 5, 1.2f);
		Picture("ENG", logo.transform, 0, 0, 5, 1.2f, false);
		var main = Picture("MAIN", t, 0, -0.6f, 0, 0);
		Text("NewGame", main.transform, 0, 1.2f, 3, 0.5f, true);
		Text("ContinueGame", main.transform, 0, 0.6f, 3, 0.5f, true);
		// Sits exactly over ContinueGame but is hidden, gray and not clickable.
		var grayed = Text("continueGameGrayed", main.transform, 0, 0.6f, 3, 0.5f, false, null, true, 3, false);
		grayed.normalColor = Color.gray;
		Text("LoadGame", main.transform, 0, 0, 3, 0.5f, true);
		Text("Settings", main.transform, 0, -0.6f, 3, 0.5f, true);
		Text("Credits", main.transform, 0, -1.2f, 3, 0.5f, true);
		Text("QuitGame", main.transform, 0, -1.8f, 3, 0.5f, true);
		// The unlock button and both of its language pictures start hidden.
		var unlock = Button("F2PUnlock", t, 4.8f, -2.6f, 2.4f, 1, false);
		Picture("RUS", unlock.transform, 0, 0, 2.4f, 1, false);
		Picture("ENG", unlock.transform, 0, 0, 2.4f, 1, false);
		var sure = Panel<SureMenu>("sureMenu", t, 6, 3, 4);
		Text("Question", sure.transform, 0, 0.6f, 5.5f, 0.5f, false);
		Text("Yes", sure.transform, -1.2f, -0.6f, 2, 0.6f, true);
		Text("No", sure.transform, 1.2f, -0.6f, 2, 0.6f, true);
		var control = Panel<ControlMenu>("controlMenu", t, 8, 4, 4);
		Text("Title", control.transform, 0, 1.4f, 7, 0.5f, false);
		Text("Classic", control.transform, -2, 0, 3, 1.5f, true);
		Text("Easy", control.transform, 2, 0, 3, 1.5f, true);
		Text("Back", control.transform, 0, -1.5f, 2, 0.6f, true);
	}

	static void BuildIntroMenu(Transform ui)
	{
		// The intro fades at speed 2, slower than the usual 4.
		var intro = Panel<IntroMenu>("introMenu", ui, screenW, screenH, 2);
		Picture("logo", intro.transform, 0, 0.5f, 5, 2);
		Text("Title", intro.transform, 0, -2, 8, 0.5f, false);
	}

	static void BuildVideoPanel(Transform ui)
	{
		// Speed 0 is passed as the panel's attenuationSpeed, as it is for Credits.
		var panel = Panel<VideoPanel>("videoPanel", ui, screenW, screenH, 0);
		var rus = Picture("RUS", panel.transform, 0, 0, 0, 0);
		// The video sits under the RUS group node and has no collider.
		var video = Control<UIVideo>("Video", rus.transform, 0, 0, 10, 5.6f, false);
		video.audioClipRU = Clip("introRU", 30);
		video.audioClipEN = Clip("introEN", 30);
		Text("Skip", panel.transform, 5, -3.1f, 2, 0.6f, true, null, true, 3, false);
	}

	static UISlider Slider(string name, Transform parent, float y)
	{
		// The bar's 1.2 by 0.3 box is what takes the taps.
		var slider = Control<UISlider>(name, parent, 0, y, 1.2f, 0.3f, true);
		slider.leftRange = 0.5f;
		slider.rightRange = 0.5f;
		// The knob takes no taps: a press on the bar sets the value.
		Picture("slider", slider.transform, 0, 0, 0.2f, 0.4f);
		return slider;
	}

	static UISpeedButton Indicator(string name, Transform parent, float x, float y, string on, string off, bool clickable)
	{
		// Two animations are named by state, with sprites named after the control, e.g.
		// "Languageon_0" and "Languageoff_0".
		var indicator = Control<UISpeedButton>(name, parent, x, y, 0.8f, 0.4f, clickable);
		indicator.enableSpeed = false;
		indicator.animations = new List<AnimatedSceneObject.SpriteAnimation>();
		indicator.animations.Add(Anim(on, name + on, 0.8f, 0.4f));
		indicator.animations.Add(Anim(off, name + off, 0.8f, 0.4f));
		return indicator;
	}

	static void BuildSettingsMenu(Transform ui)
	{
		var menu = Panel<SettingsMenu>("SettingsMenu", ui, screenW, screenH, 4);
		var t = menu.transform;
		Text("Title", t, 0, 3.1f, 6, 0.5f, false);
		Text("LanguageLabel", t, -3, 2.3f, 3, 0.5f, false);
		Indicator("Language", t, 0, 2.3f, "on", "off", true);
		Text("SubtitlesBack", t, -3, 1.6f, 3, 0.5f, true);
		// Only the Language indicator has a collider; taps in the Subtitles and Interface rows
		// land on SubtitlesBack and InterfaceBack.
		Indicator("Subtitles", t, 0, 1.6f, "on", "off", false);
		Text("InterfaceBack", t, -3, 0.9f, 3, 0.5f, true);
		Indicator("Interface", t, 0, 0.9f, "classic", "simple", false);
		Text("VolumeLabel", t, -3, 0.2f, 3, 0.5f, false);
		Slider("VolumeSlider", t, 0.2f);
		Text("MusicVolumeLabel", t, -3, -0.5f, 3, 0.5f, false);
		Slider("MusicVolumeSlider", t, -0.5f);
		Text("InfoGamePad", t, -3, -1.2f, 3, 0.5f, true);
		Text("Display", t, -3, -1.9f, 3, 0.5f, true);
		Text("NumDisplay", t, 0, -1.9f, 1, 0.5f, false, "1", false);
		Text("DisplayDescription", t, 0, -2.5f, 6, 0.5f, false, null, true, 2, false);
		Picture("GooglePlay", t, 3.5f, 2.3f, 1, 1);
		Text("GogglePlayIn", t, 3.5f, 1.5f, 2.5f, 0.5f, true);
		// Each pair of texts shares a position, and both texts of a pair start active.
		Text("GogglePlayInActiv", t, 3.5f, 1.5f, 2.5f, 0.5f, true);
		Text("GogglePlayAch", t, 3.5f, 0.9f, 2.5f, 0.5f, true);
		Text("GogglePlayAchActiv", t, 3.5f, 0.9f, 2.5f, 0.5f, true);
		Text("ContinueGame", t, 3.5f, -0.5f, 2.5f, 0.5f, true);
		Text("SaveGame", t, 3.5f, -1.1f, 2.5f, 0.5f, true);
		Text("LoadGame", t, 3.5f, -1.7f, 2.5f, 0.5f, true);
		Text("QuitGame", t, 3.5f, -2.3f, 2.5f, 0.5f, true);
	}

	static void BuildGamePad(Transform ui)
	{
		var pad = Panel<GamePad>("GamePad", ui, 0, 0, 4);
		// A full-screen clickable back inside the hidden pad panel, so while it is shown it takes
		// every tap beneath it.
		var back = Control<UIControl>("GamePadBack", pad.transform, 0, 0, screenW, screenH, true);
		Text("Text", back.transform, 0, 3, 8, 0.5f, false);
	}

	static void BuildSaveLoadMenu(Transform ui)
	{
		var menu = Panel<SaveLoadMenu>("SaveLoadMenu", ui, screenW, screenH, 4);
		var t = menu.transform;
		Text("SaveText", t, 0, 3.1f, 5, 0.5f, false);
		Text("LoadText", t, 0, 3.1f, 5, 0.5f, false, null, true, 3, false);
		for (int i = 0; i < 6; i++)
		{
			float x = -4 + (i % 3) * 4;
			float y = 1.3f - (i / 3) * 2.8f;
			Picture("SSlot" + i, t, x, y, 1.7f, 0.95f);
			// The slots form three columns at x -4, 0 and 4 and two rows at y 1.3 and -1.5; for
			// example, i = 4 gives (0, -1.5), with its text at y -2.3.
			Text("Slot" + i, t, x, y - 0.8f, 3.4f, 2.4f, true, "", false, 2);
		}
		Text("Back", t, 5.4f, -3.1f, 1.6f, 0.6f, true);
	}

	static void BuildCredits(Transform ui)
	{
		var credits = Panel<Credits>("Credits", ui, screenW, screenH, 0);
		// The credits music plays from a source on the panel itself, not from Main.
		var audioSource = credits.gameObject.AddComponent<AudioSource>();
		audioSource.clip = Clip("creditsMusic", 60);
		var t = credits.transform;
		// screen1 is the closing screen of the game; the main menu starts at screen2.
		var screen1 = Control<CreditsScreen>("screen1", t, 0, 0, screenW, screenH, false);
		// Each credits screen has its own frameRate: 0.25, 0.2 and 0.5.
		screen1.frameRate = 0.25f;
		Picture("RUS", screen1.transform, 0, 0, 6, 2);
		Picture("ENG", screen1.transform, 0, 0, 6, 2, false);
		var screen2 = Control<CreditsScreen>("screen2", t, 0, 0, screenW, screenH, false);
		screen2.frameRate = 0.2f;
		screen2.scroll = 0.5f;
		// A group node with no sprite that parents the Authors and Thanks texts.
		var content = Picture("content", screen2.transform, 0, 0, 0, 0);
		Text("Authors", content.transform, 0, 0, 8, 0.5f, false);
		Text("Thanks", content.transform, 0, -1, 8, 0.5f, false);
		var screen3 = Control<CreditsScreen>("screen3", t, 0, 0, screenW, screenH, false);
		screen3.frameRate = 0.5f;
		Text("Title", screen3.transform, 0, 0, 8, 0.5f, false);
	}

	static UIFader.Background Background(string label, float speed, float hold)
	{
		// Each fader background is a full-screen blank sprite with white text at size 4.
		var background = new UIFader.Background();
		background.textLabel = label;
		background.sprite = Blank("fader" + label, screenW, screenH);
		background.attenuationSpeed = speed;
		background.hold = hold;
		background.fontSize = 4;
		background.textColor = Color.white;
		return background;
	}

	static void BuildFader(Transform ui)
	{
		var fader = Panel<UIFader>("fader", ui, 0, 0, 2);
		// Overrides the "Kursor" set by Panel, leaving the fader with no cursor name.
		fader.cursorName = null;
		// Only one named background, "loading"; every other case uses defaultBackground, which is
		// slower to fade and holds longer.
		fader.backgrounds = new UIFader.Background[] { Background("loading", 4, 0.2f) };
		fader.defaultBackground = Background("default", 2, 1.5f);
		Text("Text", fader.transform, 0, 0, 10, 1, false, "", false, 4);
	}

	//------------------------------------------------------------------------
	//  The achievement panel prefab (Main makes one per achievement)

	static GameObject BuildAchievementPanel()
	{
		// The prefab root is not parented, so it is a separate root object in whatever scene is
		// active.
		var prefab = new GameObject("AchievementPanel");
		prefab.AddComponent<AchievementPanel>();
		var panel = Node("Panel", prefab.transform, 0, 50);
		panel.AddComponent<RectTransform>();
		// The position is set again after the RectTransform is added, keeping the panel 50 above
		// the root.
		panel.transform.localPosition = new Vector3(0, 50, 0);
		var t = panel.transform;
		Node("BG", t, 0, 0).AddComponent<UnityEngine.UI.Image>();
		var circle = Node("circle", t, -80, 0).AddComponent<UnityEngine.UI.Image>();
		// The fill starts empty and the cup and texts fully transparent, so the panel begins
		// invisible.
		circle.fillAmount = 0;
		var cup = Node("cup", t, -80, 0).AddComponent<UnityEngine.UI.Image>();
		cup.color = new Color(1, 1, 1, 0);
		var unlocked = Node("achievementUnlocked", t, 20, 15).AddComponent<UnityEngine.UI.Text>();
		unlocked.text = "Achievement unlocked";
		unlocked.color = new Color(1, 1, 1, 0);
		var text = Node("Text", t, 20, -15).AddComponent<UnityEngine.UI.Text>();
		text.color = new Color(1, 1, 1, 0);
		Node("percent", t, -80, 0).AddComponent<UnityEngine.UI.Text>();
		return prefab;
	}

	//------------------------------------------------------------------------
	//  Locations: a Scene object named after the location, the SceneMap background and "Things"

	static Transform Location(string name, MapPart map, bool floatingCamera, float width, AudioClip[] scenarioClips)
	{
		// Three root objects are made: the Scene object named after the location, the Background
		// at z 1, and Things, whose transform is returned for the builders to fill.
		var sceneObject = Node(name, null, 0, 0);
		var scene = sceneObject.AddComponent<Scene>();
		scene.currentMap = map;
		scene.FloatingCamera = floatingCamera;
		scene.Music = Clip("music" + name, 90);
		scene.SoundEffects = Clip("effects" + name, 10);
		scene.ScenarioClips = scenarioClips;
		var background = Node("Background", null, 0, 0, 1);
		background.AddComponent<SpriteRenderer>().sprite = Blank("background" + name, width, screenH);
		background.AddComponent<SceneMap>();
		return Node("Things", null, 0, 0).transform;
	}

	/// <summary>The walk zone: its polygon is on a child, so a tap on the ground traces no object.</summary>
	static void Zone(Transform things, float left, float right, float bottom, float top)
	{
		var zone = Node("zone", things, 0, 0);
		var area = Node("area", zone.transform, 0, 0);
		// The collider sits on the child "area" but is stored on the zone; for example, -6.2..6.2
		// by -3.5..-0.8 gives a 12.4 by 2.7 box centred at (0, -2.15).
		zone.AddComponent<SceneObject>().zoneCollider = Box(area, right - left, top - bottom, (left + right) * 0.5f, (top + bottom) * 0.5f);
	}

	/// <summary>
	/// Seventeen animations: eight W_ directions, then the single poses and the S_ speaking ones.
	/// </summary>
	static readonly string[] controllerAnimations =
	{
		"W_N", "W_NE", "W_E", "W_SE", "W_S", "W_SW", "W_W", "W_NW",
		"F", "FL", "FR", "B", "S_F", "S_B", "S_FL", "S_FR", "L_F",
	};

	/// <summary>A character the player walks: the renderer is on the child "model", feet at the pivot.</summary>
	static ControllerObject Controller(string name, Transform sorted, float x, float y, float z, int order)
	{
		var go = Node(name, sorted, x, y, z);
		// The model is raised 0.8, half its 1.6 height, so the sprite's bottom edge falls on the
		// parent's pivot.
		var model = Node("model", go.transform, 0, 0.8f);
		var spriteRenderer = model.AddComponent<SpriteRenderer>();
		spriteRenderer.sprite = Blank(name, 0.8f, 1.6f);
		spriteRenderer.sortingLayerName = "things";
		spriteRenderer.sortingOrder = order;
		var animated = model.AddComponent<AnimatedSceneObject>();
		animated.animations = new List<AnimatedSceneObject.SpriteAnimation>();
		foreach (string animation in controllerAnimations)
		{
			bool walk = Utils.CompareN(animation, "W_");
			bool speak = Utils.CompareN(animation, "S_");
			// Walk and speak animations get 4 looping frames, the others 1 still frame; petka's
			// "W_N" uses the sprites "petkaW_N_0" to "petkaW_N_3".
			animated.animations.Add(Anim(animation, name + animation, 0.8f, 1.6f, walk || speak ? 4 : 1, walk || speak));
		}
		var controller = go.AddComponent<ControllerObject>();
		controller.sortingSet = 1;
		// The box is offset up by 0.8 to match the raised model.
		Box(go, 0.8f, 1.6f, 0, 0.8f);
		return controller;
	}

	static T Thing<T>(string name, Transform parent, float x, float y, float w, float h) where T : SceneObject
	{
		var go = Node(name, parent, x, y);
		var spriteRenderer = go.AddComponent<SpriteRenderer>();
		// The sprite and the box share the same size, centred on the pivot.
		spriteRenderer.sprite = Blank(name, w, h);
		spriteRenderer.sortingLayerName = "things";
		var thing = go.AddComponent<T>();
		Box(go, w, h);
		return thing;
	}

	/// <summary>An animated object; the first animation plays at start.</summary>
	static AnimatedSceneObject Animated(string name, Transform parent, float x, float y, float w, float h, params string[] animations)
	{
		var thing = Thing<AnimatedSceneObject>(name, parent, x, y, w, h);
		thing.animations = new List<AnimatedSceneObject.SpriteAnimation>();
		foreach (string animation in animations)
			thing.animations.Add(Anim(animation, name + animation, w, h, 2, false, true));
		// This needs at least one animation name; every call in this file passes one.
		thing.startAnimation = animations[0];
		return thing;
	}

	/// <summary>A way out: TRANSITION_NN (saveAndLoadScene LocationNN), walkers go to its locator.</summary>
	static void Transition(string name, Transform things, float x, float y, float locatorX, float locatorY)
	{
		// Every exit is 0.8 by 2, with a "locator" child at the given local offset.
		var transition = Thing<TransitionSceneObject>(name, things, x, y, 0.8f, 2);
		transition.colliderHighlight = true;
		transition.locator = Node("locator", transition.transform, locatorX, locatorY);
	}

	/// <summary>An object playing the small block-coded clip of Resources/video.</summary>
	static void Video(string name, Transform things, float x, float y)
	{
		var go = Node(name, things, x, y);
		var video = go.AddComponent<VideoSceneObject>();
		var clip = new VideoSceneObject.VideoAnimation();
		clip.name = "PLAY";
		clip.loop = true;
		clip.frameRate = 4;
		clip.videoClip = (TextAsset)Resources.Load("video/clip", typeof(TextAsset));
		clip.videoTexture = (Texture2D)Resources.Load("video/clipTexture", typeof(Texture2D));
		video.animations = new List<VideoSceneObject.VideoAnimation>();
		video.animations.Add(clip);
		video.startAnimation = "PLAY";
		video.sortingLayerName = "things";
		video.sortingOrder = 0;
		// Every video object gets a collider 0.64 units square.
		Box(go, 0.64f, 0.64f);
	}

	/// <summary>
	/// Things/SORTED: petka, vasly and the location's character (a ControllerObject too, as speakers
	/// are: the location's DefaultScenario puts it back in its place with "jump").
	/// </summary>
	static Transform Sorted(Transform things, string character)
	{
		// The z depths run -0.03, -0.02, -0.01 and the sorting orders 3, 2, 1, so petka is nearest
		// and drawn first on top.
		var sorted = Node("SORTED", things, 0, 0).transform;
		Controller("petka", sorted, -2, -2, -0.03f, 3);
		Controller("vasly", sorted, -3, -2.3f, -0.02f, 2);
		Controller(character, sorted, 0, -1, -0.01f, 1);
		return sorted;
	}

	static void Locator(SceneObject thing, float x, float y)
	{
		thing.locator = Node("locator", thing.transform, x, y);
	}

	static void BuildLocation01()
	{
		var things = Location("Location01", MapPart.oneMap, false, screenW, new AudioClip[] { Clip("KNOCK", 0.5f) });
		Zone(things, -6.2f, 6.2f, -3.5f, -0.8f);
		var sorted = Sorted(things, "grandpa");
		var barrel = Thing<SceneObject>("barrel", sorted, 4.5f, -2.8f, 0.8f, 1);
		barrel.sortingSet = 1;
		// The world z of -0.04 and sortingOrder 4 put the barrel in front of petka, who has -0.03
		// and order 3.
		barrel.transform.position = new Vector3(4.5f, -2.8f, -0.04f);
		barrel.GetComponent<SpriteRenderer>().sortingOrder = 4;
		Locator(Thing<SceneObject>("bench", things, -5.2f, -0.6f, 1.4f, 0.6f), 0.2f, -0.5f);
		Animated("door", things, 2.5f, 0.4f, 1.2f, 2.4f, "closed", "open");
		Animated("key", things, 1, -2.6f, 0.4f, 0.3f, "lie");
		Video("fire", things, 0, -1.2f);
		Transition("TRANSITION_02", things, 6, -1.4f, -0.4f, -1);
	}

	static void BuildLocation02()
	{
		// A double-width background and zone with a floating camera, so this location is wider
		// than one screen.
		var things = Location("Location02", MapPart.oneMap, true, screenW * 2, new AudioClip[0]);
		Zone(things, -12.4f, 12.4f, -3.5f, -0.8f);
		Sorted(things, "furmanov");
		Animated("chest", things, 3, -2.4f, 1, 0.7f, "closed", "open");
		Animated("well", things, -6, -0.5f, 1.4f, 1.6f, "idle");
		Locator(Animated("cart", things, 8, -0.4f, 2, 1, "idle"), -1.4f, -0.7f);
		Video("windmill", things, -9, 1.5f);
		Transition("TRANSITION_01", things, -12, -1.4f, 0.4f, -1);
	}

	static void BuildLocation29()
	{
		// This location belongs to the second map, which is the only map that holds a LOC29
		// button.
		var things = Location("Location29", MapPart.twoMap, false, screenW, new AudioClip[] { Clip("WAVES", 2) });
		Zone(things, -6.2f, 6.2f, -3.5f, -0.8f);
		Sorted(things, "kotovsky");
		Locator(Animated("boat", things, 3.5f, -0.5f, 2, 1, "idle"), -1.6f, -0.6f);
		Animated("shell", things, 0.5f, -3, 0.4f, 0.3f, "lie");
		Video("sea", things, 0, 1.5f);
		Transition("TRANSITION_02", things, -6, -1.4f, 0.4f, -1);
	}
}
