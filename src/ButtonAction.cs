/*
 * Binds an input-settings button to the action it starts and ends (polled by InputController).
 */
public class ButtonAction
{
	public string buttonName;
	public InputActionName actionName;

	public ButtonAction(string buttonName, InputActionName actionName)
	{
		this.buttonName = buttonName;
		this.actionName = actionName;
	}
}
