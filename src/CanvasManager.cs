/*
 * Every third frame, checks whether the screen size has changed and, if so, sets the canvas
 * scaler's width-or-height match from the aspect ratio.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasManager : MonoBehaviour
{

    public Canvas canvas;
    public GraphicRaycaster graphicRaycaster;
    public CanvasScaler scaler;
    int frames = 0;
    int lastW = -1;
    int lastH = -1;

    void Awake()
    {
    }
    // Use this for initialization
    void Start()
    {
        OnResize();
    }

    // Update is called once per frame
    void Update()
    {
       
       if (frames % 3 == 0)
        {
            if (Screen.height != lastH || Screen.width != lastW) {
                 OnResize();
                lastW = Screen.width;
                lastH = Screen.height;
                frames = 0;
            }

        }

        frames++;
      

       

    }

    private void OnResize() {
         // This is integer division: 1920/1080 gives 1, matching height, and 1080/1920 gives 0,
         // matching width.
         scaler.matchWidthOrHeight = Screen.width / Screen.height;
    }

}
