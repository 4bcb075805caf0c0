// Stands in for the OpenGL renderer and the raytracer (Cad.CyVisu): draws the edges of the faces and the lines with GDI+.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyVisu.Collections;
using Cad.CyVisu.Public;
using Cad.CyVisu.SceneGraph;

namespace Cad.CyVisu
{
	/// <summary>A plain renderer: projects the scene through the camera and draws its edges.</summary>
	internal class Renderer : IRendererImage
	{
		IntPtr window;
		int width = 1, height = 1;
		ICameraNode lastCamera;

		public DisplayMode DisplayMode { get; set; }
		public BackgroundMode BackgroundMode { get; set; }
		public ITexture BackgroundImage { get; set; }
		public Color4 BackgroundColor { get; set; } = new Color4(1, 1, 1);
		public Color4 TopColor { get; set; } = new Color4(1, 1, 1);
		public Color4 HighColor { get; set; } = new Color4(1, 1, 1);
		public Color4 LowColor { get; set; } = new Color4(1, 1, 1);
		public Color4 BottomColor { get; set; } = new Color4(1, 1, 1);
		public bool ShowMeasurements { get; set; }
		public bool SnapPointsVisible { get; set; }
		public int SnapPointRadius { get; set; }
		public Color4 SnapPointColor { get; set; } = new Color4();
		public Color4 SnapPointHiliteColor { get; set; } = new Color4();
		public double SnapPointTransparency { get; set; }
		public Bitmap Target { get; private set; }
		public event ProgressEventFunc ProgressAbort;
		public AntialiasMode AAMode { get; set; }
		public bool AmbientOcclusion { get; set; }
		public double AmbientOcclusionIntensity { get; set; }
		public int AmbientOcclusionSamples { get; set; }
		public bool AmbientOcclusionShadowing { get; set; }
		public double AmbientOcclusionDistance { get; set; }
		public bool EnvironmentLighting { get; set; }
		public double EnvironmentLightingIntensity { get; set; }
		public int EnvironmentLightingSamples { get; set; }
		public bool EnvironmentLightingShadows { get; set; }
		public ThreadPriority Priority { get; set; }
		public bool Panorama { get; set; }
		public bool SmoothShadows { get; set; }
		public int ShadowSampleCount { get; set; }

		public void GotWindow(IntPtr handle) { window = handle; }
		public void LostWindow() { window = IntPtr.Zero; }

		public void Resize(int width, int height)
		{
			this.width = Math.Max(1, width);
			this.height = Math.Max(1, height);
		}

		public void AbortRendering() { }

		public void CopyBackgroundSettingsFrom(IRenderer r)
		{
			BackgroundMode = r.BackgroundMode;
			BackgroundImage = r.BackgroundImage;
			BackgroundColor = r.BackgroundColor;
			TopColor = r.TopColor;
			HighColor = r.HighColor;
			LowColor = r.LowColor;
			BottomColor = r.BottomColor;
		}

		/// <summary>Draws into the image Target and, when a window is attached, into the window.</summary>
		public void Render(ISceneGraph world, ICameraNode camera)
		{
			Target?.Dispose();
			Target = Draw(world, camera, width, height);
			Control c = window == IntPtr.Zero ? null : Control.FromHandle(window);
			if (c != null && c.IsHandleCreated)
				using (Graphics g = c.CreateGraphics())
					g.DrawImageUnscaled(Target, 0, 0);
		}

		/// <summary>Draws the scene; only the given rectangle is drawn over the background image.</summary>
		public void Render(ISceneGraph world, ICameraNode camera, int x1, int y1, int x2, int y2, Bitmap background)
		{
			Render(world, camera);
			if (background != null)
				using (Graphics g = Graphics.FromImage(Target))
				using (Region outside = new Region(new Rectangle(0, 0, width, height)))
				{
					outside.Exclude(Rectangle.FromLTRB(Math.Min(x1, x2), Math.Min(y1, y2), Math.Max(x1, x2), Math.Max(y1, y2)));
					g.Clip = outside;
					g.DrawImageUnscaled(background, 0, 0);
				}
			ProgressAbort?.Invoke(this, new RenderProgressEventArgs { Progress = 100 });
		}

		public Bitmap RenderToImage(ISceneGraph world, ICameraNode camera, int width, int height)
		{
			return Draw(world, camera, Math.Max(1, width), Math.Max(1, height));
		}

		Bitmap Draw(ISceneGraph world, ICameraNode camera, int w, int h)
		{
			lastCamera = camera;
			Bitmap bmp = new Bitmap(w, h);
			using (Graphics g = Graphics.FromImage(bmp))
			{
				g.Clear(ToColor(BackgroundMode == BackgroundMode.FourColors ? HighColor : BackgroundColor));
				if (BackgroundMode >= BackgroundMode.Image && BackgroundImage?.Image != null)
					g.DrawImage(BackgroundImage.Image, 0, 0, w, h);
				using (Pen pen = new Pen(Color.Black))
					foreach (SceneNode n in Nodes(world, null))
					{
						Matrix4 m = n.WorldTransform.Matrix;
						if (n is GeometryNode gn)
						{
							pen.Color = n.Material?.BaseColor != null ? ToColor(n.Material.BaseColor) : Color.Gray;
							int a = 0, b = 0, c = 0;
							for (int i = 0; i < gn.FaceCount; i++)
							{
								gn.GetFace(i, ref a, ref b, ref c);
								Vector3[] t = { Vertex(gn, a, m), Vertex(gn, b, m), Vertex(gn, c, m) };
								for (int k = 0; k < 3; k++)
									DrawLine(g, pen, camera, w, h, t[k], t[(k + 1) % 3]);
							}
						}
						foreach (ColoredLine3 l in n.Lines3D)
						{
							pen.Color = l.Color != null ? ToColor(l.Color) : Color.Black;
							pen.Width = Math.Max(1, l.Width);
							if (l.Endless)
								DrawEndless(g, pen, camera, w, h, l.Line.p1.Transformed(m), l.Line.p2.Transformed(m));
							else
								DrawLine(g, pen, camera, w, h, l.Line.p1.Transformed(m), l.Line.p2.Transformed(m));
							pen.Width = 1;
						}
					}
			}
			return bmp;
		}

		static Vector3 Vertex(GeometryNode n, int i, Matrix4 m)
		{
			Vector3 v = new Vector3();
			n.GetVertex(i, v);
			return v.Transform(m);
		}

		void DrawLine(Graphics g, Pen pen, ICameraNode camera, int w, int h, Vector3 a, Vector3 b)
		{
			Vector2 p = Project(camera, w, h, a), q = Project(camera, w, h, b);
			if (p != null && q != null && Math.Abs(p.x) + Math.Abs(q.x) + Math.Abs(p.y) + Math.Abs(q.y) < 1e6)
				g.DrawLine(pen, (float)p.x, (float)p.y, (float)q.x, (float)q.y);
		}

		/// <summary>The line through a and b without ends: across the whole image, in perspective from its vanishing point on.</summary>
		void DrawEndless(Graphics g, Pen pen, ICameraNode camera, int w, int h, Vector3 a, Vector3 b)
		{
			Axes(camera, out Vector3 r, out Vector3 u, out Vector3 f);
			Vector3 d = (b - a).Normalized();
			double df = camera.Ortho ? 0 : d.DotProduct(f), far = 4.0 * (w + h);
			Vector2 from, through;
			if (Math.Abs(df) < 1e-9)
			{
				// Parallel to the image: a straight line through both ends.
				from = Project(camera, w, h, a);
				through = Project(camera, w, h, b);
			}
			else
			{
				// Towards the camera it runs out of the image, away from it up to its vanishing point.
				double s = Scale(camera, h);
				from = new Vector2(w / 2.0 + d.DotProduct(r) / df * s, h / 2.0 - d.DotProduct(u) / df * s);
				through = Project(camera, w, h, a + d * ((1 - (a - camera.Position).DotProduct(f)) / df));
			}
			if (from == null || through == null || (through - from).Length < 1e-9)
				return;
			// Drawn within far pixels of the image's middle.
			Vector2 dir = (through - from).Normalized(), mid = new Vector2(w / 2.0, h / 2.0) - from;
			double t = mid.x * dir.x + mid.y * dir.y, t0 = Math.Abs(df) < 1e-9 ? t - far : Math.Max(0, t - far);
			if (t0 < t + far)
				g.DrawLine(pen, (float)(from.x + dir.x * t0), (float)(from.y + dir.y * t0), (float)(from.x + dir.x * (t + far)), (float)(from.y + dir.y * (t + far)));
		}

		static Color ToColor(Color4 c)
		{
			c.CopyValuesTo(out Color color);
			return color;
		}

		/// <summary>The visible nodes of the scene, without the ignored ones and what lies below them.</summary>
		static IEnumerable<SceneNode> Nodes(ISceneGraph world, ICollection<ISceneNode> ignore)
		{
			foreach (ISceneNode o in world.Objects)
				if (o is SceneNode s)
					foreach (SceneNode n in s.Descendants())
						if (n.Visible && (ignore == null || !ignore.Contains(n) && !Below(n, ignore)))
							yield return n;
		}

		static bool Below(ISceneNode n, ICollection<ISceneNode> ignore)
		{
			for (ISceneNode p = n.Parent; p != null; p = p.Parent)
				if (ignore.Contains(p))
					return true;
			return false;
		}

		#region camera
		/// <summary>The camera axes: right, up and forward.</summary>
		static void Axes(ICameraNode c, out Vector3 right, out Vector3 up, out Vector3 forward)
		{
			forward = c.Direction;
			right = Vector3.CrossProduct(forward, c.Up ?? Vector3.unitZ);
			if (right.Length < 1e-9)
				right = Vector3.CrossProduct(forward, Vector3.unitY);
			right.Normalize();
			up = Vector3.CrossProduct(right, forward).Normalized();
		}

		/// <summary>Pixels per unit: at the target distance for an orthographic camera, per unit depth otherwise.</summary>
		static double Scale(ICameraNode c, int h)
		{
			double t = Math.Tan(c.FieldOfView / 2);
			return c.Ortho ? h / (2 * t * Math.Max(1e-9, (c.Target - c.Position).Length)) : h / (2 * t);
		}

		static Vector2 Project(ICameraNode c, int w, int h, Vector3 p)
		{
			Axes(c, out Vector3 r, out Vector3 u, out Vector3 f);
			Vector3 v = p - c.Position;
			double z = v.DotProduct(f), s = Scale(c, h);
			if (!c.Ortho)
			{
				if (z < 1e-6)
					return null;
				s /= z;
			}
			return new Vector2(w / 2.0 + v.DotProduct(r) * s, h / 2.0 - v.DotProduct(u) * s);
		}

		public Vector2 WCtoDC(Vector3 point) { return lastCamera == null ? new Vector2() : Project(lastCamera, width, height, point) ?? new Vector2(); }

		public Ray GetRay(double x, double y, ICameraNode camera)
		{
			lastCamera = camera;
			Axes(camera, out Vector3 r, out Vector3 u, out Vector3 f);
			double s = Scale(camera, height), dx = (x - width / 2.0) / s, dy = (height / 2.0 - y) / s;
			return camera.Ortho ? new Ray(camera.Position + r * dx + u * dy, f) : new Ray(camera.Position, (f + r * dx + u * dy).Normalized());
		}

		public void PanBy(double dx, double dy, ISceneGraph world, ICameraNode camera)
		{
			Axes(camera, out Vector3 r, out Vector3 u, out Vector3 f);
			double s = camera.Ortho ? Scale(camera, height) : Scale(camera, height) / (camera.Target - camera.Position).Length;
			Vector3 d = r * (dx / s) - u * (dy / s);
			camera.MoveTo(camera.Position + d);
		}

		public void ZoomFactor(double factor, ISceneGraph world, ICameraNode camera)
		{
			camera.Position = camera.Target - (camera.Target - camera.Position) * factor;
		}

		public void ZoomRect(BBox2 box, ISceneGraph world, ICameraNode camera)
		{
			Vector2 c = box.GetCenter();
			PanBy(c.x - width / 2.0, c.y - height / 2.0, world, camera);
			ZoomFactor(Math.Max(box.Width / width, box.Height / height), world, camera);
		}

		/// <summary>Looks at the middle of the scene from far enough to see all of it.</summary>
		public void ShowAll(ISceneGraph world, ICameraNode camera)
		{
			lastCamera = camera;
			IBounds b = world.WorldBounds;
			if (b.Empty)
				return;
			double d = Math.Max(1e-3, (b.BoxMax - b.BoxMin).Length / 2) / Math.Sin(camera.FieldOfView / 2);
			Vector3 dir = camera.Direction;
			camera.Target = b.SphereCenter;
			camera.Position = b.SphereCenter - dir * d;
		}
		#endregion

		#region picking
		public bool PickObject(double x, double y, ISceneGraph world, ICameraNode camera, ref ISceneNode node, Vector3 hit, SnapFlags flags, int radius)
		{
			return PickObject(new Vector2(x, y), GetRay(x, y, camera), null, world, camera, ref node, hit, flags, radius);
		}

		public bool PickObject(Vector2 point, Ray ray, ISceneNode ignore, ISceneGraph world, ICameraNode camera, ref ISceneNode node, Vector3 hit, SnapFlags flags, int radius)
		{
			SnapResult r = Pick(ray, world, ignore == null ? null : new List<ISceneNode> { ignore });
			if (r == null)
				return false;
			node = r.NodeHit;
			hit.CopyValuesFrom(r.PointHit);
			return true;
		}

		public bool SnapCursor(double x, double y, ISceneGraph world, ICameraNode camera, ISceneNode ignore, SnapFlags flags, double radius, out SnapResult result)
		{
			return SnapCursor(x, y, world, camera, ignore == null ? null : new SceneNodeList { ignore }, flags, radius, out result);
		}

		/// <summary>Picks the nearest face under the point; near one of its edges (within radius pixels) the point goes onto that edge.</summary>
		public bool SnapCursor(double x, double y, ISceneGraph world, ICameraNode camera, ISceneNodeList ignore, SnapFlags flags, double radius, out SnapResult result)
		{
			result = Pick(GetRay(x, y, camera), world, ignore);
			if (result == null)
				return false;
			result.SnappedOn = SnapFlags.SnapX;
			if ((flags & SnapFlags.SnapToLine) != 0 && result.NodeHit is GeometryNode g && result.FaceHit >= 0)
			{
				int a = 0, b = 0, c = 0;
				g.GetFace(result.FaceHit, ref a, ref b, ref c);
				Matrix4 m = g.WorldTransform.Matrix;
				Vector3[] t = { Vertex(g, a, m), Vertex(g, b, m), Vertex(g, c, m) };
				Vector2 p = new Vector2(x, y);
				for (int k = 0; k < 3; k++)
				{
					Vector3 e = Vector3.PlumbPoint(t[k], t[(k + 1) % 3], result.PointHit);
					Vector2 ep = Project(camera, width, height, e);
					if (ep != null && ep.GetDistanceTo(p) <= radius)
					{
						result.PointHit = e;
						result.LineHit = new Line3(t[k], t[(k + 1) % 3]);
						result.SnappedOn = SnapFlags.SnapToLine;
						break;
					}
				}
			}
			return true;
		}

		/// <summary>Moves the source so that its nearest vertex lands on the nearest vertex of another node within radius pixels; only along the direction's axes.</summary>
		public bool SnapToSnapPoints(ISceneNode source, ISceneNodeList ignore, int radius, Vector3 direction, ISceneGraph world, ICameraNode camera)
		{
			if (!(source is SceneNode s))
				return false;
			List<ISceneNode> skip = new List<ISceneNode>(s.Descendants());
			if (ignore != null)
				skip.AddRange(ignore);
			Vector3 best = null;
			double bestDist = radius;
			foreach (SceneNode n in s.Descendants())
				foreach (Vector3 p in n.LocalPoints())
				{
					Vector3 pw = p.Transformed(n.WorldTransform.Matrix);
					Vector2 pd = Project(camera, width, height, pw);
					if (pd == null)
						continue;
					foreach (SceneNode o in Nodes(world, skip))
						foreach (Vector3 q in o.LocalPoints())
						{
							Vector3 qw = q.Transformed(o.WorldTransform.Matrix);
							Vector2 qd = Project(camera, width, height, qw);
							if (qd != null && qd.GetDistanceTo(pd) < bestDist)
							{
								bestDist = qd.GetDistanceTo(pd);
								best = qw - pw;
							}
						}
				}
			if (best == null)
				return false;
			if (direction != null)
				best = new Vector3(best.x * Math.Abs(direction.x), best.y * Math.Abs(direction.y), best.z * Math.Abs(direction.z));
			s.MoveBy(best);
			return true;
		}

		/// <summary>The nearest hit of the ray: on the faces of geometry nodes, on the bounding box of nodes with lines only.</summary>
		static SnapResult Pick(Ray ray, ISceneGraph world, ICollection<ISceneNode> ignore)
		{
			SnapResult best = null;
			double bestT = double.MaxValue;
			foreach (SceneNode n in Nodes(world, ignore))
			{
				if (!n.Selectable || n.IsInternal)
					continue;
				Matrix4 m = n.WorldTransform.Matrix;
				GeometryNode g = n as GeometryNode;
				if (g != null && g.FaceCount > 0)
				{
					int a = 0, b = 0, c = 0;
					for (int i = 0; i < g.FaceCount; i++)
					{
						g.GetFace(i, ref a, ref b, ref c);
						double t = HitTriangle(ray, Vertex(g, a, m), Vertex(g, b, m), Vertex(g, c, m));
						if (t >= 0 && t < bestT)
						{
							bestT = t;
							best = new SnapResult { NodeHit = n, FaceHit = i };
						}
					}
				}
				else if (n.Lines3D.Count > 0)
				{
					BoundingBox box = new BoundingBox();
					foreach (Vector3 p in n.LocalPoints())
						box.Add(p.Transformed(m));
					double t = HitBox(ray, box.BoxMin, box.BoxMax);
					if (t >= 0 && t < bestT)
					{
						bestT = t;
						best = new SnapResult { NodeHit = n };
					}
				}
			}
			if (best != null)
			{
				best.hit = true;
				best.PointHit = ray.origin + ray.direction * bestT;
			}
			return best;
		}

		internal static double HitTriangle(Ray ray, Vector3 a, Vector3 b, Vector3 c)
		{
			Vector3 e1 = b - a, e2 = c - a, p = ray.direction.CrossProduct(e2);
			double det = e1.DotProduct(p);
			if (Math.Abs(det) < 1e-12)
				return -1;
			Vector3 s = ray.origin - a, q = s.CrossProduct(e1);
			double u = s.DotProduct(p) / det, v = ray.direction.DotProduct(q) / det;
			return u < 0 || v < 0 || u + v > 1 ? -1 : e2.DotProduct(q) / det;
		}

		static double HitBox(Ray ray, Vector3 min, Vector3 max)
		{
			double t0 = 0, t1 = double.MaxValue;
			double[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			double[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-12)
				{
					if (o[i] < lo[i] || o[i] > hi[i])
						return -1;
					continue;
				}
				double a = (lo[i] - o[i]) / d[i], b = (hi[i] - o[i]) / d[i];
				t0 = Math.Max(t0, Math.Min(a, b));
				t1 = Math.Min(t1, Math.Max(a, b));
			}
			return t0 <= t1 ? t0 : -1;
		}
		#endregion

		public void Dispose() { Target?.Dispose(); }
	}
}
