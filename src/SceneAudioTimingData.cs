/*
 * A per-difficulty, per-scene asset listing audio timing entries. Each entry has an id, a default
 * clip path, a forced duration and a step delay. Because dic is not serialized, it is null after
 * loading until SetupDic builds the id lookup from the sounds array.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneAudioTimingData : ScriptableObject
{
    public static string assetResourcePath = "GameData/Difficulty/{0}/AudioTimingData/{1}_{2}";
    public static string assetPath = "Assets/Resources/" + assetResourcePath + ".asset";

    [SerializeField]
    public SceneAudioTimingDataItem[] sounds;
	[System.NonSerialized]
    public Dictionary<string, SceneAudioTimingDataItem> dic;

	/// <summary>
	/// The dictionary is rebuilt from scratch on each call. Dictionary.Add throws if two entries
	/// share an id or an id is null, and a null sounds array leaves dic empty rather than null.
	/// </summary>
	public void SetupDic()
	{
		dic = new System.Collections.Generic.Dictionary<string, SceneAudioTimingDataItem>();
		if(sounds != null){
			for(int i =0; i < sounds.Length; i++){
				var data = sounds[i];
				dic.Add(data.id, data);
			}
		}
	}
}

[System.Serializable]
public class SceneAudioTimingDataItem
{
    public string id;
    public string defaultAudioClipPath;
    public float forcedDuration; 
    public float stepDelay;
}
