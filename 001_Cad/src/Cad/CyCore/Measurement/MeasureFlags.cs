/*
 * Unsigned bit flags for measure display options, combined with bitwise OR.
 */
using System;

namespace Cad.CyCore.Measurement
{
	[FlagsAttribute()]
	public enum MeasureFlags : uint
	{
		MeterAndCentimeter = 1,
		ShowMeasureUnit = 2,
		UseGlobalUnit = 4,
		UseGuideOffset = 8,
		FillMarginSymbol = 16
	}


}
