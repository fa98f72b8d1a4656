/*
 * A serializable record pairing a name and category with an AudioClip plus audioClipDT and
 * audioClipGP alternates; getAudioClip returns only the base clip.
 */
using UnityEngine;

[System.Serializable]
public class EmbedAudioClip
{
    [SerializeField] public string name;
    [SerializeField] public string category;

    [SerializeField] public AudioClip audioClip;

    [SerializeField] public bool isDesktopSpecific = false;
    [SerializeField] public AudioClip audioClipDT;
    [SerializeField] public AudioClip audioClipGP;

    public AudioClip getAudioClip()
    {
        return audioClip;
    }
}
