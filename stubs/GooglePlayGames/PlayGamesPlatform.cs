// Stand-in for GooglePlayGames.PlayGamesPlatform (Google Play Games plugin): the social platform that
// Activate makes UnityEngine.Social use. Nobody is signed in (Authenticate answers false) unless a test
// signs a user in with SignInForTest.
using System;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		private class LocalUser : ILocalUser
		{
			public string id { get; set; }
			public string userName { get; set; }
			public bool authenticated { get; set; }

			public void Authenticate(Action<bool> callback)
			{
				if (callback != null)
				{
					callback(authenticated);
				}
			}
		}

		private static readonly LocalUser user = new LocalUser();

		public static bool DebugLogEnabled;

		public static PlayGamesPlatform Instance { get; private set; }

		public ILocalUser localUser
		{
			get { return user; }
		}

		public static PlayGamesPlatform Activate()
		{
			if (Instance == null)
			{
				Instance = new PlayGamesPlatform();
			}
			UnityEngine.Social.Active = Instance;
			return Instance;
		}

		/// <summary>For tests only: signs this Google Play user in (Authenticate then answers true); a null id signs
		/// nobody in.</summary>
		public static void SignInForTest(string id, string userName)
		{
			user.id = id;
			user.userName = userName;
			user.authenticated = id != null;
		}

		public override string ToString()
		{
			return "Google Play Games";
		}
	}
}
