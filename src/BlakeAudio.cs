/*
 * A plain holder grouping a GameObject with three separate AudioSource references.
 */
using UnityEngine;

public class BlakeAudio
{
    public GameObject gameObject;
    public AudioSource blakeSource;
    public AudioSource sfxSource;
    public AudioSource cinematicSource;
}
