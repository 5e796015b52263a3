// Stands in for Unity's engine API: Application (scene loading through the host's SceneBuilder, paths, platform, quit).
using System;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		WindowsPlayer = 2,
		Android = 11
	}

	public enum ThreadPriority
	{
		Low = 0,
		BelowNormal = 1
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }
		public static int targetFrameRate = -1;
		public static bool runInBackground;
		public static ThreadPriority backgroundLoadingPriority = ThreadPriority.BelowNormal;

		/// <summary>
		/// Always reports the Windows player here, unlike Unity, which reports the platform
		/// actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
		public static bool isPlaying { get { return true; } }
		public static string persistentDataPath { get { return UnityRuntime.PersistentDataPath; } }
		public static string temporaryCachePath { get { return System.IO.Path.Combine(UnityRuntime.PersistentDataPath, "Cache"); } }
		public static string identifier { get { return "unity.player"; } }
		public static bool genuineCheckAvailable { get { return false; } }
		public static bool genuine { get { return true; } }

		public static void LoadLevel(string name) { UnityRuntime.QueueLoad(name, false, new AsyncOperation()); }

		public static void LoadLevelAdditive(string name) { UnityRuntime.QueueLoad(name, true, new AsyncOperation()); }

		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			UnityRuntime.QueueLoad(name, false, op);
			return op;
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			UnityRuntime.QueueLoad(name, true, op);
			return op;
		}

		/// <summary>
		/// Only logs the address, while Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

		public static void Quit() { UnityRuntime.QuitRequested = true; }

		public static void CaptureScreenshot(string filename) { Debug.Log("Application.CaptureScreenshot: nothing is drawn, no file written for " + filename); }

		internal static void Reset()
		{
			loadedLevelName = null;
			targetFrameRate = -1;
		}
	}
}
