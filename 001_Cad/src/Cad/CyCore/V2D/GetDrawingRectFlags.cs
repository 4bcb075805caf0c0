/*
 * Bit flags for drawing-rectangle requests; None is 0, and the other two bits together make 0x3.
 */
using System;
using System.Data.SqlTypes;

namespace Cad.CyCore.V2D
{
	[Flags]
	public enum GetDrawingRectFlags
	{
		None = 0,
		SnapableObjectsOnly = 0x1,
		InvalidateCache = 0x2
	}
}
