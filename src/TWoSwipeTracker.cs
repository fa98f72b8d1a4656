/*
 * A two-finger gesture and the fingers it follows.
 */
public class TWoSwipeTracker : SwipeTracker
{
	public int finger1ID, finger2ID;
}
