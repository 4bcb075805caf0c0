/*
 * Bit flags choosing which building parts a multi measure shows.
 */
using System;

namespace Cad.CyCore.Measurement
{
	[Flags()]
	public enum MultiMeasureDisplayOptions
	{
		Openings = 1,
		InnerWall = 2,
		Walls = 4,
		BuildingEdge = 8
	}
}
