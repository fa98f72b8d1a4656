/*
 * A global registry that flattens the sounds of every registered AudioLibrary into lookups by
 * category, type, group and name, and serves plain, copied or random picks from them. Create finds
 * or makes the single instance on an object named AudioManager. resetDicts rebuilds every lookup
 * from audioLibraries; it runs at Start and on each library registration change.
 * getSoundListCategoryType filters a copy of a category by type and caches it in listCache until
 * the next rebuild.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AudioManager : MonoBehaviour
{
	public Dictionary<string, List<Sound>> soundByCategory	= new Dictionary<string, List<Sound>>();
	public Dictionary<string, List<Sound>> soundByType	= new Dictionary<string, List<Sound>>();
	public Dictionary<SoundGroup, List<Sound>> soundByGroup		= new Dictionary<SoundGroup, List<Sound>>();
	public Dictionary<string , Sound> soundByName		= new Dictionary<string, Sound>();
	
	public Dictionary<string, List<Sound>> listCache		= new Dictionary<string, List<Sound>>();
	public List<AudioLibrary> audioLibraries = new List<AudioLibrary>();

	protected static AudioManager _instance;
	
	public List<string> soundNames = new List<string>();

	public static void Clean ()
	{
		if (instance != null)
			instance.resetDicts ();
	}

	public static AudioManager instance
	{
		get {
			return _instance;
		}
	}

	public static bool exists
	{
		get {
			// Unity's overloaded equality makes a destroyed manager compare equal to null, so this
			// also reports false after destruction.
			if (_instance == null || _instance.gameObject == null)
			{
				return false;
			}
			return true;
		}
	}

	public static AudioManager Create ()
	{
		// Later calls return the cached instance. If an object named AudioManager already exists,
		// its component is adopted, and DontDestroyOnLoad is applied only to an object made here.
		if (_instance == null)
		{
			GameObject go = GameObject.Find ("AudioManager");
			if (go == null)
			{
				go = new GameObject ();
				go.name = "AudioManager";
				DontDestroyOnLoad (go);
				_instance = go.AddComponent<AudioManager> ();
			} else
			{
				_instance = go.GetComponent<AudioManager> ();
			}
		}
		return _instance;
	}

	public void resetDicts ()
	{
		soundByCategory.Clear ();
		soundByGroup.Clear ();
		soundByName.Clear ();
		soundByType.Clear ();
		// listCache must be cleared with the rest, because its lists are filtered copies of the
		// old category lists.
		listCache.Clear ();
		
		soundNames.Clear();
		foreach (var al in audioLibraries)
		{
			foreach (var s in al.sounds)
			{
				AddSound (s);
			}
		}
	}

	public void AddSound (Sound s)
	{
		// An empty category or type leaves the sound out of that index. Group is indexed
		// unconditionally, so every sound lands in soundByGroup.
		if (s.description.category != string.Empty)
		{
			if (!soundByCategory.ContainsKey (s.description.category))
			{
				soundByCategory.Add (s.description.category, new List<Sound> ());
			}
			soundByCategory [s.description.category].Add (s);
		}

		if(!soundByGroup.ContainsKey(s.description.group))
		{
			soundByGroup.Add(s.description.group, new List<Sound>());
		}
		soundByGroup[s.description.group].Add(s);
		
		if (s.description.type != string.Empty)
		{
			if (!soundByType.ContainsKey (s.description.type))
			{
				soundByType.Add (s.description.type, new List<Sound> ());
			}
			soundByType [s.description.type].Add (s);
		}
		
		// The first sound with a given name wins. Later duplicates from any library are skipped
		// and not added to soundNames, so the order of audioLibraries decides which one
		// getSoundByName returns.
		if (s.description.name != string.Empty && !soundByName.ContainsKey (s.description.name))
		{
			soundByName.Add (s.description.name, s);
			soundNames.Add(s.description.name);
		}
	}
	
	void Start ()
	{
		resetDicts ();
	}
	
	public Sound getSoundByName (string soundName)
	{
		if (soundName == null || soundName == string.Empty)
			return null;
		
		if (soundByName.ContainsKey (soundName))
		{
			return soundByName [soundName];
		} else
		{
			Debug.Log ("[AudioManager] could not find name : " + soundName);
			return null;
		}
	}

	/// <summary>
	/// Without clone, the live index list is returned, and changing it changes the index itself.
	/// </summary>
	public List<Sound> getSoundCategoryList (string category, bool clone = false)
	{
		if (category == null || category == string.Empty)
			return null;

		if (clone && soundByCategory.ContainsKey (category))
		{
			return new List<Sound> (soundByCategory [category]);
		} else if (soundByCategory.ContainsKey (category))
		{
			return soundByCategory [category];
		} else
		{
			Debug.Log ("[AudioManager] could not find category : " + category);
			return null;
		}
	}
	
	public List<Sound> getSoundTypeList (string type, bool clone = false)
	{
		if (type == null || type == string.Empty)
			return null;
		
		if (clone && soundByType.ContainsKey (type))
		{
			return new List<Sound> (soundByType [type]);
		} else if (soundByType.ContainsKey (type))
		{
			return soundByType [type];
		} else
		{
			Debug.Log ("[AudioManager] could not find type : " + type);
			return null;
		}
	}
	
	public List<Sound> getSoundListCategoryType (string category, string type)
	{
		if (category == null || category == string.Empty)
			return null;
		if (type == null || type == string.Empty)
			return null;
		
		// Keys join both parts with an underscore; for example, category ui and type click cache
		// under ui_click. A missing category returns null and caches nothing.
		if (listCache.ContainsKey (category + "_" + type))
			return listCache [category + "_" + type];
		
		// Taking a clone keeps RemoveAll from stripping sounds out of soundByCategory itself.
		List<Sound> l = getSoundCategoryList (category, true);
		if (l != null)
		{
			l.RemoveAll ( item => item.description.type != type);
			listCache.Add (category + "_" + type, l);
			return l;
		}
		return null;
	}
	
	public List<Sound> getSoundGroupList (SoundGroup group, bool clone = false)
	{
		if (clone && soundByGroup.ContainsKey (group))
		{
            return new List<Sound>(soundByGroup[group]);
		} else if (soundByGroup.ContainsKey (group))
		{
            return soundByGroup[group];
		} else
		{
			Debug.Log ("[AudioManager] could not find group : " + group);
			return null;
		}
	}
	
	/// <summary>
	/// Reads the live group list without copying, since only one element is picked.
	/// </summary>
	public Sound getRandomSoundByGroup (SoundGroup group)
	{
		List<Sound> l = getSoundGroupList (group, false);
		if (l == null || l.Count == 0)
			return null;
		
		// Random.Range with int bounds excludes the upper value, so indexes run from 0 to Count -
		// 1.
		return l [Random.Range (0, l.Count)];
	}

	public Sound getRandomSoundByType (string type)
	{
		if (type == null || type == string.Empty)
			return null;

		List<Sound> l = getSoundTypeList (type, false);
		if (l == null || l.Count == 0)
			return null;

		return l [Random.Range (0, l.Count)];
	}
	
	public Sound getRandomSoundByCategory (string category)
	{
		if (category == null || category == string.Empty)
			return null;
		
		List<Sound> l = getSoundCategoryList (category, false);
		if (l == null || l.Count == 0)
			return null;
		
		return l [Random.Range (0, l.Count)];
	}
	
	public Sound getRandomSoundFromList (List<Sound> list)
	{
		if (list == null || list.Count == 0)
			return null;
		
		return list [Random.Range (0, list.Count)];
	}
}
