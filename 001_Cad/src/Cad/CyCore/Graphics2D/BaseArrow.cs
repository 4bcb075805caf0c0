using System;
using System.Runtime.Serialization;
using Cad.CyCore.V2D;
using Cad.CyGUI.Base;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using static Cad.CyMath.Util;
using Cad.CyUtil;
using Cad.CyUtil.Attributes;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Graphics2D;

/// <summary>
/// Provides the ability to display an arrow in 2D-views.
/// </summary>
[Serializable]
[ClassVersion(BaseArrow.CurrentVersion)]
public class BaseArrow : BaseObject, IGrapics2DElement, IToggleOffsetProvider, IReshapeable
{
	/// <summary>
	/// Holds the arrow polygon.
	/// </summary>
	private Poly3 poly;
	
	/// <summary>
	/// Holds the current version of this class.
	/// </summary>
	private const int CurrentVersion = 2;

	#region Constructor

	/// <summary>
	/// Initializes a new instance of the <see cref="BaseArrow"/> class. 
	/// </summary>
	/// <param name="doc">The <see cref="Document"/> to which this object belongs.</param>
	/// <param name="viewSpecific">Value indicating whether the object is view specific.</param>
	/// <param name="poly">The arrow shape.</param>
	/// <param name="properties">Holds the 2D representation.</param>
	public BaseArrow(Document doc, bool viewSpecific, Poly3 poly, BaseArrowProperties properties) : base(doc)
	{
		// Set the object version.
		ObjectVersion = CurrentVersion;

		// First copy the given polygon for later usage.
		this.poly = new Poly3( poly);

		// Move the transformation to the center of the polygon because it defines the arrow's center of rotation.
		this.transformation.Move( poly.GetCenter());

		// Now add the given properties.
		objectProps.Add( ( properties.Clone()) as BaseArrowProperties);

		// Is the object view specific?
		objectViewSpecific = viewSpecific;
	}

	/// <summary>
	/// Copy constructor to create a deep copy of another <see cref="BaseArrow"/> object.
	/// </summary>
	/// <param name="source">The other object to create a copy fron.</param>
	public BaseArrow(BaseArrow source) : base(source)
	{
		// Clone the polygon so the copy and the source never share one point list; moving one must
		// not move the other.
		this.poly = (Poly3) source.poly.Clone();
	}

	/// <summary>
	/// Implements a constructor to load serialized (deserialized) objects.
	/// </summary>
	/// <param name="info">The serialization information.</param>
	/// <param name="context">The streaming context.</param>
	public BaseArrow(SerializationInfo info, StreamingContext context) : base(info, context)
	{
		// The key "Poly" must match the one written in GetObjectData.
		poly = (Poly3)info.GetValue("Poly", typeof(Poly3));
	}

	/// <summary>
	/// Overrides 'BaseObject.OnAppliedData'. Responsible for updating the 'poly' object which represents the arrow.
	/// </summary>
	/// <param name="eventArgs">The event data.</param>
	protected override void OnAppliedData( AppliedDataEventArgs eventArgs)
	{
		// First call base method.
		base.OnAppliedData(eventArgs);

		// Update arrow polygon.
		UpdatePolygon();
	}

	/// <summary>
	/// Rebuilds the outline from the properties in place. A straight arrow gives 7 points and an
	/// angled one 9. UpdateArrowPoints and GeometricData tell the two apart by that count.
	/// </summary>
	private void UpdatePolygon()
	{
		// Without arrow properties the polygon keeps its old points.
		if (this.objectProps[0] is not BaseArrowProperties arrProps)
			return;

		Poly2 p;
		// A null angle point selects the straight arrow.
		if (arrProps.AnglePoint == null)
		{
			p = GetArrowPoly2D(arrProps, arrProps.StartPoint, arrProps.EndPoint);
		}
		else
		{
			p = GetArrowPoly2D(arrProps, arrProps.StartPoint, arrProps.AnglePoint, arrProps.EndPoint);
		}

		// The list is cleared and refilled rather than replaced, so a Poly3 obtained through
		// Polygon keeps showing the current outline.
		this.poly.Points.Clear();
		foreach (Vector2 pt in p.Points)
		{
			// The 2D outline lies in the plane z = 0.
			this.poly.Points.Add(new Vector3(pt.x, pt.y, 0.0));
		}
	}

	#endregion

	#region Clone and CloneUndo

	/// <summary>
	/// Creates a deep copy of this object.
	/// </summary>
	/// <returns>A deep copy of this object.</returns>
	public override object Clone()
	{
		// A clone is a new object and gets its own guid.
		return new BaseArrow(this) {objectGuid = Guid.NewGuid()};
	}
	
	/// <summary>
	/// Creates a deep copy of this object for undo purposes.
	/// </summary>
	/// <returns>A deep copy of this object.</returns>
	public override object CloneUndo()
	{
		// Unlike Clone, the undo copy keeps this object's guid.
		return new BaseArrow(this);
	}

	#endregion

	#region UpdateModified

	/// <summary>
	/// Updates this object after it has been modified. This method will be called by the data manager when this object has been modified.
	/// </summary>
	/// <param name="eventArgs">The event data.</param>
	public override void UpdateModified( BaseObjectEventArgs eventArgs)
	{
		/* Nothing to do here. */
	}

	#endregion

	#region Insert representations

	/// <summary>
	/// Provides the ability to insert a 2D representation into the given viewmanager.
	/// </summary>
	/// <param name="viewMan">The viewmanager in which the representation should be insert.</param>
	public override void Insert2DRep( ViewMan2D viewMan)
	{
		// Check for valid viewmanager.
		if ( ( !this.IsViewSpecific) && ( !( viewMan is ViewManTopView)))
			return;

		// Get the representation from the object plugin.
		if ( this.objectProps[0] is not BaseArrowProperties arrProps)
			return;
		
		// In case of sectional view.
		if (viewMan is ViewManSection man)
		{
			// Insert this object as polygon into the given viewmanager.
			man.InsertPoly3NoClip( this, this.poly, arrProps.LineProps , arrProps.FillProps , V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable);
			// Return so a section view does not also receive the insertion below.
			return;
		}

		// In case of 2D-view.
		viewMan.InsertPoly3( this, this.poly, arrProps.LineProps , arrProps.FillProps , V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable);
	}

	/// <summary>
	/// Provides the ability to insert a 3D representation into the given viewmanager.
	/// </summary>
	/// <param name="viewMan">The viewmanager in which the representation should be insert.</param>
	public override void Insert3DRep( ViewMan3D viewMan)
	{
	}

	#endregion

	#region Transformations

	/// <summary>
	/// Overrides <see cref="BaseObject.GetPoly2D(ViewMan2D)"/>.
	/// Provides access to the 2D polygon which represents this object depending on the given <see cref="ViewMan2D"/> type.
	/// </summary>
	/// <param name="viewMan">The viewmanager which defines the type of the 3D-view.</param>
	/// <returns>The corresponding polygon in Poly2 type.</returns>
	public override Poly2 GetPoly2D(ViewMan2D viewMan)
    {
        // Without a view manager, or in the top view, the stored world polygon is projected onto
        // XY as it is.
        if ( viewMan == null || viewMan is ViewManTopView)
            return new(this.poly, AxisType.XY);
		
        // Section views first convert the world polygon into the view manager's coordinates.
        if (viewMan is ViewManSection)
            return new(viewMan.WCtoViewManC(this.poly), AxisType.XY);
		
        return base.GetPoly2D(viewMan);
    }

    /// <summary>
	/// Moves this object into the specified distance - relative to the world coordinate system.
	/// </summary>
	/// <param name="translation">The distance by which the object should be moved.</param>
	/// <param name="createUndoEntry"><see langword="true"/> to create an undo entry for the transformation, <see langword="false"/> otherwise.</param>
	public override void Move( Vector3 translation, bool createUndoEntry)
	{
		// Do translation.
		base.Move( translation, createUndoEntry);

		// Transform the geometric data as well.
		this.poly.Translate( translation);

		// Move 2D representation as well.
		Props2D.StartPoint.Translate( new Vector2( translation));
		Props2D.EndPoint.Translate( new Vector2( translation));
		Props2D.AnglePoint?.Translate(new Vector2(translation));

		// For an angled arrow the property points are recomputed from the moved outline. For a
		// straight one (7 points) nothing changes here.
		UpdateArrowPoints();
	}

    /// <summary>
	/// Rotates this object around the specified <paramref name="center"/> point by the specified angle.
	/// The axis ist defined by the corresponding <paramref name="axis"/> vector.
	/// </summary>
	/// <param name="center">The center of the rotation.</param>
	/// <param name="axis">The rotation axis.</param>
	/// <param name="angle">The angle in degree by which the object should be rotated.</param>
	/// <param name="createUndoEntry"><see langword="true"/> to create an undo entry for the transformation, <see langword="false"/> otherwise.</param>
	public override void Rotate( Vector3 center, Vector3 axis, double angle, bool createUndoEntry)
	{
		// Do rotation.
		base.Rotate(center, axis, angle, createUndoEntry);

		// Transform the geometric data as well.
		this.poly.Rotate(center, axis, angle);

		// Update fillprops as well.
		this.Props2D.FillProps.Rotation -= angle;

		// Rotate 2D representation as well.
		this.Props2D.StartPoint.Rotate(new Vector2(center), -angle);
		this.Props2D.EndPoint.Rotate(new Vector2(center), -angle);
		// Only angled arrows have an angle point.
		this.Props2D.AnglePoint?.Rotate(new Vector2(center), -angle);
		
		// Update the arrow points
		UpdateArrowPoints();
	}

    /// <summary>
	/// Transforms the object by the given <see cref="Matrix4"/>.
	/// </summary>
	/// <param name="matrix">The transformation matrix.</param>
	/// <param name="createUndoEntry"><see langword="true"/> to create an undo entry for the transformation, <see langword="false"/> otherwise.</param>
	public override void Transform( Matrix4 matrix, bool createUndoEntry)
	{
		// Call base method.
        base.Transform(matrix, createUndoEntry);

		// Transform poly.
		this.poly.Transform( matrix);

		// Have to update the 2D representation as well.
		UpdateArrowPoints();

		// A straight arrow reads its start and head tip back from the transformed outline.
		if (this.poly.PointCount == 7 && this.Props2D is BaseArrowProperties arrProps)
		{
			arrProps.StartPoint = new Vector2(this.poly.Points[0].MidPoint(this.poly.Points[6]));
			arrProps.EndPoint = new Vector2(this.poly.Points[3]);
		}
	}

    #endregion

    #region Reshaping

    /// <summary>
    ///  Reshapes the object regarding the given reshape data.
    /// </summary>
    /// <param name="reshapeData">The new geometric data for reshaping.</param>
    /// <param name="createUndoEntry"><see langword="true"/> to create undo entry for the reshaping, <see langword="false"/> otherwise.</param>
	public override void Reshape( BaseObjectEventDataReshaped reshapeData, bool createUndoEntry)
	{
		#region Get FEP properties
		
		// Reshape sets the property points from the new geometry, then rebuilds the outline from
		// them.
		var props = this.Props2D;
		
		#endregion
		
		Line3 l = reshapeData.newGeo as Line3;
		
		if (l != null)
		{
			// A line sets only start and end; an existing angle point is kept.
			props.StartPoint = new Vector2(l.p1);
			props.EndPoint = new Vector2(l.p2);
		}
		else
		{
			Poly3 p = reshapeData.newGeo as Poly3;
			if (p != null)
			{
				// The polygon needs at least two points. Its second point becomes the angle point,
				// and any points between the second and the last are ignored.
				props.StartPoint = new Vector2(p.FirstPoint);
				props.AnglePoint = new Vector2(p.Points[1]);
				props.EndPoint = new Vector2(p.LastPoint);
			}
		}
		
		// This also runs when the geometry is neither Line3 nor Poly3, rebuilding from unchanged
		// properties.
		UpdatePolygon();
	}
    
    #endregion

    #region IMutableFigureProvider

    /// <summary>
	/// Indicates whether the object is mutable by the specified modification.
	/// </summary>
	/// <param name="modification">The 'modification' to check.</param>
	/// <returns><see langword="true"/> if the object is at least partly mutable, <see langword="false"/> if it is not mutable at all.</returns>
	public override bool IsMutableBy(Modifications modification)
	{
		// Rotations about the X, Y or Z axis are refused; every other modification is accepted.
		if (modification.AnyFlagsSet(Modifications.RotateX | Modifications.RotateY | Modifications.RotateZ))
			return false;
		
		return true;
	}

	#endregion

	#region IObjectNameProvider

	/// <summary>
	/// Gets the type name.
	/// </summary>
	/// <param name="nameCase">Identifies the grammatical case of the name to return.</param>
	/// <returns>The type name.</returns>
	public override string GetTypeName(TypeNameCase nameCase)
	{
		// Generic and any unlisted case fall through to the singular name.
		switch (nameCase)
        {
            case TypeNameCase.Generic:
				break;
			case TypeNameCase.Plural:
					return Resources.Strings.strArrowPlural;
			case TypeNameCase.Genitive:
					return Resources.Strings.strArrowGenitive;
        }

		return Resources.Strings.strArrowSingular;
	}

	#endregion

	#region IReshapeable stuff

	/// <summary>
	/// Gets a value indicating whether this object could be modified by the specified 'modification'.
	/// </summary>
	/// <param name="modification">The modification to check.</param>
	/// <returns><see langword="true"/> if the object could at least partly be modified, <see langword="false"/> otherwise.</returns>
	public bool IsModifiableBy( ReshapeModifications modification)
	{
		// Check for "resize".
		if (modification.AnyFlagsSet(ReshapeModifications.Resize | ReshapeModifications.PointInsertion |
			ReshapeModifications.PointDeletion | ReshapeModifications.EdgeTranslation | ReshapeModifications.EdgesTranslation))
			return false;

		// An object is always mutable by point modifying.
		return true;
	}

	/// <summary>
	/// Hints the need for reshape objects in 3D-views
	/// </summary>
	public bool AlwaysReshape3D { get; }

	/// <summary>
	/// Hints the ability for numeric modifications
	/// </summary>
	public bool AllowsNumericModifications => false;

	/// <summary>
	/// Requests offsets to be used for a reshape operation.
	/// </summary>
	/// <param name="toggleOffsets">The toggle offsets.</param>
	/// <param name="modification">The modification for which offsets are requested.</param>
	/// <returns>Returns a value indicating whether specialized scaling could be possible.</returns>
	public bool AddToggleOffsets(Vector3List toggleOffsets, Modifications modification)
	{
		// There is one offset per outline vertex, pointing from the vertex to the polygon center.
		// Center (0,0,0) and vertex (2,1,0) give (-2,-1,0).
		Vector3 center = this.poly.GetCenter();			// Get center of the curve
		foreach (Vector3 pt in this.poly.Points)			// Iterate through all vertices
		{
			toggleOffsets.Add(center - pt);	// Use toggle offset with vertex orientation as center orientation
		}

		return true;
	}

	/// <summary>
	/// Transforms the given toggle offset.
	/// </summary>
	/// <param name="toggleOffset">The toggle offset to transform.</param>
	public void TransformToggleOffset(Vector3 toggleOffset)
	{
		// all toggle offsets are constant because of associative scaling ==> no need to transform
	}

	#endregion

	#region ISerializable Members

	/// <summary>
	/// Implements the <see cref="ISerializable.GetObjectData"/> interface method.
	/// Populates a passed <see cref="SerializationInfo"/> with all the data needed to recreate an instance of this type.
	/// </summary>
	/// <param name="info">The serialization data.</param>
	/// <param name="context">The streaming context.</param>
	public override void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		base.GetObjectData(info, context);
		// The key must match the deserialization constructor.
		info.AddValue("Poly", this.poly);
	}

    /// <summary>
    /// Implements OnDeserializationFinished method.
    /// </summary>
    public override void OnDeserializationFinished()
    {
        base.OnDeserializationFinished();

        var props = this.Props2D;
        // Only objects saved before version 2 are upgraded; without arrow properties there is
        // nothing to adjust.
        if (props == null || this.ObjectVersion >= CurrentVersion)
            return;

        // Original versions did not include ArrowHeightHead in the arrow outline.
        Line2 l = (props.AnglePoint == null) ? new Line2(props.StartPoint, props.EndPoint) : new Line2(props.AnglePoint, props.EndPoint);
        // A segment shorter than 1e-05 has no direction, so the end point is left alone.
        if (l.Length > 1e-05)
        {
            // The outline is built with the head tip on EndPoint, so older data moves its end out
            // by the head height along the last segment. From (0,0) to (10,0) with head height 2,
            // the end becomes (12,0).
            l.Extend(0, props.HeightArrowHead);
            props.EndPoint.CopyValuesFrom( l.p2);
            UpdatePolygon();
        }
    }

	#endregion

	public void RotateInViewPlane(Vector3 center, double angle)
	{
	}

	/// <summary>
	/// Gets the FEP properties.
	/// </summary>
    [AssignableProperty( typeof(ResourceHelper), "strProps2D", AssignablePropertyType.NotLocalizable)]
    public BaseArrowProperties Props2D => this.objectProps.GetTypedObject(typeof (BaseArrowProperties)) as BaseArrowProperties;

	/// <summary>
	/// Gets the arrow polygon.
	/// </summary>
	public Poly3 Polygon => this.poly;
	
	/// <summary>
	/// Gets geometric data of the object.
	/// </summary>
	public IGeo3D GeometricData
	{
		get
		{
			var props = this.Props2D;

            // Seven points means a straight arrow; index 3 is the head tip.
            if (this.poly.Points.Count == 7)
            {
                // Create a line from arrow start to arrow end
                return new Line3(new Vector3(props.StartPoint), new Vector3(this.poly.Points[3]));
            }
			
            // Create a curve from arrow start to arrow end
			Poly3 p = new Poly3();
			// Nine points: the start, the angle point and the head tip at index 4 form the curve.
			p.Points.Add(new Vector3(props.StartPoint));
			p.Points.Add(new Vector3(props.AnglePoint));
			p.Points.Add(new Vector3(this.poly.Points[4]));
			return p;
		}
	}

	/// <summary>
	/// Fewer than three points define no plane, so null is returned.
	/// </summary>
	public Plane ReshapePlane => this.poly.PointCount < 3 ? null : this.poly.GetPolygonPlane();

	/// <summary>
	/// Determines whether this object is reshapeable using 3 simple edits
	/// </summary>
	public bool IsReshapeableNumeric => false;

	/// <summary>
	/// Gets or sets the allowed views. This value specifies in which views the reshaping can happen.
	/// </summary>
	public AllowedReshapeViews AllowedViews
	{
		// Reshaping is offered in 2D views only; assignments are ignored.
		get => AllowedReshapeViews.View2D;
		set {}
	}

	public bool ResizeAtOnce => false;

	#region Private methods

	/// <summary>
	/// Updates the <see cref="Props2D"/>' properties by getting the arrow path defined by the polygon.
	/// </summary>
	private void UpdateArrowPoints()
	{
		BaseArrowProperties arrProps = this.objectProps[0] as BaseArrowProperties;

		// Only the 9-point angled outline is read back; a straight arrow keeps its property
		// points.
		if (arrProps == null || this.poly.PointCount == 7)
			return;
		
		// Opposite outline points are averaged. Points 0 and 8 are the shaft corners at the start,
		// 1 and 7 the two bend corners, and 2 and 6 the shaft corners at the base of the head.
		// EndPoint is taken from point 4, the head's tip.
		arrProps.StartPoint = new Vector2(poly.Points[0].MidPoint(poly.Points[8]));
		arrProps.AnglePoint = new Vector2(poly.Points[1].MidPoint(poly.Points[7]));
		arrProps.EndPoint = new Vector2(poly.Points[4]);
	}

	/// <summary>
	/// Builds the closed arrow outline: p1 to p2 for a straight arrow, or p1 over the angle point
	/// p2 to p3. Returns an empty polygon when props is null.
	/// </summary>
	public static Poly2 GetArrowPoly2D(BaseArrowProperties props, Vector2 p1, Vector2 p2, Vector2 p3 = null)
	{
		// Calculate the polygon representing the arrow.
		Poly2 arrPoly = new Poly2();

		// Check for parameters.
		if (props == null)
			return arrPoly;
				
		// Get each part of the arrow - the body.
		double width = 0.5 * props.Width;
				
		// Check whether there's a angle point.
		if (p3 == null)
		{
			// Create shortcut for the main direction of the arrow.
			Line2 mainDir = new Line2(p1, p2);
					
			// The shaft is shortened by the head height so the tip lands on the given end.
			// Example: (0,0) to (10,0), width 2, head height 3, head width 4. The shaft runs 1 to
			// either side from x=0 to x=7, the head base corners sit 2 to either side at x=7, and
			// the tip is at (10,0).
			if (mainDir.Length > 1e-05)
			{
				// Extend the line to leave room for the arrow head.
				mainDir.Extend(0, -props.HeightArrowHead);
						
				// Update the points.
				p1 = mainDir.p1;
				p2 = mainDir.p2;
			}
			
			// Create the body.
			Vector2 norm = p2.SubtractNormalized( p1);
			Vector2 p1LeftPt = norm.Perpendiculared();
			Vector2 p1RightPt = norm.PerpendicularedRight();
			Vector2 b1 = p1.AddedToPoint(width, p1LeftPt);
			Vector2 b2 = p1.AddedToPoint(width, p1RightPt);
			Vector2 b3 = p2.AddedToPoint(width, p1LeftPt);
			Vector2 b4 = p2.AddedToPoint(width, p1RightPt);

			// Create the arrow head.
			Vector2 h1 = p2.AddedToPoint( 0.5 * props.WidthArrowHead, p1RightPt);
			Vector2 h2 = p2.AddedToPoint( props.HeightArrowHead, norm);
			Vector2 h3 = p2.AddedToPoint( 0.5 * props.WidthArrowHead, p1LeftPt);

			// Add the polygon points.
			arrPoly.Points.Clear();
			// Order: the p1RightPt side of the shaft, the three head points, then the other side
			// back to the start. This always gives 7 points.
			arrPoly.Points.Add( b2);
			arrPoly.Points.Add( b4);
			
			arrPoly.Points.Add( h1);
			arrPoly.Points.Add( h2);
			arrPoly.Points.Add( h3);

			arrPoly.Points.Add( b3);
			arrPoly.Points.Add( b1);
			arrPoly.Closed = true;
		}
		else
		{
			// Create shortcuts for the main direction of the arrow.
			Line2 mainDir = new Line2(p2, p3);			// p3 = arrow point

			// Only the second segment is shortened; the bend stays at the angle point.
			if (mainDir.Length > 1e-05)
			{
				// Extend the line to leave room for the arrow head.
				mainDir.Extend(0, -props.HeightArrowHead);
						
				// Update the points.
				p2 = mainDir.p1;
				p3 = mainDir.p2;
			}
			
			// Create the body.
			Vector2 norm = p2.SubtractNormalized( p1);
			Vector2 p1LeftPt = norm.Perpendiculared();
			Vector2 p1RightPt = norm.PerpendicularedRight();
			Vector2 b1 = p1.AddedToPoint(width, p1LeftPt);
			Vector2 b2 = p1.AddedToPoint(width, p1RightPt);

			// Create the arrow head.
			Vector2 norm2 = p3.SubtractNormalized( p2);
			Vector2 p2LeftPt = norm2.Perpendiculared();
			Vector2 p2RightPt = norm2.PerpendicularedRight();
			Vector2 b3 = p3.AddedToPoint(width, p2LeftPt);
			Vector2 b4 = p3.AddedToPoint(width, p2RightPt);

			// Offset lines of both segments on each side meet at the two corners of the bend.
			Line2 l1 = new Line2(p1, p2);
			Line2 l2 = new Line2(p2, p3);

			Line2 left1 = l1.CreateParallel(width);
			// Lines are lengthened by 10 at both ends so the offsets still meet when the corner
			// lies beyond a segment's end. Offsets of zero length are left as they are.
			if (left1.Length > 1e-05)
				left1.Extend(10, 10);
				
			Line2 right1 = l1.CreateParallel(-width);
			if (right1.Length > 1e-05)
				right1.Extend(10, 10);
				
			Line2 left2 = l2.CreateParallel(width);
			if (left2.Length > 1e-05)
				left2.Extend(10, 10);
				
			Line2 right2 = l2.CreateParallel(-width);
			if (right2.Length > 1e-05)
				right2.Extend(10, 10);
			
			Vector2 leftInt = left1.Intersection(left2).Intersection2;
			Vector2 rightInt = right1.Intersection(right2).Intersection2;

			arrPoly.Points.Clear();
			arrPoly.Points.Add( b2);
			// Without an intersection, the shaft corner is repeated so the outline always has 9
			// points, which UpdateArrowPoints and GeometricData index into.
			arrPoly.Points.Add( leftInt ?? b2);
			arrPoly.Points.Add(b4);

			Vector2 h1 = p3.AddedToPoint(0.5 * props.WidthArrowHead, p2RightPt);
			Vector2 h2 = p3.AddedToPoint(props.HeightArrowHead, norm2);
			Vector2 h3 = p3.AddedToPoint(0.5 * props.WidthArrowHead, p2LeftPt);
			arrPoly.Points.Add(h1);
			arrPoly.Points.Add(h2);
			arrPoly.Points.Add(h3);

			arrPoly.Points.Add( b3);
			// The same fallback on the other side keeps the count at 9.
			arrPoly.Points.Add( rightInt ?? b3);
			arrPoly.Points.Add( b1);
			arrPoly.Closed = true;
		}

		return arrPoly;
	}

	#endregion
}
