/*
 * The spoken language choice of the first start (and of a language change): left or right
 * switches between French and English and says the language with its "slide" hint, tap says it
 * again, validate plays the selection and the chosen language's confirmation, then sets done.
 */
using System.Collections;
using UnityEngine;

public class MenuLanguageSelector : MonoBehaviour
{
	public AudioClip selection, francais, english, frConfirm, enConfirm, frChange, enChange;
	public EmbedAudioLibrary audioLibrary;
	public bool onlyFrench;
	public bool done;
	public Lang selectedLanguage = Lang.FR;

	GameController game;
	bool started, confirming;
	IEnumerator speech;

	public void StartWithLanguage()
	{
		game = GameController.current;
		selectedLanguage = onlyFrench || game.gameData.lang == Lang.FR ? Lang.FR : Lang.EN;
		SayLanguage();
		started = true;
	}

	void Update()
	{
		if (!started || confirming) return;
		InputController input = game.input;
		if (!onlyFrench && (input.justDid(InputActionName.ATTACK_LEFT) != null || input.justDid(InputActionName.ATTACK_RIGHT) != null))
		{
			selectedLanguage = selectedLanguage == Lang.FR ? Lang.EN : Lang.FR;
			SayLanguage();
		}
		else if (input.justDid(InputActionName.DRAW) != null)
		{
			confirming = true;
			Say(selection, selectedLanguage == Lang.FR ? frConfirm : enConfirm);
		}
		else if (input.justDid(InputActionName.TAP) != null && speech == null)
			SayLanguage();
	}

	void SayLanguage()
	{
		if (selectedLanguage == Lang.FR) Say(francais, frChange);
		else Say(english, enChange);
	}

	void Say(params AudioClip[] clips)
	{
		if (speech != null) StopCoroutine(speech);
		StartCoroutine(speech = Play(clips));
	}

	IEnumerator Play(AudioClip[] clips)
	{
		foreach (AudioClip clip in clips)
		{
			game.audioSFX.Stop();
			game.audioSFX.PlayOneShot(clip);
			yield return new WaitForSeconds(clip.length);
		}
		speech = null;
		done = confirming;
	}
}
