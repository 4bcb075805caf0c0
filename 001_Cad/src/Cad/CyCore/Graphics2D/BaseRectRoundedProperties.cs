using System;
using System.Runtime.Serialization;
using Cad.CyGUI.Base;
using Cad.CyUtil;
using Cad.CyUtil.Attributes;
using Cad.CyUtil.Configuration;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Graphics2D;

/// <summary>
/// Settings for rectangles with rounded corners: four arc sizes, whether edges are rounded, the
/// segment count, and whether all edges share one radius.
/// </summary>
[Serializable]
public class BaseRectRoundedProperties : BaseProperties, ICyDialogPageProvider, ICyDialogDefaultsProvider
{
    #region Config values

    private bool allEdgesSameRadius = true;
    /// <summary>
    /// This array must hold at least four entries, because CopyValuesToHelper reads indices 0 to 3.
    /// </summary>
    private double[] arcSize = new double[4];
    
    /// <summary>
    /// segmentsCount Holds the count of segments used to round the edges (if enabled).
    /// </summary>
    private int segmentsCount = 32;
    
    private bool roundEdges;

    #endregion
    
    #region Constructors

    public BaseRectRoundedProperties(Type baseObjectType, int subType) : base(baseObjectType, subType)
    {
    }

    public BaseRectRoundedProperties(BaseRectRoundedProperties source) : base(source)
    {
        if (source == null)
            throw new BaseArgumentNullException("source", "Trying to initialize a 'FEPArrowProperties' object using a null reference.");

        // The arc sizes get a new array, so the two objects do not share it.
        source.CopyValuesToHelper(this);
    }
    
    public BaseRectRoundedProperties(SerializationInfo info, StreamingContext context) : base(info, context)
    {
        // Keys must match GetObjectData; a missing key makes deserialization throw.
        arcSize = (double[])info.GetValue("arcSize", typeof(double[]));
        roundEdges = info.GetBoolean("roundEdges");
        segmentsCount = info.GetInt32("segmentsCount");
        allEdgesSameRadius = info.GetBoolean("allEdgesSameRadius");
    }

    #endregion
    
    #region Cloneable Members

    /// <summary>
    /// Copies all values of the instance to the given one.
    /// </summary>
    /// <param name="destination">The destination instance.</param>
    public override void CopyValuesTo(CyDialogData destination)
    {
        #region Check for errors
        
        if (destination == null)
            throw new BaseArgumentNullException("destination");

		// Copying onto itself does nothing.
		if (destination == this)
			return;
		
		if (destination is not BaseRectRoundedProperties destProps)
			throw new BaseArgumentException("Parameter 'destination' is not of type 'FEPArrowProperties'.");
			
		#endregion

		CopyValuesToHelper(destProps);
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
		info.AddValue("arcSize", this.arcSize);
		info.AddValue("roundEdges", this.roundEdges);
		info.AddValue("segmentsCount", this.segmentsCount);
		info.AddValue("allEdgesSameRadius", this.allEdgesSameRadius);
	}

	#endregion
	
	#region ICyDialogDefaultsProvider Members

    /// <summary>
    /// Missing config entries fall back to the field defaults: four zero arc sizes, no rounding, 32
    /// segments and a shared radius. Without a category nothing changes and false is returned.
    /// </summary>
    public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
    {
        #region Check for errors
		
        CyConfigCategory category = eventArgs.ConfigCategory;
        if (category == null)
            return false;
			
        #endregion
		
        #region Get values
			
        // The stored array is taken as it is, without a length check.
        this.ArcSize = category.GetValue<double[]>("arcSize", new double[4]);
        this.RoundEdges = category.GetValue("roundEdges", false);
        this.SegmentsCount = category.GetValue("segmentsCount", 32);
        this.allEdgesSameRadius = category.GetValue("allEdgesSameRadius", true);
        #endregion

        #region Return success

        return true;

        #endregion
    }

    public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
    {
        #region Check for errors

		CyConfigCategory category = eventArgs.ConfigCategory;
		if (category == null)
			return false;

		#endregion

		#region Set values

		// These use the same keys as ReadDefaults, so written values read back.
		category.SetValue("arcSize", this.ArcSize);
		category.SetValue("roundEdges", this.roundEdges);
		category.SetValue("segmentsCount", this.segmentsCount);
		category.SetValue("allEdgesSameRadius", this.allEdgesSameRadius);

		#endregion

		#region Return success

		return true;

		#endregion
    }
    
    #endregion
    
	/// <summary>
	/// Gets or sets the ArcSize.
	/// </summary>
	[AssignableProperty(typeof(ResourceHelper), "strArcSize", AssignablePropertyType.Collection)]
    public double[] ArcSize
	{
		get { return this.arcSize; }
		// Stores the reference, not a copy, so later changes to the caller's array show up here.
		set { this.arcSize = value; }
	}
    
    /// <summary>
    /// Gets or sets the value RoundEdges
    /// </summary>
    [AssignableProperty(typeof(ResourceHelper), "strRoundEdges", AssignablePropertyType.Collection)]
    public bool RoundEdges
    {
        get { return this.roundEdges; }
        set { this.roundEdges = value; }
    }
    
    /// <summary>
    /// Gets or sets the SegmentsCount
    /// </summary>
    [AssignableProperty(typeof(ResourceHelper), "strSegmentsCount ", AssignablePropertyType.Collection)]
    public int SegmentsCount
    {
        get { return this.segmentsCount; }
        set { this.segmentsCount = value; }
    }

    public bool AllEdgesSameRadius
    {
        get => this.allEdgesSameRadius;
        set => this.allEdgesSameRadius = value;
    }
    
    #region Cloneable Members

    /// <summary>
    /// Creates a deep copy of this instance.
    /// </summary>
    /// <returns>A deep copy of this instance.</returns>
    public override object Clone()
    {
        return new BaseRectRoundedProperties( this);
    }
    
    #endregion
    

    /// <summary>
    /// Adds no pages itself; handlers of the two events do, and the result is always true.
    /// </summary>
    public bool AddDialogPages(CyDialogPageArgs args)
    {
        AddDialogPagesEventArgs eventArgs = new(args);
        
        // Fire events.
        FireAddingDialogPages(eventArgs);
        FireAddedDialogPages(eventArgs);                    

        return true;
    }
    
    /// <summary>
    /// Helper method to copy all values of the instance to the given <code>destination</code> instance.
    /// This is method does not throw any exceptions. So check any values before calling.
    /// </summary>
    /// <param name="destination">The destination instance.</param>
    private void CopyValuesToHelper(BaseRectRoundedProperties destination)
    {
        // Entries past index 3 are dropped; a shorter source array throws.
        destination.arcSize = new double[] {this.arcSize[0], this.arcSize[1], this.arcSize[2], this.arcSize[3]};
        destination.roundEdges = this.roundEdges;
        destination.segmentsCount = this.segmentsCount;
        destination.allEdgesSameRadius = this.allEdgesSameRadius;
    }
}
