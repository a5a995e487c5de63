// Stand-in for the Unity engine (UnityEngine): not Unity's code; just enough for the game's scripts to run.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	// What Unity's player does around the scripts, driven by the host (the example, the tests).
	public static class Host
	{
		public static void Reset() { Engine.Reset(); }
		public static void RegisterScene(string name, Action build) { Engine.scenes[name] = build; }
		// the prefab leaves the scene: an inactive template that Resources.Load(path) returns
		public static void RegisterPrefab(string path, GameObject prefab) { Engine.RegisterPrefab(path, prefab); }
		public static void Frame(float deltaTime = 0.02f) { Engine.Frame(deltaTime); }
		public static void Run(float seconds, float deltaTime = 0.02f)
		{
			int frames = (int)Math.Ceiling(seconds / deltaTime - 1e-4);
			for (int i = 0; i < frames; i++)
				Engine.Frame(deltaTime);
		}
		public static Vector3 mousePosition;
		public static void SetAxis(string name, float value) { Engine.axes[name] = value; }
		public static bool mobile;
		public static void Pointer(EventTriggerType type) { Engine.Pointer(type); }
		public static void SetPause(bool paused) { Engine.SetPause(paused); }
		public static List<string> labels = new List<string>();
		public static bool quit;
		public static Action<string> log = Console.WriteLine;
		public static string resourcesPath = Path.Combine(Path.GetDirectoryName(typeof(Host).Assembly.Location), "Resources");
		public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d", "Game");
		public static int screenWidth = 1280, screenHeight = 720;
		public static float dpi = 96;
	}
}
