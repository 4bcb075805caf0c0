using System;
using System.Drawing;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Cad.CyUtil;
using Cad.CyUtil.Configuration;
using Cad.CyUtil.Attributes;
using Cad.CyMath;
using Cad.CyCore.Graphics2D;
using Cad.CyGUI.Drawing;
using Cad.CyGUI.Base;
using Cad.CyCore.Graphics3D;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Sections
{
	//*****************************************************************************
	/// <summary>
	/// This class holds all settings for the section objects.
	/// </summary>
	[Serializable, ClassVersionAttribute(1)]
	public class SectionProperties : BaseProperties, ICyDialogPageProvider, ICyDialogDefaultsProvider
	{
		//====================================
		// Variables

    private Color					symbolColor;
    private TextData			textStyle;
	  private Line2DProperties	line2DProps;
    private SectionDisplayFormat  displayFormat;

  	//====================================
		/// <summary>
		/// constructor
		/// Sets all variables to their default values.
		/// </summary>
		/// <param name="baseObjectType">the type of the object owning this BaseProperties object</param>
		/// <param name="subType">an id that distingushes among different base properties of the owning object</param>
		public SectionProperties(Type baseObjectType, int subType)
      : base(baseObjectType, subType)
		{
			// Version 1 is the only layout this class writes; GetObjectData forces the same value,
			// so stored data always carries the line, text and format entries.
			DataVersion = 1;

      symbolColor = Color.Black;
      textStyle = new TextData();
      displayFormat = SectionDisplayFormat.Letter;
			line2DProps = new Line2DProperties(typeof(BSection), 0);
    }

		//====================================
		/// <summary>
		/// copy constructor
		/// Sets all variables to their values in source.
		/// </summary>
		/// <param name="source">the object to be used as source for initialization of this object.</param>
		public SectionProperties(SectionProperties source)
      : base(source)
		{
			if (source == null)
				throw new BaseArgumentNullException("source", "Trying to initialize a 'SectionProperties' object using a null reference.");

			// The fields of the new object are still null here, so the helper creates fresh copies
			// of the text and line styles instead of copying into existing objects.
			source.CopyValuesToHelper(this);
		}

    //====================================
    /// <summary>
    ///   constructor
    /// </summary>
    /// <param name="info">the info for initialization</param>
    /// <param name="context">the context for initialization</param>
    protected SectionProperties(SerializationInfo info, StreamingContext context)
      : base(info, context)
		{
      // The symbol colour is read for every data version, so it must be present in all stored
      // data.
      symbolColor = (Color)info.GetValue("SymbolColor", typeof(Color));

      // Data older than version 1 has no line, text or format entries; those fields get the same
      // defaults as the main constructor.
      if (DataVersion >= 1)
			{
        line2DProps = (Line2DProperties)info.GetValue("Line2DProps", typeof(Line2DProperties));
        textStyle = (TextData)info.GetValue("TextStyle", typeof(TextData));
        displayFormat = (SectionDisplayFormat)info.GetValue("DisplayFormat", typeof(SectionDisplayFormat));
      }
			else
			{
        textStyle = new TextData();
        line2DProps  = new  Line2DProperties(typeof(BSection), 0);
        displayFormat = SectionDisplayFormat.Letter;
      }
    }


    #region ICyDialogDataProvider Members

    //==================================================
    /// <summary>
    ///   copies the values of this object to 'destination'
    /// </summary>
    /// <param name="destination">the destination</param>
    public override void CopyValuesTo(CyDialogData destination)
    {
      if (destination == null)
        throw new BaseArgumentNullException("destination");

      // Copying onto itself is a no-op.
      if (destination == this)
        return;

      // Only SectionProperties destinations are accepted; any other dialog data type raises an
      // exception before anything is copied.
      SectionProperties destAsMy = destination as SectionProperties;
      if (destAsMy == null)
        throw new BaseArgumentException("Parameter 'destination' is not of type 'SectionProperties'.");

      CopyValuesToHelper(destAsMy);
    }

    #endregion

    #region ICyDialogPageProvider Members

    //**********************************************************************
    /// <summary>
    ///   Adds property pages to the dialog.
    /// </summary>
    /// <param name="args">The pages are added to the List 'args.Pages' in this CyDialogPageArgs object. Must not be null.</param>
    ///  <returns>
    ///    true if pages were added. False otherwise.
    ///  </returns>
    /// <pre>
    ///   'args' must not be null.
    /// </pre>
    /// <post>
    ///   properties pages are added to the list 'args.Pages'
    /// </post>
    public bool AddDialogPages(CyDialogPageArgs args)
    {
      if (args == null)
        return false;

      // The same event args object goes to both the "adding" and "added" notifications, which
      // bracket the page insertion.
      AddDialogPagesEventArgs e = new AddDialogPagesEventArgs(args);
      FireAddingDialogPages(e);

      SectionPropertiesPage sectionPage = new SectionPropertiesPage();
      // The page edits this instance directly, not a copy.
      sectionPage.SetDataReference(this);
      sectionPage.TreeImage = ResourceHelper.LoadBitmap("imgSection16");
      sectionPage.ListImage = ResourceHelper.LoadBitmap("imgSection32");
   
      // The page is nested under the given parent node, otherwise it goes at the top level of the
      // container.
      if (args.ParentPageNode != null)
        args.ParentPageNode.PageNodes.Add(sectionPage);
      else
        args.PageContainer.PageNodes.Add(sectionPage);

      FireAddedDialogPages(e);

      return true;
    }
    #endregion

    #region ICyDialogDefaultsProvider Members

    //******************************************************************
    /// <summary>
    ///   reads defaults
    /// </summary>
    /// <param name="eventArgs">the arguments</param>
    /// <returns>
    ///   True if defaults read. False otherwise.
    /// </returns>
    public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
    {
      CyConfigCategory configCategory = eventArgs.ConfigCategory;
      if (configCategory == null)
        return false;
    
      CyConfigOption option;

      // A missing option or null value falls back to the constructor defaults (black, Letter).
      option = configCategory.Options["SymbolColor"];
      if (option != null && option.Value != null)
        symbolColor = (Color)option.Value;
      else
        symbolColor = Color.Black;

      option = configCategory.Options["DisplayFormat"];
      if (option != null && option.Value != null)
        displayFormat = (SectionDisplayFormat)option.Value;
      else
        displayFormat = SectionDisplayFormat.Letter;

      // The text and line styles read their own defaults from the same configuration category.
      textStyle.ReadDefaults(eventArgs);
      line2DProps.ReadDefaults(eventArgs);

      return true;
    }

    //******************************************************************
    /// <summary>
    ///   writes defaults
    /// </summary>
    /// <param name="eventArgs">the arguments</param>
    /// <returns>
    ///   True if defaults written. False otherwise.
    /// </returns>
    public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
    {
      CyConfigCategory configCategory = eventArgs.ConfigCategory;
      if (configCategory == null)
        return false;
    
      CyConfigOption option;

      option = configCategory.Options["SymbolColor", true];
      if (option != null)
        option.Value = symbolColor;
      
      option = configCategory.Options["DisplayFormat", true];
      if (option != null)
        option.Value = displayFormat;

      textStyle.WriteDefaults(eventArgs);
      line2DProps.WriteDefaults(eventArgs);

      // The result is whether the configuration could be saved, so false means the values were set
      // but not persisted.
      return configCategory.Configuration.PersistChanges();
    }
		#endregion

    //======================================================================
    /// <summary>
    ///   Creates a copy of this object of type 'SectionProperties'.
    /// </summary>
    /// <returns>
    ///   Reference at the clone.
    /// </returns>
    public override object Clone()
    {
      return new SectionProperties(this);
    }

		//======================================================================
		/// <summary>
		///   GetObjectData
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
      // Set before the base writes its data, so the stored version always matches the fields added
      // below.
      DataVersion = 1;

      base.GetObjectData(info, context);

      info.AddValue("SymbolColor", symbolColor);
      info.AddValue("Line2DProps", line2DProps);
      info.AddValue("TextStyle", textStyle);
      info.AddValue("DisplayFormat", displayFormat);
  	}

	  #region CopyValuesToHelper

    //==================================================
    /// <summary>
    ///   This private method copies the data of 'this' to 'destination'
    /// </summary>
    /// <param name="destination">the destination</param>
    private void CopyValuesToHelper(SectionProperties destination)
    {
      destination.symbolColor = symbolColor;

      // The destination may already hand out its text and line objects, so values are copied into
      // them to keep those references valid; a new copy is made only when none exists.
      if (destination.textStyle == null)
        destination.textStyle = new TextData(textStyle);
      else
        destination.textStyle.CopyValuesFrom(textStyle);

      if (destination.line2DProps == null)
        destination.line2DProps = new Line2DProperties(line2DProps);
      else
        destination.line2DProps.CopyValuesFrom(line2DProps);

      // The object name kept by the base is copied too.
      destination.objectName = objectName;
      destination.displayFormat = displayFormat;
	  }
		#endregion
	  #region Properties
    //********************************************************************
    /// <summary>
    ///   color of the section symbol
    /// </summary>
    public Color SymbolColor
    {
      get { return symbolColor; }
      set { symbolColor = value; }
    }

	  //**************************************************
	  /// <summary>
	  /// Line2DProps property.
	  /// </summary>
	  public Line2DProperties Line2DProps
	  {
		  // Read-only reference to the owned object; changes made through it change these settings
		  // directly.
		  get { return line2DProps; }
	  }

    //********************************************************************
    /// <summary>
    ///   Text style of the section.
    /// </summary>
    public TextData TextStyle
    {
      // Read-only reference to the owned object; changes made through it change these settings
      // directly.
      get { return textStyle; }
    }

    //********************************************************************
    /// <summary>
    /// Display format of section labels
    /// </summary>
    public SectionDisplayFormat DisplayFormat
    {
      get { return displayFormat; }
      set { displayFormat = value; }
    }
		#endregion
  }
}
