using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Handelabra.Sentinels.View
{
	public class GameCenterServicePanel : MultiplayerServicePanel
	{
		#region implemented abstract members of MultiplayerServicePanel
		
		public override void Authenticate()
		{
			// this call triggers the game center interface,
			// and authenticate calls its callback implicitly.
			// we just need to wait for HandleSocialAuthentication to be invoked.

			base.Authenticate();
			
			Show("Signing in to Game Center...", false);

			// Authenticate shows the Game Center interface and reports back only through
			// HandleSocialAuthentication.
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
					// Success without a player name is treated as a failed sign-in, and the user
					// is asked to retry.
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
				Debug.LogError("Failed to authenticate with Game Center.");
				Show("Game Center login is required for multiplayer. If the login screen does not appear, please go to the Game Center app and sign in.", true);
			}
		}
		
		#endregion
	}
}
