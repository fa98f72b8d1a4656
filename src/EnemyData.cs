/*
 * A per-difficulty, per-scene asset holding an enemy's stats. {0} is the difficulty folder, {1}
 * the enemy name and {2} the scene name.
 */
using UnityEngine;

public class EnemyData : ScriptableObject
{
    public static string assetResourcePath = "GameData/Difficulty/{0}/EnemyData/{1}_{2}";
    public static string assetPath = "Assets/Resources/" + assetResourcePath + ".asset";

    public string name;
    public EnemyStats stats;
}
