// Stand-in for the Google Play OBB downloader plug-in: not Android here, so nothing is to be downloaded; calls are printed.
using UnityEngine;

public static class GooglePlayDownloader
{
	public static bool RunningOnAndroid() { return false; }

	public static string GetExpansionFilePath() { Debug.Log("[GooglePlayDownloader] GetExpansionFilePath"); return null; }

	public static string GetMainOBBPath(string expansionFilePath) { Debug.Log("[GooglePlayDownloader] GetMainOBBPath"); return null; }

	public static string GetPatchOBBPath(string expansionFilePath) { Debug.Log("[GooglePlayDownloader] GetPatchOBBPath"); return null; }

	public static void FetchOBB() { Debug.Log("[GooglePlayDownloader] FetchOBB"); }
}
