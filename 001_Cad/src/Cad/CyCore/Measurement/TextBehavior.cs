namespace Cad.CyCore.Measurement
{
	/// <summary>
	/// Sets the text behavior in reference to the position pt with of the measure
	/// </summary>
	public enum TextBehavior
	{
		/// <summary>
		/// Text is drawn on top of the measure
		/// </summary>
		Top,
		/// <summary>
		/// Text is drawn at the bottom of the measure
		/// </summary>
		Bottom,
		/// <summary>
		/// Text is centered at the measure
		/// </summary>
		Middle
	}
}
