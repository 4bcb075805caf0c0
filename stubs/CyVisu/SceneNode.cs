// Stands in for the nodes of the 3D scene graph (Cad.CyVisu): groups, faces, lights and the camera.
using System;
using System.Collections.Generic;
using Cad.CyMath;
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
		public ISceneNode Parent { get; private set; }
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

		/// <summary>A deep copy with new guids; materials are shared.</summary>
		public virtual ISceneNode Clone()
		{
			SceneNode c = (SceneNode)MemberwiseClone();
			c.GUID = Guid.NewGuid();
			c.Parent = null;
			c.transform = new Transform3D(transform);
			c.children = new List<ISceneNode>();
			c.lines = new List<ColoredLine3>(lines);
			foreach (ISceneNode ch in children)
				c.AddChild(ch.Clone());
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

		public void AddPolygons(IEnumerable<Poly3> polys)
		{
			foreach (Poly3 p in polys)
				AddPolygon(p);
		}

		internal override IEnumerable<Vector3> LocalPoints()
		{
			foreach (Vector3 p in base.LocalPoints())
				yield return p;
			foreach (Vector3 p in vertices)
				yield return p;
		}

		public override ISceneNode Clone()
		{
			GeometryNode c = (GeometryNode)base.Clone();
			c.vertices = new List<Vector3>(vertices);
			c.faces = new List<int>(faces);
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
	}

	/// <summary>A camera looking from a position at a target.</summary>
	[Serializable]
	public class CameraNode : SceneNode, ICameraNode
	{
		public Vector3 Position { get; set; } = new Vector3(-10, -10, 10);
		public Vector3 Target { get; set; } = new Vector3();
		public Vector3 Up { get; set; } = Vector3.unitZ;
		public double FieldOfView { get; set; } = 45;
		public bool Ortho { get; set; }
		public Vector3 Direction => (Target - Position).Normalized();

		/// <summary>The angle about z of the view direction, in radians.</summary>
		public double Phi => Math.Atan2(Direction.y, Direction.x);

		/// <summary>The elevation of the view direction, in radians.</summary>
		public double Psi => Math.Asin(Math.Max(-1, Math.Min(1, Direction.z)));

		/// <summary>Turns the camera about its target to the given angles.</summary>
		public void SetPhiPsi(double phi, double psi)
		{
			double d = (Target - Position).Length;
			Vector3 dir = new Vector3(Math.Cos(psi) * Math.Cos(phi), Math.Cos(psi) * Math.Sin(phi), Math.Sin(psi));
			Position = Target - dir * d;
		}

		/// <summary>Moves position and target alike, so the position lands on the given point.</summary>
		public void MoveTo(Vector3 position)
		{
			Target = Target + (position - Position);
			Position = new Vector3(position);
		}
	}
}
