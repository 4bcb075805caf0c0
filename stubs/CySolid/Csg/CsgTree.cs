// Stands in for the construction trees of the solid modelling kernel (Cad.CySolid.Csg).
using System.Collections.Generic;
using Cad.CyMath;

namespace Cad.CySolid.Csg
{
	/// <summary>The transformations a construction node is placed by, applied in turn.</summary>
	public class Transform3DList : List<Transform3D> { }

	/// <summary>The kinds of primitives a construction tree starts from.</summary>
	public enum PrimitiveType { Cone, SWEEP }

	/// <summary>A node of a construction tree.</summary>
	public abstract class CsgNode
	{
		/// <summary>The solid of the node, placed by each transformation of the list in turn.</summary>
		public Solid ComputeSolid(Transform3DList transforms)
		{
			Solid s = CreateSolid();
			foreach (Transform3D t in transforms)
				s.Transform(t.Matrix);
			return s;
		}

		protected abstract Solid CreateSolid();
	}

	/// <summary>A cone frustum standing on the xy plane.</summary>
	public class CsgNodeCone : CsgNode
	{
		public double Height = 1, BottomRadius = 1, TopRadius;
		public int Segments = 12;

		protected override Solid CreateSolid()
		{
			Solid s = new Solid();
			s.Frustum(BottomRadius, TopRadius, Height, Segments);
			return s;
		}
	}

	/// <summary>A construction tree, started with one primitive as its root.</summary>
	public class CsgTree
	{
		public CsgTree(PrimitiveType type)
		{
			if (type == PrimitiveType.Cone)
				Root = new CsgNodeCone();
		}

		public CsgNode Root { get; }
	}
}
