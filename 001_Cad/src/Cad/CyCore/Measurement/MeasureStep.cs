namespace Cad.CyCore.Measurement
{
	/// <summary>
	/// Points a measure tool collects at most: a measure its two points and the position of its
	/// line, a height or cumulative measure up to four.
	/// </summary>
	public enum MeasureStep
	{
		Measure = 3,
		Height = 4
	}
}
