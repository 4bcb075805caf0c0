namespace Cad.CyCore.V2D
{
	/// <summary>
	/// Text changes marked in the string by the tag noted on each value.
	/// </summary>
	public enum V2DTextModificationType
	{
		Superscript = 0,		// <sup>
		Subscript = 1,			// <sub>
		ReScale = 2				// <%nnn>
	}
}
