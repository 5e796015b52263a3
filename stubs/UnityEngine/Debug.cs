// Stands in for Unity's engine API: Debug (the console log).
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error,
		Warning,
		Log,
		Exception
	}

	public static class Debug
	{
		/// <summary>The player stands in for the release build: the developer's test game stays hidden.</summary>
		public static bool isDebugBuild { get { return false; } }

		static void Write(LogType type, string text, string stack)
		{
			string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "Warning: " : type == LogType.Exception ? "Exception: " : "Error: ";
			Console.Error.WriteLine(prefix + text);
			UnityRuntime.Log(text, stack ?? "", type);
		}

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		public static void Log(object message) { Write(LogType.Log, Text(message), null); }
		/// <summary>
		/// The context object is dropped here, while Unity uses it to highlight that object in the
		/// Editor console.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Write(LogType.Warning, Text(message), null); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Write(LogType.Error, Text(message), null); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }
	}
}
