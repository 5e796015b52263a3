// Stand-in for the Google Play licence-check plugin (GooglePlayLicenseChecker). There is no licence
// service: every check finishes at once as not licensed.
public class GooglePlayLicenseChecker
{
	/// <summary>Google Play's response code for "not licensed".</summary>
	private const string NotLicensed = "561";

	public UnityEngine.TextAsset ServiceBinder;
	public bool IsCheckFinished { get; private set; }
	public string ResponseCode { get; private set; }
	public bool IsLicensed { get; private set; }

	public void InitiateLicenseCheck()
	{
		IsLicensed = false;
		ResponseCode = NotLicensed;
		IsCheckFinished = true;
	}
}
