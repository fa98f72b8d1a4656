/*
 * A touch gesture being followed by InputController, with the coroutine that analyses it.
 */
using System.Collections;

public class SwipeTracker
{
	public IEnumerator coroutine;
}
