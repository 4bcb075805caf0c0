/*
 * Bit flags choosing what a position label shows; ItemNumber | ItemText is 3.
 */
using System;

namespace Cad.CyCore.Text
{
	[Flags]
	public enum PositionTextLabelFlags
	{
		ItemNumber = 1,
		ItemText = 2


	}



}
