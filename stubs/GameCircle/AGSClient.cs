// Stand-in for the Amazon GameCircle plugin (AGSClient, AGSPlayerClient, AGSPlayer, AGSRequestPlayerResponse,
// GameCirclePopupLocation). There is no GameCircle service: Init reports it not ready, nobody is signed in,
// and a request for the local player answers with an error.
#pragma warning disable 0067 // events the client subscribes to that nothing here raises
using System;

public enum GameCirclePopupLocation
{
	TOP_CENTER
}

public static class AGSClient
{
	private const string NotAvailable = "Amazon GameCircle is not available.";

	public static event Action ServiceReadyEvent;
	public static event Action<string> ServiceNotReadyEvent;

	public static bool IsServiceReady()
	{
		return false;
	}

	public static void SetPopUpLocation(GameCirclePopupLocation location)
	{
	}

	public static void Init(bool supportsLeaderboards, bool supportsAchievements, bool supportsWhispersync)
	{
		if (ServiceNotReadyEvent != null)
		{
			ServiceNotReadyEvent(NotAvailable);
		}
	}

	public static void ShowSignInPage()
	{
	}

	public static void ShowGameCircleOverlay()
	{
	}
}

public class AGSPlayer
{
	public string alias;
	public string playerId;

	public override string ToString()
	{
		return string.Format("alias: {0}, playerId: {1}", alias, playerId);
	}
}

public class AGSRequestPlayerResponse
{
	public string error;
	public AGSPlayer player;

	public bool IsError()
	{
		return !string.IsNullOrEmpty(error);
	}

	public override string ToString()
	{
		return IsError() ? "error: " + error : "player: " + player;
	}
}

public static class AGSPlayerClient
{
	public static event Action<AGSRequestPlayerResponse> RequestLocalPlayerCompleted;
	public static event Action<bool> OnSignedInStateChangedEvent;

	public static bool IsSignedIn()
	{
		return false;
	}

	public static void RequestLocalPlayer()
	{
		if (RequestLocalPlayerCompleted != null)
		{
			RequestLocalPlayerCompleted(new AGSRequestPlayerResponse { error = "Amazon GameCircle is not available." });
		}
	}
}
