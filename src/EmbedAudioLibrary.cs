/*
 * Indexes an inspector array of EmbedAudioClip entries by category and by name in Awake, and
 * answers lookups and random picks from those two maps. Add and Remove keep both maps in step for
 * entries changed later, and OnDestroy empties them.
 */
using UnityEngine;
using System.Collections.Generic;

public class EmbedAudioLibrary : MonoBehaviour
{
    public string name;
    public EmbedAudioClip[] sounds;
	
	public Dictionary<string, List<EmbedAudioClip>> soundByCategory	= new Dictionary<string, List<EmbedAudioClip>>();
	public Dictionary<string , EmbedAudioClip> soundByName		= new Dictionary<string, EmbedAudioClip>();

	void Awake()
    {
        foreach (var s in sounds)
        {
            Add(s);
        }
    }

    public void Add(EmbedAudioClip s)
    {
        if (s.category != string.Empty)
        {
            if (!soundByCategory.ContainsKey(s.category))
            {
                soundByCategory.Add(s.category, new List<EmbedAudioClip>());
            }
            soundByCategory[s.category].Add(s);
        }

        // warn -> some audio clips can be anonymous
        if (string.IsNullOrEmpty(s.name) && s.audioClip != null)
        {
            // A missing name is filled in from the clip's own name, which changes the entry
            // itself, so the name index can still reach it. With no clip, the entry stays
            // reachable only through its category.
            s.name = s.audioClip.name;
        }
        
        // For duplicate names the first entry keeps the key; later ones are reachable only through
        // their category.
        if (s.name != string.Empty && !soundByName.ContainsKey(s.name))
        {
            soundByName.Add(s.name, s);
        }
    }

    public void Remove(EmbedAudioClip s)
    {
        // Uses the entry's current name, which may be the clip name assigned in Add.
        var c = s.category;
        var n = s.name;
        if (soundByCategory.ContainsKey(c))
        {
            soundByCategory[c].Remove(s);
        }
        if (soundByName.ContainsKey(n))
        {
            soundByName.Remove(n);
        }
    }

    public EmbedAudioClip getSoundByName(string soundName)
    {
        if (soundName == null || soundName == string.Empty)
            return null;

        if (soundByName.ContainsKey(soundName))
        {
            return soundByName[soundName];
        }
        else
        {
            Debug.Log("[EmbedAudioLibrary] could not find name : " + soundName);
            return null;
        }
    }

    public List<EmbedAudioClip> getSoundCategoryList(string category, bool clone = false)
    {
        if (category == null || category == string.Empty)
            return null;

        if (clone && soundByCategory.ContainsKey(category))
        {
            return new List<EmbedAudioClip>(soundByCategory[category]);
        }
        else if (soundByCategory.ContainsKey(category))
        {
            return soundByCategory[category];
        }
        else
        {
            Debug.Log("[EmbedAudioLibrary] could not find category : " + category);
            return null;
        }
    }
	
	public EmbedAudioClip getRandomSoundByCategory (string category)
	{
		if (category == null || category == string.Empty)
			return null;
		
		// No clone is taken, since only one element is read.
		var l = getSoundCategoryList (category);
		if (l == null || l.Count == 0)
			return null;
		
		return l [Random.Range (0, l.Count)];
	}
	
	public EmbedAudioClip getRandomSoundFromList (List<EmbedAudioClip> list)
	{
		if (list == null || list.Count == 0)
			return null;
		
		return list [Random.Range (0, list.Count)];
	}

    void OnDestroy()
    {
        soundByCategory.Clear();
        soundByName.Clear();
    }
}
