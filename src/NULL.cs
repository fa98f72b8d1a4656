using UnityEngine;

/// <summary>
/// This GameState serves as a reset for pausing. 
/// </summary>
public class NULL : GameState {

	public NULL ()
	{
		
	}

	public override void Initialize ()
	{
		// ensure game is paused
		game.ResetControls();
        input.ResetAllActions();
        game.StopControl(true);
    }

}
