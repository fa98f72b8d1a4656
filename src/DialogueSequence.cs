/*
 * Plays a list of dialogue lines one after another through chosen audio sources, in a coroutine
 * started by StartDialogue. StartDialogue first copies each item's language-resolved clip,
 * duration and delay into the fields the coroutine reads. It then either lets Louise talk or
 * silences her and raises her stateLock counter once. The static running, current and
 * louiseCantTalk flags are shared by every instance, and StopDialogue, the coroutine's own end and
 * OnDestroy reset them and release the Louise lock. With stopUsingCheckpoint set, validation of
 * checkpointStop ends the sequence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class DialogueSequence : MonoBehaviour
{
    [HideInInspector]
    public bool startOnAwake;
    /// <summary>
    /// Shared by all instances: true while a sequence holds Louise silent, and set back to false by
    /// every stop path.
    /// </summary>
    public static bool louiseCantTalk = true;
    public static bool running;
    /// <summary>
    /// Instance whose coroutine last started; OnDestroy resets the statics only when it is this
    /// one.
    /// </summary>
    public static DialogueSequence current;

    [SerializeField]
    public List<DialogueSequenceItem> dseq = new List<DialogueSequenceItem>();

    public bool louiseCanTalk;
    public bool isDone;

    public bool loopSequence;
    public float postDelay;

    /// <summary>
    /// Counts passes including the postDelay wait; playCountNoPostDelay rises as soon as a pass's
    /// audio is done, so during the post delay it is one ahead of playCount.
    /// </summary>
    [HideInInspector]
    public int playCount;
    [HideInInspector]
    public int playCountNoPostDelay;

    public bool stopUsingCheckpoint;
    public CheckPoint checkpointStop;
    /// <summary>
    /// Guards the stateLock increment so one sequence adds at most one lock however often
    /// StartDialogue runs, and tells each release path whether there is a lock to give back.
    /// </summary>
    private bool lockedLouise;

    void Start()
    {
        if (startOnAwake)
        {
            StartDialogue();
        }
    }

    public void StartDialogue()
    {
        // Stops a coroutine already running on this component, so calling StartDialogue again
        // restarts the sequence from its first item.
        StopAllCoroutines();
        foreach (DialogueSequenceItem dsqi in dseq)
        {
            if (LangConfig.instance != null)
            {
                dsqi.m_audioClip.setExternData(LangConfig.instance.currentAudioClipData);
                dsqi.m_duration.setExternData(LangConfig.instance.currentFloatData);
                dsqi.m_delay.setExternData(LangConfig.instance.currentFloatData);
            }
            // The coroutine reads only audioClip, duration and delay, which are refreshed here on
            // every start.
            dsqi.m_audioClip.suffix = dsqi.DTPGPSuffix;
            dsqi.audioClip = dsqi.m_audioClip.audioClip;
            dsqi.duration = dsqi.m_duration;
            dsqi.delay = dsqi.m_delay;
        }

        if (louiseCanTalk)
        {
            louiseCantTalk = false;
        }
        else if (Louise.current != null)
        {

            louiseCantTalk = true;

            // Forces Louise to Idle and stops both of her audio sources so she cannot speak over
            // the dialogue.
            Louise.current.currentState = Louise.States.Idle;
            if (!lockedLouise)
                Louise.current.stateLock++;
            lockedLouise = true;
            if (Louise.current.audioSource != null)
            {
                Louise.current.audioSource.Stop();
            }
            if (Louise.current.mouth.audioSource != null)
            {
                Louise.current.mouth.audioSource.Stop();
            }
        }

        if (stopUsingCheckpoint && checkpointStop != null)
        {
            // OnCheckPointValidation ignores every checkpoint but checkpointStop and stops the
            // dialogue only for that one.
            checkpointStop.RegisterGameObject(gameObject);
        }

        // The enumerator is kept in seq so StopDialogue can stop exactly this coroutine.
        StartCoroutine(seq = DialogueSequencer());
    }

    void OnCheckPointValidation(CheckPoint c)
    {
        if (!stopUsingCheckpoint || c != checkpointStop)
        {
            return;
        }
        StopDialogue();
    }

    public void StopDialogue()
    {
        StopCoroutine(seq);
        // With stopUsingCheckpoint set, this is where isDone becomes true, since the coroutine's
        // own end leaves it alone in that case.
        isDone = true;
        louiseCantTalk = false;
        running = false;
        current = null;
        if (lockedLouise && Louise.current != null)
        {
            Louise.current.stateLock--;
            lockedLouise = false;
        }
        playCount = playCountNoPostDelay = 0;
    }

    void OnDestroy()
    {
        // Gives back the Louise lock even when another sequence is current; the statics are reset
        // only when this instance owns them.
        if (lockedLouise && Louise.current)
        {
            Louise.current.stateLock--;
        }
        if (current != this)
            return;
        louiseCantTalk = false;
        running = false;
        current = null;
    }

    private IEnumerator seq;

    private IEnumerator DialogueSequencer()
    {
        running = true;
        current = this;
        playCount = playCountNoPostDelay = 0;
        // For each item: stop the target source, load the clip, wait delay, play, then wait either
        // the clip length or the set duration. For example, delay 0.5 with a 3.2 s clip and
        // useSoundDuration takes 3.7 s. An item with no clip, or a target without an AudioSource,
        // passes with no wait.
        do
        {
            foreach (DialogueSequenceItem seqitem in dseq)
            {
                if (seqitem.audioClip != null)
                {
                    // Targets are chosen by GameObject name: MenuVoice and CinemaFader route to
                    // the GameController's SFX and cinematic sources, any other object uses its
                    // own AudioSource, and no target uses the Blake source.
                    if (seqitem.targetSource != null && seqitem.targetSource.name == "MenuVoice")
                    {
                        AudioSource sfxSource = GameController.current.audioSFX;
                        sfxSource.Stop();
                        sfxSource.clip = seqitem.audioClip;
                        yield return new WaitForSeconds(seqitem.delay);
                        float duration = seqitem.useSoundDuration ? seqitem.audioClip.length : seqitem.duration;
                        sfxSource.Play();
                        yield return new WaitForSeconds(duration);
                    }
                    else if (seqitem.targetSource != null && seqitem.targetSource.name == "CinemaFader")
                    {
                        AudioSource cineSource = GameController.current.audioCinematic;
                        cineSource.Stop();
                        cineSource.clip = seqitem.audioClip;
                        yield return new WaitForSeconds(seqitem.delay);
                        float duration = seqitem.useSoundDuration ? seqitem.audioClip.length : seqitem.duration;
                        cineSource.Play();
                        yield return new WaitForSeconds(duration);
                    }
                    else if (seqitem.targetSource != null)
                    {
                        AudioSource source = seqitem.targetSource.GetComponent<AudioSource>();

                        if (source != null)
                        {
                            source.Stop();
                            source.clip = seqitem.audioClip;
                            yield return new WaitForSeconds(seqitem.delay);
                            float duration = seqitem.useSoundDuration ? seqitem.audioClip.length : seqitem.duration;
                            source.Play();
                            yield return new WaitForSeconds(duration);
                        }
                    }
                    else
                    {
                        AudioSource nativeSource = GameController.current.blakeAudio.blakeSource;

                        if (nativeSource != null)
                        {
                            nativeSource.Stop();
                            nativeSource.clip = seqitem.audioClip;
                            yield return new WaitForSeconds(seqitem.delay);
                            float duration = seqitem.useSoundDuration ? seqitem.audioClip.length : seqitem.duration;
                            nativeSource.Play();
                            yield return new WaitForSeconds(duration);
                        }
                    }
                }
            }
            // One frame always passes between passes, so a looping sequence whose items are all
            // skipped still yields every frame.
            yield return null;

            playCountNoPostDelay++;
            if (postDelay != 0)
            {
                yield return new WaitForSeconds(postDelay);
            }
            playCount++;
        } while (loopSequence);

        running = false;
        current = null;
        if (!stopUsingCheckpoint)
        {
            isDone = true;
        }
        if (lockedLouise && Louise.current != null)
        {
            Louise.current.stateLock--;
            lockedLouise = false;
        }
        louiseCantTalk = false;
    }
}
