using System;
using System.Drawing;
using System.Windows.Forms;
using Cad.CyUtil;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyGUI;
using Cad.CyCore.Collections;
using Cad.CyCore.Tools;
using Cad.CyCore.V2D;
using Cad.CyVisu.Public;
using Cad.CyVisu.Collections;

namespace Cad.CyCore
{
	#region class SnapData

	/// <summary>
	/// Holds the result of a snapping operation.
	/// </summary>
	public class SnapData : IComparable
	{	
		/// <summary>
		/// Initializes a new instance of the <see cref="SnapData"/> class.
		/// </summary>
		/// <param name="distance">The distance.</param>
		/// <param name="snapPoint">The snap point.</param>
		/// <param name="snapType">Type of the snap.</param>
		public SnapData(double distance, Vector2 snapPoint, SnapType snapType)
		{
			
			snapType_ = snapType;
			distance_ = distance;
			// The caller's vector is copied, so later changes to the argument do not move the
			// stored snap point.
			snapPoint_ = new Vector2(snapPoint);
			// World-space data, line, plane and objects start unset; the snapping code fills in
			// only what applies to the snap type found.
			snapPointWC_ = null;
			snapLine_ = null;
			snapLineWC_ = null;
			snapObject_ = null;
			snapObject3D_ = null;
		}
		
		#region Attributes

		private double distance_;
		private Vector2 snapPoint_;
		private Vector3 snapPointWC_;
		private Line2 snapLine_;
		private Line3 snapLineWC_;
		private Plane snapPlane_;
		private SnapType snapType_;
		private V2DObject snapObject_;
		private ISceneNode snapObject3D_;
		private int snapObject3DTriangleID_;

		#endregion

		/// <summary>
		/// Defines possible snap types
		/// </summary>
		public enum SnapType
		{
			///<summary>There is a point to snap to.</summary>
			Point,
			
			///<summary>There is a line to snap to.</summary>
			Line,
			
			///<summary>There is an intersection of two lines to snap to.</summary>
			Intersection,
			
			///<summary>There is a plane to snap to.</summary>
			Plane,

			///<summary>There is an intersection of two lines that the snapping found by itself.</summary>
			AutomaticIntersection
		};
		
		/// <summary>
		/// This is the type of the snapping.
		/// </summary>
		/// <value></value>
		public SnapType Type
		{
			get { return snapType_; }
			set { snapType_ = value; }
		}
		
		/// <summary>
		/// This is the square of the distance to the snapped point.
		/// </summary>
		/// <value></value>
		public double Distance
		{
			// Comparisons and sorting use this value, so all entries in one list must hold the
			// same kind of distance (squared) to rank correctly.
			get { return distance_; }
			set { distance_ = value; }
		}
		
		/// <summary>
		/// This is the snapped point.
		/// It can be used to snap to the nearest line, point, ... 
		/// </summary>
		/// <value></value>
		public Vector2 SnapPoint
		{
			// Setting null is ignored, so the property keeps its last non-null value; the same
			// holds for the other geometry setters.
			get { return snapPoint_; }
			set { if ( value != null)
					snapPoint_ = value; }
		}
		
		/// <summary>
		/// This is the snapped point in world coordinates.
		/// </summary>
		/// <value></value>
		public Vector3 SnapPointWC
		{
			get { return snapPointWC_; }
			set { if ( value != null) 
					snapPointWC_ = value; }
		}
		
		/// <summary>
		/// This line goes through the view coordinates of the
		/// point which supposed to be snapped.
		/// </summary>
		/// <value></value>
		public Line2 SnapLine
		{
			get { return snapLine_; }
			set { if ( value != null ) 
					snapLine_ = value; }
		}
		
		/// <summary>
		/// This line goes through the world coordinates 
		/// of the point which supposed to be snapped.
		/// </summary>
		/// <value></value>
		public Line3 SnapLineWC
		{
			get { return snapLineWC_; }
			set { if ( value != null) 
				snapLineWC_ = value; }
		}
		
		/// <summary>
		/// This is the plane the point is snapped to.
		/// </summary>
		/// <value></value>
		public Plane SnapPlane
		{
			get { return snapPlane_; }
			set { if ( value != null) 
				snapPlane_ = value; }
		}
		
		/// <summary>
		/// Gets or sets the snap object.
		/// </summary>
		/// <value>The snap object.</value>
		public V2DObject SnapObject
		{
			get { return snapObject_; }
			set { snapObject_ = value; }
		}
		
		/// <summary>
		/// Gets or sets the snap object3 D.
		/// </summary>
		/// <value>The snap object3 D.</value>
		public ISceneNode SnapObject3D
		{
			get { return snapObject3D_; }
			set { snapObject3D_ = value; }
		}

		/// <summary>
		/// Gets or sets the snap object3 D triangle ID.
		/// </summary>
		/// <value>The snap object3 D triangle ID.</value>
		public int SnapObject3DTriangleID
		{
			get { return snapObject3DTriangleID_; }
			set { snapObject3DTriangleID_ = value; }
		}

		/// <summary>
		/// Gets the snap triangles3 D.
		/// </summary>
		/// <returns></returns>
		public Triangle3List GetSnapTriangles3D()
		{
			// Without a 3D node there is no display list to read the triangle from.
			if ( snapObject3D_ == null)
				return null;

			Vector3 v0 = new Vector3();
			Vector3 v1 = new Vector3();
			Vector3 v2 = new Vector3();
			Vector3 vNormal = new Vector3();
			int iVertexID0 = 0;
			int iVertexID1 = 0;
			int iVertexID2 = 0;

			IDisplayList iDisplayList = snapObject3D_.DisplayList;

			// The picked triangle is read in the node's own coordinate system; it is moved to
			// world coordinates only where it is added to the result.
			iDisplayList.GetFace( snapObject3DTriangleID_, ref iVertexID0,
				ref iVertexID1, ref iVertexID2);
			iDisplayList.GetVertex( iVertexID0, v0);
			iDisplayList.GetVertex( iVertexID1, v1);
			iDisplayList.GetVertex( iVertexID2, v2);

			Triangle3 snapTriangle = new Triangle3( v0, v1, v2); // in node cs

			// A degenerate picked triangle (area below 1e-8) yields null rather than an empty
			// list.
			if ( snapTriangle.Area < 1.0e-8)
				return null;

			Triangle3List snapTriangles = new Triangle3List();

			// Above 5000 faces only the picked triangle is returned, so the per-face scan below
			// stays bounded on large meshes.
			if ( iDisplayList.FaceCount > 5000)
			{
				snapTriangle.Transform( snapObject3D_.WorldTransform.Matrix);
				snapTriangles.Add( snapTriangle);
				return snapTriangles; // belongs to a body, e.g. a brick
			}

			// Face normals are read in node cs, so they are compared with the picked face's
			// normal in node cs.
			Vector3 vSnapNormal = new Vector3();
			iDisplayList.GetFaceNormal( snapObject3DTriangleID_, vSnapNormal);

			// grid
			for ( int faceIndex = 0; faceIndex < iDisplayList.FaceCount; faceIndex++)
			{
				// The rest of the code gathers every face coplanar with the snap plane; snapPlane_
				// must be set here, because it is dereferenced without a check.
				iDisplayList.GetFaceNormal( faceIndex, vNormal);

				if ( vNormal.NearEqual( vSnapNormal))
				{
					iDisplayList.GetFace( faceIndex, ref iVertexID0, ref iVertexID1, ref iVertexID2);
					iDisplayList.GetVertex( iVertexID0, v0);
					iDisplayList.GetVertex( iVertexID1, v1);
					iDisplayList.GetVertex( iVertexID2, v2);

					Triangle3 subTriangle = new Triangle3( v0, v1, v2);
					subTriangle.Transform( snapObject3D_.WorldTransform.Matrix);

					// A matching normal alone also matches parallel faces in other planes, so one
					// vertex must also lie on the plane itself.
					bool isInPlane = snapPlane_.Project( subTriangle.p1).NearEqual( subTriangle.p1);

					// Near-zero-area faces are dropped, so the list may come back empty even
					// though the picked triangle was valid.
					if ( subTriangle.Area > 1.0e-8 && isInPlane)
					{
						snapTriangles.Add( subTriangle);
					}
				}
			}

			
			return snapTriangles;
		}

		/// <summary>
		/// Gets the snap face3 D.
		/// </summary>
		/// <returns></returns>
		public Poly3 GetSnapFace3D()
		{
			// The plane is checked here because GetSnapTriangles3D relies on it when scanning
			// faces.
			if ( snapObject3D_ == null || snapPlane_ == null)
				return null;

			Triangle3List snapTriangles = GetSnapTriangles3D();

			if ( snapTriangles == null)
				return null;
			
			return snapTriangles.CreatePolygon( snapPlane_);
		}


		/// <summary>
		/// Implements the operator &lt;.
		/// </summary>
		/// <param name="snapData1">The snap data1.</param>
		/// <param name="snapData2">The snap data2.</param>
		/// <returns>The result of the operator.</returns>
		public static bool operator < (SnapData snapData1, SnapData snapData2)
		{
			// Both operands must be non-null; a null side throws a NullReferenceException rather
			// than comparing.
			return (snapData1.distance_ < snapData2.distance_);
		}

		/// <summary>
		/// Implements the operator &lt;=.
		/// </summary>
		/// <param name="snapData1">The snap data1.</param>
		/// <param name="snapData2">The snap data2.</param>
		/// <returns>The result of the operator.</returns>
		public static bool operator <= ( SnapData snapData1, SnapData snapData2)
		{
			return ( snapData1.distance_ <= snapData2.distance_);
		}
		
		/// <summary>
		/// Implements the operator &gt;.
		/// </summary>
		/// <param name="snapData1">The snap data1.</param>
		/// <param name="snapData2">The snap data2.</param>
		/// <returns>The result of the operator.</returns>
		public static bool operator > ( SnapData snapData1, SnapData snapData2)
		{
			return ( snapData1.distance_ > snapData2.distance_);
		}

		/// <summary>
		/// Implements the operator &gt;=.
		/// </summary>
		/// <param name="snapData1">The snap data1.</param>
		/// <param name="snapData2">The snap data2.</param>
		/// <returns>The result of the operator.</returns>
		public static bool operator >= ( SnapData snapData1, SnapData snapData2)
		{
			return ( snapData1.distance_ >= snapData2.distance_);
		}

		/// <summary>
		/// This instance can compare to another SnapData-instance.
		/// </summary>
		/// <param name="obj">This is the other SnapData-instance.</param>
		/// <returns>An int value holding the comparison result.</returns>
		public int CompareTo( object obj)
		{
			if ( obj is SnapData)
			{
				SnapData snapData = ( SnapData) obj;
				// Ranking is by distance only, so two entries of different snap types at equal
				// distance compare as 0.
				return this.distance_.CompareTo( snapData.distance_);
			}

			// Comparing with null or any non-SnapData object throws instead of ordering it.
			throw new BaseArgumentException( "object is not a SnapData-instance", "obj");
		}
	}

	#endregion SnapData
}
