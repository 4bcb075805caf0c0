/*
 * Holds one measurement between two points, with its properties and index. Only Distance can
 * change after construction.
 */
using Cad.CyCore.Measurement;
using Cad.CyMath;

namespace Cad.CyCore.Graphics2D
{
	public class MeasureDisplayItem
	{
		public int Index { get; private set; }
		public MeasureProperties MeasureProps { get; private set; }
		public Vector3 P1 { get; private set; }
		public Vector3 P2 { get; private set; }
		public double Distance { get; set; }

		#region Konstruktor
		public MeasureDisplayItem(MeasureProperties measureProps, Vector3 p1, Vector3 p2, double distance, int index)
		{
			this.MeasureProps = measureProps;
			this.P1 = p1;
			this.P2 = p2;
			this.Distance = distance;
			this.Index = index;
		}
		#endregion
	}
}
