/*
 * Enemy component holding two lists of combat steps, active actions and reactions. On Start, each
 * item that has a stepUniqueID pulls its counts and timings from a CombatStepData asset for the
 * current difficulty. When a LangConfig instance exists, the item's timing ExternFloats are also
 * bound to its float data. The resolved values are then cached in the item's plain float fields.
 * The lookup methods return the first item whose step matches a given type. Clone rebuilds both
 * lists as new item objects on another GameObject and tags each copy as an action or a reaction.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class EnemyCombatSequence : MonoBehaviour
{
    public string sequenceName = "sequence name";
    public List<EnemyCombatSequenceItem> activeCombatSequenceList;
    public List<EnemyCombatSequenceItem> reactionList;
    [HideInInspector]
    private GameController game;

    /// <summary>
    /// game must be set before the list setup runs, because that setup reads
    /// game.gameData.difficulty to choose the asset folder.
    /// </summary>
    private void Start()
    {
        game = GameController.current;
        SetupCombatSequenceItemList(activeCombatSequenceList);
        SetupCombatSequenceItemList(reactionList);
    }

    /// <summary>
    /// Setup mutates the items in place. An item with no stepUniqueID is skipped entirely, so its
    /// delay, duration and stepDelay floats keep their inspector values.
    /// </summary>
    private void SetupCombatSequenceItemList(List<EnemyCombatSequenceItem> list)
    {
        foreach (EnemyCombatSequenceItem combat in list)
        {
            if (string.IsNullOrEmpty(combat.stepUniqueID))
                continue;
            // With the id "slash1", for example, this gives "GameData/Difficulty/<difficulty
            // folder>/CombatStepData/slash1", a path relative to a Resources folder.
            var resourceAssetPath = string.Format(CombatStepData.resourceAssetPath, GameData.GetDifficultyFolder(game.gameData.difficulty), combat.stepUniqueID);
            // Resources.Load returns null when no asset exists at the path, which sends the item
            // to the error branch below.
            CombatStepData asset = Resources.Load<CombatStepData>(resourceAssetPath);
            if (asset)
            {
                combat.repeat = asset.repeat;
                combat.combo = asset.combo;
                combat.hitCount = asset.hitCount;
                combat.maxHitPushback = asset.maxHitPushback;
                // The asset's timings go into the ExternFloat fields rather than straight into the
                // floats; the floats are filled from those fields at the end of the loop.
                combat.m_stepDelay.setFixedValue(asset.stepDelay);
                combat.m_duration.setFixedValue(asset.duration);
                combat.m_delay.setFixedValue(asset.delay);
            }
            else
            {
                Debug.LogError("[EnemyCombatSequence] Couldn't find " + resourceAssetPath);
            }
            // All needed values are already copied into the item, so the asset can be unloaded
            // right away.
            if (asset)
                Resources.UnloadAsset(asset);

            // Extern data is attached after the fixed values are set, for all three timing fields
            // alike.
            if (LangConfig.instance != null)
            {
                // Si lang config et présente, on l'utilise
                combat.m_duration.setExternData(LangConfig.instance.currentFloatData);
                combat.m_delay.setExternData(LangConfig.instance.currentFloatData);
				combat.m_stepDelay.setExternData(LangConfig.instance.currentFloatData);

            }
            // These assignments use ExternFloat's conversion to float. They run even when the
            // asset was missing, so the floats then take whatever the ExternFloat fields already
            // held.
            combat.delay = combat.m_delay;
            combat.duration = combat.m_duration;
            combat.stepDelay = combat.m_stepDelay;
        }

    }

    /// <summary>
    /// Only the reaction list is searched, and only the first match is returned. The match is
    /// marked REACTION in place before it is returned; null means no reaction has this step type.
    /// </summary>
    public EnemyCombatSequenceItem getReactionByStepType(CombatSequenceStepType type)
    {
        foreach (EnemyCombatSequenceItem reaction in reactionList)
        {
            if (reaction.step == type)
            {
                reaction.stepCategory = CombatSequenceStepCategory.REACTION;
                return reaction;
            }
        }
        return null;
    }

    /// <summary>
    /// Only the active list is searched and the first match is returned. Unlike the reaction
    /// lookup, this does not change stepCategory; it returns null when nothing matches.
    /// </summary>
    public EnemyCombatSequenceItem getActionByStepType(CombatSequenceStepType type)
    {
        foreach (EnemyCombatSequenceItem action in activeCombatSequenceList)
        {
            if (action.step == type)
            {
                return action;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns true when the step type appears anywhere in the reaction list, or when it is ARM
    /// even if no reaction lists it.
    /// </summary>
    public bool isItemPlayOnce(CombatSequenceStepType type)
    {
        foreach (EnemyCombatSequenceItem reaction in reactionList)
        {
            if (reaction.step == type)
            {
                return true;
            }
        }
        if (type == CombatSequenceStepType.ARM)
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// The new component is added to go, so its own Start will later run setup again on these
    /// copies, reloading assets for items that have a stepUniqueID.
    /// </summary>
    public static EnemyCombatSequence Clone(EnemyCombatSequence toClone, GameObject go)
    {
        EnemyCombatSequence newCombatSequence = go.AddComponent<EnemyCombatSequence>();


        List<EnemyCombatSequenceItem> combatSequenceList = new List<EnemyCombatSequenceItem>();
        foreach (EnemyCombatSequenceItem item in toClone.activeCombatSequenceList)
        {
            // Each action copy is a new item object tagged ACTION, whatever category the source
            // item had.
            combatSequenceList.Add(new EnemyCombatSequenceItem()
            {
                currentPlayCount = item.currentPlayCount,
                delay = item.delay,
                dontPlaySound = item.dontPlaySound,
                duration = item.duration,
                durationFromSound = item.durationFromSound,
                repeat = item.repeat,
                combo = item.combo,
                step = item.step,
                stepName = item.stepName,
                stopAllSounds = item.stopAllSounds,
                stepDelay = item.stepDelay,
                hitCount = item.hitCount,
                maxHitPushback = item.maxHitPushback,
                sound = item.sound,
                noDirectionForSound = item.noDirectionForSound,
                stepUniqueID = item.stepUniqueID,
                m_delay = item.m_delay,
                m_duration = item.m_duration,
                m_stepDelay = item.m_stepDelay,
                stepCategory = CombatSequenceStepCategory.ACTION
            });
        }
        newCombatSequence.activeCombatSequenceList = combatSequenceList;

        // Reaction copies get the same field set as actions but are tagged REACTION.
        List<EnemyCombatSequenceItem> reactionList = new List<EnemyCombatSequenceItem>();
        foreach (EnemyCombatSequenceItem item in toClone.reactionList)
        {
            var newItem = new EnemyCombatSequenceItem();
            newItem.currentPlayCount = item.currentPlayCount;
            newItem.delay = item.delay;
            newItem.dontPlaySound = item.dontPlaySound;
            newItem.duration = item.duration;
            newItem.durationFromSound = item.durationFromSound;
            newItem.repeat = item.repeat;
            newItem.combo = item.combo;
            newItem.step = item.step;
            newItem.stepName = item.stepName;
            newItem.stopAllSounds = item.stopAllSounds;
            newItem.stepDelay = item.stepDelay;
            newItem.hitCount = item.hitCount;
            newItem.maxHitPushback = item.maxHitPushback;
            newItem.sound = item.sound;
            newItem.noDirectionForSound = item.noDirectionForSound;
            newItem.stepUniqueID = item.stepUniqueID;
            newItem.m_delay = item.m_delay;
            newItem.m_duration = item.m_duration;
            newItem.m_stepDelay = item.m_stepDelay;
            newItem.stepCategory = CombatSequenceStepCategory.REACTION;
            reactionList.Add(newItem);
        }
        newCombatSequence.reactionList = reactionList;

        // Setting name on a component renames its GameObject, so go ends up named after the source
        // with " (Clone)" appended.
        newCombatSequence.name = toClone.name + " (Clone)";

        return newCombatSequence;
    }
}
