/*
 * The enemy component loads, on Start, an EnemyData asset chosen by the current difficulty, the
 * GameObject's name and the full scene name. It then copies that asset's stats into its serialized
 * definition data. EnemyDefinitionData holds the enemy's sound names, display name and stats, and
 * copyFrom overwrites all of them from another instance. If no matching asset exists, the
 * inspector stats stay as they are.
 */
using UnityEngine;

[System.Serializable]
public class EnemyDefinition : MonoBehaviour
{
    public EnemyDefinitionData data;

    private void Start()
    {
        GameController gc = GameController.current;
        GameData.GameDifficulty diff = gc.gameData.difficulty;
        string levelName = SceneConfig.currentFullSceneName;
        // The GameObject name is used here, not data.enemyName. An object "Wolf" in scene
        // "Forest", for example, loads "GameData/Difficulty/<difficulty
        // folder>/EnemyData/Wolf_Forest".
        string enemyName = name;
        var resourceAssetPath = string.Format(EnemyData.assetResourcePath, GameData.GetDifficultyFolder(diff), enemyName, levelName);
        EnemyData asset = Resources.Load<EnemyData>(resourceAssetPath);
        // A missing asset is skipped with no log, leaving the serialized stats unchanged.
        if (asset != null)
        {
            // Stats are merged through copyFrom before the asset is unloaded, so only the copied
            // values remain afterwards.
            data.stats.copyFrom(asset.stats);
            Resources.UnloadAsset(asset);
        }
    }
}

[System.Serializable]
public class EnemyDefinitionData{

    public string introSoundName;
    public string watchfulSoundName;
    public string armSoundName;
    public string attackSoundName;
    public string pushbackSoundName;
    public string protectedSoundName;
    public string riposteSoundName;
    public string hurtSoundName;
    public string deathSoundName;
    public string hitSoundName;
    public string enemyName;

    public EnemyStats stats;

    public enum SoundEventName
    {
        ARM,
        ATTACK,
        PUSHBACK,
        HURT,
        KILL
    }

    /// <summary>
    /// Every field is overwritten, including with null strings. stats is assigned directly rather
    /// than copied field by field through copyFrom.
    /// </summary>
    public void copyFrom(EnemyDefinitionData data)
    {
        introSoundName = data.introSoundName;
        watchfulSoundName = data.watchfulSoundName;
        armSoundName = data.armSoundName;
        attackSoundName = data.attackSoundName;
        riposteSoundName = data.riposteSoundName;
        protectedSoundName = data.protectedSoundName;
        hurtSoundName = data.hurtSoundName;
        deathSoundName = data.deathSoundName;
        hitSoundName = data.hitSoundName;
        pushbackSoundName = data.pushbackSoundName;
        enemyName =data.enemyName;
        stats = data.stats;
    }
}
