namespace Brivelin.CyCore.Measuring
{
	using System;

	using CyCore.Collections;
	using CyCore.Tools;
	using CyMath;
	using CyMath.Geo2D;
	using CyMath.Geo3D;

	/// <summary>
	/// Measuring tool that keeps running after each measurement, so the user can measure repeatedly
	/// until the tool is left.
	/// </summary>
	public class MeasuringTool : ToolTwoPoints
	{
		/// <summary>
		/// Initializes a new instance of the MeasuringTool class.
		/// </summary>
		/// <param name="doc">The document on which the tool is to operate.</param>
		/// <param name="foil">The foil on which the object is created. This may not be null.</param>
		/// <param name="measuringType">The kind of measuring.</param>
		public MeasuringTool(Document doc, BFoil foil, MeasuringType measuringType)
			: base(doc, foil, ResourceHelper.GetString("strMeasuring"), new CursorMeasuring(null),
			Tool.ExclusiveMode.Exclusive)
		{
			// Points are not restricted to the working plane.
			this.restrictToWorkingPlane = false;

			this.measuringType = measuringType;
			this.props =
				(MeasuringProperties)Application.BaseProps.FindBaseProperties(typeof(BMeasuring), 0);
			if (this.props == null)
			{
				this.props = new MeasuringProperties();
			}

			// Measurements are removed before a document is written, so temporary measuring
			// objects are never saved; the handler is removed in OnDeactivate.
			Application.DocManager.DocumentWriting += DocManager_DocumentWriting;
		}

		#region Tool Members

		/// <summary>
		///  Gets a collection of the tools properties and there parent properties
		/// </summary>
		/// <remarks>
		/// A tool may use one or more properties. If any properties have a parent relation then the complete list
		/// (reaching up to the root) must be returned by this property. This is useful,
		/// if somebody (e.g. PropertyDialog) needs to know the tools properties.
		/// </remarks>
		public override BasePropertiesCollList Properties
		{
			get
			{
				return new BasePropertiesCollList { props };
			}
		}

		public override void OnDeactivate(Result result)
		{
			Application.DocManager.DocumentWriting -= DocManager_DocumentWriting;

			// Leaving the tool removes all measurements, whatever the Permanent setting.
			Measuring.RemoveExistingMeasuring(this.document, this.startViewMap, this.foil);

			base.OnDeactivate(result);
		}

		public override Result Finish(bool aborted)
		{
			Measuring.RemoveExistingMeasuring(this.document, this.startViewMap, this.foil);

			return base.Finish(aborted);
		}
		#endregion

		#region ToolTwoPoint Members

		protected override Result TransferPoint(Vector3 point)
		{
			base.TransferPoint(point);

			if (this.measuringType == MeasuringType.LinePoint)
			{
				// In LinePoint mode the first click must snap to a line; otherwise count is reset
				// to 0 and the click is ignored.
				if (this.count == 1)
				{
					ViewMap2D viewMap2D = this.currentViewMap as ViewMap2D;
					if (viewMap2D == null)
					{
						return Result.GoOn;
					}

					if (this.snapLine == null)
					{
						if ((snapInfo != null) && (snapInfo.Count > 0) && (snapInfo[0].Type == SnapData.SnapType.Line))
						{
							Line2 line2 = snapInfo[0].SnapLine;

							this.snapLine = new Line3(viewMap2D.ViewManCtoWC(line2.p1), viewMap2D.ViewManCtoWC(line2.p2));

							ViewMan2D viewMan2D = viewMap2D.ViewMan as ViewMan2D;
							if (viewMan2D == null)
							{
								return Result.GoOn;
							}

							// Direction is perpendicular to the snapped line within the view
							// plane; the cursor uses it to find the foot point on the line.
							direction = Vector3.CrossProduct(viewMan2D.ViewPlane.Normal, snapLine.GetDirection(true));

							UpdateAllViews(ViewUpdateReason.DrawCursor);
						}
						else
						{
							count = 0;
						}
					}
				}
			}

			// Non-permanent mode keeps only the latest measurement by clearing the earlier ones
			// first.
			if (this.Count >= 2)
			{
				if (!this.props.Permanent)
				{
					Measuring.RemoveExistingMeasuring(this.document, this.startViewMap, this.foil);
				}

				CreateMeasuring(); // create measuring object out of the two points

				if (this.snapLine != null)
				{
					// Clearing the snap line and count makes the next click start a new
					// measurement.
					snapLine = null;
				}

				count = 0;
			}

			// tool will not finish even if two points have been transfered 
			return Result.GoOn;
		}

		public override Result OnMouseDown(object sender, System.Windows.Forms.MouseEventArgs e, IViewMapGeo viewMap)
		{
			// The first point always uses the application's active view map and records it as the
			// start view, which later draws and inserts the measurement.
			if (this.Count == 0)
			{
				IViewMap activeViewMap = Application.ActiveViewMap;

				startViewMap = activeViewMap;

				return base.OnMouseDown(sender, e, activeViewMap as IViewMapGeo);
			}

			return base.OnMouseDown(sender, e, viewMap);
		}
		#endregion

		#region Attributes
		public MeasuringProperties Props
		{
			get
			{
				return props;
			}
		}

		public MeasuringType Type
		{
			get
			{
				return measuringType;
			}
		}

		public Line3 SnapLine
		{
			get
			{
				return snapLine;
			}
		}

		public Vector3 Direction
		{
			get
			{
				return direction;
			}
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Called before a document is written in order to remove the measuring objects.
		/// </summary>
		/// <param name="e">The DocumentCancelEventArgs instance containing the event data.</param>
		private void DocManager_DocumentWriting(DocumentCancelEventArgs e)
		{
			Measuring.RemoveExistingMeasuring(this.document, this.startViewMap, this.foil);
		}

		/// <summary>
		/// Creates the measuring.
		/// </summary>
		private void CreateMeasuring()
		{
			// The cursor preview is cleared before the real object is inserted.
			UpdateAllViews(ViewUpdateReason.ClearCursor);

			if (currentViewMap is ViewMap2D)
			{
				Poly3 poly = new Poly3();
				poly.Points.Add(new Vector3(startPoint));
				poly.Points.Add(new Vector3(currentPoint));

				BMeasuring bMeasuring = new BMeasuring(document, true, poly, this.measuringType, this.props);
				// Inserted without undo, since measurements are temporary and are deleted again
				// without undo.
				document.InsertExclusively(bMeasuring, startViewMap, Document.UndoMode.None);
			}
		}
		#endregion

		#region Attributes

		private readonly MeasuringProperties props;

		private readonly MeasuringType measuringType;

		private Line3 snapLine;

		private Vector3 direction;
		#endregion
	}
}
