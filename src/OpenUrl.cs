/*
 * Opens the stored url with Application.OpenURL when OpenURL runs.
 */
using UnityEngine;

public class OpenUrl : MonoBehaviour
{
    public string url;


    private void OpenURL()
    {
        Application.OpenURL(url);
    }
}
