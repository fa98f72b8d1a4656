/*
 * SoundDescription keeps a sound's name, its paths under the Resources folder and its playback
 * settings. Sound joins one description to an ExternAudioClip, fetches the AudioClip on first use
 * and plays it once at a volume based on the description.
 */
using UnityEngine;

[System.Serializable]
public class SoundDescription{
	static protected string resPath = "Assets/Resources/";
	public bool _selected = false;
	public string name;
	[HideInInspector]
	public string ext;
	[HideInInspector]
	public string relpath;
	[HideInInspector]
	public string path;

	[SerializeField][Range(0f, 1f)]
	public float defaultVolume = 1;
	[SerializeField]
	public string category; 
	[SerializeField]
	public string type; // Should prob be an enum
	public bool differentOnDesktop;
	public bool binaural;
	public SoundGroup group; // Group in which to put the sound (for randomization and whatnot)
	public bool canBeStopped = false; // Should we be able to prematurely stop this sound before its end?
	public ExternFloat m_defaultVolume;
	public string assetDBpath; // Path in asset DB if any
	[SerializeField]
	public float forcedDuration = 0;
	public ExternFloat m_forcedDuration;
	[SerializeField]
	public float stepDelay;
	public ExternFloat m_stepDelay;

	public SoundDescription(string name, string relpath, string path, string ext, float defaultVolume=1f, float forcedDuration = 0, float stepDelay = 0){
		this.name = name;
		this.relpath = relpath;
		this.path = path.Substring((resPath+relpath).Length); // Removing "Assets/Resources/"+relPath
		this.ext = ext;
		this.defaultVolume = defaultVolume;
		this.forcedDuration = forcedDuration;
		this.stepDelay = stepDelay;

		this.assetDBpath = this.path;
		// Cuts off the extension by its length, so steps/a.wav with ext .wav gives steps/a.
		this.assetDBpath = this.assetDBpath.Substring(0,this.assetDBpath.Length-this.ext.Length);
	}

	/// <summary>
	/// Two descriptions are equal when name and path match, whatever their other fields hold.
	/// </summary>
	public override bool Equals (object obj){
		return this.name == ((SoundDescription)obj).name && this.path == ((SoundDescription)obj).path;
	}
	public override int GetHashCode(){
		return base.GetHashCode();
	}
	public override string ToString(){
		return base.ToString();
	}
	/// <summary>
	/// The full path is rebuilt because the constructor strips the prefix again. The binaural,
	/// differentOnDesktop, canBeStopped and _selected fields are not copied and keep their
	/// defaults.
	/// </summary>
	public static SoundDescription Clone(SoundDescription from){
		return new SoundDescription(from.name, from.relpath, resPath + from.relpath + from.path, from.ext)
		{
			category = from.category,
			type = from.type,
			group = from.group,
			defaultVolume = from.defaultVolume,
			forcedDuration = from.forcedDuration,
			stepDelay = from.stepDelay,
			m_defaultVolume = from.m_defaultVolume,
			m_forcedDuration = from.m_forcedDuration,
			m_stepDelay = from.m_stepDelay,
			assetDBpath = from.assetDBpath
		};
	}
}

[System.Serializable]
public class Sound{
	[SerializeField][HideInInspector]
	public string uniqueID;
	[SerializeField]
	public SoundDescription description;
	[SerializeField]
	public ExternAudioClip m_clip;

	AudioClip _clip;

	public Sound(){

	}

	public AudioClip audioClip{
		get{
			// The clip is asked of m_clip only while none is cached; a null result is logged and
			// asked for again on the next read.
			if(this._clip == null){
				this._clip = m_clip.audioClip;
				if(this._clip == null){
					Debug.LogError("[Sound] No AudioClip for "+description.name);
				}
			}
			return this._clip;
		}
	}

	/// <summary>
	/// A negative volume means the description's default, or 1 without a description, and anything
	/// above 1 is cut to 1. With a default of 0.6, -1 plays at 0.6 and 1.4 plays at 1.
	/// </summary>
	public void playOneShot(AudioSource source, float volume = -1){
		source.PlayOneShot(
			this.audioClip, 
			volume < 0 ? (description != null ? description.defaultVolume : 1) : (volume > 1 ? 1 : volume)
		);
	}

	/// <summary>
	/// Clearing the cache makes a later audioClip read ask m_clip again.
	/// </summary>
	public void destroy(){
		this.m_clip.destroy();
		this._clip = null;
	}
}
