/*
 * Scrolls the credits upward in a Start coroutine until they pass off screen. After 8 s, outside
 * menu mode, it lowers the cinematic volume to 0.1; from then on, tapping toggles between muted
 * SFX with the original volume and unmuted SFX with the lowered one. When the scroll ends, it
 * restores the volume, marks the credits as read, saves the player prefs and sets done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScrollingCredits : MonoBehaviour
{
    private GameController game;
    public float speed = 1;
    private Rect screenRect;
    public static ScrollingCredits current;
    public bool done = false;

    IEnumerator Start()
    {

        game = GameController.current;

        float saveVolume = game.audioCinematic.volume;
        float setBGMVolume = 0.1f;
        float lowerBGMDelay = 8.0f;

        current = this;
        screenRect = new Rect(0, 0, Screen.width, Screen.height);

        VerticalLayoutGroup vlayout = GetComponent<VerticalLayoutGroup>();
        var rT = vlayout.GetComponent<RectTransform>();
        var currentGlobalPosition = rT.position;
        var rTParent = rT.parent.GetComponent<RectTransform>();

        // The credits start with their world y at 0.
        currentGlobalPosition.y = 0;
        rT.position = currentGlobalPosition;

        bool isScrolling = true;

        bool canChangeVolumes = false;
        float now = Time.time;
        while (isScrolling)
        {
            if (!canChangeVolumes && !game.menuMode)
            {
                if (Time.time > now + lowerBGMDelay)
                {
                    game.audioCinematic.volume = setBGMVolume;
                    canChangeVolumes = true;
                }
            }

            // Tapping only works after the volume drop; muting SFX brings back the saved cinematic
            // volume, and unmuting lowers it again.
            if (game.input.justDid(InputActionName.TAP) != null && canChangeVolumes == true)
            {
                if (game.audioSFX.mute == false)
                {
                    game.audioSFX.mute = true;
                    game.audioCinematic.volume = saveVolume;
                }
                else
                {
                    game.audioSFX.mute = false;
                    game.audioCinematic.volume = setBGMVolume;
                }
            }


            // Each second the scroll moves 10% of the screen height in local units; on a 1080 px
            // screen, that is 108 per second.
            rT.localPosition += Vector3.up * Time.deltaTime * (Screen.height * 0.1f);
            yield return null;



            // Half the screen height, converted into the parent's local scale.
            float screenHeight = Screen.height / rTParent.localScale.y * 0.5f;

            // Stops once the position, less half a screen, exceeds the layout's minimum height;
            // with minHeight 3000 and a half-screen of 540, that happens past y 3540.
            if (rT.localPosition.y - screenHeight > vlayout.minHeight)
            {
                isScrolling = false;
            }



        }


        yield return null;

        Debug.LogWarning("Scrolling Credits is done.");

        game.audioCinematic.volume = saveVolume;

        game.gameData.allCreditsRead = true;
        game.gameData.WritePlayerPrefs();

        done = true;
    }

}
