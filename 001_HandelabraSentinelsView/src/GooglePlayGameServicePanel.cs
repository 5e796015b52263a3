using System.Collections;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

namespace Handelabra.Sentinels.View
{
	public class GooglePlayGameServicePanel : MultiplayerServicePanel
	{
		static bool _activated;

		public override void Authenticate()
		{
			// this call triggers the google play interface,
			// and authenticate calls its callback implicitly.
			// we just need to wait for HandleSocialAuthentication to be invoked.
			base.Authenticate();
			Show("Signing in to Google Play...", false);
			// Authenticating at the end of the frame avoids an exception from Google's code when
			// it loads textures off the main thread.
			StartCoroutine(AuthenticateNextFrame());
		}

		IEnumerator AuthenticateNextFrame()
		{
			// this seems to fix an exception thrown from within Google's code (predictably),
			// something to do with trying (and failing) to load textures on a non-main thread.
			yield return new WaitForEndOfFrame();
			ActuallyAuthenticate();
		}

		void ActuallyAuthenticate()
		{
			// The flag is static, so the platform is activated once per run across all panel
			// instances.
			if (!_activated)
			{
				PlayGamesPlatform.DebugLogEnabled = true;
				PlayGamesPlatform.Activate();
				_activated = true;
			}
			Social.localUser.Authenticate(HandleSocialAuthentication);
		}


		private void HandleSocialAuthentication(bool success)
		{
			if (success)
			{
				Debug.Log("Authenticated with: " + Social.Active);
				Debug.Log("User ID: " + Social.localUser.id);
				Debug.Log("User name: " + Social.localUser.userName);

				// we may have authenticated after the user navigated elsewhere in the app
				if (this != null && gameObject != null)
				{
					// Success without a player name counts as a failed sign-in.
					if (MultiplayerManager.HasPlayerName)
					{
						ViewController.Connect();
						
						Hide();
					}
					else
					{
						Debug.LogError("Not really authenticated, no player name!");
						Show("Login failed, please try again.", true);
					}
				}
				else
				{
					Debug.Log("Received HandleSocialAuthentication event when not active, ignoring.");
				}
			}
			else
			{
				Debug.LogError("Failed to authenticate with Google Play.");
				Show("Google Play login is required for multiplayer. Please try again.", true);
			}
		}

		public override void ShowProfile()
		{
			Application.OpenURL("https://support.google.com/plus/answer/1355890");
		}
	}
}
