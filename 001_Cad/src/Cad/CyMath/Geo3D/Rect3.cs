using System;

namespace Cad.CyMath.Geo3D
{
	/// <summary>
	/// A rectangle in space given by three corners; Width along leftTop-rightTop, Height along leftBottom-leftTop.
	/// Hooks 0..7 run leftTop, left middle, leftBottom, bottom middle, rightBottom, right middle, rightTop, top middle.
	/// </summary>
	[Serializable]
	public class Rect3 : IGeo3D
	{
		public Vector3 leftBottom, leftTop, rightTop;

		/// <summary>Free data of the caller.</summary>
		[NonSerialized]
		public object Tag;

		static readonly double[,] hooks = { { 0, 1 }, { 0, .5 }, { 0, 0 }, { .5, 0 }, { 1, 0 }, { 1, .5 }, { 1, 1 }, { .5, 1 } };

		public Rect3(Vector3 leftBottom, Vector3 leftTop, Vector3 rightTop)
		{
			this.leftBottom = new Vector3(leftBottom); this.leftTop = new Vector3(leftTop); this.rightTop = new Vector3(rightTop);
		}
		/// <summary>A horizontal rectangle from leftBottom, width along x and depth along y.</summary>
		public Rect3(Vector3 leftBottom, double width, double depth)
			: this(leftBottom, leftBottom + new Vector3(0, depth, 0), leftBottom + new Vector3(width, depth, 0)) { }
		public Rect3(Rect3 r) : this(r.leftBottom, r.leftTop, r.rightTop) { }

		public Vector3 RightBottom => leftBottom + (rightTop - leftTop);
		public double Width => (rightTop - leftTop).Length;
		public double Height => (leftTop - leftBottom).Length;
		public double Area => Width * Height;
		public Vector3 GetCenter() { return leftBottom.MidPoint(rightTop); }

		public Rect3 Clone() { return new Rect3(this); }
		object ICloneable.Clone() { return Clone(); }
		public void CopyValuesFrom(Rect3 r) { leftBottom.CopyValuesFrom(r.leftBottom); leftTop.CopyValuesFrom(r.leftTop); rightTop.CopyValuesFrom(r.rightTop); }
		public void CopyValuesFrom(IGeo3D g) { CopyValuesFrom((Rect3)g); }

		/// <summary>The outline leftBottom, rightBottom, rightTop, leftTop.</summary>
		public Poly3 CreatePolygon() { return new Poly3(new[] { leftBottom, RightBottom, rightTop, leftTop }, true); }

		Vector3 U => rightTop - leftTop;
		Vector3 V => leftTop - leftBottom;
		Vector3 At(double fx, double fy) { return leftBottom + U * fx + V * fy; }

		public Vector3 GetHookPoint(int i) { return At(hooks[i, 0], hooks[i, 1]); }

		/// <summary>Moves p onto the line from the opposite hook through hook i (a diagonal for corners).</summary>
		public void ProjectHookToDiagonal(int i, ref Vector3 p)
		{
			Vector3 h = GetHookPoint(i), o = At(1 - hooks[i, 0], 1 - hooks[i, 1]);
			p = new Line3(o, h).PerpendicularPoint(p);
		}

		/// <summary>Moves hook i to p while the opposite side stays; with keepAspectRatio both sides scale alike.</summary>
		public void StretchAtHook(int i, Vector3 p, bool keepAspectRatio)
		{
			double w = Width, h = Height, fx = hooks[i, 0], fy = hooks[i, 1];
			if (w < 1e-12 || h < 1e-12) return;
			Vector3 u = U / w, v = V / h, d = p - leftBottom;
			double px = Vector3.DotProduct(d, u), py = Vector3.DotProduct(d, v);
			double x0 = 0, x1 = w, y0 = 0, y1 = h;
			if (fx == 0) x0 = px; else if (fx == 1) x1 = px;
			if (fy == 0) y0 = py; else if (fy == 1) y1 = py;
			if (keepAspectRatio)
			{
				double s = fx != .5 ? (x1 - x0) / w : (y1 - y0) / h;
				if (fx == .5) { x0 = w / 2 - w * s / 2; x1 = w / 2 + w * s / 2; }
				else if (fy == .5) { y0 = h / 2 - h * s / 2; y1 = h / 2 + h * s / 2; }
				else if (fy == 0) y0 = y1 - h * s; else y1 = y0 + h * s;
			}
			Vector3 lb = leftBottom + u * x0 + v * y0;
			leftTop = leftBottom + u * x0 + v * y1;
			rightTop = leftBottom + u * x1 + v * y1;
			leftBottom = lb;
		}

		public void Translate(Vector3 t) { leftBottom.Translate(t); leftTop.Translate(t); rightTop.Translate(t); }
		public void Transform(Matrix4 m) { leftBottom.Transform(m); leftTop.Transform(m); rightTop.Transform(m); }
		public void Rotate(Vector3 center, Vector3 axis, double angle) { foreach (Vector3 p in new[] { leftBottom, leftTop, rightTop }) p.Rotate(center, axis, angle); }
	}
}
