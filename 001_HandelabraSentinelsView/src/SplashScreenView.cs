/*
 * Runs the app's startup screen: it sets up logging, saves, language, frame rate, graphics quality
 * and analytics, and then gates entry to the first scene behind a genuine-install check and a
 * license check. On success it loads the first scene at once if the main expansion file is on
 * disk. Otherwise it fetches that file through the Google Play downloader, waits for it to appear,
 * starts a helper Android activity and keeps requesting the scene load. Failures show an error
 * panel whose buttons call the public retry and store methods. Update shares state with the
 * coroutines through remoteFile and enableBackButtonToQuit.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

namespace Handelabra.Sentinels.View
{
	public class SplashScreenView : MonoBehaviour
	{
		public UILabel StatusLabel;
		public UIButton RetryButton;
		public UIPanel DownloadPanel;
		public UIPanel LicenseErrorPanel;

		public UILabel LicenseErrorLabel;
		public UIButton LicenseRetryButton;
		public UILabel LicenseStoreButtonLabel;

		public AndroidMouseEnforcer MouseEnforcer;

		public GoogleAnalyticsV4 googleAnalytics;

		//custom cursor for Android os
		public Texture2D CustomCursorTexture;

		const string InitialScene = "SplashScreenAudioSetup";

		/// <summary>
		/// Non-null only while DownloadFile owns a download; Update reads it each frame to draw
		/// progress, and every failure branch resets it to null so the progress text stops.
		/// </summary>
		[NonSerialized] private RemoteFile remoteFile = null;
		/// <summary>
		/// Set by TriggerCheckForDataFiles once the data file is present, so the Back button quits
		/// only after that point.
		/// </summary>
		[NonSerialized] bool enableBackButtonToQuit = false;

		const string OBBHostPrefix = "https://s3.amazonaws.com/SentinelsOBB/";

		/// <summary>
		/// Null until ShowGenuineError or a failed license check assigns it; VisitStoreLink opens
		/// whatever it holds.
		/// </summary>
		[NonSerialized] private string storeURL;

        //service binder installed to request for licence check
        public TextAsset ServiceBinder;

        /// <summary>
        /// Created in Start only when the genuine check passes; on the genuine-error path it stays
        /// null and the license retry button is hidden.
        /// </summary>
        GooglePlayLicenseChecker licenseChecker;

        void Awake()
        {
            Debug.Log("System Information: " + System.Environment.NewLine + EmailFeedback.SystemInformationText);

            GameSerializer.MigrateContinueFiles();

            LocalizationManager.CurrentLanguage = "English-Tablet";
            Application.targetFrameRate = 60;

			HashSet<string> removedAndriodTextures = new HashSet<string>()
			{
				"BN LLC BNTV600",
				"Hewlett-Packard Slate 21",
				"Lenovo Lenovo A7600-F",
				"NVIDIA SHIELD Tablet"
			};
			// Quality level 0 is chosen for any width under 1920 or any listed device model, level
			// 1 otherwise. For example, width 1280 gives 0, and width 2560 on an unlisted model
			// gives 1.
			if (Screen.width < 1920 || removedAndriodTextures.Contains(SystemInfo.deviceModel))
			{
				Debug.Log("Small screen, setting quality level 0");
				// Intended for small tablets
				QualitySettings.SetQualityLevel(0);
			} else {
				Debug.Log("Large screen, setting quality level 1");
				// Intended for larger tablets and PCs
				QualitySettings.SetQualityLevel(1);
			}

			// Keeps the analytics object alive across the scene loads that this screen triggers
			// later.
			DontDestroyOnLoad(googleAnalytics.gameObject);
			googleAnalytics.bundleIdentifier = CurrentBundleVersion.bundleIdentifier;
			googleAnalytics.bundleVersion = CurrentBundleVersion.version;
			Analytics.Initialize(googleAnalytics);
		}

        void Start()
        {
			// This is only set (so far?) when installing from Google Play rather than adb
			if (Application.genuineCheckAvailable && !Application.genuine) {
				ShowGenuineError();
				return;
			}
			licenseChecker = new GooglePlayLicenseChecker();
			licenseChecker.ServiceBinder = ServiceBinder;
			StartCoroutine(InitiateAndWaitForLicenseCheck());
        }

        void Update()
        {
            if (remoteFile != null && remoteFile.Progress > 0 && remoteFile.Progress < 1)
            {
                // Integer division truncates to whole MB, and the other values are scaled from it.
                // For example, 104857600 bytes gives 100 MB; at Progress 0.25 the label reads 25
                // of 100 MB (25% complete).
                long fullSizeMB = remoteFile.RemoteFileSize / 1024 / 1024;
                int sizeSoFarMB = Mathf.RoundToInt(remoteFile.Progress * fullSizeMB);
                int percent = Mathf.RoundToInt(remoteFile.Progress * 100);
                StatusLabel.text = "Downloading, " + sizeSoFarMB + " of " + fullSizeMB + " MB (" + percent + "% complete)";
            }

            if (enableBackButtonToQuit && AndroidHelper.IsBackButtonPressed())
            {
                Application.Quit();
            }
        }

        /// <summary>
        /// Requests the first scene every half second for as long as this component keeps running
        /// its coroutine.
        /// </summary>
        IEnumerator TryLoadingScene()
        {
            DebugLogger.Log("TryLoadingScene");

            while (true)
            {
                Application.LoadLevel(InitialScene);
                yield return new WaitForSeconds(0.5f);
            }
        }

		void ShowGenuineError() {
			LicenseErrorPanel.gameObject.SetActive(true);
			LicenseRetryButton.gameObject.SetActive(false);
			MouseEnforcer.ShowToggleButton = true;
			LicenseErrorLabel.text = "The game cannot start because it may be corrupted. Please download it again ";
			LicenseErrorLabel.text += "from Google Play.";
			LicenseStoreButtonLabel.text = "Google Play";
			
			storeURL = GameConstants.GoogleStoreURL;
		}

        /// <summary>
        /// Polls the checker once per frame until it reports finished, then branches three ways: an
        /// empty response code restarts the whole check, a licensed result proceeds to the data
        /// file, and anything else shows the license error panel.
        /// </summary>
        IEnumerator InitiateAndWaitForLicenseCheck()
        {
            DebugLogger.Log("Initiating license check");
            licenseChecker.InitiateLicenseCheck();

            DebugLogger.Log("Waiting for response");
            while (!licenseChecker.IsCheckFinished)
            {
                yield return null;
            }

            DebugLogger.Log("IsCheckFinished is now true: response code is " + licenseChecker.ResponseCode);

            if (String.IsNullOrEmpty(licenseChecker.ResponseCode))
            {
                DebugLogger.Log("Response code is empty, trying again!");
                // The retry nests a fresh run of this coroutine and waits for it, with no delay or
                // attempt limit.
                yield return StartCoroutine(InitiateAndWaitForLicenseCheck());
            }
            else if (licenseChecker.IsLicensed)
            {
                DebugLogger.Log("License check success!");
                // With the main OBB already on disk the first scene loads here; otherwise the OBB
                // is fetched first and the scene is loaded once the file is present.
                string obbPath = GooglePlayDownloader.GetMainOBBPath(GooglePlayDownloader.GetExpansionFilePath());
                // The path is built from the same expansion directory that DownloadOBB and
                // FetchGooglePlayFile use, so all three look for the same file.
                if (File.Exists(obbPath))
                {
                    Application.LoadLevel(InitialScene);
                }
                else
                {
                    StartCoroutine(DownloadOBB());
                }
            }
            else
            {
                DebugLogger.LogError("License check failed! Code: " + licenseChecker.ResponseCode);
                LicenseErrorPanel.gameObject.SetActive(true);
                MouseEnforcer.ShowToggleButton = true;
				storeURL = GameConstants.GoogleStoreURL;
            }
        }

        /// <summary>
        /// Shows the download panel with Retry hidden, makes sure the expansion directory exists,
        /// and clears stale files before fetching. RetryDownload re-enters here, so a retry repeats
        /// every one of these steps.
        /// </summary>
        IEnumerator DownloadOBB()
        {
            // Make sure the scene has time to load before we flood it with messages
            DebugLogger.Log("DownloadOBB waiting a bit...");
            yield return new WaitForSeconds(0.3f);

            DebugLogger.Log("Going ahead with DownloadOBB");

            DownloadPanel.gameObject.SetActive(true);
            RetryButton.gameObject.SetActive(false);

            string expPath = GooglePlayDownloader.GetExpansionFilePath();
            Directory.CreateDirectory(expPath);

            DeleteOldOBBFiles(expPath);

            yield return StartCoroutine(FetchGooglePlayFile());
        }

        void DeleteOldOBBFiles(string expPath)
        {
            // Delete old OBB files if they exist
            try
            {
                // Matches every main expansion file for this bundle identifier; any match whose
                // name does not end with the current main file name is deleted.
                string[] oldFiles = Directory.GetFiles(expPath, "main.*." + CurrentBundleVersion.bundleIdentifier + ".obb");

                string mainOBBFilename = GooglePlayDownloader.GetMainOBBFilename();
                DebugLogger.Log("Current file is " + mainOBBFilename);

                foreach (string file in oldFiles)
                {
                    if (!file.EndsWith(mainOBBFilename))
                    {
                        DebugLogger.Log("Deleting old OBB file " + file);
                        File.Delete(file);
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLogger.LogError("Error deleting old OBB files!");
                DebugLogger.LogException (ex);
            }
        }

        /// <summary>
        /// After starting the fetch, it polls once per frame until the main file exists, with no
        /// time limit, and then moves on to the helper activity and the scene-load loop.
        /// </summary>
        IEnumerator FetchGooglePlayFile()
        {
            StatusLabel.text = "Downloading data from Google Play, please wait...";
            GooglePlayDownloader.FetchOBB();
            yield return null;

            // Wait for the file system to update
            string expPath = GooglePlayDownloader.GetExpansionFilePath();
            string filePath = GooglePlayDownloader.GetMainOBBPath(expPath);
            while (!File.Exists(filePath))
            {
                yield return null;
            }
            DebugLogger.Log("File exists! " + filePath);

            // All done
            TriggerCheckForDataFiles();
            yield return StartCoroutine(TryLoadingScene());
        }

        void TriggerCheckForDataFiles()
        {
            DebugLogger.Log("TriggerCheckForDataFiles");
            StatusLabel.text = "Download complete! Please wait a moment. If the game does not start, press the Back button and then re-launch the game.";
            enableBackButtonToQuit = true;

            // Play Store has been known to fail to call the main activity if a modal view is shown. So start a temporary activity
            // on its own, avoiding that issue.
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
                activity.Call("runOnUiThread", new AndroidJavaRunnable(StartDummyActivity));
            }
        }
		private void StartDummyActivity()
		{
			DebugLogger.Log("I'm running on the Java UI thread!");
			using (AndroidJavaClass jcUnity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				AndroidJavaObject activity = jcUnity.GetStatic<AndroidJavaObject>("currentActivity");
				AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent", activity, new AndroidJavaClass("com.handelabra.Sentinels.DummyActivity"));
				int FLAG_ACTIVITY_MULTIPLE_TASK = 0x10000;
				intent.Call<AndroidJavaObject>("addFlags", FLAG_ACTIVITY_MULTIPLE_TASK);
				activity.Call("startActivity", intent);
				// A pending Java exception is logged and cleared here, because JNI calls made
				// while an exception is pending are not valid.
				if (AndroidJNI.ExceptionOccurred() != IntPtr.Zero) {
					Debug.LogError("Exception occurred while attempting to start DummyActivity - is the AndroidManifest.xml incorrect?");
					AndroidJNI.ExceptionDescribe();
					AndroidJNI.ExceptionClear();
				}
			}
		}

        /// <summary>
        /// Handles three outcomes after the download: full progress continues to the scene, an
        /// error shows the message with Retry, and a partial stop shows the percent reached with
        /// Retry. Each failure path resets remoteFile to null.
        /// </summary>
        IEnumerator DownloadFile(string URL, string localPath)
        {
            // Currently unused
            remoteFile = new RemoteFile(URL, localPath);
            // Errors raised when the RemoteFile is constructed are reported before any download
            // starts.
            if (remoteFile.LastError != null)
            {
                StatusLabel.text = "Could not download data. Make sure you're connected to the Internet.\nTechnical details: " + remoteFile.LastError;
                RetryButton.gameObject.SetActive(true);
                MouseEnforcer.ShowToggleButton = true;
                remoteFile = null;
            }
            else
            {
                yield return StartCoroutine(remoteFile.Download());
                if (remoteFile.Progress >= 1)
                {
                    TriggerCheckForDataFiles();
                    yield return StartCoroutine(TryLoadingScene());
                }
                else if (remoteFile.LastError != null)
                {
                    StatusLabel.text = "Could not download data. Make sure you're connected to the Internet.\nTechnical details: " + remoteFile.LastError;
                    RetryButton.gameObject.SetActive(true);
                    MouseEnforcer.ShowToggleButton = true;
                    remoteFile = null;
                }
                else
                {
                    int percent = Mathf.RoundToInt(remoteFile.Progress * 100);
                    StatusLabel.text = "Download stopped at " + percent + "%. Press Retry to resume.";
                    RetryButton.gameObject.SetActive(true);
                    MouseEnforcer.ShowToggleButton = true;
                    remoteFile = null;
                }
            }
        }

        /// <summary>
        /// Restarts from DownloadOBB instead of resuming, so old files are swept again and the
        /// fetch is requested again.
        /// </summary>
        public void RetryDownload()
        {
            StartCoroutine(DownloadOBB());
        }

        /// <summary>
        /// Hides the error panel and reruns the check with the checker that Start created.
        /// </summary>
        public void RetryLicenseCheck()
        {
            LicenseErrorPanel.gameObject.SetActive(false);
            StartCoroutine(InitiateAndWaitForLicenseCheck());
        }

        /// <summary>
        /// Opens storeURL as it stands, which is null if no error path has set it.
        /// </summary>
        public void VisitStoreLink() {
			Application.OpenURL(storeURL);
		}
	}
}
