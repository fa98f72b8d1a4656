/*
 * Starts the game's Cinematic state when an object whose root name is listed enters this trigger,
 * or when its assigned checkpoint validates. It copies its own settings into Cinematic's static
 * fields and hands itself over as cinematicTrigger. The canTrigger and triggered flags gate
 * collider entry. OnDone marks playback finished and switches off this object's colliders and
 * renderers.
 */
using UnityEngine;

public class CinematicTrigger : MonoBehaviour
{
    protected GameController game;

    public float envFadeOut = 0;
    public float envFadeIn = 0;

    public string soundName;
    [Range(0f, 1f)]
    public float soundVolume;

    public GameStates backState = GameStates.Explore;
    public float fadeOutDuration = 2;

    public bool fadeOut = true;

    public float durationOffset = 0;

    public string[] triggerGONames = new string[] { "Main Camera" };
    public bool muteOtherSounds = true;

    [HideInInspector]
    public bool canTrigger = false;

    public bool checkpointUnlock = true;

    public bool triggerOnce = true;

    public bool triggerByCheckpoint = false;
    public CheckPoint checkpointTrigger;

    private bool triggered = false;
    public bool donePlaying = false;

    public float startDelay;
    public float afterDelay;

    public bool playIntroSound = true, playOutroSound = true;
    public string introName = "cine_intro", outroName = "cine_outro";

    void Start()
    {
        game = GameController.current;

        if (triggerByCheckpoint)
        {
            checkpointTrigger.RegisterGameObject(this.gameObject);
        }

        // With checkpointUnlock, the trigger stays closed until OnCheckPointEnd opens it;
        // otherwise it opens immediately.
        if (checkpointUnlock)
            canTrigger = false;
        else
            OnCheckPointEnd();
    }

    /// <summary>
    /// The checkpoint path skips the canTrigger and triggered checks that collider entry goes
    /// through.
    /// </summary>
    private void OnCheckPointValidation(CheckPoint c)
    {
        if (triggerByCheckpoint && c == checkpointTrigger)
        {
            canTrigger = false;
            StartCinematic();
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        if (!canTrigger)
            return;

        if (triggerByCheckpoint)
            return;

        // Matches on the root object's name, so any collider anywhere under a listed root, such as
        // the default Main Camera, counts.
        if (System.Array.IndexOf(triggerGONames, collider.transform.root.gameObject.name) == -1)
            return;

        if (triggered)
            return;

        StartCinematic();
    }

    void OnTriggerExit(Collider collider)
    {
        if (!canTrigger)
            return;

        if (triggerByCheckpoint)
            return;

        if (System.Array.IndexOf(triggerGONames, collider.transform.root.gameObject.name) == -1)
            return;

        // This line is reached only while canTrigger is true, so after StartCinematic a reopened
        // trigger needs one exit before a new entry can start it.
        triggered = false;
    }

    void OnCheckPointEnd()
    {
        canTrigger = true;
    }

    /// <summary>
    /// Closes both gates, then assigns every Cinematic static setting, including this trigger,
    /// before requesting the state change.
    /// </summary>
    void StartCinematic()
    {
        triggered = true;
        canTrigger = false;

        Cinematic.soundName = soundName;
        Cinematic.soundVolume = soundVolume;
        Cinematic.backState = backState;
        Cinematic.fadeOutDuration = fadeOutDuration;
        Cinematic.fadeOut = fadeOut;
        Cinematic.durationOffset = durationOffset;
        Cinematic.muteEnvironmental = muteOtherSounds;
        Cinematic.envFadeIn = envFadeIn;
        Cinematic.envFadeOut = envFadeOut;
        Cinematic.cinematicTrigger = this;
        Cinematic.doNextCinematic = true;

        game.StartState(GameStates.Cinematic);
    }

    /// <summary>
    /// Turns off only the colliders and renderers on this object itself, not on its children, so it
    /// receives no further trigger events and is hidden.
    /// </summary>
    public void OnDone()
    {
        donePlaying = true;

        Collider[] colls = GetComponents<Collider>();
        Renderer[] rends = GetComponents<Renderer>();

        foreach (Collider collider in colls)
            collider.enabled = false;

        foreach (Renderer rendr in rends)
            rendr.enabled = false;
    }
}
