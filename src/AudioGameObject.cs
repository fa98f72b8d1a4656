/*
 * Controls one sound emitter, which is either a plain AudioSource or TBE components on the same
 * object. The volume, mute and enable properties route each change to the TBE_AmbiArray when
 * present, otherwise to the AudioSource or filter, and otherwise only to a backing field. Start
 * finds the components, records baseVolume, resolves language clips, optionally plays, and
 * registers the instance in a shared static list. Update recomputes distance to the hero, and the
 * outsideDistance setter turns each change into a fade in or out. PlaySound adds category
 * one-shots with a completion callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using TBE.Components;

/// <summary>
/// Pairs a coroutine with a done flag; StopCoroutines sets that flag rather than calling
/// StopCoroutine.
/// </summary>
public class LowPassCoroutinesDescriptor
{
    public IEnumerator coroutine;

    public bool done = false;
}

/// <summary>
/// These are static fields rather than constants, so they can be reassigned at runtime.
/// </summary>
public class LowPassFrequencies
{
    public static float ON = 650f;
    public static float OFF = 22000f;
}

public class AudioGameObject : MonoBehaviour
{
    protected TBE_SourceControl _tbeFilter;
    public TBE_SourceControl tbeFilter
    {
        get
        {
            return _tbeFilter;
        }
    }
    protected AudioSource _audioSource;
    public AudioSource audioSource
    {
        get
        {
            return _audioSource;
        }
    }

    protected TBE_AmbiArray _ambiarray;
    public TBE_AmbiArray ambiarray
    {
        get
        {
            return _ambiarray;
        }
    }

    /// <summary>
    /// Reads and writes go to the ambi array when present, else the AudioSource, else _volume
    /// alone; every setter branch also stores the value in _volume.
    /// </summary>
    public float volume
    {
        get { return _ambiarray ? _ambiarray.volume : (_audioSource ? _audioSource.volume : _volume ); }
        set
        {
            if (_ambiarray) _volume = _ambiarray.volume = value;
            else if (_audioSource) _volume = _audioSource.volume = value;
            else _volume = value;
        }
    }

    protected float _volume;

    /// <summary>
    /// Without an ambi array, both a TBE filter and an AudioSource are needed to read real state;
    /// otherwise reads report muted, although the setter still stores _mute.
    /// </summary>
    public bool mute
    {
        get { return _ambiarray ? _ambiarray.mute : ((_tbeFilter && _audioSource) ? _audioSource.mute : true); }
        set
        {
            if (_ambiarray) _mute = _ambiarray.mute = value;
            else if (_tbeFilter && _audioSource) _mute = _audioSource.mute = value;
            else _mute = value;
        }
    }

    protected bool _mute;

    /// <summary>
    /// Toggles the enabled flag of the ambi array or the TBE filter component; with neither
    /// present, reads return false.
    /// </summary>
    public bool enable
    {
        get { return _ambiarray ? _ambiarray.enabled : ((_tbeFilter) ? _tbeFilter.enabled : false); }
        set
        {
            if (_ambiarray) _enable = _ambiarray.enabled = value;
            else if (_tbeFilter) _enable = _tbeFilter.enabled = value;
            else _enable = value;
        }
    }

    protected bool _enable;

    public string category = "";
    public bool environmental = true;

    public bool playOnStart = true;
    public bool overridePlayOnStart = false;

    [HideInInspector]
    [SerializeField]
    public ExternAudioClip audioClip, WXAudioClip, YZAudioClip;

    /// <summary>
    /// This is compared with a squared distance, which avoids a square root: 100 means a radius of
    /// 10 units.
    /// </summary>
    [Range(0.0f, 10000.0f)]
    public float sqrDisableDistance = 100f;
    public bool disableByDistance = false;

    public float fadeDuration = 1.0f; // second

    public bool fade = false;

    [HideInInspector]
    public float init_rollOffFactor = -1f;
    [HideInInspector]
    public float init_volume = -1f;
    [HideInInspector]
    public float init_cutOffFrequency = -1f;
    [HideInInspector]
    public float init_resonanceQ = -1f;
    /// <summary>
    /// Start overwrites it with the configured volume of the ambi array or AudioSource, and
    /// fade-ins and direct activation restore to it.
    /// </summary>
    [HideInInspector]
    public float baseVolume = 1.0f;

    public bool startDisabled = false;

    protected bool disabled = false;

    protected float lastVolume = 1.0f;
    protected float lastSqrDist = -1f;

    protected bool _outsideDistance = false;
    protected IEnumerator fadeCoroutine = null;

    protected List<LowPassCoroutinesDescriptor> LowPassCoroutines = new List<LowPassCoroutinesDescriptor>();

    public static List<AudioGameObject> list
    {
        get { return _list; }
    }

    /// <summary>
    /// Created lazily by the first Start, so it stays null until some instance has started.
    /// </summary>
    protected static List<AudioGameObject> _list;

    protected virtual void Start()
    {
        if (_list == null)
            _list = new List<AudioGameObject>();

        _audioSource = gameObject.GetComponent<AudioSource>();
        _tbeFilter = gameObject.GetComponent<TBE_SourceControl>();
        _ambiarray = gameObject.GetComponent<TBE_AmbiArray>();

        // With an ambi array, playOnAwake is set on it; otherwise an AudioSource must be present,
        // because it is used without a check. Unless overridden, automatic playback is switched
        // off so that the code below decides.
        if (_ambiarray != null)
        {
            if (overridePlayOnStart)
                _ambiarray.playOnAwake = playOnStart;
            else
                _ambiarray.playOnAwake = false;

            baseVolume = _ambiarray.volume;
        }
        else
        {
            if (overridePlayOnStart)
                _audioSource.playOnAwake = playOnStart;
            else
                _audioSource.playOnAwake = false;

            baseVolume = _audioSource.volume;
        }

        // A spatialBlend of 0 makes the AudioSource fully 2D in Unity terms.
        if (_tbeFilter != null)
        {
            _audioSource.spatialBlend = 0.0f;
        }

        if (LangConfig.instance != null)
        {
            ExternAudioClipData data = LangConfig.instance.currentAudioClipData;

            if (audioClip != null)
                audioClip.setExternData(data);

            if (WXAudioClip != null)
                WXAudioClip.setExternData(data);

            if (YZAudioClip != null)
                YZAudioClip.setExternData(data);
        }

        // A single clip through the AudioSource takes priority; the ambi array is used only when
        // both the WX and YZ clips resolve. Without playOnStart, clips are assigned but not
        // played.
        if (playOnStart)
        {
            if (audioClip != null && audioClip.audioClip != null)
            {
                _audioSource.clip = audioClip.audioClip;
                _audioSource.Play();
            }
            else if (WXAudioClip != null && WXAudioClip.audioClip != null && YZAudioClip != null && YZAudioClip.audioClip != null)
            {
                _ambiarray.clipWX = WXAudioClip.audioClip;
                _ambiarray.clipYZ = YZAudioClip.audioClip;
                _ambiarray.Play();
            }
        }
        else
        {
            if (audioClip != null && audioClip.audioClip != null)
            {
                _audioSource.clip = audioClip.audioClip;
            }
            else if (WXAudioClip != null && WXAudioClip.audioClip != null && YZAudioClip != null && YZAudioClip.audioClip != null)
            {
                _ambiarray.clipWX = WXAudioClip.audioClip;
                _ambiarray.clipYZ = YZAudioClip.audioClip;
            }
        }

        _list.Add(this);

        // A distance equal to the threshold matches neither branch and leaves the state as it was.
        // Going outside flips _outsideDistance from false to true, so the setter also runs
        // FadeOutToDeactivate after the direct mute.
        if (disableByDistance)
        {
            float sqrDist = (transform.position - Hero.current.transform.position).sqrMagnitude;

            if (sqrDist > sqrDisableDistance)
            {
                mute = true;
                enable = false;
                disabled = true;
                volume = 0.0f;

                outsideDistance = true;
            }
            else if (sqrDist < sqrDisableDistance)
            {
                mute = false;
                enable = true;
                disabled = false;
                volume = baseVolume;

                outsideDistance = false;
            }

            lastSqrDist = sqrDist;
        }
        else if (startDisabled)
        {
            mute = true;
            enable = false;
            disabled = true;
            volume = 0.0f;

            float sqrDist = (transform.position - Hero.current.transform.position).sqrMagnitude;
            outsideDistance = sqrDist > sqrDisableDistance;
        }
    }

    /// <summary>
    /// The setter acts only on a change: true to false fades in, and false to true fades out.
    /// Assigning the same value does nothing, which lets Update set it every frame.
    /// </summary>
    public bool outsideDistance {

        get {
            return _outsideDistance;
        }
        set {

            if(_outsideDistance != value) {

                if (_outsideDistance) {

                    FadeInToActivate();
                }
                else {

                    FadeOutToDeactivate();
                }
            }

            _outsideDistance = value;
        }
    }

    protected virtual void Update()
    {
        // check disable by distance.
        if (disableByDistance && Hero.current != null)
        {
            float sqrDist = (transform.position - Hero.current.transform.position).sqrMagnitude;
            outsideDistance = sqrDist > sqrDisableDistance;
        }
    }

    // 활성화를 시작시킵니다.
    public void FadeInToActivate()
    {
        // With fade on, any running fade is stopped first so two fades never compete, and the new
        // fade starts from the current volume.
        if (fade)
        {
            if (fadeCoroutine != null) StopCoroutine(fadeCoroutine);
            StartCoroutine(fadeCoroutine = tweenfade(false));
        }
        else
        {
            mute = false;
            enable = true;
            volume = baseVolume;
            disabled = false;
        }
    }

    // 비활성화를 시작시킵니다.
    public void FadeOutToDeactivate()
    {
        // disabled becomes true immediately without fade, but with fade only when tweenfade
        // finishes.
        if (fade)
        {
            if (fadeCoroutine != null) StopCoroutine(fadeCoroutine);
            StartCoroutine(fadeCoroutine = tweenfade(true));
        }
        else
        {
            mute = true;
            enable = false;
            volume = 0.0f;
            disabled = true;
        }
    }

    /// <summary>
    /// Linear fade by elapsed time. Example: fadeDuration 1, starting volume 0.2 and baseVolume 1
    /// give 0.6 at 0.5 seconds. Starting from the current volume lets an interrupted fade continue
    /// where it stopped.
    /// </summary>
    IEnumerator tweenfade(bool disable = true)
    {
        float currVolume = volume;
        float targetVolume = disable ? 0.0f : baseVolume;

        float startTime = Time.time;
        float currTime = 0;

        float t = 0.0f;

        // Fade-in unmutes and enables first so the rising volume can be heard; fade-out mutes and
        // disables only after reaching zero.
        if (!disable)
        {
            mute = false;
            enable = true;
        }

        // If fadeDuration is zero or less, the loop is skipped and the volume jumps straight to
        // the target.
        while ((currTime = (Time.time - startTime)) < fadeDuration)
        {
            t = currTime / fadeDuration;
            volume = Mathf.Lerp(currVolume, targetVolume, t);
            yield return null;
        }

        volume = targetVolume;

        if (disable)
        {
            mute = true;
            enable = false;
        }

        disabled = disable;

        yield return null;
    }

    /// <summary>
    /// Plays a random sound of the named category as a one-shot on the AudioSource and returns the
    /// waiting coroutine. If no sound is found, it logs, returns null and never calls onComplete.
    /// </summary>
    public Coroutine PlaySound(string soundName, System.Action onComplete = null, float v = -1f)
    {
        Sound sound = AudioManager.instance.getRandomSoundByCategory(soundName);

        if (sound != null)
        {
            isPlayingSound = true;

            sound.playOneShot(_audioSource, v);

            return StartCoroutine(WaitForSoundEnd(sound, onComplete));
        }
        else
        {
            Debug.Log("Enemy.PlaySound couldn't find " + soundName + " sound.");
            return null;
        }
    }

    protected bool isPlayingSound;

    /// <summary>
    /// When the sound has no clip, there is no wait, so this runs to its end inside StartCoroutine
    /// and onComplete fires before PlaySound returns.
    /// </summary>
    protected IEnumerator WaitForSoundEnd(Sound sound, System.Action onComplete)
    {
        isPlayingSound = true;

        if (sound.audioClip != null)
        {
            yield return new WaitForSeconds(sound.audioClip.length);
        }

        isPlayingSound = false;

        if (onComplete != null)
            onComplete();
    }

    /// <summary>
    /// Sets the done flag on every descriptor in the given list and leaves the list itself
    /// unchanged.
    /// </summary>
    protected void StopCoroutines(List<LowPassCoroutinesDescriptor> of)
    {
        foreach (LowPassCoroutinesDescriptor desc in of)
        {
            desc.done = true;
        }
    }

    /// <summary>
    /// The null check covers the case where no instance has run Start yet, because the list is
    /// created there.
    /// </summary>
    protected virtual void OnDestroy()
    {
        if (_list != null)
            _list.Remove(this);
    }
}
