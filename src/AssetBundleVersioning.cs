using System;
using System.IO;
using System.Linq;

using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AssetBundleVersionHistory : ScriptableObject {

	public static string versionDataResourcePath = "VersionData/history";
	public static string versionDataAssetPath = "Assets/Resources/" + versionDataResourcePath + ".asset";

	public List<AssetBundleVersionCommit> commits;

}

public class AssetBundleVersioning {
	/// @brief This function applies a computed difference to asset bundle directories
	/// Will copy the unchanged bundles from local directory for old version to local directory for new version, delete obsolete files and clean up other version folders
	/// @param localPath where the Data/PersistenDataPath/iOS Document bundle folder resides (usually Application.persistentDataPath)
	/// @param fromVersion old versionned data directory
	/// @param toVersion new versionned data directory
	public static void ApplyAssetBundleDifference(string localPath, string fromVersion, string toVersion)
	{
		AssetBundlesDiffFile bundleDiff = GetConcatenatedDifference(fromVersion, toVersion);

		string localPathFrom = localPath + fromVersion + "/";
		string localPathTo = localPath + toVersion + "/";
		bool doCopyFrom = false;
		bool doCopyTo = false;
		if (Directory.Exists(localPathFrom)) {
			doCopyFrom = true;
		}

		if (Directory.Exists(localPathTo)) {
			doCopyTo = true;
		}

		List<string> copyList = new List<string>();
		List<string> deleteList = new List<string>();

		if (bundleDiff == null) return;
		foreach (AssetBundleDiff diff in bundleDiff.diffs)
		{
			if (diff.diffType == AssetBundleDiff.AssetBundleDiffType.UNCHANGED) {
				copyList.Add(diff.assetBundleName);
			}
			else if (diff.diffType == AssetBundleDiff.AssetBundleDiffType.DELETED) {
				deleteList.Add(diff.assetBundleName);
			}
		}

		if (!doCopyTo) {
			try{
				Directory.CreateDirectory(localPathTo);
			}
			catch {
			}
		}

		if(doCopyFrom) {
			foreach (string assetBundleName in copyList)
			{
				string fileFrom = localPathFrom + assetBundleName;
				string fileTo = localPathTo + assetBundleName;

				try{
					File.Copy(fileFrom, fileTo, true);
				}
				catch {
				}

			}
			foreach (string assetBundleName in deleteList) {
				string fileFrom = localPathFrom + assetBundleName;
				string fileTo = localPathTo + assetBundleName;

				try{
					File.Delete(fileFrom);
				}
				catch{

				}

				try{
					File.Delete(fileTo);
				}
				catch{

				}
			}
		}
		CleanupUnrequiredFolders(localPath, toVersion);
	}


	public static void CleanupUnrequiredFolders(string localPath, string currentVersion)
	{
		if (!Directory.Exists(localPath))
		{
			return;
		}

		string[] subFolders = Directory.GetDirectories(localPath);
		foreach (string subFolder in subFolders) {
			if (!subFolder.EndsWith(currentVersion) && Directory.Exists(subFolder))
			{
				try{
					Directory.Delete(subFolder, true);
				}
				catch{
				}

			}
		}

	}

	/// @brief This function computes difference between two given versions, returns a AssetBundlesDiffFile scriptableObject but does not create an asset for it.
	/// Cumulates the differences for each version between fromVersion and toVersion
	/// fromVersion and toVersion are expected to be built by ScriptUtil.GenerateVersionStringWithGameVersion(GameController.VERSION, 1);
	/// Returned bundle diff is the difference to go from fromVersion to toVersion
	/// @param fromVersionString starting version
	/// @param toVersionString end version
	public static AssetBundlesDiffFile GetConcatenatedDifference(string fromVersionString, string toVersionString)
	{
		AssetBundlesDiffFile concatDiff = ScriptableObject.CreateInstance<AssetBundlesDiffFile>();
		concatDiff.diffs = new List<AssetBundleDiff>();

		AssetBundleVersionHistory history = Resources.Load<AssetBundleVersionHistory>(AssetBundleVersionHistory.versionDataResourcePath);
		if (history == null)
		{
			Debug.LogError("[AssetBundleVersioning] can't find history");
			return null;
		}

		history.commits = history.commits.OrderBy(commit => commit.commitID).ToList<AssetBundleVersionCommit>();
		List<AssetBundlesDiffFile> versionDiffs = new List<AssetBundlesDiffFile>();
		foreach (AssetBundleVersionCommit commit in history.commits)
		{
			// If commit.versionString >= fromVersion
			if (Utils.CompareNetVersionStrings(commit.versionString, fromVersionString) >= 0)
			{
				// If commit.versionString <= toVersion
				if (Utils.CompareNetVersionStrings(commit.versionString, toVersionString) <= 0)
				{
					AssetBundlesDiffFile versionDiff = Resources.Load<AssetBundlesDiffFile>(String.Format(AssetBundlesDiffFile.versionDataResourcePath, commit.versionString));
					versionDiffs.Add(versionDiff);
				}
			}
		}

		foreach (AssetBundlesDiffFile versionDiff in versionDiffs) {
			concatDiff = AssetBundlesDiffFile.Concat(concatDiff, versionDiff);
		}

		foreach (AssetBundlesDiffFile versionDiff in versionDiffs) {
			Resources.UnloadAsset(versionDiff);
		}
		Resources.UnloadAsset(history);


		return concatDiff;
	}
}




[System.Serializable]
public class AssetBundleVersionCommit {
	public int commitID;
	public string versionString;
	public string diffFileID;
}
