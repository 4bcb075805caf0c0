using System;
using NineRays.Decompiler;

namespace Cad.CyCore
{
	/// <summary>
	/// A bit set; new flags need distinct power-of-two values.
	/// </summary>
	[Flags]
	public enum BaseObjectFlags: uint
	{
		/// <summary>
		/// Falls gesetzt, dann soll für das Objekt in der 2d Darstellung anstelle der reduzierten Polygonale
		/// das eigentliche Höhenprofil angezeigt werden
		/// </summary>
		ComplexRepresentation2D = 0x00000001,
	}
}
