/*
 * Offers static logging calls with Unity's Debug signatures. LogInfrequent prints through Unity's
 * console and then stays quiet while one static countdown, shared by every caller, runs down.
 */
using System;

public class DebugLogger
{
	const float LogFrequency = 10; // Log once every 10 seconds

	static float _logTimeout = 0;
    public static void Log(object message, UnityEngine.Object context = null)
    {

    }

    public static void LogError(object message, UnityEngine.Object context = null)
    {

    }

    public static void LogWarning(object message, UnityEngine.Object context = null)
    {

    }

    public static void LogException(Exception exception, UnityEngine.Object context = null)
    {

    }

    public static void LogForAmazon(object message, UnityEngine.Object context = null)
    {

    }

	public static void LogInfrequent(object message, UnityEngine.Object context = null)
	{
		// The countdown only moves on suppressed calls, by that frame's deltaTime, so one call per
		// frame gives a gap of about ten seconds and rarer calls give a longer one.
		if (_logTimeout <= 0) {
			UnityEngine.Debug.Log(message, context);
			_logTimeout = LogFrequency;
		} else {
			_logTimeout -= UnityEngine.Time.deltaTime;
		}
	}
}
