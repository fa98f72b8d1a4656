/*
 * One running input action of the InputController (name, phase, frames and seconds since it began,
 * value). Instances are pooled: get() takes one, dispose() gives it back.
 */
using System.Collections.Generic;

public class InputAction
{
	static Stack<InputAction> pool = new Stack<InputAction>();

	public InputActionName name;
	public InputPhase phase;
	public int time;
	public float floatTime;
	public float value;

	public static InputAction get()
	{
		InputAction action = pool.Count > 0 ? pool.Pop() : new InputAction();
		action.floatTime = 0;
		return action;
	}

	public void dispose()
	{
		pool.Push(this);
	}
}
