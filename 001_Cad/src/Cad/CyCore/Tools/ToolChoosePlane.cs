using System;
using System.Windows.Forms;

using Cad.CyCore.Cursors;

using Cad.CyMath;
using Cad.CyMath.Geo3D;
using Cad.CyCore.Resources;
using Cad.MiveTro;

namespace Cad.CyCore.Tools
{
	/// <summary>
	/// Works like the NextPoint tool but with less functions.
	/// 
	/// Do not use this tool if you want to measure something!
	/// This tool is for CyIntelliCAD internal use only!
	/// </summary>
	public class ToolChoosePlane : ToolOnePoint
	{
		/// <summary>
		/// Null until a point has been transferred.
		/// </summary>
		Plane chosenPlane;

		#region Constructors

		/// <summary>
		/// Neue Tool-Instanz erzeugen
		/// </summary>
		/// <param name="doc">Document, on which the tool is working</param>
		/// <param name="foil">BFoil, auf dem was gemacht wird</param>
		/// <param name="undoText">Text to put into undo-/redo-stack if command is finished</param>
		public ToolChoosePlane(Document doc, BFoil foil, string undoText)
			: base(doc, foil, undoText, null, ExclusiveMode.Nestable)
		{
			this.restrictToWorkingPlane = false;
			this.chosenPlane = null;
			cursor = new CursorChoosePlane(this);
		}

		#endregion
		#region IToolClass Members

		/// <summary>
		/// Statusleiste mit eigenem Text besetzen
		/// Override this method to restore the statusbar when the tool is not active.
		/// </summary>
		public override void SetStatusbarText()
		{
			Application.StatusbarText = ResourceHelper.GetString("strStatusToolChoosePlane");
		}

		protected override Tool.Result TransferPoint(Vector3 point)
		{
			base.TransferPoint(point);

			SnapInfo info = this.SnapInfo;

			// The first snap entry that has a plane wins, even if later entries also have one.
			if (info != null  && info.Count > 0)
			{
				for (int i = 0; i < info.Count; i++)
				{
					if (info[i].SnapPlane != null)
					{
						this.chosenPlane = new Plane(info[i].SnapPlane);
						// Tag holds the cursor position projected onto the chosen plane.
						this.chosenPlane.Tag = chosenPlane.Project(currentPoint);

						base.ResultingObject = this.chosenPlane;
						return Result.Object;
					}
				}
			}

			// Without a snapped plane, the plane comes from the view map the point was given in.
			if (this.currentViewMap is ViewMap2D currMap2D)
			{
				// Top view of a 2D view map; alternative means of choosing plane
				if (currMap2D.ViewMan is ViewManTopView topViewMan)
				{
					// The plane passes through the cursor's x and y at the height of the active
					// foil's drop level at that spot, instead of through the view plane.
					double zHeight = currentViewMap.ActiveFoil.GetDropLevel(point.x, point.y); // Get z value from active floor point
					this.chosenPlane = new Plane(currMap2D.ViewMan2D.ViewPlane.Normal, new Vector3(point.x, point.y, zHeight)); // Normal of top plane (should be vector (0,0,1)) + new point from cursor above the floor
				}
				// Standard 2D means of choosing plane
				else
				{
					this.chosenPlane = new Plane(currMap2D.ViewMan2D.ViewPlane);
				}
				// Both 2D branches also tag the plane with the projected cursor point.
				this.chosenPlane.Tag = chosenPlane.Project(currentPoint);
				
				base.ResultingObject = this.chosenPlane;
				return Result.Object;
			}

			if (this.currentViewMap is ViewMap3D currMap3D)
			{
				// The 3D fallback copies the active foil's working plane and sets no Tag.
				this.chosenPlane = new Plane(currMap3D.ActiveFoil.WorkingPlane.Normal, currMap3D.ActiveFoil.WorkingPlane.PlanePoint);

				base.ResultingObject = this.chosenPlane;
				return Result.Object;
			}

			// Reached only when the current view map is neither 2D nor 3D.
			return Result.GoOn;
		}

		#endregion

		public Plane ChosenPlane
		{
			get { return chosenPlane; }
		}
	}
}
