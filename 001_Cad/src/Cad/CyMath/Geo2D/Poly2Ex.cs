using System;
using Cad.CyMath.Collections;

namespace Cad.CyMath.Geo2D
{
	/// <summary>
	/// A 2D polygon with holes: Contours[0] is the outline, the others are holes.
	/// </summary>
	[Serializable]
	public class Poly2Ex : IGeo2D
	{
		Poly2List contours = new Poly2List();

		public Poly2Ex() { }
		public Poly2Ex(Poly2 outline) { contours.Add(outline); }
		public Poly2Ex(int capacity) { contours.Capacity = capacity; }
		public Poly2Ex(Poly2Ex p) { foreach (Poly2 c in p.contours) contours.Add(new Poly2(c)); }

		public Poly2List Contours => contours;
		public int ContourCount => contours.Count;
		public Poly2 this[int i] => contours[i];

		public void AddContour(Poly2 p) { contours.Add(p); }
		/// <summary>
		/// Same as AddContour: whichever contour comes first is the outline, so add the outline
		/// before any hole.
		/// </summary>
		public void AddHole(Poly2 p) { contours.Add(p); }

		public Poly2Ex Clone() { return new Poly2Ex(this); }
		object ICloneable.Clone() { return Clone(); }

		public bool NearEqual(Poly2Ex p)
		{
			if (p == null || p.ContourCount != ContourCount) return false;
			// Contours are compared in order; the same holes listed in another order make the
			// polygons unequal.
			for (int i = 0; i < ContourCount; i++) if (!contours[i].NearEqual(p.contours[i])) return false;
			return true;
		}

		/// <summary>Area of the outline less the holes.</summary>
		public double Area { get { double a = 0; for (int i = 0; i < contours.Count; i++) a += i == 0 ? contours[i].Area : -contours[i].Area; return a; } }

		/// <summary>
		/// With no contours the box stays empty.
		/// </summary>
		public BBox2 GetBBox() { BBox2 b = new BBox2(); foreach (Poly2 c in contours) b.Add(c.GetBBox()); return b; }
		public void Translate(Vector2 v) { foreach (Poly2 c in contours) c.Translate(v); }
		public void Transform(Matrix4 m) { foreach (Poly2 c in contours) c.Transform(m); }
	}
}
