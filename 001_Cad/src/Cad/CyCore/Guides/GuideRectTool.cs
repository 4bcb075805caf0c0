using System;
using System.Windows.Forms;
using Cad.CyMath;
using Cad.CyCore.Tools;

namespace Cad.CyCore.Guides
{
	
	/// <summary>
	/// Summary description for GuideRectTool.
	/// </summary>
	public class GuideRectTool : ToolRectangle
	{
		/// <summary>
		/// Properties of guide line
		/// </summary>
		private readonly GuideProperties arg;
		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="doc"></param>
		/// <param name="foil"></param>		
		/// <param name="undoText"></param>
		public GuideRectTool(Document doc, BFoil foil, string undoText, int nPoints, ToolRectangle.RectType rectType ) : 
			base(doc, foil, undoText, null, ExclusiveMode.Exclusive, nPoints, rectType)
		{
			// The tool may take points outside the working plane, so the guide can be placed
			// anywhere in the view.
			restrictToWorkingPlane = false;
			
			// Shared guide settings are used when registered; otherwise a default set keeps the
			// tool usable.
			arg = Application.BaseProps.FindBaseProperties(typeof(BGuide), 0) as GuideProperties;
			
			if (arg == null)
			{
				arg = new GuideProperties();
			}
			
			// Makes guides visible in the active view so the new guide can be seen once inserted.
			EnsureVisibiliy(Application.ActiveView, typeof(BGuide));
			
			/// Create cursor
			CreateDefaultCursor(false);
		}
		
		/// <summary>
		/// Only the two-point (corner to corner) rectangle type creates a guide; any other type
		/// inserts nothing but the cursor is still cleared.
		/// </summary>
		private void InsertMe()
		{			
			// Update
			UpdateAllViews (ViewUpdateReason.ClearCursor);
			
			/// Create new base objects
			if (this.Type == ToolRectangle.RectType.TwoPoints)
			{		
				// The view map stored at the first point decides view specificity, not the view
				// active when the last point arrives.
				ViewMan2D vm2D = startViewMap.ViewMan as ViewMan2D;
				bool viewSpecific = vm2D != null ? vm2D.PrefersViewSpecific : false;
			
				BGuide arc = new BGuide(document, viewSpecific, GuideType.Rectangle, arg, 
					this.StartPoint, this.Points[1]);
			
				// View-specific guides belong to the start view map; others go on the tool's foil.
				if (arc.IsViewSpecific)
				{
					/// Add object to the document
					document.InsertExclusively(arc, this.startViewMap, undoText); 	
				}
				else
				{
					/// Add object to the document
					document.Insert(arc, foil, undoText); 
				}
			} // if
		} // InsertMe

		/// <summary>
		/// Mouse down
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <returns></returns>
		public override Tool.Result OnMouseDown(object sender, MouseEventArgs e, IViewMapGeo viewMap)
		{
			// The first click pins the view map so later points relate to the view where drawing
			// began.
			if (Count == 0) {
				// Determine view map by current view
				startViewMap = Application.ActiveViewMap;
				
				return base.OnMouseDown(sender, e, this.startViewMap as IViewMapGeo);				
			} else {
				return base.OnMouseDown(sender, e, viewMap);
			}
		}
		
		/// <summary>
		/// Process mouse point
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
		protected override Result TransferPoint(Vector3 point)
		{
			// Keyboard or typed points reach here without a mouse click, so the start view map is
			// fixed here as well.
			if (Count == 0) {
				// Determine view map by current view
				startViewMap = Application.ActiveViewMap;
			}
			
			base.TransferPoint(point);
		
			/// Check whether the number of points is exceeded
			if (Count >= NumberOfPoints) 
			{
				// Insertion must come before the reset, since InsertMe reads StartPoint and
				// Points[1].
				InsertMe();
				// Resetting the count and points keeps the tool active for the next guide instead
				// of ending it.
				Count = 0;
				Points.Clear();
			} // if

			// GoOn keeps the tool on the stack after each inserted guide.
			return Result.GoOn;
		} // TransferPoint
	}
}
