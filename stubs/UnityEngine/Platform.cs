// Stands in for Unity's engine API: the platform (Screen, Resolution, SystemInfo, QualitySettings) and the Android
// Java bridge, which has no Android behind it here: every call answers the default value.
using System;

namespace UnityEngine
{
	public struct Resolution
	{
		public int width;
		public int height;
	}

	public static class Screen
	{
		public static int width { get; } = 1280;
		public static int height { get; } = 720;
		public static bool fullScreen;


		public static Resolution[] resolutions
		{
			get
			{
				return new Resolution[]
				{
					new Resolution { width = 1024, height = 768 },
					new Resolution { width = 1280, height = 720 },
					new Resolution { width = 1920, height = 1080 }
				};
			}
		}
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "Desktop"; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static string processorType { get { return Environment.Is64BitProcess ? "x64" : "x86"; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static int systemMemorySize { get { return 4096; } }
		public static int graphicsMemorySize { get { return 1024; } }
		public static string graphicsDeviceName { get { return "None"; } }
		public static string graphicsDeviceVendor { get { return "None"; } }
		public static int graphicsDeviceID { get { return 0; } }
		public static int graphicsDeviceVendorID { get { return 0; } }
		public static string graphicsDeviceVersion { get { return "None"; } }
		public static int maxTextureSize { get { return 4096; } }
	}

	public static class QualitySettings
	{
		public static void SetQualityLevel(int index)
		{
		}
	}

	/// <summary>A Java object of the platform: its calls are written to the log (an Android intent, a share) and answer
	/// nothing; a static field or call asked for is an object named after it, a string field its name.</summary>
	public class AndroidJavaObject : IDisposable
	{
		readonly string name;
		public AndroidJavaObject(string className, params object[] args) { name = args.Length == 0 ? className : Describe(className, args); }
		static string Describe(string what, object[] args) { return what + "(" + string.Join(", ", args) + ")"; }
		static T Made<T>(string name)
		{
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(name);
			return typeof(T) == typeof(string) ? (T)(object)name : default(T);
		}
		public override string ToString() { return name; }
		public void Call(string methodName, params object[] args) { Debug.Log("Android: " + Describe(name + "." + methodName, args)); }
		public T Call<T>(string methodName, params object[] args) { Call(methodName, args); return default(T); }
		public void CallStatic(string methodName, params object[] args) { Call(methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return Made<T>(Describe(name + "." + methodName, args)); }
		public T Get<T>(string fieldName) { return Made<T>(name + "." + fieldName); }
		public T GetStatic<T>(string fieldName) { return Made<T>(name + "." + fieldName); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public delegate void AndroidJavaRunnable();

	public static class AndroidJNI
	{
		public static IntPtr ExceptionOccurred() { return IntPtr.Zero; }
		public static void ExceptionDescribe() { }
		public static void ExceptionClear() { }
	}
}
