// Stands in for the solid modelling kernel (Cad.CySolid.Solid): a solid as a list of planar faces.
using System;
using System.Collections.Generic;
using System.Linq;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo3D;
using Cad.CyVisu.Collections;
using Cad.CyVisu.Public;

namespace Cad.CySolid
{
	/// <summary>What Split keeps and makes.</summary>
	[Flags]
	public enum SplitOptions { None = 0, KeepSource = 1, SplitAtPlane = 2, Cap = 4 }

	/// <summary>The side of a swept outline that gets a face.</summary>
	public enum InputSides { FRONT, BACK, BOTH }

	/// <summary>A solid, held as its faces; each face carries a material index.</summary>
	[Serializable]
	public class Solid : ICloneable, IDisposable
	{
		/// <summary>The material index of the faces that a split cuts.</summary>
		const int NoMaterial = 0;
		readonly List<Poly3> faces = new List<Poly3>();

		public Solid() { }
		public Solid(Solid s) { AddFaces(s); MaterialInfo = s.MaterialInfo; }

		/// <summary>Skips the checks of the faces; a plain solid makes none.</summary>
		public bool IgnoreIntegrity { get; set; }
		public bool IsEmpty => faces.Count == 0;

		/// <summary>Whether the solid was made as one primitive (box, sphere, frustum, sweep) and not changed by an operation since.</summary>
		public bool IsPrimitve { get; private set; }

		/// <summary>The caller's data on the materials of the solid.</summary>
		public object MaterialInfo { get; set; }

		/// <summary>Whether the faces close the solid: each edge is met once in each direction.</summary>
		public bool IntegrityTest
		{
			get
			{
				Dictionary<string, int> edges = new Dictionary<string, int>();
				Func<Vector3, Vector3, string> key = (a, b) => $"{Math.Round(a.x, 6)},{Math.Round(a.y, 6)},{Math.Round(a.z, 6)}>{Math.Round(b.x, 6)},{Math.Round(b.y, 6)},{Math.Round(b.z, 6)}";
				foreach (Poly3 f in faces)
					for (int i = 0; i < f.PointCount; i++)
					{
						string k = key(f[i], f[(i + 1) % f.PointCount]), r = key(f[(i + 1) % f.PointCount], f[i]);
						if (edges.TryGetValue(r, out int n) && n > 0)
							edges[r] = n - 1;
						else
							edges[k] = (edges.TryGetValue(k, out n) ? n : 0) + 1;
					}
				return !IsEmpty && edges.Values.All(n => n == 0);
			}
		}

		/// <summary>The simple bodies the solid is made of; a plain kernel keeps the solid as one body.</summary>
		public Collections.SolidCollList Dissect(DissectionSettings settings)
		{
			return new Collections.SolidCollList { new Solid(this) { IsPrimitve = IsPrimitve } };
		}
		public object Clone() { return new Solid(this) { IsPrimitve = IsPrimitve }; }
		public void Dispose() { faces.Clear(); }

		void AddFaces(Solid s) { foreach (Poly3 f in s.faces) faces.Add(Copy(f)); }
		static Poly3 Copy(Poly3 f) { return new Poly3(f) { Tag = f.Tag }; }
		void AddFace(Poly3 f, int material = NoMaterial) { if (f.PointCount >= 3) { f.Closed = true; f.Tag = material; faces.Add(f); } }
		static int MaterialOf(Poly3 f) { return f.Tag is int i ? i : NoMaterial; }

		#region faces
		/// <summary>The faces, each as a polygon of one contour tagged with its material index.</summary>
		public Poly3ExList FacesPolys() { return GetFaces(f => true); }

		/// <summary>The faces of the given material index (match) or of all others (!match).</summary>
		public Poly3ExList GetFacesPolysMaterialSpecific(int material, bool match) { return GetFaces(f => (MaterialOf(f) == material) == match); }

		Poly3ExList GetFaces(Func<Poly3, bool> which)
		{
			Poly3ExList l = new Poly3ExList();
			foreach (Poly3 f in faces.Where(which))
				l.Add(new Poly3Ex(Copy(f)) { Tag = MaterialOf(f) });
			return l;
		}

		public BBox3 GetBBox()
		{
			BBox3 b = new BBox3();
			foreach (Poly3 f in faces)
				b.Add(f.GetBBox());
			return b;
		}

		public IBounds GetBounds()
		{
			Cad.CyVisu.SceneGraph.BoundingBox b = new Cad.CyVisu.SceneGraph.BoundingBox();
			foreach (Poly3 f in faces)
				foreach (Vector3 p in f.Points)
					b.Add(p);
			return b;
		}

		/// <summary>The enclosed volume by the divergence theorem over the fan triangles of the faces.</summary>
		public double Volume()
		{
			double v = 0;
			foreach (Poly3 f in faces)
				for (int i = 1; i + 1 < f.PointCount; i++)
					v += Vector3.DotProduct(f[0], Vector3.CrossProduct(f[i], f[i + 1])) / 6;
			return Math.Abs(v);
		}

		/// <summary>A geometry node of the faces, with the first material of the list.</summary>
		public ISceneNode VisualizationObject(IMaterialList materials)
		{
			IGeometryNode n = SceneManager.CreateGeometryNode();
			if (materials != null && materials.Count > 0)
				n.Material = materials[0];
			foreach (Poly3 f in faces)
				n.AddPolygon(f);
			return n;
		}
		#endregion

		#region transformation
		public void Transform(Matrix4 m) { foreach (Poly3 f in faces) f.Transform(m); }
		public void Translate(double x, double y, double z) { foreach (Poly3 f in faces) f.Translate(x, y, z); }
		public void Translate(Vector3 v) { foreach (Poly3 f in faces) f.Translate(v); }
		public void Rotate(Vector3 center, Vector3 axis, double angle) { foreach (Poly3 f in faces) f.Rotate(center, axis, angle); }
		#endregion

		#region primitives
		/// <summary>A box from the origin to size.</summary>
		public void Box(Vector3 size)
		{
			faces.Clear();
			IsPrimitve = true;
			Poly3 bottom = new Poly3(new[] { new Vector3(), new Vector3(0, size.y, 0), new Vector3(size.x, size.y, 0), new Vector3(size.x, 0, 0) }, true);
			Extrude(bottom, new Vector3(0, 0, size.z));
		}

		/// <summary>A sphere about the origin, of 12 by 6 faces.</summary>
		public void Sphere(double radius)
		{
			faces.Clear();
			IsPrimitve = true;
			const int n = 12, m = 6;
			Func<int, int, Vector3> p = (i, j) =>
			{
				double a = 2 * Math.PI * i / n, b = Math.PI * j / m - Math.PI / 2;
				return new Vector3(radius * Math.Cos(b) * Math.Cos(a), radius * Math.Cos(b) * Math.Sin(a), radius * Math.Sin(b));
			};
			for (int i = 0; i < n; i++)
				for (int j = 0; j < m; j++)
				{
					Poly3 f = new Poly3(new[] { p(i, j), p(i + 1, j), p(i + 1, j + 1), p(i, j + 1) }, true);
					f.RemoveDuplicates();
					AddFace(f);
				}
		}

		/// <summary>A frustum of a cone on the xy plane, of radius r1 at z 0 and r2 at z h, of 12 sides.</summary>
		public void Frustrum(double r1, double r2, double h) { Frustum(r1, r2, h, 12); }

		/// <summary>A cylinder on the xy plane, of 12 sides.</summary>
		public void Cylinder(double radius, double height) { Frustum(radius, radius, height, 12); }

		internal void Frustum(double r1, double r2, double h, int segments)
		{
			faces.Clear();
			IsPrimitve = true;
			Func<double, double, int, Vector3> p = (r, z, i) => new Vector3(r * Math.Cos(2 * Math.PI * i / segments), r * Math.Sin(2 * Math.PI * i / segments), z);
			Poly3 bottom = new Poly3(), top = new Poly3();
			for (int i = 0; i < segments; i++)
			{
				bottom.Points.Insert(0, p(r1, 0, i));
				top.Points.Add(p(r2, h, i));
				Poly3 side = new Poly3(new[] { p(r1, 0, i), p(r1, 0, i + 1), p(r2, h, i + 1), p(r2, h, i) }, true);
				side.RemoveDuplicates();
				AddFace(side);
			}
			if (r1 > 0)
				AddFace(bottom);
			if (r2 > 0)
				AddFace(top);
		}

		/// <summary>A solid of the given faces.</summary>
		public void Construct(IEnumerable<Poly3> polys)
		{
			faces.Clear();
			foreach (Poly3 f in polys)
				AddFace(Copy(f));
		}

		/// <summary>The outline moved along the vector: the outline, its moved copy and the sides between.</summary>
		public void Sweep(Poly3 outline, Vector3 direction, InputSides sides, double startAngle, double endAngle)
		{
			faces.Clear();
			IsPrimitve = true;
			Extrude(outline, direction);
		}

		/// <summary>The outline, laid across the path at its start, moved along each segment of the path.</summary>
		public void Sweep(Poly3 outline, Poly3 path, double startAngle, double endAngle, double startOffset, double endOffset)
		{
			faces.Clear();
			if (path.PointCount < 2 || outline.PointCount < 3)
				return;
			Vector3 centre = outline.GetCenter(), normal = outline.Normal;
			for (int i = 0; i + 1 < path.PointCount; i++)
			{
				Vector3 d = path[i + 1] - path[i];
				Poly3 start = new Poly3(outline);
				Vector3 axis = Vector3.CrossProduct(normal, d);
				if (axis.Length > 1e-12)
					start.Rotate(centre, axis, normal.GetAngleTo(d));
				start.Translate(path[i] - centre);
				Solid part = new Solid();
				part.Extrude(start, d);
				Merge(part);
			}
		}

		/// <summary>Adds the outline, turned to face away from direction, its moved copy and the sides.</summary>
		void Extrude(Poly3 outline, Vector3 direction)
		{
			Poly3 bottom = new Poly3(outline);
			if (bottom.Normal.DotProduct(direction) > 0)
				bottom.Points.Reverse();
			Poly3 top = new Poly3(bottom);
			top.Translate(direction);
			AddFace(bottom);
			int n = bottom.PointCount;
			for (int i = 0; i < n; i++)
				AddFace(new Poly3(new[] { bottom[(i + 1) % n], bottom[i], top[i], top[(i + 1) % n] }, true));
			top.Points.Reverse();
			AddFace(top);
		}
		#endregion

		#region operations
		/// <summary>The faces of both.</summary>
		public static Solid Union(Solid a, Solid b)
		{
			Solid s = new Solid(a);
			s.Merge(b);
			return s;
		}

		public void Union(Solid other) { Merge(other); }
		public void Merge(Solid other) { AddFaces(other); IsPrimitve = false; }

		/// <summary>Keeps the parts of the faces inside the other solid, and the other's inside this; exact for convex solids.</summary>
		public void Intersection(Solid other)
		{
			List<Poly3> mine = ClipInside(faces, other), theirs = ClipInside(other.faces, this);
			faces.Clear();
			IsPrimitve = false;
			faces.AddRange(mine);
			faces.AddRange(theirs);
		}

		/// <summary>Drops the faces whose middle lies inside the other solid and adds the other's faces inside this one, turned inward.</summary>
		public void Difference(Solid other)
		{
			List<Poly3> kept = faces.Where(f => !other.Contains(f.GetCenter())).ToList();
			foreach (Poly3 f in other.faces.Where(f => Contains(f.GetCenter())))
			{
				Poly3 r = Copy(f);
				r.Points.Reverse();
				kept.Add(r);
			}
			faces.Clear();
			IsPrimitve = false;
			faces.AddRange(kept);
		}

		/// <summary>Whether the point lies behind all face planes; exact for convex solids.</summary>
		bool Contains(Vector3 p) { return faces.Count > 0 && faces.All(f => f.GetPolygonPlane() == null || f.GetPolygonPlane().GetDistanceTo(p) <= 1e-9); }

		static List<Poly3> ClipInside(IEnumerable<Poly3> polys, Solid by)
		{
			List<Poly3> result = new List<Poly3>();
			foreach (Poly3 f in polys)
			{
				Poly3 c = Copy(f);
				foreach (Poly3 g in by.faces)
				{
					Plane pl = g.GetPolygonPlane();
					if (pl != null)
						c = Clip(c, pl);
				}
				if (c.PointCount >= 3)
					result.Add(c);
			}
			return result;
		}

		/// <summary>The part of the polygon behind the plane (opposite its normal).</summary>
		static Poly3 Clip(Poly3 f, Plane plane)
		{
			Poly3 r = new Poly3 { Closed = true, Tag = f.Tag };
			for (int i = 0; i < f.PointCount; i++)
			{
				Vector3 a = f[i], b = f[(i + 1) % f.PointCount];
				double da = plane.GetDistanceTo(a), db = plane.GetDistanceTo(b);
				if (da <= 0)
					r.Points.Add(new Vector3(a));
				if (da < 0 && db > 0 || da > 0 && db < 0)
					r.Points.Add(a + (b - a) * (da / (da - db)));
			}
			return r;
		}

		/// <summary>Cuts the solid with the plane: high gets the part in front of it, low the part behind; each gets the cut as faces of the given material.</summary>
		public void Split(Plane plane, Solid high, Solid low, int cutMaterial)
		{
			Plane back = new Plane(-plane.Normal, -plane.D);
			foreach (Poly3 f in faces)
			{
				high.AddFace(Clip(f, back), MaterialOf(f));
				low.AddFace(Clip(f, plane), MaterialOf(f));
			}
			foreach (Poly3 cap in Section(plane))
			{
				Poly3 c = new Poly3(cap);
				if (c.Normal.DotProduct(plane.Normal) > 0)
					c.Points.Reverse();
				high.AddFace(c, cutMaterial);
				c = new Poly3(c);
				c.Points.Reverse();
				low.AddFace(c, cutMaterial);
			}
		}

		/// <summary>Cuts the solid with the plane into the part in front (front) and behind (back); with Cap the cut gets faces.</summary>
		public void Split(Plane plane, Solid front, Solid back, SplitOptions options)
		{
			Solid f = new Solid(), b = new Solid();
			Split(plane, f, b, NoMaterial);
			foreach (Solid s in new[] { f, b })
				if ((options & SplitOptions.Cap) == 0)
					s.faces.RemoveAll(x => x.GetPolygonPlane() != null && Math.Abs(Math.Abs(x.GetPolygonPlane().Normal.DotProduct(plane.Normal)) - 1) < 1e-9 && Math.Abs(plane.GetDistanceTo(x[0])) < 1e-9);
			front.AddFaces(f);
			back.AddFaces(b);
		}

		/// <summary>The outlines where the faces cross the plane: the crossing segments joined end to end.</summary>
		public Poly3List Section(Plane plane)
		{
			List<Line3> segments = new List<Line3>();
			foreach (Poly3 f in faces)
			{
				List<Vector3> cut = new List<Vector3>();
				for (int i = 0; i < f.PointCount; i++)
				{
					Vector3 a = f[i], b = f[(i + 1) % f.PointCount];
					double da = plane.GetDistanceTo(a), db = plane.GetDistanceTo(b);
					if (da < 0 && db >= 0 || da >= 0 && db < 0)
						cut.Add(a + (b - a) * (da / (da - db)));
				}
				for (int i = 0; i + 1 < cut.Count; i += 2)
					segments.Add(new Line3(cut[i], cut[i + 1]));
			}
			Poly3List outlines = new Poly3List();
			while (segments.Count > 0)
			{
				Poly3 o = new Poly3 { Closed = true };
				o.Points.Add(segments[0].p1);
				Vector3 end = segments[0].p2;
				segments.RemoveAt(0);
				int k;
				while ((k = segments.FindIndex(s => s.p1.NearEqual(end) || s.p2.NearEqual(end))) >= 0)
				{
					o.Points.Add(end);
					end = segments[k].p1.NearEqual(end) ? segments[k].p2 : segments[k].p1;
					segments.RemoveAt(k);
				}
				if (!end.NearEqual(o.FirstPoint))
					o.Points.Add(end);
				if (o.PointCount >= 3)
					outlines.Add(o);
			}
			return outlines;
		}
		#endregion
	}
}
