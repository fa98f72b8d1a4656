namespace CodeStage.AdvancedFPSCounter
{
	/// <summary>
	/// Operational mode.
	/// </summary>
	public enum OperationMode : byte
	{
		/// <summary>
		/// Nothing happens.
		/// </summary>
		Disabled,
		
		/// <summary>
		/// Pulse every frame counter, almost zero impact on CPU.
		/// </summary>
		Background,
		
		/// <summary>
		/// Complete calculation activated with full-blown Update() call every frame.
		/// </summary>
		Normal,
	}

	/// <summary>
	/// FPS Performance levels.
	/// </summary>
	public enum FPSLevel : byte
	{
		/// <summary>
		/// Normal level.
		/// </summary>
		Normal,
		
		/// <summary>
		/// Warning level.
		/// </summary>
		Warning,
		
		/// <summary>
		/// Critical level.
		/// </summary>
		Critical
	}
}
