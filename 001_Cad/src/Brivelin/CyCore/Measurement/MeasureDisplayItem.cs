/*
 * Holds one measured pair of points with its measure properties, distance and index; only Distance
 * can be changed after construction.
 */
using Brivelin.CyMath;
using System;

namespace Brivelin.CyCore.Measurement
{
	public class MeasureDisplayItem
	{
		public int Index { get; private set; }
        public MeasureProperties MeasureProps { get; private set; }
        public Vector3 P1 { get; private set; }
		public Vector3 P2 { get; private set; }
		public double Distance { get; set; }

        public MeasureDisplayItem(MeasureProperties measureProps, Vector3 p1, Vector3 p2, double distance, int index)
		{
            MeasureProps = measureProps;
			P1 = p1;
			P2 = p2;
			Distance = distance;
			Index = index;
		}
	}
}
