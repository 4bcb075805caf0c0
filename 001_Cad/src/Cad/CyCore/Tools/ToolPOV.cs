using System;
using System.Text;
using System.Windows.Forms;

using Cad.CyCore.Cursors;
using Cad.CyCore.Graphics3D;
using Cad.CyCore.Tools;

using Cad.CyGUI.Base;
using Cad.CyGUI.Controls;

using Cad.CyMath;

using Cad.CyUtil;
using Cad.CyUtil.Configuration;
using Cad.CyCore.Resources;
using Cad.MiveTro;

namespace Cad.CyCore.Tools
{
	/// <summary>
	/// This <b>Tool</b> lets you specify the viewpoint parameters using mouse clicks.
	/// </summary>
	public class ToolPOV : ToolTwoPoints
	{
		#region Constructors (1)

		/// <summary>
		/// Initializes a new instance of the <i>ToolPOV</i> class.
		/// </summary>
		/// <param name="doc">The <i>Document</i> the tool is bound to.</param>
		/// <param name="foil">The <i>BFoil</i> the tool is bound to.</param>
		/// <param name="undoText">The text for the undo list.</param>
		/// <param name="cursor">A custom cursor. Null if wanted to use the default.</param>
		/// <param name="exclusiveMode">Whether to stop once tool is finished.</param>
		public ToolPOV(Document doc, BFoil foil, string undoText, Cad.CyCore.Cursors.Cursor cursor,
			ExclusiveMode exclusiveMode)
			: base(doc, foil, undoText, cursor, exclusiveMode, false)
		{
			if (cursor == null)
			{
				// Set the default cursor
				this.cursor = new CursorPOV(this, CursorStandard.CursorType.CrossWire);
			}
		}

		#endregion Constructors

		#region Methods (2)

		// Public Methods (1) 

		/// <summary>
		/// Show a remark on the statusbar.
		/// </summary>
		public override void SetStatusbarText()
		{
			if (this.Count == 0)
			{
				Application.StatusbarText = ResourceHelper.GetString(
					"strStatusToolPOVPosition");
			}
			else
			{
				Application.StatusbarText = ResourceHelper.GetString(
					"strStatusToolPOVTarget");
			}
		}

		// Protected Methods (1) 

		protected override Result TransferPoint(Vector3 point)
		{
			// The base class records the clicked point and advances count; the first click is the
			// eye position, the second the target.
			base.TransferPoint(point);

			if (this.count >= 2)
			{
				// Create the parameter dialog ...
				ToolPOVData povSetupData = new ToolPOVData();
				CyDialogDefaultsEventArgs povSetupDefaultsEventArgs =
					new CyDialogDefaultsEventArgs();
				povSetupDefaultsEventArgs.ConfigCategory = GlobalConfig.Categories[
					GlobalConfig.GetCategoryName(CyConfigCategoryType.Dialog,
					povSetupData)];
				// The dialog starts from the stored defaults and then overrides the target with
				// the view the clicks were made in.
				povSetupData.ReadDefaults(povSetupDefaultsEventArgs);

				// Set default to current
				povSetupData.TargetViewMap = (this.currentViewMap is ViewMap3D ?
					this.currentViewMap : null);

				// Collect all available 3D viewmaps
				foreach (IView v in document.Views)
				{
					if (v != null && v.ViewMap != null && (v.ViewMap is ViewMap3D))
					{
						povSetupData.ViewMaps.Add(v.ViewMap);
					}
				}

                // ... and show the dialog.
				if (povSetupData.ShowDialog() == DialogResult.OK)
				{
					Vector3 eye = new Vector3(this.startPoint);
					// The eye is lifted by Height above the first click, and the target is put at
					// the same height, so the view is level before tilting.
					eye.z += povSetupData.Height;
					Vector3 target = new Vector3(point);
					target.z = eye.z;
					// Tilts the view only for a non-zero angle. The tilt rotates the direction
					// around the horizontal axis perpendicular to it, keeping the distance to the
					// target.
					if (!Util.NearZero(povSetupData.Angle, 1e-05))
					{
						// Define current view direction
						Vector3 viewDir = target - eye;
						double length = viewDir.Normalize();

						// If both clicks share x and y, the view direction is vertical and this
						// cross product is zero.
						Vector3 xAxis = Vector3.CrossProduct(viewDir, Vector3.unitZ);
						viewDir.Rotate(Vector3.zeroVector, xAxis, povSetupData.Angle);

						target = eye + viewDir * length;
					}

					BViewPoint viewpoint = new BViewPoint((Document)null);
					viewpoint.Position = eye;
					viewpoint.Target = target;
					viewpoint.Up = Vector3.unitZ;
					viewpoint.Ortho = povSetupData.Ortho;
					viewpoint.FieldOfView = povSetupData.FieldOfView;

					if (povSetupData.TargetViewMap == null)
					{
						// Create a new view
						Application.DocManager.New3DView();

						// Set the new viewpoint
						foreach (IView v in document.Views)
						{
							// The new view is found as the first 3D view that was not in the list
							// collected before New3DView was called.
							if (v != null && v.ViewMap != null && (v.ViewMap is ViewMap3D) &&
								povSetupData.ViewMaps.IndexOf(v.ViewMap) < 0)
							{
								ViewMap3D vMap = v.ViewMap as ViewMap3D;
								vMap.SetViewpoint(viewpoint);

								break;
							}
						}
					}
					else
					{
						if (povSetupData.TargetViewMap != null &&
							povSetupData.ViewMaps.Count > 0)
						{
							if (povSetupData.UpdateAll)
							{
								foreach (IViewMap vm in povSetupData.ViewMaps)
								{
									ViewMap3D vMap = vm as ViewMap3D;
									vMap.SetViewpoint(viewpoint);
								}
							}
							else
							{
								ViewMap3D tMap = povSetupData.TargetViewMap as ViewMap3D;
								tMap.SetViewpoint(viewpoint);
							}
						}
					}
				}

				// Ends the tool after two clicks, whether the dialog was confirmed or cancelled.
				return Result.Done;
			}
			else // Fewer than two points so far
			{
				return Result.GoOn;
			}
		}

		#endregion Methods
	}
}
