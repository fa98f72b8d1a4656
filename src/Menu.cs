/*
 * Runs the menu state, which stops player control and uses the attack axes configuration.
 */
using UnityEngine;

public class Menu : GameState {

	public Menu ()
	{
		
	}

	public override void Initialize ()
	{
		game.StopControl (false);
		input.AttackAxesConfig ();
	}

    public override void Destroy()
    {

        base.Destroy();
    }
}
