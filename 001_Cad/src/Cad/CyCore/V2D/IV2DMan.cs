/*
 * Contract for inserting 2D view geometry for a BaseObject: points, segments, infinite lines,
 * rectangles, 3D and 2D polygons and ready V2D objects. Each insert takes line, marker or hatch
 * fill properties and behavior flags, and two queries return the objects containing a point and an
 * object's 2D lines.
 */
using Cad.CyUtil;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyGUI.Drawing;
using Cad.CyCore.Hatchures;

namespace Cad.CyCore.V2D
{
	public interface IV2DMan
	{
		#region Public Methods

		void InsertPoint(BaseObject baseObject, Vector3 point, MarkerProperties markerProps,V2DObjectBehaviorFlags objectBehaviorFlags);
		void InsertLineSegment(BaseObject baseObject, Vector3 point1, Vector3 point2, LineProperties lineProps, V2DObjectBehaviorFlags objectBehaviorFlags);
		/// <summary>
		/// Works like the 3D overload, but with Vector2 end points.
		/// </summary>
		void InsertLineSegment(BaseObject baseObject, Vector2 point1, Vector2 point2, LineProperties lineProps, V2DObjectBehaviorFlags objectBehaviorFlags);
		void InsertInfiniteLine(BaseObject baseObject, Vector3 point1, Vector3 point2, LineProperties lineProps, V2DObjectBehaviorFlags objectBehaviorFlags);
		/// <summary>
		/// The rectangle is given by four explicit corners, so it need not be axis-aligned.
		/// </summary>
		void InsertRect(BaseObject baseObject,
										Vector3 pt1, Vector3 pt2, Vector3 pt3, Vector3 pt4,
										LineProperties lineProps, HatchFillProperties fillProps,
			V2DObjectBehaviorFlags objectBehaviorFlags);
		void InsertPoly3Ex(BaseObject baseObject, Poly3Ex poly, LineProperties lineProps, HatchFillProperties fillProps,
			V2DObjectBehaviorFlags objectBehaviorFlags);
		void InsertPoly2Ex(BaseObject baseObject, Poly2Ex poly, LineProperties lineProps, HatchFillProperties fillProps,
			V2DObjectBehaviorFlags objectBehaviorFlags);
		void InsertV2DObject(BaseObject baseObject, V2DObject v2dObject);
    Cad.CyCore.Collections.V2DObjectCollList V2DObjectsContainingPoint( ViewMap2D viewMap, Vector2 point );
		Cad.CyMath.Collections.Line2List Get2DLines( BaseObject baseObject );


		#endregion
	}
}
