/*
 * Plays the ending: it unmutes the environmental sound, runs the master fade, vibrates, plays
 * endClip once, and then quits the application about one second after the clip has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProtoEnd : MonoBehaviour
{
    public AudioClip endClip;

    ///////////////////////////////////////////////
    /// START
    ///////////////////////////////////////////////
    void Start()
    {
        Hero.current.MuteEnvironmental(false);
        Hero.current.MasterFade(true);

        GameController.current.Vibrate();
        GameController.current.audioSFX.PlayOneShot(endClip);

        // endClip must be assigned, because its length sets the delay; for example, a 6 s clip
        // quits after 7 s.
        StartCoroutine(DelayApplicationQuit(endClip.length+1f));
    }

    ///////////////////////////////////////////////
    /// DELAY APPLICATION QUIT
    ///////////////////////////////////////////////
    IEnumerator DelayApplicationQuit(float delay=1f)
    {
        // The wait uses scaled Time.time, so a timeScale of 0 holds the quit back for as long as
        // the game stays paused.
        float startTime = Time.time;
        while(Time.time - startTime < delay){
            yield return null;
        }
        Application.Quit();
    }
}
