using System.Collections.Generic;

using Cad.CyCore.Hatchures;
using Cad.CyCore.V2D;
using Cad.CyGUI.Drawing;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo3D;
using Cad.CySolid;

namespace Cad.CyCore.Shadowing
{
	/// <summary>
	/// Implements a base class for objects that are split into triangles for the hidden line calculation.
	/// </summary>
	internal abstract class TriangledObject
	{
		public Triangle3List faceTris;
		public Triangle3List clippedFaceTris;
		public LineProperties lineProps;
		public HatchFillProperties fillProps;
		public LineProperties clippedLineProps;
		public HatchFillProperties clippedFillProps;
		public V2DObjectBehaviorFlags objectBehaviorFlags;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public TriangledObject ()
		{
			// Both lists start empty and are never null, so derived classes can add to them
			// directly.
			faceTris = new Triangle3List ();
			clippedFaceTris = new Triangle3List ();
		}
	}

	/// <summary>
	/// Implements the triangles of a solid for the hidden line calculation.
	/// </summary>
	internal class TriangledSolid : TriangledObject
	{
		public Solid solid;
		public Poly3ExList facePolys;
		public Poly3ExList clippedFacePolys;

		/// <summary>
		/// Standard constructor.
		/// </summary>
		/// <param name="solid">The solid to split into triangles.</param>
		/// <param name="viewTrans">The view transformation applied to the solid.</param>
		public TriangledSolid (Solid solid, Matrix4 viewTrans)
		{
			this.solid = solid;
			// The solid passed in is transformed in place; the caller's instance ends up in view
			// coordinates.
			this.solid.Transform (viewTrans);

			facePolys = new Poly3ExList ();
			clippedFacePolys = new Poly3ExList ();
			// The same material argument is used for both the plain and the clipped face lists;
			// only the second flag differs.
			facePolys.AddRange (this.solid.GetFacesPolysMaterialSpecific (-4711, false));
			clippedFacePolys.AddRange (this.solid.GetFacesPolysMaterialSpecific (-4711, true));

			AddTriangles (facePolys, faceTris);
			AddTriangles (clippedFacePolys, clippedFaceTris);

			// Both lists are final after construction, so spare capacity is released.
			faceTris.TrimToSize ();
			clippedFaceTris.TrimToSize ();
		}

		private void AddTriangles (Poly3ExList polys, Triangle3List triangles)
		{
			foreach (Poly3Ex poly in polys) {
				Plane plane = poly.GetPolygonPlane ();
				// Degenerate polygons yield no plane and are skipped before tessellation.
				if (plane == null)
					continue;

				// Closed outer faces count only when their normal points toward the viewer
				// (positive z); a polygon with more than one contour counts only when its normal
				// points away. A normal with z exactly zero, an edge-on face, is dropped in both
				// cases.
				bool visible = (poly.ContourCount == 1) ? !(plane.Normal.z <= 0d) : !(plane.Normal.z >= 0d);
				if (!visible)
					continue;

				Triangle3List polyTriangles = Cad.CyVisu.Tesselator.Tesselate (poly);
				if ((polyTriangles != null) && (polyTriangles.Count > 0)) {
					// Neighbours are found over the whole tessellation of one polygon, before
					// near-zero triangles are filtered out, so adjacency still reflects the full
					// polygon.
					Cad.CyMath.HiddenLine.TriangleNeighbours.FindNeighbours (polyTriangles);
					foreach (Triangle3 triangle in polyTriangles) {
						// Every triangle, kept or not, is tagged with its source polygon so
						// hidden-line results can be traced back to the face.
						triangle.Tag = poly;
						if (!Cad.CyMath.Util.NearZero (triangle.Area)) {
							triangles.Add (triangle);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Implements a list of triangled objects.
	/// </summary>
	internal class TriangledObjectList : List<TriangledObject>
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public TriangledObjectList ()
		{
		}
	}

	/// <summary>
	/// Holds the origin of a polygon used in the hidden line calculation.
	/// </summary>
	internal class TriangleOwner
	{
		/// <summary>
		/// Records where a polygon came from; the clipped flag tells whether it belongs to the
		/// clipped face set.
		/// </summary>
		public BaseObject baseObject;
		public TriangledObject triangledObject;
		public Poly3Ex poly;
		public bool clipped;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public TriangleOwner ()
		{
		}
	}
}
