using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is one static world: tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program as the host does (the example's scenes on the stand-in) with its saves and
/// PlayerPrefs in a fresh temporary folder, and drives it with the example's input lines.
/// </summary>
static class Game
{
	public static string Start(bool mobile = false, string dataPath = null)
	{
		Host.Reset();
		Host.quit = false;
		Commands.quit = false;
		Host.mobile = mobile;
		Host.persistentDataPath = dataPath ?? NewDataPath();
		Scenes.Register();
		SceneManager.LoadScene("Start");
		Host.Run(0.1f, Commands.frameTime);
		return Host.persistentDataPath;
	}

	public static string NewDataPath()
	{
		string path = Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName());
		Directory.CreateDirectory(path);
		return path;
	}

	/// <summary>Runs input lines as typed; returns what they print.</summary>
	public static string Do(params string[] lines)
	{
		return string.Concat(lines.Select(Commands.Execute));
	}

	/// <summary>Intro, main menu, New game, Classic or Easy, Skip: the first location is loaded.</summary>
	public static void NewGame(bool easy = false)
	{
		Do("wait 5", "tap ui/mainMenu/MAIN/NewGame", "wait 1",
			easy ? "tap ui/mainMenu/controlMenu/Easy" : "tap ui/mainMenu/controlMenu/Classic",
			"wait 1", "tap ui/videoPanel/Skip", "wait 0.5", "tap ui/videoPanel/Skip", "wait 3");
	}

	public static List<Dialog.Line> DialogLines()
	{
		var dialog = Main.ui.GetObject<Dialog>("dialog");
		if (!dialog.Visible)
			return new List<Dialog.Line>();
		return (List<Dialog.Line>)typeof(Dialog).GetField("lines", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
	}

	/// <summary>A tap on the line-th choice of the open dialog.</summary>
	public static void Choose(int line)
	{
		float top = DialogLines()[line].top;
		Do("tap 640 " + (Screen.height - top - 2));
	}
}
