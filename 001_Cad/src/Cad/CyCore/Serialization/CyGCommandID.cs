namespace Cad.CyCore.Serialization.CyGCommands
{
	/// <summary>
	/// IDs of the file type categories of CyG files, next to those of <see cref="Cad.CyUtil.IO.CyFileTypeSpecification"/>.
	/// </summary>
	public static class CyGCommandID
	{
		/// <summary>The category of symbols placed with a specialized tool.</summary>
		public const int BSymbol = 110;
	}
}
