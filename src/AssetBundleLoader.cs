using System.Collections;
using System.Collections.Generic;
using System.IO;

using UnityEngine;


using System;
/// @brief Util class to load asset bundles
/// It handles version naming and redirection using a title number
public class AssetBundleLoader : MonoBehaviour
{
	GameController game;
	public delegate void AssetBundleLoaderEvent();

	// database of created assets
	public class AssetDefinition
	{
		public UnityEngine.Object asset;
		public string assetSourceName;
	}

	public class LoadingQueueElement
	{
		public string url;
		public AssetBundle assetBundle;
	}

	List<LoadingQueueElement> loadingQueue = new List<LoadingQueueElement>();

	[HideInInspector]
	public string server;

	private string platformURLDir = string.Empty;

	public string assetBundlesVersion = "1";

	public AssetBundleLoaderEvent DoneLoadingNextSceneBundles;

	private Dictionary<string, AssetDefinition> assets = new Dictionary<string, AssetDefinition>();

	private void Awake()
	{
		assetBundlesVersion = GameController.VERSION;
	}
	private void Start()
	{
		platformURLDir = Utils.GetCurrentPlatformSmallName();
		platformURLDir = platformURLDir + "/";
		game = GameController.current;
	}
	
		

	private void OnApplicationPause(bool paused)
	{
	}
	private int CountValidAssets()
	{
		int count = 0;
		foreach (AssetDefinition assetDef in assets.Values)
		{
			if (assetDef.asset != null)
			{
				count++;
			}
		}
		return count;
	}
	/// @brief Loads all assets for a requested scene.
	/// Map scene assets are prefixed with the language requested
	/// Common scene assets and inventory assets are all loaded (without prefix)
	/// @param nextScene scene name requested
	/// @param lang language requested (scene name in-game language)
	/// @param clearPreviousAssets should the assets created for the current scene be destroyed (true recommended)?
	public void LoadNextSceneABundles(SceneData nextSceneData, Lang lang, bool clearPreviousAssets = true)
	{
		if (clearPreviousAssets)
		{
			ClearAssets();
		}

		string langSuffix = lang.ToString().ToLower();
		List<string> assetBundlesToLoad = new List<string>();

		if (nextSceneData.sceneAssetBundleNames != null)
		{
			foreach (string s in nextSceneData.sceneAssetBundleNames)
			{
				assetBundlesToLoad.Add(s + "." + langSuffix);
			}
		}

		if (nextSceneData.commonAssetBundleNames != null)
		{
			foreach (string s in nextSceneData.commonAssetBundleNames)
			{
				assetBundlesToLoad.Add(s + ".commun");
			}
		}

		StartCoroutine(LoadLocal(assetBundlesToLoad));
	}


	public IEnumerator LoadLocal(List<string> assetBundleNames)
	{
		WWW www = null;

		#region LoadForLoop
		foreach (string assetBundleName in assetBundleNames)
		{
			string assetBundlePathLocal = EscapeURI(getLocalPathToAssetBundles(false) + assetBundleName);
			Debug.Log("assetBundlePathLocal : " + assetBundlePathLocal);

			www = new WWW(assetBundlePathLocal);
			yield return www;
			AssetBundle assetBundle = null;
			try
			{
				assetBundle = www.assetBundle;
			}
			catch (Exception e)
			{
				Debug.LogError("[AssetBundleLoader] exception on www.get_assetBundle() : " + e.Message);
			}
			www.Dispose();
			if (assetBundle != null)
			{
				string[] assetNames = assetBundle.GetAllAssetNames();

				AssetBundleRequest request = assetBundle.LoadAllAssetsAsync<AudioClip>();
				yield return request;
				UnityEngine.Object[] loadedObjs = request.allAssets;

				foreach (UnityEngine.Object loadedObj in loadedObjs)
				{
					if (loadedObj == null)
					{
						continue;
					}

					if (!(loadedObj is AudioClip)) {
						continue;
					}

					string assetName = Path.GetFileNameWithoutExtension(loadedObj.name);
					assetName = assetName.ToLower();

					if (!assets.ContainsKey(assetName))
					{
						AssetDefinition assetDef = new AssetDefinition();
						assetDef.asset = loadedObj;
						assetDef.assetSourceName = assetBundle.name;
						assets.Add(assetName, assetDef);
					}
				}

				assetBundle.Unload(false);
			}
		}

		#endregion

		yield return new WaitForEndOfFrame();
		yield return null;

		if (DoneLoadingNextSceneBundles != null)
		{
			DoneLoadingNextSceneBundles();
		}
	}


	public void ClearAssets()
	{
		foreach (AssetDefinition def in assets.Values)
		{
			if (def.asset != null)
			{
				GameObject.DestroyImmediate(def.asset, true);
			}
			def.asset = null;
			def.assetSourceName = null;
		}

		assets.Clear();
	}

	public UnityEngine.Object GetAsset(string name, bool instantiate = false)
	{
		name = name.ToLower();
		if (!assets.ContainsKey(name))
		{
			Debug.LogWarning("[AssetBundleLoader] assets keys does not contain string : " + name);
			return null;
		}

		AssetBundleLoader.AssetDefinition def = assets[name];
		if (def.asset == null)
		{
			Debug.LogWarning("[AssetBundleLoader] saved asset is null, name : " + name);
		}


		if (instantiate)
		{
			return UnityEngine.Object.Instantiate(def.asset);
		}

		return def.asset;
	}

	public string EscapeURI(string url)
	{
		if (GameController.AB_IN_STREAMING_ASSETS) {
			return ReplaceAntiSlashes(url);
		}

		return Uri.EscapeUriString(ReplaceAntiSlashes(url));
	}

	public string ReplaceAntiSlashes(string url)
	{
		return url.Replace('\\', '/');
	}

	private void OnDestroy()
	{
		assets.Clear();
		Resources.UnloadUnusedAssets();
	}
	
	public bool HasAnyAssets()
	{
		return assets.Count > 0;
	}

	public bool Exists(string assetName)
	{
		assetName = assetName.ToLower();

		return assets.ContainsKey(assetName);
		   
	}

	/// @brief get URL to download asset bundles from
	/// Depending on level requested, it will point to a directory different than default
	public string getURLToAssetBundles(string baseServer, int level)
	{
		if (GameController.AB_IN_STREAMING_ASSETS) {
			baseServer = Application.streamingAssetsPath + "/";
		}
		string overrideBaseServer = !string.IsNullOrEmpty(baseServer) ? baseServer : server;
		string remainingPath = string.Empty;
		switch (level)
		{
			case 2:
				remainingPath += "assetbundles/"+assetBundlesVersion+"/" + Utils.GetCurrentPlatformSmallName() + "/";
				break;
			case 1:
				remainingPath += "assetbundles/"+assetBundlesVersion+"/";
				break;
			case 0:
			default:
				remainingPath += "assetbundles/";
				break;
		}

		return overrideBaseServer + remainingPath;
	}

	/// @brief path for local AB files, requires platform prefix ("file://" or "file:///") on some platforms
	/// @param up if true, will return absolute AB directory instead of platform specific one
	public string getLocalPathToAssetBundles(bool up = false, bool oldPath = false)
	{
		if (GameController.AB_IN_STREAMING_ASSETS && !oldPath) {
			return !up ? getAssetBundlePath() : getAssetBundlesRootFolderPath();
		}

		return !up ? Application.persistentDataPath + "/assetbundles/"+assetBundlesVersion+"/" : Application.persistentDataPath + "/assetbundles";
	}

	public string getStreamingAssetsPath(bool forceFilePrefix = false)
	{
		// On iOS, the streaming assets path is a full URI starting with "file://", no need to add the prefix
		// On android however, we request a WWW with AssetBundle data, it needs to be prefixed
		if (Utils.PlatformRequiresFilePrefix()) {
			forceFilePrefix = true;
		}

		if (Application.streamingAssetsPath.IndexOf("jar:") > -1) {
			forceFilePrefix = false;
		}

		return (forceFilePrefix ? "file:///" : string.Empty) + Application.streamingAssetsPath + "/";
	}

	/// @brief AB root assets folder, ios or android or osx or windows root
	private string getAssetBundlesRootFolderPath(bool forceFilePrefix = false)
	{
		return getStreamingAssetsPath(forceFilePrefix) + "assetbundles/";
	}

	/// @brief AB directory path, streamingassets folder on platform and version folder
	private string getAssetBundlePath(bool forceFilePrefix = false)
	{
		return getAssetBundlesRootFolderPath(forceFilePrefix) + assetBundlesVersion + "/" + platformURLDir;
	}
}
