// Stand-in for Google Analytics' Unity component (GoogleAnalyticsV4): nothing is sent; every hit is written to
// the console through Debug.Log.
public class GoogleAnalyticsV4 : UnityEngine.MonoBehaviour
{
	public string bundleIdentifier;
	public string bundleVersion;

	public void LogScreen(string title)
	{
		UnityEngine.Debug.Log("Analytics screen: " + title);
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		UnityEngine.Debug.Log(string.Format("Analytics event: {0} / {1} / {2} / {3}", eventCategory, eventAction, eventLabel, value));
	}

	public void LogException(string exceptionDescription, bool isFatal)
	{
		UnityEngine.Debug.Log("Analytics exception" + (isFatal ? " (fatal)" : string.Empty) + ": " + exceptionDescription);
	}
}
