/*
 * Collects clicked points into an open or closed Poly3. Clicking the first point again ends the
 * polygon, and Enter ends it when the polygon is valid. Distance and angle from the last point to
 * the cursor feed a next-point options control, which is created at the first point and refreshed
 * on each mouse move. An abort with points present clears them and keeps the tool running; an
 * abort with no points exits.
 */
using System;
using System.Windows.Forms;
using Cad.CyCore.Cursors;
using Cad.CyCore.Graphics2D;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyUtil;
using Cad.CyCore.Resources;
using Cad.MiveTro;

namespace Cad.CyCore.Tools
{
	public class ToolPolygon : Tool, INextPointTool
	{
		private Vector3 startPoint;
		private readonly Poly3 poly;
		private readonly PolyType polyType;
		protected Plane referencePlane;
		public enum PolyType { Open, Closed }


		#region Constructor/Destructor

		public ToolPolygon(Document doc, BFoil foil, string undoText, Cad.CyCore.Cursors.Cursor cursor, ExclusiveMode exclusiveMode, PolyType polyType)
			: base(doc, foil, undoText, cursor, exclusiveMode)
		{
			flags |= ToolFlags.DoneByEnter;
			this.startPoint = null;
			poly = new Poly3();
			this.polyType = polyType;
			// The closed flag is fixed at construction.
			poly.Closed = (polyType == PolyType.Closed);
		}
		#endregion

		#region INextPointTool

		public double CurrentDistance
		{
			get
			{
				// Zero before the first point.
				return poly.Points.Count > 0 ? currentPoint.GetDistanceTo(poly.Points[poly.Points.Count - 1]) : 0.0;
			}
		}
		public double CurrentAngle
		{
			get
			{
				if (poly.Points.Count > 0)
				{
					Vector2 p2D = null;
					Vector2 currP2D = null;
					// In 2D views both points are converted into view coordinates; in 3D views the
					// world points go straight into Vector2. Any other view gives 0.
					ViewMap2D vm = currentViewMap as ViewMap2D;
					if (vm != null)
					{
						p2D = new Vector2(vm.ViewMan2D.WCtoViewManC(poly.Points[poly.Points.Count - 1]));
						currP2D = new Vector2(vm.ViewMan2D.WCtoViewManC(currentPoint));
					}
					
					if (currentViewMap is ViewMap3D)
					{
						p2D = new Vector2(poly.Points[poly.Points.Count - 1]);
						currP2D = new Vector2(currentPoint);
					}

					if (p2D != null)
						return (currP2D - p2D).Angle;
				}
				return 0.0;
			}
		}

		public bool HoldAngle
		{
			get
			{
				return false;
			}
		}

		public bool HoldDistance
		{
			get
			{
				return false;
			}
		}

		public Vector3 PreviousPoint
		{
			get
			{
				if (poly != null && poly.Points.Count > 0)
					return poly.Points[poly.Points.Count - 1];
				return null;
			}
		}

		#endregion

		#region Properties

		public override Result Finish(bool aborted)
		{
			Result ret = base.Finish(aborted);
			// With points present they are cleared and the tool continues (GoOn); an empty polygon
			// yields Exit.
			if (aborted)
			{
				if (Poly.PointCount > 0)
				{
					Poly.Points.Clear();
					ret = Result.GoOn;
				}
				else
					ret = Result.Exit;
			}
			else if (ret == Result.Done && ShouldCloseToolOptionsWindow)
				Application.CloseToolOptionsWindow();
			return ret;
		}

		protected override Result TransferPoint(Vector3 point)
		{
			base.TransferPoint(point);
			// A copy of currentPoint is stored, so later updates to that vector leave the vertex
			// unchanged.
			poly.Points.Add(new Vector3(currentPoint));
			if (poly.PointCount <= 1)
			{
				// At the first point the start point is recorded and the options control created.
				startPoint = CurrentPoint;
				CreateOptionsControl();
			}
			else if (poly.Points[0].Equals(currentPoint))
			{
				// For closed polygons the repeated first point is dropped because Closed already
				// links back, e.g. A,B,C,A becomes A,B,C; open polygons keep it.
				if (poly.Closed)
					poly.Points.RemoveAt(poly.Points.Count - 1);
				if (ShouldCloseToolOptionsWindow)
					Application.CloseToolOptionsWindow();
				return Result.Done;
			}
			return Result.GoOn;
		}

		public override void SetStatusbarText()
		{
			if (Count == 0)
				Application.StatusbarText = string.Format("{0}: {1}.", ResourceHelper.GetString("strStatusToolPolygon"), ResourceHelper.GetString("strStatusHintPoint"));
			else
			{
				// Count - 1 is the last stored vertex.
				double distance = poly.Points[Count - 1].GetDistanceTo(CurrentPoint);
				Unit unit = Application.DefaultLengthUnit;

				Application.StatusbarText = string.Format(
					"{0}: {1}. ({2}  x: {3}, y: {4}, z: {5};  {6}: {7})",
					ResourceHelper.GetString("strStatusToolPolygon"),
					ResourceHelper.GetString("strStatusHintPoint"),
					ResourceHelper.GetString("strStatusToolLastPoint"),
					unit.FormatValue(poly.Points[Count - 1].x, false),
					unit.FormatValue(poly.Points[Count - 1].y, false),
					unit.FormatValue(poly.Points[Count - 1].z, false),
					ResourceHelper.GetString("strStatusToolDistance"),
					unit.FormatValue(distance, false)) + "; " + ResourceHelper.GetString("strStatusToolDoneByEnter");
			}
		}

		protected override void CreateOptionsControl()
		{
			if (Application.Settings.Tool.ShowOptionsControl(GetType()))
				optionsControl = new NextPointOptionsControl(this);
		}

		public override Result OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e, IViewMapGeo viewMap)
		{
			Result ret = base.OnKeyDown(sender, e, viewMap);
			if (ret == Result.Done)
			{
				// Enter ends the tool only when the polygon is valid; otherwise the tool keeps
				// collecting.
				if (!poly.IsValid)
					return Result.GoOn;
				if (ShouldCloseToolOptionsWindow)
					Application.CloseToolOptionsWindow();
			}
			else if (ret == Result.Abort)
			{
				// The options window closes only when there were points to clear.
				if (Poly.PointCount > 0)
				{
					Poly.Points.Clear();
					ret = Result.GoOn;
					if (ShouldCloseToolOptionsWindow)
						Application.CloseToolOptionsWindow();
				}
				else
					ret = Result.Exit;
			}
			return ret;
		}

		public override Result OnMouseMove(object sender, MouseEventArgs e, IViewMapGeo viewMap)
		{
			Result result = base.OnMouseMove(sender, e, viewMap);
			NextPointOptionsControl ctrl = optionsControl as NextPointOptionsControl;
			if (ctrl != null)
			{
				ctrl.CurrentDistance = CurrentDistance;
				ctrl.CurrentAngle = CurrentAngle;
			}
			return result;
		}

		protected virtual void CreateDefaultCursor(bool show3D)
		{
			cursor = new CursorPolygon(this, show3D);
		}
		public virtual Vector3 StartPoint
		{
			get { return startPoint; }
			set { startPoint = value; }
		}

		public int Count
		{
			get{ return poly.PointCount; }
		}

		public virtual Poly3 Poly
		{
			get { return poly; }
		}

		public virtual PolyType Type
		{
			get { return polyType; }
		}

		public Plane ReferencePlane
		{
			get { return referencePlane; }
		}

		#endregion
	}
}
