// Stands in for the coloured 3D line that the scene graph draws beside a node's faces (Cad.CyVisu.Public).
using Cad.CyMath;
using Cad.CyMath.Geo3D;

namespace Cad.CyVisu.Public
{
	/// <summary>A line drawn in a colour, as part of a node.</summary>
	[System.Serializable]
	public class ColoredLine3
	{
		public Line3 Line = new Line3();
		public Color4 Color;
		public Color4 SelectedColor;
		public bool Endless;
		public bool StayOnTop;
		public bool Selected;
		public float Width = 1;
		public ISceneNode ParentNode;
		public Plane ReferencePlane;

		public ColoredLine3() { }

		public ColoredLine3(Line3 line, bool endless, Color4 color, Color4 selectedColor)
		{
			Line = new Line3(line);
			Endless = endless;
			Color = color;
			SelectedColor = selectedColor;
		}

		public ColoredLine3(Line3 line, bool endless, Color4 color, Color4 selectedColor, bool selected, Plane referencePlane, bool stayOnTop)
			: this(line, endless, color, selectedColor)
		{
			Selected = selected;
			ReferencePlane = referencePlane;
			StayOnTop = stayOnTop;
		}
	}
}
