/*
 * Declares a global-namespace enum with five values: Center, Left, Right, Top and Bottom.
 */
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;
using Infragistics.Win.UltraWinToolbars;
using Cad.CyVisu.Public;
using Cad.CyCore.Graphics2D;
using NineRays.Decompiler;

public enum GridAlignment
{
	Center,
	Left,
	Right,
	Top,
	Bottom
}
