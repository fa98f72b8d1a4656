/*
 * A ScriptableObject holding HeroStats, stored under a difficulty folder named by the {0}
 * placeholder.
 */
using UnityEngine;

public class BlakeData : ScriptableObject {
    public static string resourceAssetPath = "GameData/Difficulty/{0}/BlakeData";
    public static string assetPath = "Assets/Resources/" + resourceAssetPath + ".asset";
    public HeroStats heroStats;
}
