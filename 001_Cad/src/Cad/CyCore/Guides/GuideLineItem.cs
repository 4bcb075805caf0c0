namespace Cad.CyCore.Guides
{
	/// <summary>
	/// Guide line
	/// </summary>
	internal class GuideLineItem
	{
		/// <summary>
		/// reference line for the distance
		/// </summary>
		private readonly Cad.CyMath.Geo3D.Line3 line;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="line">Guide line</param>
		/// <param name="dist">distance</param>
		internal GuideLineItem(Cad.CyMath.Geo3D.Line3 line, double dist)
		{
			// The line is fixed for the life of the item; only Distance can change afterwards.
			this.line = line;
			this.Distance = dist;
		}

		/// <summary>
		/// Guide line
		/// </summary>
		internal Cad.CyMath.Geo3D.Line3 Line
		{
			get { return this.line; }
		}

		/// <summary>
		/// Distance
		/// </summary>
		internal double Distance { get; set; }
	}
}
