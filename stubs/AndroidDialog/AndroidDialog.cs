// Stand-in for the native Android dialog plugin (AndroidDialog, AndroidDialogResult). No dialog is shown:
// on the next frame it answers as if the user had closed it without choosing.
using System;

public enum AndroidDialogResult
{
	FIRST,
	CLOSED
}

public class AndroidDialog : UnityEngine.MonoBehaviour
{
	public event Action<AndroidDialogResult> OnComplete;

	public static AndroidDialog Create(string title, string message, string firstButton, string secondButton)
	{
		return new UnityEngine.GameObject("AndroidDialog").AddComponent<AndroidDialog>();
	}

	private void Update()
	{
		if (OnComplete != null)
		{
			OnComplete(AndroidDialogResult.CLOSED);
		}
		Destroy(gameObject);
		enabled = false;
	}
}
