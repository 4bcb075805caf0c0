// Stands in for the bounds of the 3D scene graph (Cad.CyVisu.SceneGraph).
using Cad.CyMath;
using Cad.CyMath.Geo3D;
using Cad.CyVisu.Public;

namespace Cad.CyVisu.SceneGraph
{
	/// <summary>An axis aligned box, grown by points.</summary>
	public class BoundingBox : IBounds
	{
		BBox3 box = new BBox3();

		public void Add(Vector3 p) { box.Add(p); }
		public void Add(IBounds b) { if (!b.Empty) { Add(b.BoxMin); Add(b.BoxMax); } }
		public void Clear() { box = new BBox3(); }
		public bool Empty => box.IsEmpty;
		public Vector3 BoxMin => new Vector3(box.min);
		public Vector3 BoxMax => new Vector3(box.max);
		public double BoxWidth => box.Width;
		public double BoxDepth => box.Depth;
		public double BoxHeight => box.Height;
		public Vector3 SphereCenter => box.GetCenter();
		public double SphereRadius => Empty ? 0 : (box.max - box.min).Length / 2;
	}
}
