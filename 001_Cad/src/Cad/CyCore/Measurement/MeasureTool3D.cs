/*
 * Runs an interactive 3D distance measurement: the ToolNPoints base collects clicked points, which
 * can be constrained horizontally or vertically, and each finished pair becomes a BMeasure3D
 * object inserted into the document under the undo text. In chain mode the second point becomes
 * the next start; in edge mode both ends come from line snaps instead of clicks. Points count only
 * in the first 3D view map used.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace Cad.CyCore.Measurement
{
	using CyMath;
	using Tools;
	using Cad.MiveTro;

	/// <summary>
	/// Distance measurement.
	/// </summary>
	public class MeasureTool3D : ToolNPoints
	{
		#region Private fields

		bool chainMode;
		bool edgeMode;

		readonly ViewMan3D startViewMan;

		MeasureDirection direction;

		/// <summary>
		/// These hold the ends of the current measurement and are exposed as P1 and P2.
		/// </summary>
		Vector3 point1 = new Vector3();
		Vector3 point2 = new Vector3();

		#endregion Private fields

		#region Constructors and Destructors

		/// <summary>
		/// For distances.
		/// </summary>
		public MeasureTool3D(Document doc, BFoil foil, string undoText, bool chainMode, bool edgeMode, MeasureDirection direction = MeasureDirection.All)
			: base(doc, foil, undoText, null, ExclusiveMode.Exclusive, 3)
		{
			// override the inherited value
			restrictToWorkingPlane = false;

			this.chainMode = chainMode;
			this.edgeMode = edgeMode;

			startViewMan = StartViewMap.ViewMan as ViewMan3D;

			this.direction = direction;

			cursor = new CursorMeasure3D(this);

			EnsureVisibiliy(Application.ActiveView, typeof(BMeasure3D));
		}

		#endregion Constructors and Destructors

		#region Overridden Methods

		/// <summary>
		/// Checks Vertical or Horizontal settings for the measuring direction
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
		protected override Result TransferPoint(Vector3 point)
		{
			if (CurrentViewMap is not ViewMap3D)
				return Result.GoOn;

			// The first 3D view to deliver a point is latched, and later points from any other
			// view are dropped below.
			startViewMap ??= CurrentViewMap as ViewMap3D;

			if (startViewMap == null || startViewMap != CurrentViewMap)
				return Result.GoOn;

			if (Count == 1)
			{
				// Horizontal keeps the start's z and vertical keeps its x and y. E.g. start
				// (1,2,3) and click (4,6,9) give (4,6,3), a distance of 5, or (1,2,9), a distance
				// of 6.
				if (direction == MeasureDirection.Horizontal)
				{
					point.z = StartPoint.z;
				}
				else if (direction == MeasureDirection.Vertical)
				{
					point.x = StartPoint.x;
					point.y = StartPoint.y;
				}

				// A second point within 0.001 of the first is rejected.
				if (Points[0].NearEqual(point, 0.001))
					return Result.GoOn;
			}

			base.TransferPoint(point);

			// Each line snap produces a measurement of that line's end points, and Count is reset
			// so clicked points never accumulate into a pair.
			if (edgeMode)
			{
				var snap = lastSnapInfo;
				if (snap != null && snap.Count > 0)
				{
					for (int i = 0; i < snap.Count; i++)
					{
						if (snap[i].Type == SnapData.SnapType.Line)
						{
							point1.CopyValuesFrom(snap[i].SnapLineWC.p1);
							point2.CopyValuesFrom(snap[i].SnapLineWC.p2);

							MeasureUpdate();

							Count = 0;
						}
					}
				}

				return Result.GoOn;
			}

			// Count 1 here means this was the first point, so both ends start on it at zero
			// length.
			if (Count == 1)
			{
				point1.CopyValuesFrom(point);
				point2.CopyValuesFrom(point);

				return Result.GoOn;
			}

			point2.CopyValuesFrom(point);

			MeasureUpdate();

			if (chainMode)
			{
				// Chaining makes the second point the start of the next segment.
				Points[0] = Points[1];
				point1.CopyValuesFrom(point2);

				Count = 1;
			}
			else
			{
				Points.Clear();
				Count = 0;
			}

			return Result.GoOn;
		}

		public override Result OnKeyDown(object sender, KeyEventArgs e, IViewMapGeo viewMap)
		{
			var result = base.OnKeyDown(sender, e, viewMap);

			if (!chainMode)
				return result;

			// In chain mode, Escape ends the tool with Done.
			if (e.KeyCode == Keys.Escape)
				return Result.Done;

			return result;
		}

		public override Result OnMouseMove(object sender, MouseEventArgs e, IViewMapGeo viewMap)
		{
			var result = base.OnMouseMove(sender, e, viewMap);

			// Applies the same constraint as TransferPoint to the point that follows the mouse.
			if (Count == 1)
			{
				if (direction == MeasureDirection.Horizontal)
				{
					currentPoint.z = StartPoint.z;
					return result;
				}
				else if (direction == MeasureDirection.Vertical)
				{
					currentPoint.x = StartPoint.x;
					currentPoint.y = StartPoint.y;
				}
			}

			return result;
		}

		/// <summary>
		/// Abort tool
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public override void Menu_CancelClick(object sender, EventArgs e)
		{
			UpdateAllViews(ViewUpdateReason.ClearCursor);

			document.ToolStack.Pop(Result.Abort);
		}

		#endregion Overridden Methods

		#region Properties

		public Vector3 P1
		{
			get { return point1; }
			set { point1 = value; }
		}

		public Vector3 P2
		{
			get { return point2; }
			set { point2 = value; }
		}

		public bool ChainMode
		{
			get { return chainMode; }
			set { chainMode = value; }
		}

		public bool EdgeMode
		{
			get { return edgeMode; }
			set { edgeMode = value; }
		}

		public ViewMan3D StartViewMan
		{
			get { return startViewMan; }
		}

		public MeasureDirection MeasureDirection
		{
			get { return direction; }
			set { direction = value; }
		}

		#endregion Properties

		#region Private Methods

		private void MeasureUpdate()
		{
			UpdateAllViews(ViewUpdateReason.ClearCursor);

			// Zero-length segments, within 0.001, insert no object.
			if (point1.NearEqual(point2, 0.001))
				return;

			BMeasure3D measureObject = new(document, startViewMap as ViewMap3D, point1, point2);
			document.InsertExclusively(measureObject, startViewMap, undoText);
		}

		#endregion Private Methods
	}
}
