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
		public static void ShowAchievementsUI() { Debug.Log("Achievements UI"); }
		// the platform plug-in's sign-out
		public static void SignOut() { user.signedIn = false; }
	}
}
