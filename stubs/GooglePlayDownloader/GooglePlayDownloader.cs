// Stand-in for the Google Play OBB downloader plugin (GooglePlayDownloader). There is no store to fetch
// expansion files from: the expansion folder is a folder under persistentDataPath, and FetchOBB fetches nothing.
using System.IO;

public static class GooglePlayDownloader
{
	public static string GetExpansionFilePath()
	{
		return Path.Combine(UnityEngine.Application.persistentDataPath, "obb");
	}

	public static string GetMainOBBFilename()
	{
		return "main.obb";
	}

	public static string GetMainOBBPath(string expansionFilePath)
	{
		return Path.Combine(expansionFilePath, GetMainOBBFilename());
	}

	public static void FetchOBB()
	{
		UnityEngine.Debug.Log("GooglePlayDownloader: no expansion files are available.");
	}
}
