/*
 * Binds an input-settings axis to the actions of its negative and positive sides (polled by
 * InputController).
 */
public class AxisAction
{
	public string axisName;
	public InputActionName actionNameNegative, actionNamePositive;
	public bool inverted;

	public AxisAction(string axisName, InputActionName actionNameNegative, InputActionName actionNamePositive, bool inverted)
	{
		this.axisName = axisName;
		this.actionNameNegative = actionNameNegative;
		this.actionNamePositive = actionNamePositive;
		this.inverted = inverted;
	}
}
