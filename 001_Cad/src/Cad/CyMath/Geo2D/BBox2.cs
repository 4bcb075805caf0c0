/*
 * Keeps the smallest and largest x and y seen so far. Each Add widens min and max one coordinate
 * at a time, and an empty box is left out of Add(BBox2), Inflate, Translate and Intersect.
 * Serialization stores only the two corners.
 */
using System;
using System.Runtime.Serialization;
using Cad.CyMath.Collections;

namespace Cad.CyMath.Geo2D
{
	/// <summary>
	/// An axis aligned 2D box; empty until a point is added.
	/// </summary>
	[Serializable]
	public class BBox2 : ISerializable
	{
		/// <summary>
		/// These start values make IsEmpty true until the first Add. Adding (2, 3) then sets both
		/// corners to (2, 3), with width 0.
		/// </summary>
		public Vector2 min = new Vector2(double.MaxValue, double.MaxValue);
		public Vector2 max = new Vector2(double.MinValue, double.MinValue);

		public BBox2() { }
		public BBox2(Vector2 a, Vector2 b) { Add(a); Add(b); }
		public BBox2(BBox2 b) { min = new Vector2(b.min); max = new Vector2(b.max); }
		/// <summary>
		/// Goes through Add, so swapped arguments still give a proper box: (5, 0, 1, 2) yields min
		/// (1, 0) and max (5, 2).
		/// </summary>
		public BBox2(double minX, double minY, double maxX, double maxY) { Add(minX, minY); Add(maxX, maxY); }

		protected BBox2(SerializationInfo info, StreamingContext context)
		{
			min = (Vector2)info.GetValue("min", typeof(Vector2));
			max = (Vector2)info.GetValue("max", typeof(Vector2));
		}

		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("min", min);
			info.AddValue("max", max);
		}

		/// <summary>
		/// A box holding a single point is not empty, because min equals max.
		/// </summary>
		public bool IsEmpty => min.x > max.x || min.y > max.y;
		public double Width => IsEmpty ? 0 : max.x - min.x;
		public double Height => IsEmpty ? 0 : max.y - min.y;
		public Vector2 GetCenter() { return Vector2.MidPoint(min, max); }

		public void Add(double x, double y)
		{
			min.x = Math.Min(min.x, x); min.y = Math.Min(min.y, y);
			max.x = Math.Max(max.x, x); max.y = Math.Max(max.y, y);
		}
		public void Add(Vector2 p) { Add(p.x, p.y); }
		/// <summary>
		/// Skipping an empty b keeps its extreme start values from stretching this box.
		/// </summary>
		public void Add(BBox2 b) { if (!b.IsEmpty) { Add(b.min); Add(b.max); } }
		public void AddBounds(BBox2 b) { Add(b); }

		/// <summary>Grows each side outwards by d.</summary>
		public void Inflate(double d) { if (!IsEmpty) { min.x -= d; min.y -= d; max.x += d; max.y += d; } }
		public void Translate(Vector2 v) { if (!IsEmpty) { min.Translate(v); max.Translate(v); } }
		public bool IsPointInside(Vector2 p) { return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y; }
		/// <summary>Whether both boxes overlap.</summary>
		public bool Intersect(BBox2 b) { return !IsEmpty && !b.IsEmpty && b.min.x <= max.x && b.max.x >= min.x && b.min.y <= max.y && b.max.y >= min.y; }

		/// <summary>The box outline, counter-clockwise from min.</summary>
		public Poly2 CreatePolygon() { return Poly2.CreateShapeRectangular(min.x, min.y, max.x, max.y); }
	}
}
