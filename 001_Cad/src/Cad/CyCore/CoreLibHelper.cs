/*
 * Declares bit-flag enums: AllowedReshapeViews inside the namespace, and SnapDirection and
 * SnapOptions in the global namespace, whose single-bit values combine with bitwise OR.
 */
using System;
using Cad.CyCore;
using System.Windows.Forms;
using Cad.CyGUI;


namespace Cad.CyCore
{
	[Flags]
	public enum AllowedReshapeViews
	{
		View2D = 0x00000001,
		View3D = 0x00000002
	}
}

[Flags]
public enum SnapDirection
{
	Left = 0x00000001,
	Right = 0x00000002,
	Bottom = 0x00000004,
	Top = 0x00000008
}

[Flags]
public enum SnapOptions
{
	None = 0x0000000,
	Snapable = 0x00001,
	OnlyOpposite = 0x00002,
	IgnoreRaduis = 0x00004,
	SnapAllways = 0x0000008,
}
