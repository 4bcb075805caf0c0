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
		public void AddBounds(IBounds b) { Add(b); }
		public void AddPoint(double x, double y, double z) { Add(new Vector3(x, y, z)); }

		/// <summary>Takes the box back through the transformation: the box around the corners moved by its inverse.</summary>
		public void InverseTransform(Transform3D t)
		{
			if (Empty)
				return;
			Matrix4 m = t.InverseMatrix;
			Vector3 a = BoxMin, b = BoxMax;
			Clear();
			for (int i = 0; i < 8; i++)
				Add(new Vector3((i & 1) == 0 ? a.x : b.x, (i & 2) == 0 ? a.y : b.y, (i & 4) == 0 ? a.z : b.z).Transformed(m));
		}

		public bool IntersectsBounds(IBounds b)
		{
			return !Empty && !b.Empty && box.min.x <= b.BoxMax.x && b.BoxMin.x <= box.max.x && box.min.y <= b.BoxMax.y && b.BoxMin.y <= box.max.y && box.min.z <= b.BoxMax.z && b.BoxMin.z <= box.max.z;
		}

		public bool EnclosesBounds(IBounds b)
		{
			return !Empty && !b.Empty && box.min.x <= b.BoxMin.x && box.min.y <= b.BoxMin.y && box.min.z <= b.BoxMin.z && b.BoxMax.x <= box.max.x && b.BoxMax.y <= box.max.y && b.BoxMax.z <= box.max.z;
		}
		public void Clear() { box = new BBox3(); }
		public bool Empty => box.IsEmpty;
		public Vector3 BoxMin => new Vector3(box.min);
		public Vector3 BoxMax => new Vector3(box.max);
		public double BoxWidth => box.Width;
		public double BoxDepth => box.Depth;
		public double BoxHeight => box.Height;
		public Vector3 SphereCenter => box.GetCenter();
	}
}
