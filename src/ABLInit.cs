/*
 * Runs a spoken language picker when its start checkpoint validates, unless bypassLangCheck is
 * set, and hands over to a MainMenu component. Init clears the stored language and starts
 * StartLangSetup. StartLangSetup downloads a language list and one spoken name clip per language,
 * builds a TreeStructure menu from them and polls input each frame, playing audio cues as the
 * player moves. The validated node's name is parsed into Lang and saved; if the list download
 * fails, the previous language is restored instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using P31RestKit;
using KitchenDebugGUI;
using datastructure;
using System.IO;

using mayingtydat;

public class ABLInit : MonoBehaviour 
{
	InputController input;
	GameData gameData;
	/// <summary>
	/// Language held before Init clears it; restored if the list download fails.
	/// </summary>
	Lang langBefore;

	string pDataPath;
	public bool bypassLangCheck = true;
	/// <summary>
	/// Base URL; StartLangSetup appends lang.xml and &lt;lang&gt;/&lt;langName&gt;.mp3 to it.
	/// </summary>
	string langdataurl = "http://labs.example/ablang/";
	
	public CheckPoint start;
	private void Start() 
	{
		if(start != null) start.RegisterGameObject(this.gameObject);
	}

	void OnCheckPointValidation(CheckPoint c){
		// Ignores validations of any checkpoint other than start.
		if(c != start) return;
		if(bypassLangCheck)
			this.gameObject.AddComponent<MainMenu>();
		else
			Init();
	}

	void Init() 
	{
		input = GameController.current.input;
		pDataPath = Application.persistentDataPath;
		gameData = GameData.instance;

		// Keeps the old language for the failure path, then clears both the in-memory and the
		// saved choice.
		langBefore = gameData.lang;
		gameData.lang = Lang.NULL;
		PlayerPrefs.SetString("lang", string.Empty);
		if (gameData.lang == Lang.NULL)
		{
			StartCoroutine(StartLangSetup());
		}
		else
		{
			this.gameObject.AddComponent<MainMenu>();	
		}

	}
	
	IEnumerator StartLangSetup(){
		WWW www = new WWW(langdataurl+"lang.xml");
		while (!www.isDone)
		{
			
			yield return null;
		}
		// On a failed list download the previous language is restored and saved, and the menu
		// starts without asking.
		if(!string.IsNullOrEmpty(www.error)){
			gameData.lang = langBefore;
			gameData.WritePlayerPrefs();
			this.gameObject.AddComponent<MainMenu>();
			Destroy(this);
			yield break;
		}

		string localPath = pDataPath + "/lang.xml";
		string xmlString = www.text;
		XMLParser parser = new XMLParser();
		XMLNode root = parser.Parse(xmlString);
		string[] availableLangs = root.GetValue("root>0>langs>0>_text").Split(',');
		// Each lang element supplies a name attribute, used as the language key, and a langName
		// text, used as the clip file name.
		XMLNodeList langsnodes = root.GetNodeList("root>0>lang");

		Dictionary<string, AudioClip> langNames = new Dictionary<string, AudioClip>();
		foreach(XMLNode langnode in langsnodes){
			string currlang = langnode.GetValue("@name");
			string langName = langnode.GetValue("langName>0>_text");
			// Example: name fr with langName french requests the base URL plus fr/french.mp3.
			www = new WWW(langdataurl + currlang + "/" + langName + ".mp3");
			while(!www.isDone)
				yield return null;

			CreateDirIfNotExist(pDataPath+"/"+currlang);
			AudioClip clip = www.GetAudioClip();
			Debug.Log("Loaded "+currlang+" "+langName+" "+(clip != null ? clip.length : 0));
			// A language whose clip failed to load gets no menu entry; a repeated name would make
			// Add throw.
			if(clip != null)
				langNames.Add(currlang, clip);
			
		}

		TreeStructure menuTree = new TreeStructure();

		// Receives the cue coroutines through AddPlay; its isPlaying flag gates TAP replays.
		CoroutineSequencer seq = this.gameObject.AddComponent<CoroutineSequencer>();

		AudioSource source = GameController.current.audioSourceSelf;
		List<Sound> menuSounds = new List<Sound>();
		AudioClip clipSelection = AudioManager.instance.getSoundByName("selection").audioClip;
		AudioClip clipGaucheDroite = AudioManager.instance.getSoundByName("gauche-droite").audioClip;
		AudioClip clipDroiteGauche = AudioManager.instance.getSoundByName("droite-gauche").audioClip;
		AudioClip clipRetour = AudioManager.instance.getSoundByName("retour").audioClip;

		bool choseLang = false;
		string chosenLang = Lang.FR.ToString();

		menuTree.onAnyValidate = (node)=>{
			seq.AddPlay(PlaySoundCoroutine(clipSelection, source, false, -0.3f));
		};
		menuTree.onAnySelect = (node) =>{
		};
		// Add all langs in the menu TreeStructure
		foreach(var entry in langNames){
			string name = entry.Key;
			TreeNode n = new TreeNode();
			n.name = name;
			n.data = new object[]{entry.Value};	//add clip
			// Selecting a language plays its own name clip, stored as the node's first data
			// element.
			n.onSelect = (node) =>{
				seq.AddPlay(PlaySoundCoroutine((AudioClip)node.data[0], source, false, -0.3f));
			};
			// Validating a node ends the input loop below and records the node name.
			n.onValidate = (node) =>{
				choseLang = true;
				chosenLang = node.name;
			};
			menuTree.root.AddChild(n);
		}
		menuTree.init();
		
		menuTree.Down(false);
		
		// The yield comes first, so input is read once per frame, starting on the next frame.
		while(!choseLang){
			yield return null;
			// Each navigation input cancels current audio and queued cues before queueing its own
			// cue and moving in the tree.
			if(input.justDid(InputActionName.ATTACK_RIGHT) != null){
				source.Stop();
				seq.StopSequence();
				seq.AddPlay(PlaySoundCoroutine(clipDroiteGauche, source, false, -0.3f));
				menuTree.Right(false);
			}
			else if(input.justDid(InputActionName.ATTACK_LEFT) != null){
				source.Stop();
				seq.StopSequence();
				seq.AddPlay(PlaySoundCoroutine(clipGaucheDroite, source, false, -0.3f));
				menuTree.Left(false);
			}
			else if(input.justDid(InputActionName.ATTACK_FRONT) != null){
				source.Stop();
				seq.StopSequence();
				seq.AddPlay(PlaySoundCoroutine(clipRetour, source, false, -0.3f));
				menuTree.Up(false);
			}
			else if(input.justDid(InputActionName.DRAW) != null){
				source.Stop();
				seq.StopSequence();
				seq.AddPlay(PlaySoundCoroutine(clipSelection, source, false, -0.3f));
				menuTree.Down(false);
				// After DRAW, the TAP check is skipped for this frame.
				continue;
			}
			// TAP replays the current node's select sound only while the sequencer is idle.
			if(input.justDid(InputActionName.TAP) != null && !seq.isPlaying)
				if(menuTree.currentNode.onSelect != null)
					menuTree.currentNode.onSelect(menuTree.currentNode);
		}
		menuTree.Destroy();

		if(choseLang) {
			// Names are upper-cased to match Lang members, so fr parses to Lang.FR; a name with no
			// matching member makes Enum.Parse throw.
			gameData.lang = (Lang)(Enum.Parse(typeof(Lang), chosenLang.ToUpper()));
			gameData.WritePlayerPrefs();
		}

		Destroy(seq);
		this.gameObject.AddComponent<MainMenu>();
		Destroy(this);
		yield return null;
	}

	/// <summary>
	/// Uses real time, so Time.timeScale does not stretch the wait; with duration 0 the call runs
	/// on the first step.
	/// </summary>
	protected IEnumerator DelayCallCoroutine(System.Action call, float duration = 0){
		float startTime = Time.realtimeSinceStartup;
		while(Time.realtimeSinceStartup - startTime < duration){
			yield return null;
		}
		if(call != null) call();
	}
	protected IEnumerator PlaySoundCoroutine(AudioClip clip, AudioSource source, bool stop = false, float delay = -0.3f){
		if(stop) source.Stop();
		source.PlayOneShot(clip);
		float startTime = Time.realtimeSinceStartup;
		// With the default delay of -0.3, a 2 s clip stops blocking at 1.7 s, so the next queued
		// cue overlaps its tail.
		while(Time.realtimeSinceStartup - startTime < clip.length + delay){
			yield return null;
		}
	}
	public Coroutine PlaySound(Sound s, AudioSource source, System.Action onComplete = null, float v = -1){
		if(s != null){
			s.playOneShot(source, v);
			// Clips under 0.1 s wait one second; a null s returns null with no sound and no
			// callback.
			return StartCoroutine(WaitForSoundEnd(s.audioClip.length < 0.1f ? 1f : s.audioClip.length, onComplete));
		}
		return null;
	}
	/// <summary>
	/// WaitForSeconds follows scaled time, unlike the real-time waits above.
	/// </summary>
	protected IEnumerator WaitForSoundEnd(float duration, System.Action onComplete){
		yield return new WaitForSeconds(duration);
		if(onComplete != null) onComplete();
	}
	/// <summary>
	/// Returns the first sound whose description name matches, or null.
	/// </summary>
	protected Sound getSoundByName(string name, List<Sound> list){
		foreach(var s in list){
			if(s.description.name == name) 
				return s;
		}
		return null;
	}

	void CreateDirIfNotExist(string dir)
    {
		
        if (!Directory.Exists(dir))
		{
			// Also creates any missing parent directories.
			Directory.CreateDirectory(dir);
		}
    }

	private void OnDestroy() 
	{
	}
}
