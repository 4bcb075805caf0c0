/*
 * Tool snap bit flags; the only defined bit is IsReshapeTool, 0x01.
 */
using System;

namespace Cad.CyCore.Tools
{
	[Flags]
	public enum ToolSnapOptions
	{
		IsReshapeTool = 0x01
	}

}
