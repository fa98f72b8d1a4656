/*
 * Runs the credits state. It returns to the main menu on META_1, on ATTACK_FRONT in menu mode, or
 * once both the scrolling credits and the "Dialog credits" dialogue sequence report done.
 */
using UnityEngine;

public class Credits : GameState
{
	private ScrollingCredits scrollingCredits = null;

	private DialogueSequence dialogCredits = null;

	public override void Initialize ()
	{
		game.StopControl (false);
		game.input.AttackAxesConfig ();
	}

	public override void Update ()
	{
		if (input.justDid (InputActionName.META_1) != null || ( game.menuMode && input.justDid(InputActionName.ATTACK_FRONT) != null )
			) {
			game.ReturnToMainMenu ();
			return;
		}
		
		// Both references are looked up again each frame until found, and Update ends early until
		// they exist.
		if (scrollingCredits == null) {
			scrollingCredits = ScrollingCredits.current;
			if (scrollingCredits == null) {
				return;
			}
		}

		if (dialogCredits == null) {
			dialogCredits = GameObject.Find ("Dialog credits")?.GetComponent<DialogueSequence> ();
			if (dialogCredits == null) {
				return;
			}
		}

		if (scrollingCredits.done && dialogCredits.isDone) {
			scrollingCredits = null;
			game.ReturnToMainMenu ();
			return;
		}
	}

	public override void Destroy() {
		GameController.current.menuMode = false;
		base.Destroy();
	}
}
