using System;
using System.Collections.Generic;
using System.Linq;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;

namespace Cad.CyMath.HiddenLine
{
	/// <summary>Length unit of the processed coordinates; sets the tolerance of the depth tests.</summary>
	public enum eUnitOfMeasurement { Meter, InMetres = Meter, MilliMeter }

	/// <summary>
	/// A visible piece of a triangle edge, carrying the tag its triangle was added with.
	/// </summary>
	public class hPolyLine : Poly2
	{
		public object HiddenTag;

		public hPolyLine(Vector2 a, Vector2 b, object tag) : base(new[] { a, b }, false) { HiddenTag = tag; }
	}

	/// <summary>
	/// Hidden line removal for triangles in view coordinates: x and y lie in the drawing plane, z runs from the
	/// viewer into the scene, so a smaller z lies nearer.
	/// </summary>
	public class HiddenLineProcessor
	{
		class Tri
		{
			public Vector3[] p;
			public bool[] edge;
			public bool transparent;
			public object tag;
			public BBox2 box;
		}

		readonly List<Tri> tris = new List<Tri>();
		readonly double eps;

		public HiddenLineProcessor(eUnitOfMeasurement unit) { eps = unit == eUnitOfMeasurement.MilliMeter ? 1e-3 : 1e-6; }

		/// <summary>
		/// Adds a triangle; edgeN tells whether its edge N (p1-p2, p2-p3, p3-p1) is drawn. A transparent triangle
		/// hides nothing. The tag comes back with the visible pieces of its edges.
		/// </summary>
		public void AddTriangle(Vector3 p1, Vector3 p2, Vector3 p3, bool edge1, bool edge2, bool edge3, bool transparent, object tag)
		{
			Tri t = new Tri { p = new[] { new Vector3(p1), new Vector3(p2), new Vector3(p3) }, edge = new[] { edge1, edge2, edge3 }, transparent = transparent, tag = tag, box = new BBox2() };
			foreach (Vector3 v in t.p) t.box.Add(v.x, v.y);
			tris.Add(t);
		}

		/// <summary>The visible pieces of all drawn edges as hPolyLines in (x, y).</summary>
		public Poly2List Compute()
		{
			Poly2List result = new Poly2List();
			HashSet<string> done = new HashSet<string>();
			List<Tri> hiders = tris.Where(t => !t.transparent && Math.Abs(Area2(t)) > eps * eps).ToList();
			foreach (Tri t in tris)
				for (int k = 0; k < 3; k++)
				{
					if (!t.edge[k]) continue;
					Vector3 a = t.p[k], b = t.p[(k + 1) % 3];
					if (!done.Add(Key(a, b)) | !done.Add(Key(b, a))) continue;
					BBox2 eb = new BBox2(new Vector2(a), new Vector2(b));
					List<double[]> hidden = new List<double[]>();
					foreach (Tri s in hiders)
						if (s != t && s.box.Intersect(eb)) Hide(s, a, b, hidden);
					double len = new Vector2(b - a).Length;
					foreach (double[] v in Visible(hidden))
						if ((v[1] - v[0]) * len > eps)
							result.Add(new hPolyLine(new Vector2(a + (b - a) * v[0]), new Vector2(a + (b - a) * v[1]), t.tag));
				}
			return result;
		}

		string Key(Vector3 a, Vector3 b)
		{
			Func<double, long> r = v => (long)Math.Round(v / eps);
			return $"{r(a.x)},{r(a.y)},{r(a.z)};{r(b.x)},{r(b.y)},{r(b.z)}";
		}

		static double Area2(Tri t) { return Vector2.CrossProduct(new Vector2(t.p[1] - t.p[0]), new Vector2(t.p[2] - t.p[0])); }

		/// <summary>Adds the parameter range of a-b that lies under s in (x, y) and behind it (greater z).</summary>
		void Hide(Tri s, Vector3 a, Vector3 b, List<double[]> hidden)
		{
			double t0 = 0, t1 = 1, sign = Math.Sign(Area2(s));
			Vector2 pa = new Vector2(a), d = new Vector2(b - a);
			for (int k = 0; k < 3 && t0 < t1; k++)
			{
				Vector2 p = new Vector2(s.p[k]), e = new Vector2(s.p[(k + 1) % 3] - s.p[k]);
				double g0 = sign * Vector2.CrossProduct(e, pa - p), g1 = sign * Vector2.CrossProduct(e, d);
				if (!Clip(g0, g1, ref t0, ref t1)) return;
			}
			if (t1 - t0 < 1e-12) return;
			Vector3 n = Vector3.CrossProduct(s.p[1] - s.p[0], s.p[2] - s.p[0]);
			Func<double, double> front = t =>
			{
				Vector3 q = a + (b - a) * t;
				return q.z - (s.p[0].z - (n.x * (q.x - s.p[0].x) + n.y * (q.y - s.p[0].y)) / n.z);
			};
			double f0 = front(t0) - eps, slope = (front(t1) - eps - f0) / (t1 - t0);
			if (Clip(f0 - slope * t0, slope, ref t0, ref t1))
				hidden.Add(new[] { t0, t1 });
		}

		/// <summary>Narrows [t0, t1] to where g0 + g1 * t is positive; false when nothing is left.</summary>
		static bool Clip(double g0, double g1, ref double t0, ref double t1)
		{
			if (Math.Abs(g1) < 1e-15) return g0 > 0;
			double t = -g0 / g1;
			if (g1 > 0) t0 = Math.Max(t0, t); else t1 = Math.Min(t1, t);
			return t0 < t1;
		}

		/// <summary>The parts of [0, 1] not covered by the hidden ranges.</summary>
		static IEnumerable<double[]> Visible(List<double[]> hidden)
		{
			double at = 0;
			foreach (double[] h in hidden.OrderBy(h => h[0]))
			{
				if (h[0] > at) yield return new[] { at, h[0] };
				at = Math.Max(at, h[1]);
			}
			if (at < 1) yield return new[] { at, 1.0 };
		}
	}
}
