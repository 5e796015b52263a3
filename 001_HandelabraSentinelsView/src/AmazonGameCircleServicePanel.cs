/*
 * Drives sign-in to Amazon GameCircle before a multiplayer connection. Authenticate shows a status
 * message, then opens the sign-in page if the service is ready or starts client initialization
 * otherwise. The handlers attached by SubscribeEvents carry the rest of the flow: a ready service
 * leads to sign-in or a local-player request, a signed-in state change requests the player, and a
 * good player response is stored on MultiplayerManager before ViewController.Connect runs and the
 * panel hides. SubscribeEvents must have run for Authenticate to get past its status message.
 */
using UnityEngine;

namespace Handelabra.Sentinels.View
{
	public class AmazonGameCircleServicePanel : MultiplayerServicePanel
	{
		/// <summary>
		/// Set when the ready handler opens the sign-in page and cleared on a new Authenticate or a
		/// successful sign-in, so repeated ready events don't open the page again.
		/// </summary>
		private bool _signingIn;
		
		#region implemented abstract members of MultiplayerServicePanel

		public override void Authenticate()
		{
			base.Authenticate();
			
			Show("Signing in to Amazon GameCircle...", false);
			// Reset here so a fresh attempt can again reach the sign-in page from the ready
			// handler.
			_signingIn = false;
			if (AGSClient.IsServiceReady())
			{
				Debug.Log("Service is ready, showing sign in page.");
				AGSClient.ShowSignInPage();
			}
			else
			{
				Debug.Log("Service is not ready, calling Init()");
				AGSClient.SetPopUpLocation(GameCirclePopupLocation.TOP_CENTER);
				// Nothing else happens here; the flow resumes in whichever handler the client
				// raises once initialization ends.
				AGSClient.Init(false, false, false);
			}
		}

		public override void ShowProfile()
		{
			AGSClient.ShowGameCircleOverlay();
		}

		public override void SubscribeEvents()
		{
			// The guard keeps repeated calls from attaching every handler twice, which would run
			// each step of the flow twice per event.
			if (!_subscribed)
			{
				_subscribed = true;
				
				AGSClient.ServiceReadyEvent += HandleAmazonGameCircleServiceReady;
				
				AGSClient.ServiceNotReadyEvent += HandleAmazonGameCircleServiceNotReady;
				
				AGSPlayerClient.RequestLocalPlayerCompleted += HandleAmazonGameCirclePlayerRequestCompleted;
				
				AGSPlayerClient.OnSignedInStateChangedEvent += HandleAmazonGameCircleSignedInStateChanged;
			}
		}
		
		protected override void UnsubscribeEvents()
		{
			if (_subscribed)
			{
				AGSClient.ServiceReadyEvent -= HandleAmazonGameCircleServiceReady;
				
				AGSClient.ServiceNotReadyEvent -= HandleAmazonGameCircleServiceNotReady;
				
				AGSPlayerClient.RequestLocalPlayerCompleted -= HandleAmazonGameCirclePlayerRequestCompleted;
				
				AGSPlayerClient.OnSignedInStateChangedEvent -= HandleAmazonGameCircleSignedInStateChanged;
				
				_subscribed = false;
			}
		}
		
		private void HandleAmazonGameCircleServiceNotReady(string error)
		{
			Debug.LogError("HandleAmazonGameCircleServiceNotReady:" + error);

			Show("Initialization failed, please try again.\nError: "+error, true);
		}
		
		private void HandleAmazonGameCircleServiceReady()
		{
			Debug.Log("HandleAmazonGameCircleServiceReady");
			if (AGSPlayerClient.IsSignedIn())
			{
				// Both a stored player name and no live connection are needed; otherwise the
				// player is fetched again and the completion handler connects.
				if (MultiplayerManager.HasPlayerName && !MultiplayerManager.IsConnected)
				{
					// we *must* already be signed in, and we've already fetched the player info,
					// so we are done setting up and can connect to photon now
					ViewController.Connect();
					Hide();
				}
				else // get player info again
					AGSPlayerClient.RequestLocalPlayer();
			}
			else if (!_signingIn)
			{
				_signingIn = true;
				AGSClient.ShowSignInPage();
			}
		}
		
		private void HandleAmazonGameCircleSignedInStateChanged(bool isSignedIn)
		{
			Debug.Log("HandleAmazonGameCircleSignedInStateChanged: " + isSignedIn);
			if (isSignedIn)
			{
				// signing in has succeeded; request player again
				_signingIn = false;
				AGSPlayerClient.RequestLocalPlayer();
			}
			else if (gameObject.activeSelf)
			{
				Show("Amazon GameCircle login is required for multiplayer.", true);
			}
		}

		private void HandleAmazonGameCirclePlayerRequestCompleted(AGSRequestPlayerResponse response)
		{
			Debug.Log("HandleAmazonGameCirclePlayerRequestCompleted: "+response);
			if (response.IsError())
			{
				Debug.Log("Player request error: "+response.error);
				Show("Request failed, please try again.\nError: " + response.error, true);
			}
			else
			{
				Debug.Log("Got local player info: "+response.player.ToString());
				MultiplayerManager.AmazonGameCircleLocalPlayer = response.player;
				
				// A repeated player request while already connected only updates the stored
				// player.
				if (!MultiplayerManager.IsConnected)
				{
					ViewController.Connect();
					Hide();
				}
			}
		}
		
		#endregion
	}
}
