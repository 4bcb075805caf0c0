/*
 * Bit flags for child text labels, each a distinct power of two so they combine; for example
 * ShowItemText | ShowSeparator is 0x11.
 */
using System;

namespace Cad.CyCore.Text
{
	[Flags]
	public enum ChildTextLabelFlags
	{
		ShowItemText = 0x1,
		AutoItemText = 0x2,
		ShowItemDescription = 0x4,
		AutoItemDescription = 0x8,
		ShowSeparator = 0x10,
		FreeItemText = 0x20


	}


}
