/*
 * Kinds of measure; Single is zero, the default value.
 */
using System;

namespace Cad.CyCore.Measurement
{
	public enum MeasureType
	{
		Single,
		MultiAuto,
		MultiNPoints,
		Height1,
		Height2,
		CumulativeAuto,
		CumulativeNPoints,
		Angle,
		Full,
	}
}
