/*
 * The six screen corners and edge centres where a counter label can be anchored.
 */
namespace CodeStage.AdvancedFPSCounter.Labels
{
	/// <summary>
	/// Label anchor i.e. position on the screen.
	/// </summary>
	public enum LabelAnchor : byte
	{
		UpperLeft, 
		UpperRight,
		LowerLeft, 
		LowerRight,
		UpperCenter,
		LowerCenter,
	}
}
