// Stands in for the nodes of the 3D scene graph (Cad.CyVisu): groups, faces, lights and the camera.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyUtil.IO;
using Cad.CyMath.Geo3D;
using Cad.CyVisu.Collections;
using Cad.CyVisu.Public;
using Cad.CyVisu.SceneGraph;

namespace Cad.CyVisu
{
	/// <summary>A node of the scene: children, a transformation, lines and a material.</summary>
	[Serializable]
	public class SceneNode : IGroupNode, ITransformControl
	{
		List<ISceneNode> children = new List<ISceneNode>();
		List<ColoredLine3> lines = new List<ColoredLine3>();
		Transform3D transform = new Transform3D();

		public Guid GUID { get; set; } = Guid.NewGuid();
		public string Name { get; set; }
		public object Tag { get; set; }
		public ISceneNode Parent { get; set; }
		public ISceneNode Root => Parent == null ? this : Parent.Root;
		public bool Visible { get; set; } = true;
		public bool Selectable { get; set; } = true;
		public bool IsInternal { get; set; }
		public bool LockDispose { get; set; }
		public DropMode DropMode { get; set; }
		public IMaterial Material { get; set; }
		public Transform3D TextureTransform { get; set; }
		public List<ColoredLine3> Lines3D => lines;
		public ITransformControl TransformControl => this;
		public virtual IDisplayList DisplayList => null;
		public bool IsDisposed { get; private set; }
		[field: NonSerialized] public FileChunkList NonVisualChunks { get; set; } = new FileChunkList();
		public IMeasurement3DCollection Measures { get; private set; } = new MeasurementList();
		public bool Selected { get; set; }
		public bool IsSelected => Selected;
		public bool Highlighted { get; set; }
		public bool IsHighlighted => Highlighted;
		public bool Moveable { get; set; }
		public bool HasGhost { get; set; }
		public Vector3 GhostOffset { get; set; } = new Vector3();
		public int SolidMaterialIndex { get; set; }
		public double DefaultZ { get; set; }

		/// <summary>Whether the node is set see-through or a material below is.</summary>
		public bool Transparent
		{
			get { return transparent || Descendants().Any(n => n.Material != null && n.Material.Transparency > 0); }
			set { transparent = value; }
		}

		bool transparent;

		/// <summary>Whether there are points to snap to below.</summary>
		public bool HasSnapPoints => Descendants().Any(n => n.LocalPoints().Any());

		/// <summary>The chunks are not in the scene file; a loaded node starts with none.</summary>
		[OnDeserialized]
		void OnDeserialized(StreamingContext context) { NonVisualChunks = new FileChunkList(); }

		[Serializable]
		class MeasurementList : List<Measurement3D>, IMeasurement3DCollection { }

		public int ChildCount => children.Count;
		public ISceneNode GetChild(int index) { return children[index]; }

		public void AddChild(ISceneNode child)
		{
			if (child is SceneNode n)
			{
				n.Parent?.RemoveChild(n);
				n.Parent = this;
			}
			children.Add(child);
		}

		public void RemoveChild(ISceneNode child)
		{
			if (children.Remove(child) && child is SceneNode n)
				n.Parent = null;
		}

		public void RemoveChildren()
		{
			foreach (ISceneNode c in children.ToArray())
				RemoveChild(c);
		}

		/// <summary>The transformation of this node followed by those of its parents.</summary>
		public Transform3D WorldTransform => Parent == null ? new Transform3D(transform) : new Transform3D(transform.Matrix * Parent.WorldTransform.Matrix);

		/// <summary>The box around the own points and those of the children, in world space.</summary>
		public IBounds WorldBounds
		{
			get
			{
				BoundingBox b = new BoundingBox();
				AddBounds(b);
				return b;
			}
		}

		internal void AddBounds(BoundingBox b)
		{
			Matrix4 m = WorldTransform.Matrix;
			foreach (Vector3 p in LocalPoints())
				b.Add(p.Transformed(m));
			foreach (ISceneNode c in children)
				if (c is SceneNode n)
					n.AddBounds(b);
		}

		/// <summary>The points of the node in its own space: the lines, and the faces of a geometry node.</summary>
		internal virtual IEnumerable<Vector3> LocalPoints()
		{
			foreach (ColoredLine3 l in Lines3D)
			{
				yield return l.Line.p1;
				yield return l.Line.p2;
			}
		}

		/// <summary>This node and all below it.</summary>
		internal IEnumerable<SceneNode> Descendants()
		{
			yield return this;
			foreach (ISceneNode c in children)
				if (c is SceneNode n)
					foreach (SceneNode d in n.Descendants())
						yield return d;
		}

		public Vector3 GetWorldExtends()
		{
			IBounds b = WorldBounds;
			return b.Empty ? new Vector3() : b.BoxMax - b.BoxMin;
		}

		/// <summary>Moves the points of this node and those below so that the middle of the bounds lies at the node's origin.</summary>
		public void HardCenterObject()
		{
			IBounds b = WorldBounds;
			if (!b.Empty)
				HardTranslate(GetWorldPosition() - b.SphereCenter);
		}

		/// <summary>Moves the points of this node and those below, leaving the transformations.</summary>
		public void HardTranslate(Vector3 delta)
		{
			foreach (SceneNode n in Descendants())
				n.TransformPoints(Matrix4.Translation(delta));
		}

		/// <summary>Puts the transformation of each node below into its points and resets it.</summary>
		public void ApplyTransformToGeometry()
		{
			foreach (SceneNode n in Descendants())
			{
				n.TransformPoints(n.WorldTransform.Matrix);
				n.lines.ForEach(l => l.ParentNode = n);
			}
			foreach (SceneNode n in Descendants())
				n.transform.Reset();
		}

		internal virtual void TransformPoints(Matrix4 m)
		{
			foreach (ColoredLine3 l in lines)
			{
				l.Line.p1.Transform(m);
				l.Line.p2.Transform(m);
			}
		}

		/// <summary>Turns the faces of this node's geometry round, and of those below if recursive.</summary>
		public void RevertFaces(bool recursive = true)
		{
			foreach (SceneNode n in recursive ? Descendants() : new[] { this })
				(n as GeometryNode)?.Revert();
		}

		/// <summary>Lets nodes below with materials of equal values share one material.</summary>
		public void WeldMaterials()
		{
			List<IMaterial> kept = new List<IMaterial>();
			foreach (SceneNode n in Descendants().Where(n => n.Material != null))
			{
				IMaterial same = kept.FirstOrDefault(m => CyVisu.Material.SameValues(m, n.Material));
				if (same == null)
					kept.Add(n.Material);
				else
					n.Material = same;
			}
		}

		/// <summary>Joins equal vertices of the geometry below.</summary>
		public void WeldGeometry()
		{
			foreach (SceneNode n in Descendants())
				(n as GeometryNode)?.Weld();
		}

		/// <summary>Gives the nodes below the material of the list with the same guid.</summary>
		public void ReassignMaterials(IMaterialList materials)
		{
			foreach (SceneNode n in Descendants().Where(n => n.Material != null))
				n.Material = materials.FirstOrDefault(m => m.GUID == n.Material.GUID) ?? n.Material;
		}

		/// <summary>Adds the world points of the nodes below; with verticesOnly false the midpoints of the lines too.</summary>
		public void ExtractSnapPoints(Vector3List points, bool verticesOnly)
		{
			foreach (SceneNode n in Descendants())
			{
				Matrix4 m = n.WorldTransform.Matrix;
				foreach (Vector3 p in n.LocalPoints())
					points.Add(p.Transformed(m));
				if (!verticesOnly)
					foreach (ColoredLine3 l in n.lines)
						points.Add(l.Line.p1.MidPoint(l.Line.p2).Transformed(m));
			}
		}

		/// <summary>The nearest face of the geometry below that the ray hits; shortens the ray to the hit.</summary>
		public bool GetRayIntersection(Ray ray, ref ISceneNode node, Vector3 point, Vector3 normal, Vector2 texture, out int face)
		{
			face = -1;
			double best = ray.length;
			foreach (GeometryNode g in Descendants().OfType<GeometryNode>())
			{
				int f = g.Hit(ray, out double t);
				if (f >= 0 && t < best)
				{
					best = t;
					node = g;
					face = f;
				}
			}
			if (face < 0)
				return false;
			ray.length = best;
			point?.CopyValuesFrom(ray.origin + ray.direction * best);
			if (normal != null)
				((GeometryNode)node).GetFaceNormal(face, normal);
			return true;
		}

		public Vector3 GetWorldPosition() { return WorldTransform.Matrix.MultPoint(new Vector3()); }
		public void InvalidateBounds(bool recursive) { }
		public void InvalidateTransform(bool recursive) { }

		public void ExtractMaterials(IMaterialList list)
		{
			foreach (SceneNode n in Descendants())
				if (n.Material != null && !list.Contains(n.Material))
					list.Add(n.Material);
		}

		public void ExtractLights(ISceneNodeList list)
		{
			foreach (SceneNode n in Descendants())
				if (n is ILightNode)
					list.Add(n);
		}

		public object Clone() { return Clone(false, false); }

		/// <summary>A deep copy; materials are shared unless copied, guids are new unless kept.</summary>
		public virtual ISceneNode Clone(bool copyMaterials, bool sameGuids)
		{
			SceneNode c = (SceneNode)MemberwiseClone();
			if (!sameGuids)
				c.GUID = Guid.NewGuid();
			if (copyMaterials && Material != null)
				c.Material = Material.Clone(sameGuids);
			c.Parent = null;
			c.transform = new Transform3D(transform);
			c.children = new List<ISceneNode>();
			c.Measures = new MeasurementList();
			c.lines = new List<ColoredLine3>(lines);
			c.NonVisualChunks = NonVisualChunks.Copy();
			foreach (ISceneNode ch in children)
				c.AddChild(ch.Clone(copyMaterials, sameGuids));
			return c;
		}

		public virtual void Dispose()
		{
			if (LockDispose)
				return;
			IsDisposed = true;
			Parent?.RemoveChild(this);
			foreach (ISceneNode c in children.ToArray())
				c.Dispose();
		}

		#region ITransformControl
		public Transform3D GetTransform() { return new Transform3D(transform); }
		public void SetTransform(Transform3D t) { transform = new Transform3D(t); }
		public void SetTransform(Matrix4 m) { transform = new Transform3D(m); }
		public void Reset() { transform.Reset(); }

		public void ResetScale()
		{
			Vector3 s = new Vector3(), t = new Vector3(), r = new Vector3(), h = new Vector3();
			Matrix4.Decompose(transform.Matrix, s, t, r, h);
			transform.Scale(1 / s.x, 1 / s.y, 1 / s.z);
		}

		public void MoveBy(Vector3 delta) { transform.Move(delta); }
		public void MoveTo(Vector3 position) { transform.MoveTo(position); }
		public void Rotate(Vector3 center, Vector3 axis, double angle) { transform.Rotate(center, axis, angle); }
		public void RotateZ(Vector3 center, double angle) { transform.Rotate(center, Vector3.unitZ, angle); }
		public void RotateZ(double angle) { transform.RotateZ(angle); }
		public void Rotate(double angle) { transform.RotateZ(angle); }
		public void MoveTo(double x, double y, double z) { transform.MoveTo(x, y, z); }
		public void ScaleBy(Vector3 scale) { transform.Scale(scale.x, scale.y, scale.z); }
		public void ScaleBy(double x, double y, double z) { transform.Scale(x, y, z); }
		#endregion
	}

	/// <summary>A node holding triangles.</summary>
	[Serializable]
	public class GeometryNode : SceneNode, IGeometryNode, IDisplayList
	{
		List<Vector3> vertices = new List<Vector3>();
		List<int> faces = new List<int>();

		public override IDisplayList DisplayList => this;
		public ISceneNode SceneNode => this;
		public List<Text3DData> TextData { get; private set; } = new List<Text3DData>();

		public void GetFaceNormal(int index, Vector3 normal)
		{
			int a = 0, b = 0, c = 0;
			GetFace(index, ref a, ref b, ref c);
			normal.CopyValuesFrom(Vector3.CrossProduct(vertices[b] - vertices[a], vertices[c] - vertices[a]).Normalized());
		}

		internal override void TransformPoints(Matrix4 m)
		{
			base.TransformPoints(m);
			vertices.ForEach(v => v.Transform(m));
		}

		internal void Revert()
		{
			for (int i = 0; i < faces.Count; i += 3)
			{
				int t = faces[i + 1];
				faces[i + 1] = faces[i + 2];
				faces[i + 2] = t;
			}
		}

		internal void Weld()
		{
			List<Vector3> welded = new List<Vector3>();
			for (int i = 0; i < faces.Count; i++)
			{
				Vector3 v = vertices[faces[i]];
				int k = welded.FindIndex(w => w.NearEqual(v));
				if (k < 0)
				{
					welded.Add(v);
					k = welded.Count - 1;
				}
				faces[i] = k;
			}
			vertices = welded;
		}

		/// <summary>The index of the nearest face the ray hits in world space, and the distance; -1 when none.</summary>
		internal int Hit(Ray ray, out double distance)
		{
			Matrix4 m = WorldTransform.Matrix;
			int found = -1;
			distance = double.MaxValue;
			for (int i = 0; i + 2 < faces.Count; i += 3)
			{
				double t = Renderer.HitTriangle(ray, vertices[faces[i]].Transformed(m), vertices[faces[i + 1]].Transformed(m), vertices[faces[i + 2]].Transformed(m));
				if (t >= 0 && t < distance)
				{
					distance = t;
					found = i / 3;
				}
			}
			return found;
		}
		public int VertexCount => vertices.Count;
		public int FaceCount => faces.Count / 3;
		public void GetVertex(int index, Vector3 vertex) { vertex.CopyValuesFrom(vertices[index]); }

		public void GetFace(int index, ref int v1, ref int v2, ref int v3)
		{
			v1 = faces[3 * index];
			v2 = faces[3 * index + 1];
			v3 = faces[3 * index + 2];
		}

		public void ClearGeometry()
		{
			vertices.Clear();
			faces.Clear();
		}

		public int AddVertex(Vector3 vertex)
		{
			vertices.Add(new Vector3(vertex));
			return vertices.Count - 1;
		}

		public void AddFace(int v1, int v2, int v3) { faces.AddRange(new[] { v1, v2, v3 }); }

		/// <summary>Adds the vertex; the texture coordinates are not kept by a plain renderer.</summary>
		public int AddVertex(Vector3 vertex, Vector2 texture) { return AddVertex(vertex); }

		/// <summary>Adds a face of the last three vertices.</summary>
		public void AddFace() { AddFace(vertices.Count - 3, vertices.Count - 2, vertices.Count - 1); }

		/// <summary>Adds the polygon as a fan of triangles.</summary>
		public void AddPolygon(Poly3 poly)
		{
			if (poly == null || poly.PointCount < 3)
				return;
			int first = vertices.Count;
			foreach (Vector3 p in poly.Points)
				AddVertex(p);
			for (int i = 1; i + 1 < poly.PointCount; i++)
				AddFace(first, first + i, first + i + 1);
		}

		/// <summary>Adds the outer outline of each polygon; a plain renderer leaves out the holes.</summary>
		public void AddPolygons(IEnumerable<Poly3Ex> polys)
		{
			foreach (Poly3Ex p in polys)
				if (p.ContourCount > 0)
					AddPolygon(p[0]);
		}

		internal override IEnumerable<Vector3> LocalPoints()
		{
			foreach (Vector3 p in base.LocalPoints())
				yield return p;
			foreach (Vector3 p in vertices)
				yield return p;
		}

		public override ISceneNode Clone(bool copyMaterials, bool sameGuids)
		{
			GeometryNode c = (GeometryNode)base.Clone(copyMaterials, sameGuids);
			c.vertices = new List<Vector3>(vertices);
			c.faces = new List<int>(faces);
			c.TextData = new List<Text3DData>(TextData);
			return c;
		}
	}

	/// <summary>A light.</summary>
	[Serializable]
	public class LightNode : SceneNode, ILightNode
	{
		public bool Enabled { get; set; } = true;
		public double Intensity { get; set; } = 1;
		public double AmbientIntensity { get; set; }
		public Color4 LightColor { get; set; } = new Color4(1, 1, 1);
		public Vector3 Direction { get; set; } = Vector3.negativeUnitZ;
		public Vector3 Position { get; set; } = new Vector3();
		public double Radius { get; set; }
		public bool CastsShadows { get; set; }
		public bool CastsSmoothShadows { get; set; }
		public int ShadowSamples { get; set; } = 1;
		public double Power { get; set; } = 1;
		public double ConstantAttenuation { get; set; } = 1;
		public double LinearAttenuation { get; set; }
		public double QuadraticAttenuation { get; set; }
		public double CutoffAngle { get; set; } = 180;
		public double CutoffExponent { get; set; }
		public LightFactory Factory { get; set; }
		public bool HasPosition => Factory.Name != "Ambient" && Factory.Name != "Directional";
		public bool HasDirection => Factory.Name == "Directional" || Factory.Name == "Spot";
		public bool HasCone => Factory.Name == "Spot";
		public bool HasAmbient => Factory.Name == "Ambient";
		public bool HasDistanceAttenuation => HasPosition;
	}

	/// <summary>A camera looking from a position at a target.</summary>
	[Serializable]
	public class CameraNode : SceneNode, ICameraNode
	{
		public Vector3 Position { get; set; } = new Vector3(-10, -10, 10);
		public Vector3 Target { get; set; } = new Vector3();
		public Vector3 Up { get; set; } = Vector3.unitZ;
		/// <summary>The vertical angle of view, in radians.</summary>
		public double FieldOfView { get; set; } = Math.PI / 4;
		public bool Ortho { get; set; }
		/// <summary>The view direction; setting it moves the target, keeping the distance.</summary>
		public Vector3 Direction
		{
			get { return (Target - Position).Normalized(); }
			set { Target = Position + value.Normalized() * (Target - Position).Length; }
		}

		/// <summary>The angle about z of the view direction, in degrees.</summary>
		public double Phi
		{
			get { return Math.Atan2(Direction.y, Direction.x) * 180 / Math.PI; }
			set { SetPhiPsi(value, Psi); }
		}

		/// <summary>The elevation of the view direction, in degrees.</summary>
		public double Psi
		{
			get { return Math.Asin(Math.Max(-1, Math.Min(1, Direction.z))) * 180 / Math.PI; }
			set { SetPhiPsi(Phi, value); }
		}

		/// <summary>Turns the camera about its target to the given angles, in degrees.</summary>
		public void SetPhiPsi(double phi, double psi)
		{
			phi *= Math.PI / 180;
			psi *= Math.PI / 180;
			double d = (Target - Position).Length;
			Vector3 dir = new Vector3(Math.Cos(psi) * Math.Cos(phi), Math.Cos(psi) * Math.Sin(phi), Math.Sin(psi));
			Position = Target - dir * d;
		}

		public void MoveTo(double x, double y, double z) { MoveTo(new Vector3(x, y, z)); }

		/// <summary>Moves position and target alike, so the position lands on the given point.</summary>
		public void MoveTo(Vector3 position)
		{
			Target = Target + (position - Position);
			Position = new Vector3(position);
		}
	}
}
