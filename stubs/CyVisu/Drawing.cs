// Stands in for the drawing styles of the 3D scene graph (Cad.CyVisu.Drawing).
namespace Cad.CyVisu.Drawing
{
	/// <summary>The styles an object is drawn in; None is the plain one.</summary>
	public enum BaseObjectDrawStyles
	{
		None = 0
	}
}
