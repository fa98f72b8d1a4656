/*
 * A ScriptableObject holding one combat step's tuning for one difficulty. EnemyCombatSequence
 * loads it by stepUniqueID and copies its count, combo and timing values into the matching
 * sequence items.
 */
using UnityEngine;

public class CombatStepData : ScriptableObject
{
    /// <summary>
    /// {0} is the difficulty folder from GameData.GetDifficultyFolder and {1} is the item's
    /// stepUniqueID.
    /// </summary>
    public static string resourceAssetPath = "GameData/Difficulty/{0}/CombatStepData/{1}";
    public static string assetPath = "Assets/Resources/" + resourceAssetPath + ".asset";

    public string stepUniqueID;
    public string stepName;
    public string sequenceName;
	public int repeat;
	public bool combo = true;
    public int hitCount;
    public int maxHitPushback = 3;

    public float delay;
    public float duration;
    public float stepDelay;
}
