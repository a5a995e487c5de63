using UnityEngine;

/// <summary>
/// The host: registers the scenes, loads "Start", runs frames and takes one input line at a time
/// from stdin (see Commands) until "quit", the end of the input or Application.Quit.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		foreach (string arg in args)
			if ("--mobile" == arg)
				Host.mobile = true;

		Scenes.Register();
		UnityEngine.SceneManagement.SceneManager.LoadScene("Start");
		Host.Run(0.1f, Commands.frameTime);

		string line;
		while (!Host.quit && !Commands.quit && null != (line = System.Console.ReadLine()))
			System.Console.Write(Commands.Execute(line));
	}
}
