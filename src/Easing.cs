/*
 * Easing curves: value at time t of a move from start by change over duration.
 */
public static class Easing
{
	public static double CubicEaseIn(double t, double start, double change, double duration)
	{
		t /= duration;
		return change * t * t * t + start;
	}
}
