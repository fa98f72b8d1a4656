using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AssetBundleDiff {
	[System.Serializable]
	public enum AssetBundleDiffType {
		// These values are to be used as indexes
		UNCHANGED = 0,	// Means older bundle
		MODIFIED = 1,	// Means newer bundle
		NEW = 2,		// Means only in newer bundle
		DELETED = 3,	// Means only applicable when going from newer version to older (currently not supported)
	}

	public string assetBundleName;
	public AssetBundleDiffType diffType;

	public AssetBundleDiff Clone() {
		return new AssetBundleDiff()
		{
			assetBundleName = this.assetBundleName,
			diffType = this.diffType
		};
	}
}


[System.Serializable]
public class AssetBundlesDiffFile : ScriptableObject {
	public static string versionDataResourcePath = "VersionData/diffs/{0}";
	public static string versionDataAssetPath = "Assets/Resources/" + versionDataResourcePath + ".asset";

	public string uniqueID;
	public List<AssetBundleDiff> diffs;


	// Apply newFile diff on top of oldFile diff and return it
	public static AssetBundlesDiffFile Concat(AssetBundlesDiffFile oldFile, AssetBundlesDiffFile newFile) {
		List<AssetBundleDiff> newDiffs = new List<AssetBundleDiff>();

		foreach (AssetBundleDiff newDiff in newFile.diffs) {
			bool foundInOldFile = false;
			foreach (AssetBundleDiff oldDiff in oldFile.diffs) {
				if (newDiff.assetBundleName == oldDiff.assetBundleName) {
					if (newDiff.diffType == AssetBundleDiff.AssetBundleDiffType.MODIFIED) {
						newDiffs.Add(newDiff.Clone());
					} else if (newDiff.diffType == AssetBundleDiff.AssetBundleDiffType.NEW) {
						newDiffs.Add(newDiff.Clone());
					} else if (newDiff.diffType == AssetBundleDiff.AssetBundleDiffType.UNCHANGED) {
						newDiffs.Add(oldDiff.diffType == AssetBundleDiff.AssetBundleDiffType.MODIFIED ? oldDiff.Clone() : newDiff.Clone());
					}
					
					foundInOldFile = true;
				}
			}
			if (!foundInOldFile) {
				newDiff.diffType = AssetBundleDiff.AssetBundleDiffType.NEW;
				newDiffs.Add(newDiff);
			}
		}

		oldFile.diffs.Clear();
		oldFile.diffs = newDiffs;
		return oldFile;
	}
}
