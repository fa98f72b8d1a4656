/*
 * Plays an intro slideshow and can be skipped. StartAnimation starts FadeInOut, which waits 1 s,
 * plays the "bgm" sound, and waits another second. Then, for each image in order, it waits
 * outTime, fades the image in, reports its name to onChange, holds it for that image's stay time,
 * and fades it out; the last image fades only if fadeOutLast is set. After that it waits
 * timeToEnd. Pressing the validate action stops the sequence and jumps to Final. The done flag
 * makes Final's checkpoint and onComplete run once. All timing uses real time, so timeScale has no
 * effect on it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CanvasIntro : MonoBehaviour, ISerializationCallbackReceiver {

    [SerializeField] private Image[] images;

    /// <summary>
    /// Not serialized; OnAfterDeserialize uses it as the fill value when the stay-time array is
    /// missing.
    /// </summary>
    private float stayTime;

    ///////////////////////////////////////////////
    /// STAY TIME ARRAY
    ///////////////////////////////////////////////
    [SerializeField] private float[] m_stayTimeArray;
    public float fadeInTime;
    public float fadeOutTime;
    public float outTime;

    public bool fadeOutLast;

    public EmbedAudioLibrary genericEmbedAudioLib;

    ///////////////////////////////////////////////
    /// ACTION
    ///////////////////////////////////////////////
    public System.Action onComplete;
    public System.Action<string> onChange;
    public CheckPoint endCheckpoint;

    private GameController game;

    /// <summary>
    /// Becomes true only when StartAnimation runs, so input is ignored until the sequence has
    /// started.
    /// </summary>
    private bool canSkip = false;
    private bool done = false;
    public float timeToEnd = 1;

    private InputActionName inputValidate = InputActionName.DRAW; // TAP
    private InputActionName sayAgain = InputActionName.TAP; // etoile

    void Start() {
        game = GameController.current;
    }
    public void StartAnimation() {
        StartCoroutine(FadeInOut());

        canSkip = true;
    }

    void Update() {

        if (done) return;
        if (!canSkip) return;

        // Skipping cuts off any playing SFX, plays the "selection" sound, stops FadeInOut, and
        // runs Final as a skip.
        if (game.input.justDid(inputValidate) != null)
        {
            game.audioSFX.Stop();
            var validation = genericEmbedAudioLib.getSoundByName("selection");
            game.audioSFX.PlayOneShot(validation.audioClip);

            StopAllCoroutines();

            StartCoroutine(Final(true));
        }
    }

    ///////////////////////////////////////////////
    /// FADE IN OUT
    ///////////////////////////////////////////////
    IEnumerator FadeInOut() {

        yield return new WaitForSeconds(1f);

        var bgm = genericEmbedAudioLib.getSoundByName("bgm");
        game.audioSFX.PlayOneShot(bgm.audioClip);

        yield return new WaitForSeconds(1f);

        float time = Time.realtimeSinceStartup;
        for (int i = 0; i < images.Length; i++) {

            time = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup - time < outTime)
            {
                yield return null;
            }

            Image image = images[i];
            image.gameObject.SetActive(true);
            // Each image starts fully transparent white before its fade-in.
            Color color = new Color(1, 1, 1, 0);
            color.a = 0;
            image.color = color;


            time = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup - time < fadeInTime) {
                float t = Time.realtimeSinceStartup - time;
                // Elapsed time drives the easing from 0 up to full alpha over fadeInTime.
                color.a = (float)(Easing.CubicEaseIn(t, 0, 1, fadeInTime));
                image.color = color;
                yield return null;
            }
            color.a = 1;
            image.color = color;

            if (onChange != null)
            {
                onChange(image.name);
            }

            //Stay Here	
            time = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup - time < m_stayTimeArray[i]) {
                yield return null;
            }


            // Every image except the last fades out and is hidden; the last does so only when
            // fadeOutLast is set.
            if (i < images.Length - 1 || (i >= images.Length - 1 && fadeOutLast)) {
                time = Time.realtimeSinceStartup;
                while (Time.realtimeSinceStartup - time < fadeOutTime) {
                    // The remaining time is passed into the same easing, so alpha falls back
                    // toward 0 over fadeOutTime.
                    float t = fadeOutTime - (Time.realtimeSinceStartup - time);
                    color.a = (float)(Easing.CubicEaseIn(t, 0, 1, fadeOutTime));
                    image.color = color;
                    yield return null;
                }

                image.color = color;
                image.gameObject.SetActive(false);
            }

        }

        // A negative timeToEnd skips the final hold; 0 passes through with no wait.
        if (timeToEnd >= 0)
        {
            //Stay Here
            time = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup - time < timeToEnd)
            {
                yield return null;
            }
        }

        yield return StartCoroutine(Final());
        yield return null;

    }
    IEnumerator Final(bool skipped = false)
    {
        if (!done)
        {
            // done is set first, so a natural finish and a skip cannot both complete the sequence.
            done = true;

            if (skipped)
            {
                // images must not be empty, because the last entry is used below. When fadeOutLast
                // is false, the skip ends on the last image shown fully opaque, the same frame a
                // natural finish would leave.
                Image image = null;
                for (int i = 0; i < images.Length; i++)
                {
                    image = images[i];
                    image.gameObject.SetActive(false);
                }

                if (!fadeOutLast)
                {
                    image.color = Color.white;
                    image.gameObject.SetActive(true);
                }

                float time = Time.realtimeSinceStartup;
                while (Time.realtimeSinceStartup - time < timeToEnd)
                {
                    yield return null;
                }
            }

            if (endCheckpoint != null)
            {
                endCheckpoint.OnCheckPointDone(null);
            }

            if (onComplete != null)
                onComplete();
        }
    }
    #region ISerializationCallbackReceiver implementation

    public void OnAfterDeserialize()
    {
        // Runs when the array was never stored or is shorter than the image list; it then gets one
        // entry per image, the stored ones kept and the others set to stayTime.
        if (m_stayTimeArray == null || m_stayTimeArray.Length < images.Length)
        {
            int stored = m_stayTimeArray == null ? 0 : m_stayTimeArray.Length;
            Array.Resize(ref m_stayTimeArray, images.Length);
            for (int i = stored; i < images.Length; i++)
            {
                m_stayTimeArray[i] = stayTime;
            }
            stayTime = 0;
        }

    }

    public void OnBeforeSerialize()
    {

    }


    #endregion
}
