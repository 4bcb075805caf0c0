// Stands in for the enumerations of the 3D scene graph and renderer (Cad.CyVisu.Public).
namespace Cad.CyVisu.Public
{
	/// <summary>How the renderer draws the scene.</summary>
	public enum DisplayMode
	{
		shaded, shadedWithEdges, hiddenLine, wireframe, wireframeWithVisibleEdges,
		Shaded = shaded, Solid = shaded, Display3D = shaded, ShadedWithShadows = shaded, Shaded_EdgeLines = shadedWithEdges,
		Shaded_EdgeLinesHidden = shadedWithEdges, Shaded_EdgeLinesInked = shadedWithEdges, HiddenSurface = hiddenLine, Wireframe = wireframe
	}

	/// <summary>What the renderer draws behind the scene.</summary>
	public enum BackgroundMode
	{
		SingleColor, FourColors, Image, ImageStretched, ImageTiled, ImageCentered, ImageTopLeft, ImageTopRight, ImageBottomLeft,
		SolidColor = SingleColor, ImageCenter = ImageCentered
	}

	/// <summary>The antialiasing of the raytracer.</summary>
	public enum AntialiasMode { Simple, _1x1 = Simple, _3x3, _5x5, _7x7, Antialias2 = _3x3 }

	/// <summary>Where a placed object lands in height.</summary>
	public enum DropMode
	{
		None, Standard, OldStandard, FoilDrop, MidHeight, FloorPlane, CeilingPlane, FloorDistance, FixedHeight, DropToMidLevel,
		Off = None, NoDrop = None
	}

	/// <summary>What a pick or snap may catch.</summary>
	[System.Flags]
	public enum SnapFlags { None = 0, SnapX = 1, SnapY = 2, SnapZ = 4, SnapToLine = 8, Point = 16, EndP1 = 32, EndP2 = 64, MidP = 128 }
}
