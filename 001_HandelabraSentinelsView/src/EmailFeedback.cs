/*
 * Gathers a plain-text report of the running build and device (version, bundle identifier, OS,
 * device model, screen, GPU, CPU and RAM). When the component is clicked, it opens an Android
 * email composer with that report in the body. OnClick builds the recipient, subject and body, and
 * SendEmail_Android hands them to Java through Unity's bridge as an intent started from the
 * current Unity activity.
 */
using System;
using UnityEngine;
using System.Security;

namespace Handelabra.Sentinels.View
{
	public class EmailFeedback : MonoBehaviour
	{
		/// <summary>
		/// Rebuilt on every read, so values such as screen size reflect the moment of access; each
		/// entry ends with a newline.
		/// </summary>
		public static string SystemInformationText
		{
			get
			{
				string platform = string.Empty;
				platform += " Google";
				string systemInformation = "SotM version " + VersionLabel.VersionString + platform + Environment.NewLine;
				systemInformation += "Bundle Identifier: " + CurrentBundleVersion.bundleIdentifier + Environment.NewLine;
				systemInformation += "System Information:" + Environment.NewLine;
				systemInformation += "OS: " + SystemInfo.operatingSystem + Environment.NewLine;
				systemInformation += "Device Model: " + SystemInfo.deviceModel + Environment.NewLine;
				systemInformation += "Screen: " + Screen.width + "x" + Screen.height + Environment.NewLine;
				systemInformation += "GPU: " + SystemInfo.graphicsDeviceVendor + ", " + SystemInfo.graphicsDeviceName + Environment.NewLine;
				systemInformation += "GPU ID: " + SystemInfo.graphicsDeviceVendorID + ", " + SystemInfo.graphicsDeviceID + ", " + SystemInfo.graphicsDeviceVersion + Environment.NewLine;
				systemInformation += "GPU Memory: " + SystemInfo.graphicsMemorySize + Environment.NewLine;
				systemInformation += "Max Texture Size: " + SystemInfo.maxTextureSize + Environment.NewLine;
				systemInformation += "CPU: " + SystemInfo.processorType + " x" + SystemInfo.processorCount + Environment.NewLine;
				systemInformation += "RAM: " + SystemInfo.systemMemorySize + Environment.NewLine;

				return systemInformation;
			}
		}

		public void OnClick()
		{
			string to = "support@game-studio.example";
			string subject = "Sentinels of the Multiverse Feedback";
			// Two empty lines come before the separator, so the user's own text sits above the
			// appended system report.
			string body = Environment.NewLine + Environment.NewLine + "-------------------------" + Environment.NewLine;
			body += SystemInformationText;

			SendEmail_Android(to, subject, body);
		}


		private void SendEmail_Android(string to, string subject, string body)
		{
			using(AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent"))
			{
				AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
				// fromParts with the mailto scheme gives a mailto URI for the recipient; together
				// with ACTION_SENDTO it targets apps that handle email.
				AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("fromParts", "mailto", to, null);

				using(AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", intentClass.GetStatic<string>("ACTION_SENDTO"), uriObject))
				{
					intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
					intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), body);
					// The intent is launched from Unity's current activity, the Android context
					// the player runs in.
					using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
					{
						using(AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
						{
							currentActivity.Call("startActivity", intentObject);
						}
					}
				}
			}
		}
	}
}
