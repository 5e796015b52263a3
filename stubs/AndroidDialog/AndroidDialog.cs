// Stand-in for the native Android dialog plugin (AndroidDialog, AndroidDialogResult). No dialog is shown:
// on the next frame it answers as if the user had closed it without choosing.
using System;

public enum AndroidDialogResult
{
	FIRST,
	SECOND,
	CLOSED
}

public class AndroidDialog : UnityEngine.MonoBehaviour
{
	public string Title;
	public string Message;

	public event Action<AndroidDialogResult> OnComplete;

	public static AndroidDialog Create(string title, string message, string firstButton, string secondButton)
	{
		AndroidDialog dialog = new UnityEngine.GameObject("AndroidDialog").AddComponent<AndroidDialog>();
		dialog.Title = title;
		dialog.Message = message;
		return dialog;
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
