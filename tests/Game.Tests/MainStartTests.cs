using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Main: start, clock and pause, the settings menu, music, sign-in,
/// achievements, quit; then the rules they rest on.
/// </summary>
public class MainStartTests
{
	/// <summary>Started, past the intro, the settings menu opened from the main menu.</summary>
	static void OpenSettings(bool mobile = false, string dataPath = null)
	{
		// Waiting 5 s gets past the 4 s intro before the Settings tap.
		Game.Start(mobile, dataPath);
		Game.Do("wait 5", "tap ui/mainMenu/MAIN/Settings", "wait 1");
	}

	/// <summary>The AudioSource Main plays the music on (the second one of the "Main" object).</summary>
	static AudioSource Music()
	{
		// Index 1 depends on the order in which the AudioSources sit on the Main object.
		return Main.instance.GetComponents<AudioSource>()[1];
	}

	static UnityEngine.UI.Image Image(string name)
	{
		return GameObject.Find(name).GetComponent<UnityEngine.UI.Image>();
	}

	//------------------------------------------------------------------------
	//  Start

	[Fact]
	public void IntroGivesWayToTheMainMenuAfterFourSeconds()
	{
		Game.Start();
		// 3.5 s is still inside the 4 s intro; one more second, 4.5 s in all, is past it.
		string early = Game.Do("wait 3.5", "look");
		Assert.Contains("ui/introMenu/Title", early);
		Assert.DoesNotContain("ui/mainMenu", early);
		string later = Game.Do("wait 1", "look");
		Assert.DoesNotContain("ui/introMenu", later);
		Assert.Contains("ui/mainMenu/MAIN/NewGame (640,420) \"Новая игра\"", later);
	}

	[Fact]
	public void IntroGivesWayToTheMainMenuAtATap()
	{
		Game.Start();
		string look = Game.Do("wait 1", "tap 100 100", "wait 0.5", "look");
		Assert.DoesNotContain("ui/introMenu", look);
		Assert.Contains("ui/mainMenu/MAIN/NewGame", look);
	}

	[Fact]
	public void MainMenuPlaysItsMusicShowsTheLogoAndGreysContinue()
	{
		Game.Start();
		string look = Game.Do("wait 5", "look");
		Assert.Equal("menuMusic", Music().clip.name);
		Assert.True(Music().isPlaying);
		Assert.True(Music().loop);
		Assert.Contains("ui/mainMenu/LOGO/RUS", look);
		Assert.DoesNotContain("ui/mainMenu/LOGO/ENG", look);
		Assert.Contains("ui/mainMenu/MAIN/continueGameGrayed (640,360) \"Продолжить\"", look);
		Assert.DoesNotContain("ui/mainMenu/MAIN/ContinueGame", look);
	}

	//------------------------------------------------------------------------
	//  Clock and pause

	[Fact]
	public void TheClockStandsStillWhilePaused()
	{
		Game.Start();
		Game.Do("wait 2", "pause");
		// Paused at 2 s of game time. The clock must not move during the 10 s wait.
		float paused = Main.instance.TimeSinceAppStart();
		Assert.True(Main.instance.Paused());
		// The intro's 4 s run on the game clock: 10 s of pause don't end it.
		string look = Game.Do("wait 10", "look");
		Assert.Equal(paused, Main.instance.TimeSinceAppStart());
		Assert.Contains("ui/introMenu", look);
		Game.Do("resume", "wait 1");
		Assert.False(Main.instance.Paused());
		// A 1 s wait after resuming moves the clock by about 1 s, and the range allows for frame
		// steps. Then 2 s before the pause, plus 1 s, plus 2 more makes 5 s of game time, so the
		// intro is over.
		Assert.InRange(Main.instance.TimeSinceAppStart() - paused, 0.9f, 1.1f);
		Assert.Contains("ui/mainMenu/MAIN/NewGame", Game.Do("wait 2", "look"));
	}

	//------------------------------------------------------------------------
	//  The settings menu

	[Fact]
	public void LanguageSwitchChangesEveryTextAtOnce()
	{
		OpenSettings();
		// The switch applies at once: the same look already shows the English logo, menu and
		// settings texts.
		string look = Game.Do("tap ui/SettingsMenu/Language", "look");
		Assert.Equal(Main.Lang.EN, Main.instance.SettingsGetLanguage());
		Assert.Contains("ui/mainMenu/LOGO/ENG", look);
		Assert.DoesNotContain("ui/mainMenu/LOGO/RUS", look);
		Assert.Contains("ui/mainMenu/MAIN/NewGame (640,420) \"New game\"", look);
		Assert.Contains("ui/SettingsMenu/Title (640,670) \"Settings\"", look);
		Assert.Contains("ui/SettingsMenu/Language (640,590) sprite Languageoff_0", look);
		look = Game.Do("tap ui/SettingsMenu/Language", "look");
		Assert.Equal(Main.Lang.RU, Main.instance.SettingsGetLanguage());
		Assert.Contains("ui/mainMenu/MAIN/NewGame (640,420) \"Новая игра\"", look);
		Assert.Contains("ui/SettingsMenu/Title (640,670) \"Настройки\"", look);
	}

	[Fact]
	public void SubtitlesOnAndOff()
	{
		OpenSettings();
		// SubtitlesBack toggles: the first tap turns subtitles off from their default of on, and
		// the second turns them back on.
		Assert.Contains("sprite Subtitlesoff_0", Game.Do("tap ui/SettingsMenu/SubtitlesBack", "look"));
		Assert.False(Main.instance.SettingsGetSubtitles());
		Assert.Contains("sprite Subtitleson_0", Game.Do("tap ui/SettingsMenu/SubtitlesBack", "look"));
		Assert.True(Main.instance.SettingsGetSubtitles());
	}

	[Fact]
	public void SubtitlesOffHideTheSpeechLines()
	{
		OpenSettings();
		Game.Do("tap ui/SettingsMenu/SubtitlesBack", "tap ui/SettingsMenu/QuitGame", "wait 1");
		// The start scenario speaks: the line is there, not drawn.
		Game.NewGame();
		string look = Game.Do("look");
		// With subtitles off, the line is still held in Main.subtitles, but no label is drawn for
		// it.
		Assert.True(Main.subtitles.Length() > 0);
		Assert.DoesNotContain("label \"Петька: ", look);
	}

	[Fact]
	public void InterfaceClassicAndEasy()
	{
		OpenSettings();
		// InterfaceBack toggles between kiddy (Easy, sprite Interfacesimple) and oldschool
		// (Classic).
		Assert.Contains("sprite Interfacesimple_0", Game.Do("tap ui/SettingsMenu/InterfaceBack", "look"));
		Assert.Equal(UIInterfaceType.kiddy, Main.instance.SettingsGetInterface());
		Assert.Contains("sprite Interfaceclassic_0", Game.Do("tap ui/SettingsMenu/InterfaceBack", "look"));
		Assert.Equal(UIInterfaceType.oldschool, Main.instance.SettingsGetInterface());
	}

	[Fact]
	public void SoundAndMusicVolumeByTap()
	{
		OpenSettings();
		// The bars are 100 px wide round x 640: a tap 25 px left of the middle is 0.25.
		string look = Game.Do("tap 615 380", "tap 665 310", "look");
		Assert.Equal(0.25f, Main.instance.SettingsGetVolume(), 3);
		Assert.Equal(0.75f, Main.instance.SettingsGetMusicVolume(), 3);
		// The sound volume reaches AudioSource 0, and the music volume reaches AudioSource 1.
		Assert.Equal(0.25f, Main.instance.GetComponents<AudioSource>()[0].volume, 3);
		Assert.Equal(0.75f, Music().volume, 3);
		Assert.Contains("ui/SettingsMenu/VolumeSlider/slider (615,380)", look);
		Assert.Contains("ui/SettingsMenu/MusicVolumeSlider/slider (665,310)", look);
	}

	[Fact]
	public void SoundAndMusicVolumeByDrag()
	{
		OpenSettings();
		// The knobs start at the right end (1): pressed on the knob and dragged left.
		Game.Do("move 690 380", "axis Mouse0 1", "move 670 380", "move 650 380");
		// The knob moved from 690 (value 1) to 650: 40 px less out of 100 gives 0.6.
		Assert.Equal(0.6f, Main.instance.SettingsGetVolume(), 3);
		Assert.Equal(0.6f, Main.instance.GetComponents<AudioSource>()[0].volume, 3);
		// The button is released between the bars, so the second press starts a new drag: 690 to
		// 620 is 70 px, so 1 - 0.7 = 0.3.
		Game.Do("axis Mouse0 0", "move 690 310", "axis Mouse0 1", "move 620 310", "axis Mouse0 0");
		Assert.Equal(0.3f, Main.instance.SettingsGetMusicVolume(), 3);
		Assert.Equal(0.3f, Music().volume, 3);
	}

	[Fact]
	public void DisplayChoice()
	{
		// One display: its number shows, a tap keeps it and shows no description.
		OpenSettings();
		string look = Game.Do("tap ui/SettingsMenu/Display", "look");
		Assert.Contains("ui/SettingsMenu/NumDisplay (640,170) \"1\"", look);
		Assert.DoesNotContain("DisplayDescription", look);
		// A touch device has no display choice.
		OpenSettings(true);
		look = Game.Do("look");
		Assert.Contains("ui/SettingsMenu/Title", look);
		Assert.DoesNotContain("ui/SettingsMenu/Display", look);
		Assert.DoesNotContain("ui/SettingsMenu/NumDisplay", look);
	}

	//------------------------------------------------------------------------
	//  Music

	[Fact]
	public void NewGameStopsTheMenuMusicAndTheLocationPlaysItsOwn()
	{
		Game.Start();
		Game.Do("wait 5", "tap ui/mainMenu/MAIN/NewGame", "wait 1", "tap ui/mainMenu/controlMenu/Classic", "wait 1");
		// Choosing the controls clears the menu music before the video. Location01's music starts
		// only after both skips.
		Assert.Null(Music().clip);
		Assert.False(Music().isPlaying);
		Game.Do("tap ui/videoPanel/Skip", "wait 0.5", "tap ui/videoPanel/Skip", "wait 3");
		Assert.Equal("musicLocation01", Music().clip.name);
		Assert.True(Music().isPlaying);
		Assert.True(Music().loop);
		// and its sound effect loops beside it
		var effects = GameObject.Find("Main").GetComponents<AudioSource>()[2];
		Assert.Equal("effectsLocation01", effects.clip.name);
		Assert.True(effects.isPlaying);
	}

	//------------------------------------------------------------------------
	//  Sign-in

	[Fact]
	public void SignInSignOutAndAchievementsButtons()
	{
		OpenSettings();
		string look = Game.Do("look");
		// The trailing space matches the exact name, so GogglePlayIn does not also match
		// GogglePlayInActiv.
		Assert.Contains("ui/SettingsMenu/GogglePlayIn ", look);
		Assert.DoesNotContain("GogglePlayInActiv", look);
		Assert.False(Main.instance.isAuthorization());

		look = Game.Do("tap ui/SettingsMenu/GogglePlayIn", "look");
		Assert.True(Main.instance.isAuthorization());
		Assert.Contains("ui/SettingsMenu/GogglePlayInActiv ", look);
		Assert.Contains("ui/SettingsMenu/GogglePlayAchActiv ", look);
		Assert.DoesNotContain("ui/SettingsMenu/GogglePlayIn ", look);
		Assert.DoesNotContain("ui/SettingsMenu/GogglePlayAch ", look);
		// The achievements button is checked by the log line it prints, which Game.Do returns.
		Assert.Contains("Achievements UI", Game.Do("tap ui/SettingsMenu/GogglePlayAchActiv"));

		look = Game.Do("tap ui/SettingsMenu/GogglePlayInActiv", "look");
		Assert.False(Main.instance.isAuthorization());
		Assert.Contains("ui/SettingsMenu/GogglePlayIn ", look);
		Assert.DoesNotContain("GogglePlayInActiv", look);
	}

	//------------------------------------------------------------------------
	//  Achievements

	[Fact]
	public void AchievementPanelSlidesInFillsShowsTheCupFadesAndGoes()
	{
		// Location01's start scenario ends with "achievement ACH_START 100".
		Game.Start();
		Game.NewGame();
		GameObject panel = null;
		// Polls in 0.1 s steps for up to 30 s, because the panel appears only once the start
		// scenario reaches its achievement line.
		for (int i = 0; i < 300 && null == panel; i++)
		{
			Game.Do("wait 0.1");
			panel = GameObject.Find("Panel");
		}
		Assert.NotNull(panel);
		// The panel appears at y 50 and, within 2 s, has slid down to 0 or below.
		Assert.Equal(50f, panel.transform.localPosition.y);
		Game.Do("wait 2");
		Assert.True(panel.transform.localPosition.y <= 0);
		Assert.Equal("Начало пути", GameObject.Find("Text").GetComponent<UnityEngine.UI.Text>().text);
		Game.Do("wait 2.5");
		// 4.5 s after appearing, the circle is full for 100 percent. By 6 s the cup is more than
		// half visible, and by 12 s the panel is destroyed.
		Assert.Equal(1f, Image("circle").fillAmount, 2);
		Game.Do("wait 1.5");
		Assert.True(Image("cup").color.a > 0.5f);
		Game.Do("wait 6");
		Assert.Null(GameObject.Find("Panel"));
		Assert.Empty(Object.FindObjectsOfType<AchievementPanel>());
	}

	[Fact]
	public void AchievementBelowAHundredShowsThePercentAndNoCup()
	{
		Game.Start();
		Game.NewGame();
		// 20 s lets the start scenario and its own ACH_START panel finish, so only the two new
		// panels are found.
		Game.Do("wait 20");
		// Two panels at once: each one fills in and animates its own parts
		Assert.True(Main.scenario.Load("achievement ACH_BOTTLE 50\nachievement ACH_CHEST 100"));
		Game.Do("wait 3.5");
		var panels = Object.FindObjectsOfType<AchievementPanel>();
		// The texts are sorted, so the order in which the panels are found does not matter.
		Assert.Equal(new[] { "Запасливый", "Кладоискатель" }, panels.Select(p => Part<UnityEngine.UI.Text>(p, "Text").text).OrderBy(t => t));
		var bottle = panels.Single(p => "Запасливый" == Part<UnityEngine.UI.Text>(p, "Text").text);
		Assert.Equal("50%", Part<UnityEngine.UI.Text>(bottle, "percent").text);
		// 50 percent fills the circle to half; the range allows up to 0.52.
		Assert.InRange(Part<UnityEngine.UI.Image>(bottle, "circle").fillAmount, 0.5f, 0.52f);
		// Below 100 percent the cup stays fully transparent.
		Assert.Equal(0f, Part<UnityEngine.UI.Image>(bottle, "cup").color.a);
		Game.Do("wait 12");
		Assert.Empty(Object.FindObjectsOfType<AchievementPanel>());
	}

	static T Part<T>(AchievementPanel panel, string name) where T : Component
	{
		// Single throws unless exactly one child of type T has that name, so a missing or
		// duplicated part fails the test.
		return panel.GetComponentsInChildren<T>().Single(c => name == c.name);
	}

	//------------------------------------------------------------------------
	//  Quit

	[Fact]
	public void QuitGameEndsTheRun()
	{
		Game.Start();
		Assert.False(Host.quit);
		Game.Do("wait 5", "tap ui/mainMenu/MAIN/QuitGame");
		Assert.True(Host.quit);
	}

	//------------------------------------------------------------------------
	//  Rules

	[Fact]
	public void SettingsSurviveARestart()
	{
		string data = Game.NewDataPath();
		OpenSettings(false, data);
		Game.Do("tap ui/SettingsMenu/Language", "tap ui/SettingsMenu/SubtitlesBack", "tap ui/SettingsMenu/InterfaceBack",
			"tap 615 380", "tap 665 310");
		// saved when the menu closes, not before
		Assert.False(PlayerPrefs.HasKey("Volume"));
		Assert.Contains("ui/mainMenu/MAIN/NewGame", Game.Do("tap ui/SettingsMenu/QuitGame", "wait 1", "look"));

		// A restart on the same folder: every value comes back from the saved PlayerPrefs.
		Game.Start(false, data);
		Assert.Equal(Main.Lang.EN, Main.instance.SettingsGetLanguage());
		Assert.False(Main.instance.SettingsGetSubtitles());
		Assert.Equal(UIInterfaceType.kiddy, Main.instance.SettingsGetInterface());
		Assert.Equal(0.25f, Main.instance.SettingsGetVolume(), 3);
		Assert.Equal(0.75f, Main.instance.SettingsGetMusicVolume(), 3);
		// The intro text is already English before any menu is opened.
		Assert.Contains("\"Tap to start\"", Game.Do("look"));
		string look = Game.Do("wait 5", "tap ui/mainMenu/MAIN/Settings", "wait 1", "look");
		Assert.Equal(0.75f, Music().volume, 3);
		Assert.Contains("ui/SettingsMenu/Subtitles (640,520) sprite Subtitlesoff_0", look);
		Assert.Contains("ui/SettingsMenu/Interface (640,450) sprite Interfacesimple_0", look);
		Assert.Contains("ui/SettingsMenu/VolumeSlider/slider (615,380)", look);
	}

	[Fact]
	public void AVolumeChangeReachesEveryAudioSourceOfTheScene()
	{
		Game.Start();
		Game.NewGame();
		Game.Do("wait 20");
		// Scene objects that sound (an animation with a clip gets an AudioSource).
		var sources = new[] { "Things/door", "Things/SORTED/grandpa", "Things/fire" }
			.Select(path => Commands.Find(path).AddComponent<AudioSource>()).ToList();
		sources.Add(Main.instance.GetComponents<AudioSource>()[0]);
		Game.Do("press Settings", "wait 1", "tap 615 380");
		foreach (AudioSource source in sources)
			Assert.Equal(0.25f, source.volume, 3);
		// Only the sound bar was tapped, so the music stays at 1.
		Assert.Equal(1f, Music().volume, 3);
	}

	[Fact]
	public void ALanguageSwitchInAGameChangesItsTexts()
	{
		Game.Start();
		Game.NewGame();
		Game.Do("wait 20", "press Settings", "wait 1", "tap ui/SettingsMenu/Language", "tap ui/SettingsMenu/ContinueGame", "wait 1");
		// After the game continues, hovering over the door shows its name in the new language.
		Assert.Contains("label \"Door\"", Game.Do("move Things/door", "look"));
		// The location's speech lines too.
		Game.Do("rtap Things/door", "tap ui/Star/watch", "tap Things/door");
		Assert.Contains("label \"Petka: A solid door.\"", Game.Do("wait 0.1", "look"));
	}

	[Fact]
	public void PausedStopsTheScenesUpdates()
	{
		Game.Start();
		Game.NewGame();
		// The start scenario speaks: a paused game holds the line on screen.
		string speaking = Game.Do("look").Split('\n').First(line => line.StartsWith("label"));
		Game.Do("pause", "wait 15", "resume");
		Assert.Contains(speaking, Game.Do("look"));
		// The line stays through 15 s of pause and is gone after 15 s of play.
		Assert.DoesNotContain(speaking, Game.Do("wait 15", "look"));
	}
}
