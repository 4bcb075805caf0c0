namespace Cad.CyGUI.Drawing
{
	/// <summary>Horizontal alignment of a text at its anchor.</summary>
	public enum HAlignment
	{
		Left, Center, Right, Middle = Center, Mittig = Center
	}

	/// <summary>Vertical alignment of a text at its anchor.</summary>
	public enum VAlignment
	{
		Top, Center, Bottom, Middle = Center, Mittig = Center
	}

	/// <summary>The dash pattern of a line.</summary>
	public enum PenStyle
	{
		Solid, Dash, Dot, DashDot, DashDotDot
	}

	/// <summary>How a line is drawn.</summary>
	public enum LineStyle
	{
		Normal
	}

	/// <summary>How an area is filled.</summary>
	public enum FillStyle
	{
		Empty, Solid, Hatch, Image, Symbol,
		None = Empty, NoFill = Empty, SolidColor = Solid, ColorFill = Solid, CrossHatch = Hatch, ImageFill = Image
	}
}
