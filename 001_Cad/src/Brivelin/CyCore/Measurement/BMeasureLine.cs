/*
 * Represents one dimension line between two measured points, which belongs to a parent BMeasure,
 * and draws that line into 2D views. Insert2DRep finds the parent again from its guid if needed
 * and moves both points sideways by the parent's Distance in view coordinates. It then passes the
 * moved points to the helpers that draw the line itself, the guide lines and the end symbols. It
 * also saves the text angle and label position that the child texts read later through the
 * IChildTextProvider methods. ViewSpecificInsert, run once from the constructor, measures the
 * label width that later leaves a gap in the line, and places the unit text. Drawing styles come
 * from the parent's properties, while the value text is formatted with this line's own cloned
 * properties.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.Serialization;
using Brivelin.CyGUI.Base;
using Brivelin.CyGUI.Drawing;
using Brivelin.CyMath;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyCore.Composite;
using Brivelin.CyCore.Hatchures;
using Brivelin.CyCore.Text;
using Brivelin.CyCore.V2D;
using Brivelin.CyUtil.Attributes;

namespace Brivelin.CyCore.Measurement
{

/// <summary>
/// A single dimension line of a measure.
/// </summary>
[Serializable]
[ClassVersion(4)]
public class BMeasureLine: BaseObject, IChildObject, ICloneable, IComparable, IChildTextProvider
{

/// <summary>
/// Limits for GetMeasureTextAngle: 2π/3 is 120° and −π/3 is −60°, so a label angle outside that
/// window is turned by 180° to keep the text readable.
/// </summary>
private const double MaxTextAngle = (2d * Math.PI) / 3d;
private const double MinTextAngle = -(Math.PI / 3d);
/// <summary>
/// Marks textAngle as not yet computed; GetAutoAngle compares against it exactly, which works
/// because the field is only ever set to this constant or to a result of GetMeasureTextAngle.
/// </summary>
private const double UndefinedAngle = -4711d;
private const int CurrentVersion = 4;

/// <summary>
/// Null after deserialization until OnReconstructReferences or Insert2DRep looks the parent up
/// again through parentGuid.
/// </summary>
private BMeasure parentMeasure;
/// <summary>
/// Guid of the parent measure, written by GetObjectData and used to find the parent again after
/// loading; Guid.Empty means no parent.
/// </summary>
private Guid parentGuid;
private readonly Vector3 point1;
private readonly Vector3 point2;
/// <summary>
/// Midpoint of the moved dimension line in world coordinates, set by Insert2DRep; while it is null,
/// GetAutoPosition falls back to the midpoint of the measured points.
/// </summary>
private Vector3 autoPosition;
/// <summary>
/// Width of the value label, set in ViewSpecificInsert and used by InsertMeasureLine to leave a gap
/// for the text when the text sits in the middle.
/// </summary>
private double labelWidth;
private double height;
/// <summary>
/// Set by Insert2DRep from the on-screen direction of the line; until then GetAutoAngle works the
/// angle out from the properties.
/// </summary>
private double textAngle = UndefinedAngle;

/// <summary>
/// Keeps its own clone of the properties, so the angle changes below touch only this line's copy.
/// It then measures the label through ViewSpecificInsert, which needs parentMeasure set first, so
/// the parent is assigned before that call.
/// </summary>
public BMeasureLine(BMeasure measure, IView view, Vector3 pt1, Vector3 pt2, double height,
 MeasureProperties properties): base(measure.Document)
{
	ObjectVersion = CurrentVersion;
	
	parentMeasure = measure;
	point1 = pt1;
	point2 = pt2;	
	
	this.height = height;
	
	// create a clone of the given props
	MeasureProperties props = (MeasureProperties)properties.Clone();
	
	objectProps.Add(props);
	
	// Folds the angle into a positive range before the next test, for example −π/4 becomes 3π/4;
	// the next step then adds π because 3π/4 lies in (π/2, π], giving 7π/4.
	if(props.TextProps.Angle < 0)
	{
		props.TextProps.Angle = Math.PI + (props.TextProps.Angle);
	}
	
	// Both the test and the write use the cloned props, so only this line's own copy of the
	// text angle is changed.
	if(props.TextProps.Angle > (Math.PI / 2) && props.TextProps.Angle <= Math.PI)
	{
		props.TextProps.Angle += Math.PI;
	}
		
	// Takes the view-specific flag from the parent; Insert2DRep later skips views whose preference
	// does not match the parent.
	objectViewSpecific = parentMeasure.IsViewSpecific;

	// Must run after the properties are added and parentMeasure is set, because ViewSpecificInsert
	// returns early when either is missing.
	ViewSpecificInsert(view);
	
	drawingPriority = 12;
}

/// <summary>
/// Shares the parent reference but clones both points. textAngle and autoPosition are not copied,
/// so the copy starts with an undefined angle until its next Insert2DRep.
/// </summary>
public BMeasureLine(BMeasureLine source): base(source)
{
	parentMeasure = source.parentMeasure;
	// Without a parent the source's stored parent guid is kept.
	parentGuid = source.parentMeasure != null ? source.parentMeasure.ObjectGuid : source.parentGuid;
	// The points are cloned so that Move on the copy, which translates the point objects in place,
	// does not move the source.
	point1 = (Vector3)source.point1.Clone();
	point2 = (Vector3)source.point2.Clone();
	height = source.height;
	labelWidth = source.labelWidth;
	drawingPriority = 12;
}

/// <summary>
/// parentMeasure stays null here and is restored later from ParentGuid. Any exception while reading
/// is caught, and fields not yet read keep their defaults.
/// </summary>
protected BMeasureLine(SerializationInfo info, StreamingContext context)
 : base(info, context)
{
	try
	{	
		parentMeasure = null;

		parentGuid = (Guid)info.GetValue("ParentGuid", typeof(Guid));
		point1 = (Vector3)info.GetValue("P1", typeof(Vector3));
		point2 = (Vector3)info.GetValue("P2", typeof(Vector3));
		
		// height is stored from version 3 on and labelWidth from version 4 on; older data leaves
		// them at 0.
		if(ObjectVersion >= 3)
		{
			height = info.GetDouble("height");
		}
		
		if(ObjectVersion >= 4)
		{
			labelWidth = info.GetDouble("labelWidth");
		}
	}
	catch
	{}
}

#region Clone

/// <summary>
/// Unlike CloneUndo, this gives the copy a fresh guid so that it can live in the document next to
/// the source.
/// </summary>
public override object Clone()
{
	BMeasureLine other = new BMeasureLine(this);
	
	other.objectGuid = Guid.NewGuid();
	return other;
}

#endregion

#region Serialization

public override void GetObjectData(SerializationInfo info, StreamingContext context)
{
	base.GetObjectData(info, context);
	
	// With no parent, Guid.Empty is written; OnReconstructReferences reads that back as "no
	// parent".
	if(parentMeasure == null)
	{
		info.AddValue("ParentGuid", Guid.Empty);
	}
	else
	{
		info.AddValue("ParentGuid", parentMeasure.ObjectGuid);
	}
	
  	info.AddValue("P1", point1);
  	info.AddValue("P2", point2);
  	info.AddValue("height", height);
  	info.AddValue("labelWidth", labelWidth);
}

#endregion

#region IChildObject implementation

/// <summary>
/// Returns the live parent reference, which is null after loading until the parent has been looked
/// up again.
/// </summary>
public IBaseObject Parent
{
	[DebuggerStepThrough]
	get
	{
		return parentMeasure;
	}
}

#endregion

#region IChildTextProvider implementation

/// <summary>
/// Returns the stored label position once Insert2DRep has run; before that it returns the plain
/// midpoint of the measured points, without the side offset.
/// </summary>
public Vector3 GetAutoPosition(int childTextIndex)
{
	if(autoPosition != null)
	{
		return autoPosition;
	}
	
	return point1.MidPoint(point2);
}

/// <summary>
/// Text 0 is the measured distance from BMeasure.GetDistance and text 1 is the stored height. Any
/// other index formats 0. Formatting uses OwnProps, the clone made in the constructor, not the
/// parent's properties.
/// </summary>
public string GetAutoText(int childTextIndex)
{
	double value = 0;
	
	switch(childTextIndex)
	{
		case 0:
			value = BMeasure.GetDistance(this, point1, point2).Length;
			break;
		case 1:
			value = height;
			break;
	}
	
	return OwnProps.GetFormatedText(value, childTextIndex);
}

/// <summary>
/// Prefers the angle computed from the view direction. Without it, and with a parent, it folds the
/// parent's text angle toward (−π/2, π/2]. Without a parent it returns 0.
/// </summary>
public double GetAutoAngle(int childTextIndex)
{
	if(textAngle != UndefinedAngle)
	{
		return textAngle;
	}
	
	double angle = 0;
	
	if(parentMeasure != null)
	{
		angle = (double)Props.TextProps.Angle;
		
		// Examples: 7π/4 lies in [3π/2, 2π] and becomes −π/4; −2π/3 is below −π/2 and becomes π/3;
		// 2π/3 is above π/2 and becomes −π/3. Only one branch applies to each angle.
		if(angle >= (3 * (Math.PI / 2)) && angle <= 2 * Math.PI)
		{
			angle = angle - 2 * Math.PI;
		}
		else if(angle < -(Math.PI / 2) || Util.NearEqual(angle, -(Math.PI / 2)))
		{
			angle += Math.PI;
		}
		else if(angle > (Math.PI / 2))
		{
			angle -= Math.PI;
		}
	}

	return angle;
}

public HAlignment GetAutoHAlign(int childTextIndex)
{
	return HAlignment.Center;
}

/// <summary>
/// Text 0: Middle gives Bottom, Bottom gives Top, any other behavior Center. Text 1: Top, except
/// Bottom for the Bottom behavior. With no parent properties, or any other index, the result is
/// Center.
/// </summary>
public VAlignment GetAutoVAlign(int childTextIndex)
{
	VAlignment value = VAlignment.Center;
	MeasureProperties tempProps = Props;
		
	if(tempProps != null)
	{
		switch(childTextIndex)
		{
		case 0:
			
			if(tempProps.TextBehavior == TextBehavior.Middle)
			{
				value = VAlignment.Bottom;
			}
			
			if(tempProps.TextBehavior == TextBehavior.Bottom)
			{
				value = VAlignment.Top;
			}
			
			break;
			
		case 1:

			value = VAlignment.Top;
			
			if(tempProps.TextBehavior == TextBehavior.Bottom)
			{
				value = VAlignment.Bottom;
			}
			
			break;
		}
	}
	
	return value;
}

#endregion

/// <summary>
/// A null argument is ignored, so the current parent and guid stay as they are.
/// </summary>
public void SetParent(BMeasure measure)
{
	if(measure == null)
	{
		return;
	}
	
    parentMeasure = measure;
    parentGuid = parentMeasure.ObjectGuid;
}

/// <summary>
/// Only calls RemoveReferenceTo; the parentMeasure field itself is left set.
/// </summary>
public void Disconnect()
{
	RemoveReferenceTo(parentMeasure);
}

/// <summary>
/// Works out, in view coordinates, where the moved dimension line will lie, the same way
/// Insert2DRep does. It measures the value label to fill labelWidth and places the unit text when a
/// height is set. Without a parent, properties or a 2D view manager it does nothing.
/// </summary>
private void ViewSpecificInsert(IView view)
{
	if(parentMeasure == null)
	{
		return;
	}
	
	MeasureProperties tempProps = Props;
	
	if(tempProps == null)
	{
		return;
	}
	
	ViewMan2D tempViewMan = view.ViewMap.ViewMan as ViewMan2D;
	
	if(tempViewMan == null)
	{
		return;
	}
	
	// Points are projected into view coordinates so that the side offset by Distance is applied in
	// the view plane.
	Vector2 p1 = new Vector2(tempViewMan.WCtoViewManC(point1));
	Vector2 p2 = new Vector2(tempViewMan.WCtoViewManC(point2));
	
	// The perpendicular of the unit direction is taken in place, to the left or right depending on
	// the parent's side setting.
	Vector2 dirDist = p2.SubtractNormalized(p1);
	
	if(parentMeasure.OnLeftSide)
	{
		dirDist.Perpendicular();
	}
	else
	{
		dirDist.PerpendicularRight();
	}
	
	// Both points move by the same distance along the same perpendicular, so the moved line stays
	// parallel to the measured one.
	p1 = p1.AddedToPoint(parentMeasure.Distance, dirDist);
	p2 = p2.AddedToPoint(parentMeasure.Distance, dirDist);
	
	Vector3 pos1 = tempViewMan.ViewManCtoWC(p1);
	Vector3 pos2 = tempViewMan.ViewManCtoWC(p2);
	
	Vector3 measureTextPos = pos1.MidPoint(pos2);
	
	// test measure text
	BMeasureText measureText = new BMeasureText(Document, this, view, tempProps.TextProps, 0);
	
	// A scaled text's width is used directly; otherwise RectWidth is multiplied by the view
	// manager's Scale to get the width used for the gap.
	if(tempProps.TextProps.TextData.Scaled)
	{
		labelWidth = measureText.RectWidth;
	}
	else
	{
		labelWidth = tempViewMan.Scale * measureText.RectWidth;
	}
	
	// draw unit text
	if(height > 0)
	{
		// Only built when height is greater than 0. For the Middle behavior it sits below the
		// midpoint by Scale times its own height, along the right-hand perpendicular of the moved
		// line. For other behaviors it sits at the midpoint.
		BMeasureText unitText = new BMeasureText(Document, this, view, tempProps.TextProps, 1);
		
		if(tempProps.TextBehavior == TextBehavior.Middle)
		{
			Vector2 middle = new Vector2(tempViewMan.WCtoViewManC(measureTextPos));
			
			Vector2 p11 = new Vector2(tempViewMan.WCtoViewManC(pos1));
			Vector2 p12 = new Vector2(tempViewMan.WCtoViewManC(pos2));
			
			dirDist = p12.SubtractNormalized(p11);
			
			dirDist.PerpendicularRight();
			
			measureTextPos = tempViewMan.ViewManCtoWC(middle.AddedToPoint3(tempViewMan.Scale * unitText.RectHeight, dirDist));
		}
		
		// The transformation is reset first so that MoveTo places the text exactly at the computed
		// position and does not add to an earlier one.
		unitText.Transformation.Reset();
		unitText.Transformation.MoveTo(measureTextPos);
	}
}

/// <summary>
/// Draws the dimension line between the moved points. The first and last lines of the parent can be
/// extended outward. In Middle text mode a gap is left around the midpoint for the label.
/// </summary>
private void InsertMeasureLine(ViewMan2D viewMan, Vector3 first, Vector3 second)
{
	if(viewMan == null ||
		parentMeasure == null ||
		first == null ||
		second == null)
	{
		return;
	}
	
	MeasureProperties tempProps = Props;
		
	if(tempProps == null)
	{
		return;
	}
	
	// Section view managers get the NoClip variants of the insert calls; any other view manager
	// gets the plain ones.
	ViewManSection tempVMSec = viewMan as ViewManSection;
	
	Vector3 p1 = new Vector3(first);
	Vector3 p2 = new Vector3(second);
	
	Vector3	 direction = p2 - p1;
	direction.Normalize();	
	
	Vector2 tempP1 = new Vector2(viewMan.WCtoViewManC(first));
	Vector2 tempP2 = new Vector2(viewMan.WCtoViewManC(second));
	
	Vector2 dirVerbLinie = tempP2.SubtractNormalized(tempP1);
	Vector2 midPoint = tempP1.MidPoint(tempP2);
	
	// The extension is added along the world direction: the first line in the parent's list grows
	// backward at p1 and the last line grows forward at p2. A single line is both first and last,
	// so it grows at both ends.
	if(tempProps.UseExtensionLength)
	{
		if(parentMeasure.Lines.IndexOf(this) == 0)
		{
			p1 = p1 + (tempProps.ExtensionLength * direction.Inverted());
		}
		
		if(parentMeasure.Lines.IndexOf(this) == parentMeasure.Lines.Count - 1)
		{
			p2 = p2 + (tempProps.ExtensionLength * direction);
		}
	}
	
	// The gap is measured from the midpoint of the unextended points, in view units: half
	// labelWidth plus 0.1 on each side. For example, a labelWidth of 4 leaves a gap from −2.1 to
	// +2.1, so 4.2 in all.
	if(tempProps.TextBehavior == TextBehavior.Middle)
	{
		// calculate text position
		Vector3 noTextStart = viewMan.ViewManCtoWC(midPoint.AddedToPoint3(0.5 * labelWidth + 0.1, (dirVerbLinie.Inverted())));

		// calculate text position
		Vector3 noTextEnd = viewMan.ViewManCtoWC(midPoint.AddedToPoint3(0.5 * labelWidth + 0.1, (dirVerbLinie)));

		if(parentMeasure.LinesBounded)
		{		
			if(tempVMSec != null)
			{
				tempVMSec.InsertLineSegmentNoClip(
						this,
						p1,
						noTextStart,
						tempProps.LineProps,
						V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
				
				tempVMSec.InsertLineSegmentNoClip(
						this,
						noTextEnd,
						p2,
						tempProps.LineProps,
						V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);			
			}
			else
			{
				viewMan.InsertLineSegment(
						this,
						p1,
						noTextStart,
						tempProps.LineProps,
						V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);			

				viewMan.InsertLineSegment(
						this,
						noTextEnd,
						p2,
						tempProps.LineProps,
						V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);				
			}
		}
		else
		{
			if(tempVMSec != null)
			{
				tempVMSec.InsertLineSegmentNoClip(
						this,
						p1,
						noTextStart,
						tempProps.LineProps,
						V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
				
				tempVMSec.InsertLineSegmentNoClip(
						this,
						noTextEnd,
						p2,
						tempProps.LineProps,
						V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
			}
			else
			{
				viewMan.InsertLineSegment(
						this,
						p1,
						noTextStart,
						tempProps.LineProps,
						V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);			

				viewMan.InsertLineSegment(
						this,
						noTextEnd,
						p2,
						tempProps.LineProps,
						V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
			}
		}
	}
	else
	{
		if(parentMeasure.LinesBounded)
		{
			if(tempVMSec != null)
			{
				tempVMSec.InsertLineSegmentNoClip(
						this,
						p1,
						p2,
						tempProps.LineProps,
						V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);			
			}
			else
			{
				viewMan.InsertLineSegment(
						this,
						p1,
						p2,
						tempProps.LineProps,
						V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);			
			}
		}
		else
		{
			if(tempVMSec != null)
			{
				tempVMSec.InsertLineSegmentNoClip(
						this,
						p1,
						p2,
						tempProps.LineProps,
						V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);			
			}
			else
			{
				viewMan.InsertLineSegment(
						this,
						p1,
						p2,
						tempProps.LineProps,
						V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);			
			}
		}
	}
}

/// <summary>
/// At each end of the moved line, draws one guide segment across it. The segment runs lenBig along
/// perp and lenSmall along perpInv, both from the end point.
/// </summary>
private void InsertGuideLines(ViewMan2D viewMan, Vector3 first, Vector3 second)
{
	if(viewMan == null ||
		parentMeasure == null ||
		first == null ||
		second == null)
	{
		return;
	}
	
	MeasureProperties tempProps = Props;
		
	if(tempProps == null)
	{
		return;
	}
	
	ViewManSection tempVMSec = viewMan as ViewManSection;
		
	Vector2 p1 = new Vector2(viewMan.WCtoViewManC(first));
	Vector2 p2 = new Vector2(viewMan.WCtoViewManC(second));
	
	Vector2 vrbDir = p2.SubtractNormalized(p1);
	Vector2 perp = vrbDir.Perpendiculared();
	Vector2 perpInv = vrbDir.PerpendicularedRight();
	
	// Without a guide offset, the segment is centered on the line: half of GuideLength on each
	// side.
	double lenSmall = 0.5 * tempProps.GuideLength;
	double lenBig = 0.5 * tempProps.GuideLength;
	
	if(tempProps.UseGuideOffset)
	{
		// With an offset, the long part reaches back toward the measured point and stops
		// GuideOffset short of it. For example, a distance of 10 and an offset of 2 give 8. The
		// value never goes below 0. The distance is taken at the first end and used for both ends.
		lenBig = Util.Max(0, first.GetDistanceTo(point1) - tempProps.GuideOffset);
		
		// Both lengths change sign for the left side, which mirrors the segment to match the side
		// change of the offset in Insert2DRep.
		if(parentMeasure.OnLeftSide)
		{
			lenSmall *= -1;
			lenBig *= -1;
		}
	}
	
	Vector2 pSmall = p1.AddedToPoint(lenBig, perp);
	Vector2 pBig = p1.AddedToPoint(lenSmall, perpInv);
	
	if(tempVMSec != null)
	{
		tempVMSec.InsertLineSegmentNoClip(
				this,
				pSmall,
				pBig,
				tempProps.GuideLineProps,
				V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
	}
	else
	{
		viewMan.InsertLineSegment(
				this,
				pSmall,
				pBig,
				tempProps.GuideLineProps,
				V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
	}
	
	// The same lengths are used at the second end, so both guide segments are parallel and equally
	// long.
	pSmall = p2.AddedToPoint(lenBig, perp);
	pBig = p2.AddedToPoint(lenSmall, perpInv);
	
	if(tempVMSec != null)
	{
		tempVMSec.InsertLineSegmentNoClip(
				this,
				pSmall,
				pBig,
				tempProps.GuideLineProps,
				V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
	}
	else
	{
		viewMan.InsertLineSegment(
				this,
				pSmall,
				pBig,
				tempProps.GuideLineProps,
				V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
	}
}

/// <summary>
/// Draws the end symbol at both ends of the moved line: a slash, a circle, or an arrow with open or
/// closed base. All sizes come from GuideLength and MarginLength, in view units.
/// </summary>
private void InsertMarginSymbols(ViewMan2D viewMan, Vector3 first, Vector3 second)
{
	if(viewMan == null ||
		parentMeasure == null ||
		first == null ||
		second == null)
	{
		return;
	}
	
	MeasureProperties tempProps = Props;
		
	if(tempProps == null)
	{
		return;
	}
	
	ViewManSection tempVMSec = viewMan as ViewManSection;
	
	bool filled = tempProps.FillMarginSymbol;
	
	Vector2 p1 = new Vector2(viewMan.WCtoViewManC(first));
	Vector2 p2 = new Vector2(viewMan.WCtoViewManC(second));
	
	Vector2 dir = p2.SubtractNormalized(p1);

	// The slash direction is the unit vector from p1 to p1 + ½G·dir + ½G·perp. Its two parts are
	// equal, so it lies at 45° between the line and its perpendicular. The slash is MarginLength
	// long and centered on the end point.
	if(tempProps.MarginStyle == MarginStyle.Backslash)
	{
		Vector2 left = p1.AddedToPoint(
			0.5 * tempProps.GuideLength, dir).AddedToPoint(
			0.5 * tempProps.GuideLength, dir.Perpendiculared()).SubtractNormalized(p1);
		
		Vector2 pEnd = p1.AddedToPoint(0.5 * tempProps.MarginLength, left);
		
		Vector2 pStart = p1.AddedToPoint(0.5 * tempProps.MarginLength, left.Inverted());
		
		if(tempVMSec != null)
		{
			tempVMSec.InsertLineSegmentNoClip(
				this,
				pEnd,
				pStart,
				tempProps.MarginLineProps,
				V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);			
		}
		else
		{
			viewMan.InsertLineSegment(
				this,
				pEnd,
				pStart,
				tempProps.MarginLineProps,
				V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);			
		}
		
		Vector2 right = p2.AddedToPoint(
			0.5 * tempProps.GuideLength, dir).AddedToPoint(
			0.5 * tempProps.GuideLength, dir.Perpendiculared()).SubtractNormalized(p2);
		
		pEnd = p2.AddedToPoint(0.5 * tempProps.MarginLength, right);
		
		pStart = p2.AddedToPoint(0.5 * tempProps.MarginLength, right.Inverted());
		
		if(tempVMSec != null)
		{
			tempVMSec.InsertLineSegmentNoClip(
				this,
				pEnd,
				pStart,
				tempProps.MarginLineProps,
				V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
		}
		else
		{
			viewMan.InsertLineSegment(
				this,
				pEnd,
				pStart,
				tempProps.MarginLineProps,
				V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);			
		}
	}
	else
	{
		if(tempProps.MarginStyle == MarginStyle.Circle)
		{
			 // Each circle is approximated by a 16-point polygon of radius ½·MarginLength, filled
			 // black when FillMarginSymbol is set and left empty otherwise.
			 Poly2 poly = new Circle2(p1, 0.5 * tempProps.MarginLength).Discretize(16);
			
			if(tempVMSec != null)
			{
				tempVMSec.InsertPoly2NoClip(
					this,
					poly,
					tempProps.MarginLineProps,
					filled? HatchFillProperties.DefaultBlack: HatchFillProperties.Empty,
					V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
			}
			else
			{
				viewMan.InsertPoly2(
					this,
					poly,
					tempProps.MarginLineProps,
					filled? HatchFillProperties.DefaultBlack: HatchFillProperties.Empty,
					V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
			}
						
			poly = new Circle2(p2, 0.5 * tempProps.MarginLength).Discretize(16);
			
			if(tempVMSec != null)
			{
				tempVMSec.InsertPoly2NoClip(
					this,
					poly,
					tempProps.MarginLineProps,
					filled? HatchFillProperties.DefaultBlack: HatchFillProperties.Empty,
					V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);				
			}
			else
			{
				viewMan.InsertPoly2(
					this,
					poly,
					tempProps.MarginLineProps,
					filled? HatchFillProperties.DefaultBlack: HatchFillProperties.Empty,
					V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);				
			}
		}
		else
		{
			Vector2 perp = dir.Perpendiculared();
			Vector2 perpInv = perp.Inverted();
			
			// The early return for a near-zero MarginLength applies only to the arrow styles;
			// slashes and circles are drawn before this point.
			if(Util.NearZero(tempProps.MarginLength))
			{
				return;
			}
			
			// The arrow base sits MarginLength in from the tip and has a half-width of
			// 0.33·MarginLength. For example, a length of 3 gives a base 3 in from the tip and
			// 0.99 to each side.
			Vector2 pTemp = p1.AddedToPoint(tempProps.MarginLength, dir);
			
			Vector2 pOne = pTemp.AddedToPoint(0.33 * tempProps.MarginLength, perp);
			Vector2 pTwo = pTemp.AddedToPoint(0.33 * tempProps.MarginLength, perpInv);
			
			// A closed arrow adds the base segment and, when filled, a black triangle with no
			// outline. Every arrow style draws the two sides from the tip.
			if(tempProps.MarginStyle == MarginStyle.ArrowClosed)
			{
				if(filled)
				{
					Poly2 poly = new Poly2(3, true);
					poly.Points.Add(p1);
					poly.Points.Add(pOne);
					poly.Points.Add(pTwo);
					
					if(tempVMSec != null)
					{
						tempVMSec.InsertPoly2NoClip(
							this,
							poly,
							LineProperties.Empty,
							HatchFillProperties.DefaultBlack,
							V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);					
					}
					else
					{
						viewMan.InsertPoly2(
							this,
							poly,
							LineProperties.Empty,
							HatchFillProperties.DefaultBlack,
							V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);					
					}
				}
				
				if(tempVMSec != null)
				{
					tempVMSec.InsertLineSegmentNoClip(
						this,
						pOne,
						pTwo,
						tempProps.MarginLineProps,
						V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);					
				}
				else
				{
					viewMan.InsertLineSegment(
						this,
						pOne,
						pTwo,
						tempProps.MarginLineProps,
						V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);					
				}
			}
			
			if(tempVMSec != null)
			{
				tempVMSec.InsertLineSegmentNoClip(
					this,
					p1,
					pOne,
					tempProps.MarginLineProps,
					V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);

				tempVMSec.InsertLineSegmentNoClip(
					this,
					p1,
					pTwo,
					tempProps.MarginLineProps,
					V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
			}
			else
			{
				viewMan.InsertLineSegment(
					this,
					p1,
					pOne,
					tempProps.MarginLineProps,
					V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);

				viewMan.InsertLineSegment(
					this,
					p1,
					pTwo,
					tempProps.MarginLineProps,
					V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
			}
			
			// The second arrow points the other way: its base lies inward from p2, along the
			// reversed direction.
			Vector2 pTempTwo = p2.AddedToPoint(tempProps.MarginLength, dir.Inverted());
			 
			pOne = pTempTwo.AddedToPoint(0.33 * tempProps.MarginLength, perp);
			pTwo = pTempTwo.AddedToPoint(0.33 * tempProps.MarginLength, perpInv);
			
			if(tempProps.MarginStyle == MarginStyle.ArrowClosed)
			{
				if(filled)
				{
					Poly2 poly = new Poly2(3, true);
					poly.Points.Add(p2);
					poly.Points.Add(pOne);
					poly.Points.Add(pTwo);
					
					if(tempVMSec != null)
					{
						tempVMSec.InsertPoly2NoClip(
							this,
							poly,
							LineProperties.Empty,
							HatchFillProperties.DefaultBlack,
							V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
					}
					else
					{
						viewMan.InsertPoly2(
							this,
							poly,
							LineProperties.Empty,
							HatchFillProperties.DefaultBlack,
							V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
					}
				}
				
				if(tempVMSec != null)
				{
					tempVMSec.InsertLineSegmentNoClip(
						this,
						pOne,
						pTwo,
						tempProps.MarginLineProps,
						V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);				
				}
				else
				{
					viewMan.InsertLineSegment(
						this,
						pOne,
						pTwo,
						tempProps.MarginLineProps,
						V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);				
				}
			}
			
			if(tempVMSec != null)
			{
				tempVMSec.InsertLineSegmentNoClip(
					this,
					p2,
					pOne,
					tempProps.MarginLineProps,
					V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
					
				tempVMSec.InsertLineSegmentNoClip(
					this,
					p2,
					pTwo,
					tempProps.MarginLineProps,
					V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable );
			}
			else
			{
				viewMan.InsertLineSegment(
					this,
					p2,
					pOne,
					tempProps.MarginLineProps,
					V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
					
				viewMan.InsertLineSegment(
					this,
					p2,
					pTwo,
					tempProps.MarginLineProps,
					V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
			}
		}
	}
}

/// <summary>
/// A line without a parent cannot be modified; otherwise the parent's answer is used.
/// </summary>
public override bool IsMutableBy(Modifications modification)
{
	if(parentMeasure != null)
	{
		return parentMeasure.IsMutableBy(modification);
	}
	
	return false;
}

public override void UpdateModified(BaseObjectEventArgs eventArgs)
{   
	// Only events sent by its own parent are handled; all others are ignored.
	if((object)parentMeasure != (object)eventArgs.Sender)
	{
		return;
	}
	
	BaseObjectEventDescription des = eventArgs.Description;
		
	if(des == BaseObjectEventDescription.ObjectMoved)
	{
		// View managers are turned off while the old 2D representation is removed and a new one is
		// inserted. They are turned on again only if the call reported them as enabled before, so
		// an outer caller's disabled state is kept.
		bool orgState = Document.DisableAllViewMans(ViewManUpdateFlags); 
		
		try
		{	   
			Document.ViewManRemove(this, false);
			
			// Passes on the move with the event's data cast to Vector3, which is null if the data
			// is of another type.
			FireBaseObjectModifiedEvent(
				BaseObjectEventDescription.ObjectMoved,
				eventArgs.Data as Vector3,
				true);

			Document.ViewManInsert(this, false);		
		}
		finally
		{
			if(orgState)
			{
				Document.EnableAllViewMans(true); 
			}
		}
	}
}

/// <summary>
/// The undo entry is recorded before the points change, so it holds the old position.
/// </summary>
public override void Move(Vector3 translation, bool createUndoEntry)
{
	if(createUndoEntry)
	{
		Document.DocUndoManager.AddElement(this);
	}
	
	// point1 and point2 are readonly references, but Translate changes the point objects
	// themselves.
	point1.Translate(translation);
	point2.Translate(translation);
}

public override void Rotate(Vector3 center, Vector3 axis, double angle, bool createUndoEntry)
{}

public override void Mirror(Vector3 center, Vector3 axis, bool createUndoEntry)
{}

public override void Mirror(Plane plane, bool createUndoEntry)
{}

public override void Transform(Matrix4 matrix, bool createUndoEntry)
{}

/// <summary>
/// Draws the line into a 2D view. Before drawing, it finds the parent if needed and checks that the
/// view-specific settings match, that the parent is visible, that a foil exists and that nothing is
/// drawn yet. It then moves the points sideways and passes them to the three drawing helpers.
/// </summary>
public override void Insert2DRep(ViewMan2D viewMan)
{	
	// After loading, the parent may not have been linked yet, so it is looked up through the
	// stored guid.
	if(parentMeasure == null)
	{
		parentMeasure = (BMeasure)Document.FindBaseObjectByGuid(parentGuid);
	}

	if(parentMeasure == null)
	{
		return;
	}
	
	// Draws only when the view's preference for view-specific objects matches the parent's
	// setting; a mismatch either way stops here.
	if((viewMan.PrefersViewSpecific && !parentMeasure.IsViewSpecific) ||
	   (!viewMan.PrefersViewSpecific && parentMeasure.IsViewSpecific))
	{
		return;
	}
	
	if(! viewMan.ViewVisibilities.IsObjectVisible(parentMeasure))
	{	
		return;
	}

	// have we already generated the 2D
	if(objectFoil == null || viewMan.ObjectV2DDictionary.ContainsKey(this))
	{
		return;
	}
	
	Vector2 tempP1 = new Vector2(viewMan.WCtoViewManC(point1));
	Vector2 tempP2 = new Vector2(viewMan.WCtoViewManC(point2));
	
	// if the two measure points coincide in the view, we abort
	if(tempP1.NearEqual(tempP2))
	{
		return;
	}

	// Coinciding points have been ruled out above, so the normalized direction here is well
	// defined.
	Vector2 tempDir = tempP2.SubtractNormalized(tempP1);
	// The text angle must be taken before the in-place perpendicular below changes tempDir;
	// otherwise the label would follow the perpendicular instead of the line.
	textAngle = BMeasureLine.GetMeasureTextAngle(tempDir);

	if(parentMeasure.OnLeftSide)
	{
		tempDir.Perpendicular();
	}
	else
	{
		tempDir.PerpendicularRight();
	}


	// Same side offset as in ViewSpecificInsert and GetPoly2D, so the drawn line, the label
	// position and the outline all agree.
	tempP1 = tempP1.AddedToPoint(parentMeasure.Distance, tempDir);
	tempP2 = tempP2.AddedToPoint(parentMeasure.Distance, tempDir);

	Vector3 pos1 = viewMan.ViewManCtoWC(tempP1);
	Vector3 pos2 = viewMan.ViewManCtoWC(tempP2);
	
	// Stored for GetAutoPosition, so the child text is centered on the moved line, not on the
	// measured points.
	autoPosition = pos1.MidPoint(pos2);
	
	// measure line
	InsertMeasureLine(viewMan, pos1, pos2);
		
	// guide lines
	InsertGuideLines(viewMan, pos1, pos2);
	
	// margin symbols
	InsertMarginSymbols(viewMan, pos1, pos2);
}

public override void Insert3DRep(ViewMan3D viewMan)
{}

public override Poly2 GetPoly2D(ViewMan2D viewMan)
{
	// special case for the top view
	ViewManTopView tempVMTV = viewMan as ViewManTopView;
	
	if(tempVMTV != null && parentMeasure != null)
	{
		// In the top view, the points are brought into view-plane coordinates with the inverse
		// plane matrix and moved by the same offset. The result is a two-point outline along the
		// drawn line.
		Matrix4 tempMatrix = tempVMTV.ViewPlane.CreateInverseMatrix();
		
		Vector2 p1 = new Vector2(point1.Transformed(tempMatrix));
		Vector2 p2 = new Vector2(point2.Transformed(tempMatrix));
		Vector2 dirDist = p2.SubtractNormalized(p1);

		if(parentMeasure.OnLeftSide)
		{
			dirDist.Perpendicular();
		}
		else
		{
			dirDist.PerpendicularRight();
		}

		p1 = p1.AddedToPoint(parentMeasure.Distance, dirDist);
		p2 = p2.AddedToPoint(parentMeasure.Distance, dirDist);

		Poly2 poly = new Poly2();
		
		poly.Points.Add(p1);
		poly.Points.Add(p2);
		
		return poly;
	}

	return base.GetPoly2D(viewMan);
}

/// <summary>
/// The line counts as highlighted when either it or its parent is; setting the value changes only
/// the line's own flag.
/// </summary>
public override bool IsHighlighted 
{
	get
	{
		if(parentMeasure != null)
		{
			return (parentMeasure.IsHighlighted || base.IsHighlighted);
		}
		else
		{
			return base.IsHighlighted;
		}
	}
	set
	{
		base.IsHighlighted = value;
	}
}

/// <summary>
/// When the object is removed from the document or its undo state changes, it drops its reference
/// to the parent and removes itself without an undo entry.
/// </summary>
protected override void OnBaseObjectNotification(BaseObjectEventArgs eventArgs)
{
	base.OnBaseObjectNotification(eventArgs);
	
	if(eventArgs.Description == BaseObjectEventDescription.ObjectDocRemoved)
	{
		RemoveReferenceTo(parentMeasure);
			
		Document.Remove(this, Brivelin.CyCore.Document.UndoMode.None);
	}
	else if(eventArgs.Description == BaseObjectEventDescription.ObjectUndoChanged)
	{
		RemoveReferenceTo(parentMeasure);
		
		Document.Remove(this, Brivelin.CyCore.Document.UndoMode.None);
	}
}

/// <summary>
/// Unlike Clone, no new guid is given, so the undo copy keeps the identity this copy constructor
/// gives it.
/// </summary>
public override object CloneUndo()
{
	return new BMeasureLine(this);	
}

/// <summary>
/// Restores the parent link after loading. When the parent is found, the line adds itself back into
/// the parent's Lines list, which InsertMeasureLine uses to find the first and last line.
/// </summary>
public override void OnReconstructReferences()
{
	base.OnReconstructReferences();
		
	// Guid.Empty is what GetObjectData writes when there is no parent.
	if(parentGuid == Guid.Empty)
	{
		parentMeasure = null;
		
		return;
	}

	parentMeasure = objectDocument.FindBaseObjectByGuid(parentGuid) as BMeasure;
		
	if(parentMeasure != null)
	{
		parentMeasure.Lines.Add(this);
	}
}

#region ISerializable implementation

public override void OnDeserializationFinished()
{
	base.OnDeserializationFinished();
	
	point1.NearEqual(point2);
}

#endregion

/// <summary>
/// Returns null when no dialog is given; otherwise it sets the dialog title from the "strMeasure"
/// resource before adding the pages.
/// </summary>
public override IList PreparePageDialog(CyDialogPageArgs args)
{
	if(args.PageDialog == null)
	{
		return null;
	}
	
	((System.Windows.Forms.Control)args.PageDialog).Text = ResourceHelper.GetString("strMeasure");
	
	IList ilRetVal = AddDialogPages(args);
	
	args.PageDialog.DataEventHandling = PageEventHandlingType.Both;
	
	return ilRetVal;
}

public Guid ParentGuid
{
	get{ return parentGuid; }
}

public Vector3 P1
{
	get{ return point1; }
}

public Vector3 P2
{
	get{ return point2; }
}

/// <summary>
/// The parent's shared properties, used for all drawing; null without a parent, so every drawing
/// helper returns early in that case.
/// </summary>
public MeasureProperties Props
{
	get
	{
		if(parentMeasure != null)
		{
			return parentMeasure.Props;
		}
		
		return null;
	}
}

/// <summary>
/// The properties cloned in the constructor, used for formatting the value text and kept separate
/// from the parent's properties.
/// </summary>
public MeasureProperties OwnProps
{
	get
	{
		return objectProps.GetTypedObject(typeof(MeasureProperties)) as MeasureProperties;
	}
}

/// <summary>
/// Z dim of dimension point for tagging support.
/// </summary>
internal double DimensionHeight
{
	
	[DebuggerStepThrough]
get
	{
		return height;
	}
	
	[DebuggerStepThrough]
set
	{
		height = value;
	}
}

/// <summary>
/// Gets the visual measure text angle which looks best.
/// </summary>
/// <param name="direction"></param>
/// <returns></returns>
public static double GetMeasureTextAngle(Vector2 direction)
{
	// Examples: a direction of 150° is above 120° and becomes −30°; a direction of −90° is below
	// −60° and becomes 90°; 45° is kept as it is.
	double angle = direction.Angle;
	
	if(angle > MaxTextAngle)
	{
		angle -= Math.PI;
	}
	else
	{
		if(angle < MinTextAngle)
		{
			angle += Math.PI;
		}
	}
	
	return angle;
}
}}
