/*
 * Lets a tester add, remove, mute and unmute looping audio sources at runtime through on-screen
 * buttons, and shows the counts. Each source is a child GameObject with an AudioSource and a
 * TBE_SourceControl component. It is routed to the chosen mixer group and plays a random clip. The
 * sources list, numSources and activeSources together track the sources, and every add or remove
 * places all sources evenly on a circle again.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections.Generic;
using TBE.Components;
public class BenchMarkOne : MonoBehaviour
{

	public AudioClip[] audioClips;
	public AudioMixer mainMixer;
	public AudioMixerGroup audioMixerGroup;
	/// <summary>
	/// Kept in creation order: RemoveSource takes the oldest entry, and the deactivate and
	/// reactivate buttons act on the first matching entry.
	/// </summary>
	[HideInInspector] protected List<BenchMarkSourceObject> sources;
	[HideInInspector] protected int numSources;
	[HideInInspector] protected int activeSources;
	protected int numTouches;
	protected float cutoffFrequency;
	protected float cutoffPhase;
	protected List<Vector2> touchPos = new List<Vector2>();

	void Start ()
	{
		sources = new List<BenchMarkSourceObject>();
	}
	
	void OnGUI ()
	{
		if(GUI.Button(new Rect(10,70,200,30), "Add Source"))
		{
			AddSource();
		}

		if(GUI.Button(new Rect(10,100,200,30), "Remove Source"))
		{
			RemoveSource();
		}

		if(GUI.Button(new Rect(10,130,200,30), "Deactivate Source"))
		{
			DeactivateSource();
		}

		if(GUI.Button(new Rect(10,160,200,30), "Reactivate Source"))
		{
			ReactivateSource();
		}
		
		GUI.Label(new Rect(10,190,200,30), "num sources :" + numSources);
		GUI.Label(new Rect(10,210,200,30), "num active sources :" + activeSources);
		GUI.Label(new Rect(10,230,200,30), "cutoff frequency :" + cutoffFrequency);
	}

	void AddSource()
	{
		BenchMarkSourceObject s = new BenchMarkSourceObject();
		s.activated = true;
		s.gameObject = new GameObject();
		s.gameObject.name = "Source" + numSources.ToString();
		s.audioSource = s.gameObject.AddComponent<AudioSource>();
		s.tbeFiter = s.gameObject.AddComponent<TBE_SourceControl>();
		s.gameObject.transform.parent = transform;

		s.audioSource.outputAudioMixerGroup = audioMixerGroup;
		s.audioSource.clip = GetRandomClip();
		s.audioSource.volume = 1.0f;
		s.audioSource.loop = true;

		s.audioSource.Play();
		sources.Add(s);

		numSources ++;
		activeSources ++;

		ArrangeSourceObjects();
	}

	void RemoveSource()
	{
		if(sources.Count == 0)
			return;

		BenchMarkSourceObject s = sources[0];
		sources.Remove(s);
		Destroy(s.gameObject);
		numSources --;

		if(s.activated)
		{
			activeSources --;
		}

		ArrangeSourceObjects();
	}

	void DeactivateSource()
	{
		if(sources.Count == 0)
			return;

		// Finds the first source that is still activated; i stays -1 when every source is already
		// deactivated, and then nothing changes.
		int i = -1;
		for(int n = 0; n < sources.Count; n ++)
		{
			BenchMarkSourceObject so = sources[n];
			if(so.activated)
			{
				i = n;
				break;
			}
		}

		if(i == -1)
			return;

		BenchMarkSourceObject s = sources[i];
		s.activated = false;
		// Deactivation mutes the clip but keeps it playing and disables the control component, so
		// reactivating continues from the current playback position instead of restarting.
		s.audioSource.mute = true;
		s.tbeFiter.enabled = false;
		activeSources --;
	}

	void ReactivateSource()
	{
		if(sources.Count == 0)
			return;

		int i = -1;
		for(int n = 0; n < sources.Count; n ++)
		{
			BenchMarkSourceObject so = sources[n];
			if(!so.activated)
			{
				i = n;
				break;
			}
		}

		if(i == -1)
			return;

		BenchMarkSourceObject s = sources[i];
		s.activated = true;
		s.audioSource.mute = false;
		s.tbeFiter.enabled = true;
		activeSources ++;
	}

	void ArrangeSourceObjects()
	{
		if(sources.Count == 0)
			return;

		

		// Spreads the sources evenly around the parent: with 3 sources the angle is 120, so they
		// sit at 0, 120 and 240 degrees about the Y axis, 4 units from the parent. The early
		// return above keeps this from dividing by zero.
		float angle = 360f / numSources;

		for(int i = 0; i < sources.Count; i ++ )
		{
			BenchMarkSourceObject s = sources[i];

			s.gameObject.transform.localPosition = Quaternion.AngleAxis(angle *i, Vector3.up ) * ( Vector3.right  * 4.0f);
		}

	}

	AudioClip GetRandomClip()
	{
		// The int overload of Random.Range excludes the upper bound, so any index from 0 to
		// Length-1 can be picked.
		return audioClips[Random.Range(0, audioClips.Length)];
	}

	// Update is called once per frame
	void Update ()
	{
	
	}
}
