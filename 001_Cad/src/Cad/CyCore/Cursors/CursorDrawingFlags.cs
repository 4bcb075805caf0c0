/*
 * Bit flags for 3D cursor drawing; powers of two, combined with OR.
 */
using System;

namespace Cad.CyCore.Cursors
{
	[Flags()]
	public enum CursorDrawingFlags
	{
		None = 0,
		DrawCursor3D = 1,
		DrawCrosswire3D = 2,
		FillFaces3D = 4
	}
}
