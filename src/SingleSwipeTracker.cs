/*
 * A one-finger gesture and the finger it follows.
 */
public class SingleSwipeTracker : SwipeTracker
{
	public int fingerID;
}
