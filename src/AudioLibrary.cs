/*
 * Keeps a component's list of Sound entries and hands them to the shared AudioManager, which
 * indexes every registered library. Each register or unregister rebuilds all of the manager's
 * lookups. Awake creates the manager if it is missing, so that OnEnable can register unless
 * manualRegister is set. Start loads timing data from Resources, using the difficulty folder, this
 * object's name and the scene name. It copies that data onto sounds matched by uniqueID, binds
 * language data, then unloads the asset.
 */
using UnityEngine;
using System.Collections.Generic;

/* SEE AudioManager */
[System.Serializable]
public class AudioLibrary : MonoBehaviour
{
	public List<Sound> sounds;
	public bool manualRegister = false;
	
	[HideInInspector]
	public bool extend = false;
	[HideInInspector]
	public string listShowFilter = string.Empty;

	void Awake ()
	{
		if (AudioManager.instance == null)
		{
			AudioManager.Create ();
		}
	}
	
	void Start ()
	{
		var gc = GameController.current;
        var diff = gc.gameData.difficulty;
		var sn = SceneConfig.currentFullSceneName;
		var ln = name;
		var path = string.Format(SceneAudioTimingData.assetResourcePath, GameData.GetDifficultyFolder(diff), ln, sn);
		var obj = Resources.Load<SceneAudioTimingData> (path);
        if (obj == null)
		{
			Debug.LogError ("[AudioLibrary] difficulty data not here. " + path);
		} else
		{
			obj.SetupDic ();
		}
		
		foreach (var s in sounds)
        {
			// Timing data is optional. If the asset failed to load or has no entry for this
			// uniqueID, the sound keeps its serialized clip path, step delay and forced duration.
			if (obj != null && obj.dic.ContainsKey (s.uniqueID))
			{
				var item = obj.dic[s.uniqueID];
				s.m_clip.m_defaultAudioClipPath = item.defaultAudioClipPath;
				s.description.m_stepDelay.m_fixedValue = item.stepDelay;
				s.description.m_forcedDuration.m_fixedValue = item.forcedDuration;
			}

			if (LangConfig.instance != null)
			{
				s.m_clip.setExternData (LangConfig.instance.currentAudioClipData);
				s.description.m_forcedDuration.setExternData (LangConfig.instance.currentFloatData);
				s.description.m_stepDelay.setExternData (LangConfig.instance.currentFloatData);
				s.description.m_defaultVolume.setExternData (LangConfig.instance.currentFloatData);
			}

			var ac = s.m_clip.audioClip;

			s.description.forcedDuration = s.description.m_forcedDuration;
			s.description.stepDelay = s.description.m_stepDelay;
			s.description.defaultVolume = s.description.m_defaultVolume;
		}
		if (obj != null)
		{
			// The asset is released once every sound has taken its values, so a later Start loads
			// it again from Resources.
			obj.dic.Clear ();
			Resources.UnloadAsset (obj);
		}
	}
	
	void OnEnable ()
	{
		if (!manualRegister)
			RegisterAL ();
	}
	
	void RegisterAL ()
	{
		// The Contains check keeps repeated enables from listing the library twice.
		if (AudioManager.instance != null && !AudioManager.instance.audioLibraries.Contains (this))
		{
			AudioManager.instance.audioLibraries.Add (this);
			AudioManager.instance.resetDicts ();
		}
	}
	
	void UnRegisterAL ()
	{
		if (AudioManager.instance != null && AudioManager.instance.audioLibraries.Contains (this))
		{
			AudioManager.instance.audioLibraries.Remove (this);
			AudioManager.instance.resetDicts ();
		}
	}
	
	void OnDisable ()
	{
		if (!manualRegister)
			UnRegisterAL ();
	}
	
	void OnDestroy ()
	{
		// Unregisters regardless of manualRegister, then destroys each sound it holds.
		UnRegisterAL ();
		
		foreach (var s in sounds)
        {
            s.destroy();
		}

	}
}
