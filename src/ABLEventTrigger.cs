/*
 * Runs a configurable list of actions when named objects enter or leave this object's collider, or
 * when its assigned checkpoint validates. Start copies each item's extern delay and clip into
 * plain fields, then DoENTER starts one TriggerCoroutine per item that still has runs left. Each
 * coroutine waits out the item's delay and then acts on the target object by item type. DoEXIT
 * undoes or completes each paired action at once. The entered and exited flags keep those two
 * paths apart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class ABLEventTrigger : MonoBehaviour
{
    /// <summary>
    /// When true, collision enter and exit are forwarded to the trigger handlers, so a solid
    /// collider behaves like a trigger volume.
    /// </summary>
    public bool isNotTrigger;
    /// <summary>
    /// Guards entry and exit separately: with it set, DoENTER and DoEXIT each run once, because
    /// entered and exited are never reset in this class.
    /// </summary>
    public bool triggerOnce = true;
    /// <summary>
    /// Makes both trigger handlers ignore colliders, so DoENTER is reached only through
    /// OnCheckPointValidation.
    /// </summary>
    public bool doOnCheckpointUnlock;
    public CheckPoint checkpoint;
    protected bool entered;
    protected bool exited;
    public List<ABLEventTriggerItem> triggerItems;

    /// <summary>
    /// Holds every started instance; Start adds it and OnDestroy removes it.
    /// </summary>
    public static List<ABLEventTrigger> list = new List<ABLEventTrigger>();

    /// <summary>
    /// Names of GameObjects whose colliders fire entry and exit; matching is by exact name, not by
    /// reference.
    /// </summary>
    [HideInInspector]
    public List<string> triggers;

    void Start()
    {
        // The extern wrappers receive the current language data before their values are copied
        // into delay and forceClip; without a LangConfig instance they are copied as configured.
        foreach(ABLEventTriggerItem item in triggerItems)
        {
            if (LangConfig.instance != null)
            {
                item.m_forceClip.setExternData(LangConfig.instance.currentAudioClipData);
                item.m_delay.setExternData(LangConfig.instance.currentFloatData);
            }


            item.delay = item.m_delay;
            item.forceClip = item.m_forceClip.audioClip;
        }

        if (doOnCheckpointUnlock && checkpoint != null)
            checkpoint.RegisterGameObject(gameObject);

        list.Add(this);
    }

    /// <summary>
    /// Compares the checkpoint passed in with the assigned one, so validation of any other
    /// checkpoint does nothing here.
    /// </summary>
    private void OnCheckPointValidation(CheckPoint c)
    {
        if (c == checkpoint)
            DoENTER();
    }

    void OnCollisionEnter(Collision collision)
    {
        if (isNotTrigger)
            OnTriggerEnter(collision.collider);
    }

    void OnDestroy()
    {
        list.Remove(this);
    }

    void OnCollisionExit(Collision collision)
    {
        if (isNotTrigger)
            OnTriggerExit(collision.collider);
    }

    void OnTriggerEnter(Collider collider)
    {
        if (doOnCheckpointUnlock)
            return;

        if (triggers.Contains(collider.gameObject.name))
        {
            DoENTER();
        }
    }

    void DoENTER()
    {
        // With triggerOnce, a second entry returns here and starts no items.
        if (triggerOnce && entered)
            return;

        foreach (ABLEventTriggerItem triggerItem in triggerItems)
        {
            // Example: retriggerCount 1 allows runs at counter 0 and 1 and blocks at 2, giving two
            // runs; infiniteRetrigger skips the limit. Only the most recently started coroutine is
            // kept in the item.
            if (triggerItem.infiniteRetrigger || triggerItem.triggerCounter <= triggerItem.retriggerCount)
                StartCoroutine(triggerItem.coroutine = TriggerCoroutine(triggerItem));
        }

        // The flag is set only after every item has been started, so all of them run on the first
        // entry.
        if (triggerOnce)
            entered = true;
    }

    void OnTriggerExit(Collider collider)
    {
        if (doOnCheckpointUnlock)
            return;

        if (triggers.Contains(collider.gameObject.name))
        {
            DoEXIT();
        }
    }

    void DoEXIT()
    {
        // With triggerOnce, a second exit returns here.
        if (triggerOnce && exited)
            return;
        
        GameObject cgo;
        AudioSource source;

        foreach (ABLEventTriggerItem triggerItem in triggerItems)
        {
            cgo = triggerItem.gameobject;
            if (cgo != null)
            {
                // Exit pairs with entry by type, and items without a target object are skipped.
                switch (triggerItem.triggerType)
                {
                    case ABLEventTriggerItemType.PlayStopAudioObject:
                    case ABLEventTriggerItemType.PlayLoopStopAudioObject:
                        // Stopping the stored coroutine cancels a play that is still waiting out
                        // its delay before the source is stopped.
                        StopCoroutine(triggerItem.coroutine);
                        source = cgo.GetComponent<AudioSource>();
                        if (source != null)
                        {
                            source.Stop();
                        }
                        break;
                    case ABLEventTriggerItemType.StopPlayAudioObject:
                        // This is the reverse pairing: entry stops the source after the delay, and
                        // exit cancels a pending stop, then plays with forceClip if one is set.
                        StopCoroutine(triggerItem.coroutine);
                        source = cgo.GetComponent<AudioSource>();
                        if (source == null)
                            break;
                        if (triggerItem.forceClip != null)
                            source.clip = triggerItem.forceClip;
                        source.Play();
                        break;
                    case ABLEventTriggerItemType.StopPlayLoppeAudioObject:
                        StopCoroutine(triggerItem.coroutine);
                        source = cgo.GetComponent<AudioSource>();
                        if (source == null)
                            break;
                        if (triggerItem.forceClip != null)
                            source.clip = triggerItem.forceClip;
                        source.loop = true;
                        source.Play();
                        break;
                    case ABLEventTriggerItemType.EnableDisable:
                        // Entry activates the object after its delay, and exit deactivates it at
                        // once.
                        cgo.SetActive(false);
                        break;
                }
            }
        }

        if (triggerOnce)
            exited = true;
    }

    IEnumerator TriggerCoroutine(ABLEventTriggerItem triggerItem)
    {
        // StartCoroutine runs this body up to its first yield immediately, so the counter rises
        // before DoENTER moves on to the next item.
        triggerItem.triggerCounter++;

        float delay = triggerItem.delay;

        // A negative delay still waits one frame, and zero waits through WaitForSeconds(0).
        if (delay >= 0)
            yield return new WaitForSeconds(delay);
        else
            yield return null;

        // The sword flags are set before the target null check, so these item types need no target
        // object.
        switch(triggerItem.triggerType)
        {
            case ABLEventTriggerItemType.BlakeSwordFALSE:
                Hero.current.hasSword = false;
            break;
            case ABLEventTriggerItemType.BlakeSwordTRUE:
                Hero.current.hasSword = true;
            break;
        }

        GameObject go = triggerItem.gameobject;

        if (go == null)
            yield break;

        switch (triggerItem.triggerType)
        {
            case ABLEventTriggerItemType.DisableGameObject:
                go.SetActive(false);
                break;
            case ABLEventTriggerItemType.EnableDisable:
            case ABLEventTriggerItemType.EnableGameObject:
                go.SetActive(true);
                break;
            // Passes this trigger as the argument. SendMessage uses its default options here, so a
            // target without an OnCheckPointDone receiver logs an error.
            case ABLEventTriggerItemType.ActivateCheckpoint:
                go.SendMessage("OnCheckPointDone", this);
                break;
            // Clears loop so that a source left looping by another item plays only once.
            case ABLEventTriggerItemType.PlayAudioObject:
            case ABLEventTriggerItemType.PlayStopAudioObject:
                AudioSource source = go.GetComponent<AudioSource>();
                if (source != null)
                {
                    source.loop = false;

                    if (triggerItem.forceClip != null)
                        source.clip = triggerItem.forceClip;

                    source.Play();
                }
                break;
            case ABLEventTriggerItemType.PlayLoopAudioObject:
            case ABLEventTriggerItemType.PlayLoopStopAudioObject:
                AudioSource source2 = go.GetComponent<AudioSource>();
                if (source2 != null)
                {
                    if (triggerItem.forceClip != null)
                        source2.clip = triggerItem.forceClip;

                    source2.loop = true;
                    source2.Play();
                }
                break;
            case ABLEventTriggerItemType.StartMoveObject:
                MovingObject mo = go.GetComponent<MovingObject>();
                if (mo != null)
                {
                    mo.StartMovement();
                }
                break;
            case ABLEventTriggerItemType.StartDialogue:
                DialogueSequence ds = go.GetComponent<DialogueSequence>();
                if (ds != null)
                {
                    ds.StartDialogue();
                }
                break;
            // All three Stop-first types stop here, and the two StopPlay variants restart the
            // source in DoEXIT.
            case ABLEventTriggerItemType.StopAudioObject:
            case ABLEventTriggerItemType.StopPlayAudioObject:
            case ABLEventTriggerItemType.StopPlayLoppeAudioObject:
                AudioSource sourc = go.GetComponent<AudioSource>();
                if (sourc != null)
                {
                    sourc.Stop();
                }
                break;
            case ABLEventTriggerItemType.ActivateSource:
                AudioGameObject ago = go.GetComponent<AudioGameObject>();
                ago.FadeInToActivate();
                break;
            case ABLEventTriggerItemType.DeactivateSource:
                AudioGameObject ago1 = go.GetComponent<AudioGameObject>();
                ago1.FadeOutToDeactivate();
                break;
            // BroadcastMessage reaches the target and all of its children. DontRequireReceiver
            // keeps objects with no handler from raising errors.
            case ABLEventTriggerItemType.RegisterAudioLibrary:
                go.BroadcastMessage("RegisterAL", SendMessageOptions.DontRequireReceiver);
                break;
            case ABLEventTriggerItemType.UnregisterAudioLibrary:
                go.BroadcastMessage("UnRegisterAL", SendMessageOptions.DontRequireReceiver);
                break;
        }
    }
}

/// <summary>
/// Describes one action of a trigger: its target, type, delay and retrigger limit. delay and
/// forceClip are runtime copies that Start fills from m_delay and m_forceClip.
/// </summary>
[System.Serializable]
public class ABLEventTriggerItem
{
    public GameObject gameobject;
    public ABLEventTriggerItemType triggerType;
    public float delay;

    public ExternFloat m_delay;
    public bool infiniteRetrigger;
    public int retriggerCount;

    public AudioClip forceClip;

    [SerializeField]
    public ExternAudioClip m_forceClip;

    /// <summary>
    /// Runtime state: how many runs have started, and the last started coroutine, which DoEXIT
    /// stops.
    /// </summary>
    [HideInInspector]
    public int triggerCounter;
    [HideInInspector]
    public IEnumerator coroutine;
}
