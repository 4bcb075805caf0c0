using System;
using System.Drawing;

using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyUtil;
using System.Runtime.Serialization;
using Cad.CyCore.Resources;

namespace Cad.CyCore.V2D
{
	/// <summary>Represents a bounding box for a 2-dimensional drawing. </summary>
	/// <remarks><para>Calculate bounding boxes for viewing 2-dimensional drawings. </para>
	/// <seealso cref = "T:Cad.CyMath.Geo2D.BBox2"></seealso></remarks>
	/// <threadsafety static="true" instance="false" />
	[Serializable]
public class V2DBoundingBox: BBox2
{
	/// <summary>Initializes a new instance of the V2DBoundingBox class. </summary>
	public V2DBoundingBox()
	{
	}

	/// <summary>Initializes a new instance of the V2DBoundingBox class. </summary>
	/// <param name="boundingBox">A BBox2 object with the bounding box of the drawing</param>
	public V2DBoundingBox(BBox2 boundingBox)
		: base(boundingBox)
	{
	}

	/// <summary> Initializes a new instance of the V2DBoundingBox class from an existing instance.
	/// </summary>
	/// <param name="source">A V2DBoundingBox object that will be copied.</param>
	public V2DBoundingBox(V2DBoundingBox source)
		: base(source)
	{
	}

	/// <include file='include.xml' path='docs[@param="info"]/*' />
	/// <include file='include.xml' path='docs[@param="context"]/*' />
	protected V2DBoundingBox(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}

	/// <summary>Adds a point. </summary>
	/// <param name="point">A Vector2 object with a required point.</param>
	public void Add(Vector2 point)
	{
		// Each axis is widened only when the point lies outside, so repeated adds grow the box and
		// never shrink it.
		if (min.x > point.x) min.x = point.x;
		if (min.y > point.y) min.y = point.y;
		if (max.x < point.x) max.x = point.x;
		if (max.y < point.y) max.y = point.y;
	}

	/// <summary>Adds a coordinate pair. </summary>
	/// <param name="x">A double value with the x coordinate of a required point</param>
	/// <param name="y">A double value with the y coordinate of a required point</param>
	public void Add(double x, double y)
	{
		if (min.x > x) min.x = x;
		if (min.y > y) min.y = y;
		if (max.x < x) max.x = x;
		if (max.y < y) max.y = y;
	}

	/// <summary>Adds another BBoxd object.</summary>
	/// <param name="bBox">A V2DBoundingBox object</param>
	public void Add(V2DBoundingBox bBox)
	{
		// Adding the other box's corners is enough, since its min and max bound everything it
		// holds.
		Add(bBox.min);
		Add(bBox.max);
	}

	/// <summary>Gets an added BBox2 object.</summary>
	/// <param name="bBox">A V2DBoundingBox object</param>
	public V2DBoundingBox Added(V2DBoundingBox bBox)
	{
		// Works on a copy, so this box is left unchanged.
		V2DBoundingBox result = new V2DBoundingBox(this);
		result.Add(bBox);
		return result;
	}
	
	/// <summary>Checks to see if a point is inside the bounding box. </summary>
	/// <param name="point">A Vector2 object with a required point</param>
	public bool PointInside(Vector2 point)
	{
		if (point == null) throw new BaseArgumentNullException("point", 
			"testing for being contained in a 'V2DBoundingBox'");

		// Points strictly inside pass first; points on the boundary are accepted next within
		// NearEqual tolerance.
		bool result = min.x < point.x && point.x < max.x &&
			min.y < point.y && point.y < max.y;
		if (!result)
		{
			// This accepts a corner: a point near-equal to one x edge and one y edge.
			result = (Util.NearEqual(min.x, point.x) || Util.NearEqual(max.x, point.x)) &&
				(Util.NearEqual(min.y, point.y) || Util.NearEqual(max.y, point.y));

			if (!result)
			{
				// This accepts a point on an edge strictly between its two corners.
				if (Util.NearEqual(min.x, point.x) && point.y > min.y && point.y < max.y) result = true;
				if (Util.NearEqual(max.x, point.x) && point.y > min.y && point.y < max.y) result = true;
				if (Util.NearEqual(min.y, point.y) && point.x > min.x && point.x < max.x) result = true;
				if (Util.NearEqual(max.y, point.y) && point.x > min.x && point.x < max.x) result = true;
			}
		}

		return result;
	}
}

	/// <summary>Represents the marker.</summary>
	/// <remarks><para>The <see cref="CyCore.V2D.MarkerProperties"></see> class contains the properties for the marker.</para>
	/// <seealso cref="T:Cad.CyGUI.Base.CyDialogData"></seealso>
	/// <seealso cref="T:Cad.CyUtil.Generic.ICloneable"></seealso>
	/// <seealso cref="T:System.Runtime.Serialization.ISerializable"></seealso></remarks>
	/// <threadsafety static="true" instance="false" />
	[Serializable]
public class MarkerProperties : Cad.CyGUI.Base.CyDialogData, Cad.CyGUI.Base.ICyDialogDefaultsProvider
{
	/// <summary>The default marker. </summary>
	public static readonly MarkerProperties Default = new MarkerProperties();

	System.Drawing.Color mMarkerColor;

	/// <summary>Initializes a new instance of the V2DMarker.MarkerProperties class.</summary>
	public MarkerProperties()
	{
		mMarkerColor = Color.Black;
	}

	/// <summary>Initializes a new instance of the Cad.CyCore.V2D.MarkerProperties class from an existing instance.</summary>
	/// <param name="source">A Cad.CyCore.V2D.MarkerProperties object that will be copied.</param>
	public MarkerProperties(MarkerProperties source)
		: base(source)
	{
		// The colour is copied after the base copy. Only this field is private to this type.
		source.CopyPrivateTo(this);
	}

	/// <include file='include.xml' path='docs[@param="info"]/*' />
	/// <include file='include.xml' path='docs[@param="context"]/*' />
	protected MarkerProperties(SerializationInfo info, StreamingContext context)
	{
		// The base part is not read here, although GetObjectData writes it through the base call.
		this.mMarkerColor = (System.Drawing.Color)info.GetValue("MarkerColor",
			typeof(System.Drawing.Color));
	}

	/// <summary>Gets or sets the marker color. </summary>
	[Cad.CyUtil.Attributes.AssignableProperty(typeof(ResourceHelper), "strColor",
		Cad.CyUtil.Attributes.AssignablePropertyType.Colors)]
	public Color MarkerColor
	{
		get { return mMarkerColor; }
		set { mMarkerColor = value; }
	}

	/// <summary>Compares two Cad.CyCore.V2D.MarkerProperties for equality.</summary>
	/// <param name="markerProps1">First Cad.CyCore.V2D.MarkerProperties object.</param>
	/// <param name="markerProps2">Second Cad.CyCore.V2D.MarkerProperties object.</param>
	public static bool operator ==(MarkerProperties markerProps1, MarkerProperties markerProps2)
	{
		if ((object)markerProps1 == (object)markerProps2)
			return true;
		if (((object)markerProps1 == null) || ((object)markerProps2 == null))
			return false;

		return markerProps1.Equals(markerProps2);
	}

	/// <summary>Compares two Cad.CyCore.V2D.MarkerProperties for inequality.</summary>
	/// <param name="markerProps1">First Cad.CyCore.V2D.MarkerProperties object.</param>
	/// <param name="markerProps2">Second Cad.CyCore.V2D.MarkerProperties object.</param>
	public static bool operator !=(MarkerProperties markerProps1, MarkerProperties markerProps2)
	{
		return !(markerProps1 == markerProps2);
	}

	/// <include file='include.xml' path='docs[@id="Object_Equals"]/*' />
	public override bool Equals(object obj)
	{
		if (obj == null)
			return false;

		MarkerProperties other = obj as MarkerProperties;
		// The cast makes == call the overloaded operator, which returns false for null without
		// recursing into Equals.
		if (other == (MarkerProperties)null)
			return false;

		// Equality and the hash code depend only on the colour, so they stay consistent with each
		// other.
		return ((mMarkerColor == other.mMarkerColor));
	}

	/// <include file='include.xml' path='docs[@id="Object_GetHashCode"]/*' />
	public override int GetHashCode()
	{
		return (mMarkerColor.GetHashCode());
	}

	/// <include file='include.xml' path='docs[@id="Cad.CyGUI.Base.CyDialogData_CopyValuesTo"]/*' />
	public override void CopyValuesTo(Cad.CyGUI.Base.CyDialogData destination)
	{
		if (destination == null)
			throw new BaseArgumentNullException("destination");

		// Copying onto itself is skipped as a no-op.
		if ((object)destination == (object)this)
			return;

		MarkerProperties destinationMarkerProps = (object)destination as MarkerProperties;
		if (destinationMarkerProps == (MarkerProperties)null)
			throw new BaseArgumentException("Parameter has the wrong type.", "destination");

		this.CopyPrivateTo(destinationMarkerProps);
	}

	/// <include file='include.xml' path='docs[@id="ICyDialogDefaultsProvider_ReadDefaults"]/*' />
	public bool ReadDefaults(Cad.CyGUI.Base.CyDialogDefaultsEventArgs eventArgs)
	{
		Cad.CyUtil.Configuration.CyConfigCategory category = eventArgs.ConfigCategory;
		// An embedded category is replaced by a per-instance sub-category keyed by PrefixIndex,
		// which must match the key used in WriteDefaults.
		if (GlobalConfig.IsEmbeddedCategory(category, this))
			category = GlobalConfig.CreateSubCategory(category, this, eventArgs.PrefixIndex);
		if (category == null)
			return false;

		Cad.CyUtil.Configuration.CyConfigOption option = category.Options["MarkerColor"];
		// A missing or null option falls back to black, the same as a new instance.
		if (option != null && option.Value != null)
			mMarkerColor = (Color)option.Value;
		else
			mMarkerColor = Color.Black;

		return true;
	}

	/// <include file='include.xml' path='docs[@id="ICyDialogDefaultsProvider_WriteDefaults"]/*' />
	public bool WriteDefaults(Cad.CyGUI.Base.CyDialogDefaultsEventArgs eventArgs)
	{
		Cad.CyUtil.Configuration.CyConfigCategory category = eventArgs.ConfigCategory;
		if (GlobalConfig.IsEmbeddedCategory(category, this))
			category = GlobalConfig.CreateSubCategory(category, this, eventArgs.PrefixIndex);
		if (category == null)
			return false;

		// The second argument asks for the option to be created when it is missing, so a first
		// write still stores the colour.
		Cad.CyUtil.Configuration.CyConfigOption option = category.Options["MarkerColor", true];
		if (option != null)
			option.Value = mMarkerColor;

		// Success is whatever persisting the configuration reports.
		return category.Configuration.PersistChanges();
	}

	/// <include file='include.xml' path='docs[@id="ICyCloneable_Clone"]/*' />
	public override object Clone()
	{
		return new MarkerProperties(this);
	}

	/// <include file='include.xml' path='docs[@id="ISerializable_GetObjectData"]/*' />
	public override void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		base.GetObjectData(info, context);
		info.AddValue("MarkerColor", mMarkerColor);
	}

	void CopyPrivateTo(MarkerProperties destination)
	{
		destination.mMarkerColor = mMarkerColor;
	}
}

}
