/*
 * Serializable record of a bundle's name, CRC text and asset names.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class AssetBundleManifestFile {
	public string name;
	public string crc;
	public List<string> assetNames = new List<string>();
}
