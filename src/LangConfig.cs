/*
 * Per-scene component that picks the audio-clip and float tables for the current language and
 * difficulty. Awake registers it as the static instance. Start loads both tables from Resources
 * into the matching langData entry, then caches them in currentAudioClipData and currentFloatData.
 * Once that cache is set, both getters return it whatever language argument they are given.
 */
using System;
using UnityEngine;

[Serializable]
public class LangConfig : MonoBehaviour
{
    [HideInInspector]
    public ExternAudioClipData currentAudioClipData;    [HideInInspector]
    public ExternFloatData currentFloatData;

    [HideInInspector]
    [SerializeField]
    public string id;
    public string[] commonAssetBundleNames;
    public string[] localizedAssetBundleNames;
    public bool SceneUsesAssetBundles;
    [SerializeField]    public LangConfigLanguages[] langData;

    public static LangConfig instance;
    private GameController game;

    [NonSerialized]
    public string commonExt = "commun";
    [NonSerialized]
    public string langExt = String.Empty;

    public static string langConfigResourceFilePath = "GameData/Difficulty/{0}/LangData/{1}/{2}.{3}";
    public static string langConfigFilePath = "Assets/Resources/" + langConfigResourceFilePath;

    public string getLangString(Lang l) {
        return l.ToString();
    }

    /// <summary>
    /// The argument is compared exactly as given, without lowercasing. A matching entry without a
    /// table gets one loaded from its floatDataPath.
    /// </summary>
    public ScriptableObject getCurrentFloatData(string lang) {
        if (currentFloatData != null) {
            return currentFloatData;
        }

        LangConfigLanguages lancfg = null;

        foreach (LangConfigLanguages lcl in langData) {
            if (lcl.lang == lang) {
                lancfg = lcl;
                break;
            }
        }
        if (lancfg.floatData == null) {
            currentFloatData = lancfg.floatData = Resources.Load<ExternFloatData>(lancfg.floatDataPath);
        } else {
            currentFloatData = lancfg.floatData;
        }

        return currentFloatData;
    }

    public ScriptableObject getCurrentAudioClipData(string lang) {

        if (currentAudioClipData != null) {
            return currentAudioClipData;
        }

        // Entries in langData are compared with the lowercase name, so they only match if stored
        // in lowercase.
        lang = lang.ToLower();

        LangConfigLanguages lancfg = null;

        foreach (LangConfigLanguages lcl in langData) {
            if (lcl.lang == lang) {
                lancfg = lcl;
                break;
            }
        }
        if (lancfg.audioClipData == null) {
            currentAudioClipData = lancfg.audioClipData = Resources.Load<ExternAudioClipData>(lancfg.audioClipDataPath);
        } else {
            currentAudioClipData = lancfg.audioClipData;
        }

        return currentAudioClipData;
    }

    void Awake() {
        instance = this;
        // GameController.current must already be set when Awake runs, because game is read in
        // Start.
        game = GameController.current;
    }

    private void LoadResourcesForLang() {
        Lang l = game.gameData.lang;
        // For example, a Lang named English with id "level1" gives GameData/Difficulty/<difficulty
        // folder>/LangData/level1/audioClipData.english.
        string lang = l.ToString().ToLower();

        GameData.GameDifficulty diff = game.gameData.difficulty;

        string scName = id;
        string audioClipPath = String.Format(ExternAudioClipData.resourcesPath, GameData.GetDifficultyFolder(diff), scName, lang);
        string floatDataPath = String.Format(ExternFloatData.resourcesPath, GameData.GetDifficultyFolder(diff), scName, lang);

        foreach (LangConfigLanguages lancfg in langData) {
            // Only the first matching entry is filled, and any tables already assigned to it are
            // overwritten.
            if (lancfg.lang == lang) {
                lancfg.audioClipData = Resources.Load<ExternAudioClipData>(audioClipPath);
                lancfg.floatData = Resources.Load<ExternFloatData>(floatDataPath);
                break;
            }
        }

    }

    void Start() {
        // Loading runs first so that GetReady finds the tables already on the entry.
        LoadResourcesForLang();
        GetReady();
    }

    void GetReady() {
        if (String.IsNullOrEmpty (commonExt))
            commonExt = "commun";
        if (String.IsNullOrEmpty (langExt)) {
			langExt = getLangString (game.gameData.lang).ToLower();
			Debug.LogWarning("[LangConfig] using lang " + langExt);		
		}

        getCurrentAudioClipData(langExt);
        getCurrentFloatData(langExt);
    }
}

[Serializable]
public class LangConfigLanguages
{
    [SerializeField]
    public string lang;
    [SerializeField]
    public string floatDataPath;
    [SerializeField]
    public string audioClipDataPath;
    [SerializeField]
    public ExternFloatData floatData;
    [SerializeField]
    public ExternAudioClipData audioClipData;
}
