using System;

using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyUtil;
using Cad.CyGUI.Base;
using Cad.CyGUI.Drawing;
using Cad.CyCore.Text;
using Cad.CyCore.Tools;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Sections
{
	//*************************************
	/// <summary>
	/// This tool creates new straight sections.
	/// </summary>
	public class ToolStraightSection : ToolRectangle
	{
		//--------------------------------------------------------------------
		//Variables
		private readonly SectionProperties  sectionProps;

		//####################################
		/// <summary>
		/// constructor
		/// </summary>
		public ToolStraightSection(IViewMap viewMap, Document doc, BFoil foil, string undoText, 
      Cad.CyCore.Cursors.Cursor cursor, Cad.CyCore.Tools.Tool.ExclusiveMode exclusiveMode, int nPoints, ToolRectangle.RectType rectType)
			: base(doc, foil, undoText, cursor, exclusiveMode, nPoints, rectType)
		{
			if (cursor == null)
				CreateDefaultCursor(false);

      // This keeps a reference to the registered object, so dialog edits made after the tool
      // starts still apply. The fallback is a private instance loaded from the saved defaults.
      sectionProps = (SectionProperties)Application.BaseProps.FindBaseProperties(typeof(BSection), 0, typeof(SectionProperties));
      if (sectionProps == null)
      {
        sectionProps = new SectionProperties(typeof(BSection), 0);
        sectionProps.ReadDefaults(new CyDialogDefaultsEventArgs(sectionProps, false));
      }

      // The section is created later in the view the tool started in.
      startViewMap = viewMap;
    }

    //==================================================
    /// <summary>
    ///   Transfers a new point to the section.
    /// </summary>
		/// <param name="point">The new point.</param>
		/// <returns>
		/// Result.Done once enough points were transferred to create a section, the result of the base class otherwise.
		/// </returns>
		//====================================
		protected override Tool.Result TransferPoint(Vector3 point)
		{
      Tool.Result result = base.TransferPoint(point);

			// Have we transferred enough points to create a section?
			if (Count >= NumberOfPoints)
			{
				// The tool always ends once the point count is reached, even if creation failed.
				// Library exceptions are ignored and others are only logged at debug level.
				try
				{
          CreateAndInsertSection(startViewMap.View, Points, sectionProps, undoText);
				}
				catch (BaseException) {}
				catch (Exception e)
				{
					Logging.Log(this, "TransferPoint", e, LoggingType.Debug);
				}
				finally
				{
					result = Result.Done;
				}
			}

			return result;
		}

    //==================================================
    /// <summary>
    ///   This static method creates a new section in the given view and inserts it into 
    ///   the document.
    /// </summary>
    /// <param name="topView">The top view in which the section should be created.</param>
    /// <param name="points">The points of the new section.</param>
    /// <param name="sectionProperties">The properties of the section to create. If null, the properties obtained with 'Application.BaseProps.FindBaseProperties' will be used.</param>
    /// <param name="undoText">The undo text that shows up in the undo queue. If null, the section will not be inserted as undo-able.</param>
    /// <returns>The new section - or null on failure.</returns>
    public static BSection CreateAndInsertSection(IView topView, Vector3List points, SectionProperties sectionProperties, string undoText)
		{
			if (topView == null) throw new BaseArgumentNullException("topView");
			if (points == null) throw new BaseArgumentNullException("points");
			if (topView.ViewMap == null || topView.Document == null)
				throw new BaseArgumentException("topView", "Invalid view.");
			// Only top views are allowed, because the section plane is built from the normal of
			// the top view's plane.
			if (!(topView.ViewMap.ViewMan is ViewManTopView))
				throw new BaseArgumentException("topView", "This method only works for top views!");

			BSection section = null;

			//Get section properties if necessary
			if (sectionProperties == null)
			{
				// The same fallback as the tool constructor: registered properties, otherwise a
				// new instance loaded from the saved defaults.
				sectionProperties = (SectionProperties)Application.BaseProps.FindBaseProperties(typeof (BSection), 0, typeof(SectionProperties));
				if (sectionProperties == null)
				{
					sectionProperties = new SectionProperties(typeof(BSection), 0);
					sectionProperties.ReadDefaults(new CyDialogDefaultsEventArgs(sectionProperties, false));
				}
			}

			try
			{
        // The section view is created inside this call, before the section object exists. When it
        // returns null, nothing is inserted and null is returned.
        SectionData data = GetSectionDataAndCreateView(points, topView.ViewMap);
				if (data != null)
				{
					section = new BSection(topView.Document, data, sectionProperties, topView.ViewMap.ActiveFoil);
					
          // create the section texts and insert the section into the document
          TextProperties secTextProps = new TextProperties(typeof(BSectionText), 0);
          secTextProps.ReadDefaults(new CyDialogDefaultsEventArgs(secTextProps, false));
          // Texts 0 and 1 belong to the two ends of the section line.
          BSectionText sText1 = new BSectionText(topView.Document, section, topView, secTextProps, 0);
          BSectionText sText2 = new BSectionText(topView.Document, section, topView, secTextProps, 1);

          // Without undo text the section is inserted with no undo entry.
          if (undoText != null)
            topView.Document.Insert(section, topView.ViewMap.ActiveFoil, undoText);
          else
            topView.Document.Insert(section, topView.ViewMap.ActiveFoil, Document.UndoMode.None);

          // Only an active section view is renamed. With text 1 "B" and text 0 "A" the name
          // becomes the singular section string followed by " B-A".
          IView activeView = Application.ActiveView;
          if (activeView != null && activeView.ViewMap.ViewMan is ViewManSection)
          {
            BView2D view = activeView.ViewMap.ViewFoil as BView2D;
            if (view != null)
            {
              System.Text.StringBuilder sb = new System.Text.StringBuilder(ResourceHelper.GetString("strSectionSingular")); 
              sb.Append(" ");
              sb.Append(sText2.TextProps.Text);
              sb.Append("-");
              sb.Append(sText1.TextProps.Text);
              view.ViewProps.ObjectName = sb.ToString();

              // Listeners are notified so the changed view name is shown.
              view.FireAppliedData(null);
            }
          }
				}
			}
			catch (BaseException) {}
			catch (Exception e)
			{
        Logging.Log(null, "CreateAndInsertSection", e, LoggingType.Debug);
			}
			// Null when no section data could be built or an exception was caught.
			return section;
		}

		//****************************************************
    /// <summary>
    ///   Gets the section data from the points and stuff
    /// </summary>
    //====================================
    private static SectionData GetSectionDataAndCreateView(IVector3List points, IViewMap refViewMap)
    {
      ViewMan2D viewMan = refViewMap.ViewMan as ViewMan2D;
      if (viewMan == null || viewMan.ViewPlane == null)
        return null;

      //Create the orientation
      Vector3 normal = new Vector3(viewMan.ViewPlane.Normal);
      // The first two points give the section line; a line shorter than 0.00001 is rejected,
      // compared squared to avoid a square root.
      Vector3 vec1 = new Vector3(points[1] - points[0]);
      if (vec1.LengthSquared < 0.00001 * 0.00001)
        return null;
      // Crossing with the view normal gives the direction perpendicular to the section line within
      // the view plane.
      Vector3 sectDir = Vector3.CrossProduct(vec1, normal);
      Cad.CyMath.Geo3D.Line3 line1 = new Cad.CyMath.Geo3D.Line3(points[1], points[1] + sectDir);
      if (line1.Length < 0.00001)
        return null;

      // Projecting the third point onto the perpendicular through points[1] keeps only its offset
      // across the line. Example with normal +Z and points (0,0), (10,0), (3,4): vec1 = (10,0,0),
      // the projection is (10,4), so vec2 = (0,4,0).
      Vector3 vec2 = new Vector3(line1.Project(points[2]) - points[1]);
      if (vec2.LengthSquared < 0.00001 * 0.00001)
        return null;
      Vector3 vec3 = Vector3.CrossProduct(normal, vec1);
      // When the depth lies on the other side (third point (3,-4), dot product -40), the start
      // moves to the other end and vec1 reverses, so normal × vec1 always points along vec2.
      if (Cad.CyMath.Vector3.DotProduct(vec2, vec3) < 0.0)
      {
        // This changes the caller's point list in place.
        points[0] = points[0] + vec1;
        vec1 *= -1;
      }

      Vector3 xDir = vec1.Normalized();
      Vector3 yDir = vec2.Normalized();

      //// create coordinate system for section ////
      Matrix4 coordSys = new Matrix4();
      // The origin is the corrected start point, so the section box and the coordinate system
      // begin at the same corner.
      coordSys.SetCoordinateSystem(points[0], xDir, normal, yDir);

      Document doc = refViewMap.View.Document;

      //Create the section box
      SectionData sectionData = new SectionData(new SectionBox(points[0], vec1, vec2));

      ViewMan2D viewManager = new ViewManSection(doc, coordSys, sectionData);

      BFoil foil2Insert = refViewMap.ActiveFoil;
      // The new view goes onto the active foil of the reference view.
      IView newView = Application.CreateView(doc, viewManager, foil2Insert, false);
      ViewMapGeo viewMapGeo = newView.ViewMap as ViewMapGeo;
      if (viewMapGeo != null)
        viewMapGeo.ShowAll();

      return sectionData;
    }
  }
}
