// Stand-in for the Unity engine's Social API and the platform's sign-in and achievements services: not their code; it signs in locally and keeps the reported progress in memory.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
		string userName { get; }
		string id { get; }
	}

	public interface IAchievement
	{
		string id { get; set; }
		double percentCompleted { get; set; }
		bool completed { get; }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		class LocalUser : ILocalUser
		{
			internal bool signedIn;
			public void Authenticate(Action<bool> callback)
			{
				signedIn = true;
				if (callback != null)
					callback(true);
			}
			public bool authenticated { get { return signedIn; } }
			public string userName { get { return "Player"; } }
			public string id { get { return "0"; } }
		}

		class Achievement : IAchievement
		{
			public string id { get; set; }
			public double percentCompleted { get; set; }
			public bool completed { get { return percentCompleted >= 100; } }
		}

		static LocalUser user = new LocalUser();
		static Dictionary<string, double> progress = new Dictionary<string, double>();

		internal static void Reset()
		{
			user.signedIn = false;
			progress.Clear();
		}
		public static ILocalUser localUser { get { return user; } }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Social.progress[achievementID] = progress;
			if (callback != null)
				callback(true);
		}
		public static void LoadAchievements(Action<IAchievement[]> callback)
		{
			var list = new List<IAchievement>();
			foreach (var pair in progress)
				list.Add(new Achievement { id = pair.Key, percentCompleted = pair.Value });
			callback(list.ToArray());
		}
		public static void ShowAchievementsUI() { Debug.Log("Achievements UI"); }
		// the platform plug-in's sign-out
		public static void SignOut() { user.signedIn = false; }
	}
}
