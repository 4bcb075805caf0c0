/*
 * Bit flags for multi-copy options; plane bits fill the lowest four bits and direction bits the
 * next six, so they combine, for example PlaneXY | Direction90 is 0x0021.
 */
using System;

namespace Cad.CyCore.Tools.MultiCopy
{
	[Flags]
	public enum MultiCopyPermissionFlags
	{
		PlaneXY						= 0x0001,
		PlaneXZ						= 0x0002,
		PlaneYZ						= 0x0004,
		PlaneSelf					= 0x0008,
		Direction0					= 0x0010,
		Direction90					= 0x0020,
		Direction180				= 0x0040,
		Direction270				= 0x0080,
		DirectionAngle				= 0x0100,
		DirectionIncreaseAngle		= 0x0200
	}
}
