/*
 * Serializable settings for one step in an enemy combat sequence. The floats delay, duration and
 * stepDelay hold values resolved from the ExternFloat fields during EnemyCombatSequence setup.
 * stepUniqueID selects the CombatStepData asset to load, and stepCategory is set by lookups and by
 * Clone.
 */
using UnityEngine;

[System.Serializable]
public class EnemyCombatSequenceItem
{
    [HideInInspector]
    public string stepUniqueID;
    public string stepName;
    public CombatSequenceStepType step;
    public float delay;
    public float duration;
    public ExternFloat m_delay;
    public ExternFloat m_duration;
    public ExternFloat m_stepDelay;
    public bool durationFromSound;
    public bool combo = true;
    public bool stopAllSounds;
    public bool dontPlaySound;
    public int repeat;
    // Special
    public bool noDirectionForSound;

    public int hitCount;
    public int maxHitPushback = 3;

    [HideInInspector]
    public int currentPlayCount;
    [HideInInspector]
    public bool playAgain = true;
    public string sound = string.Empty;
    /// <summary>
    /// This default only lasts until setup overwrites stepDelay, which happens for items with a
    /// stepUniqueID.
    /// </summary>
    public float stepDelay = 0.2f;

    [HideInInspector]
    public CombatSequenceStepCategory stepCategory;
}
