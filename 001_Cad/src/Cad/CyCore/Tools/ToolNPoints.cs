/*
 * Collects a fixed number of points, copying each transferred current point into points and
 * reporting Done once count reaches numberOfPoints. The first point also becomes the start point
 * and may create a NextPointOptionsControl. On mouse moves that panel gets the distance and angle
 * from the last point, and with hold distance it moves the current point to that distance. An
 * abort after at least one point clears the points and continues instead of exiting.
 */
namespace Cad.CyCore.Tools {
	using Cad.CyCore.Cursors;
	using Cad.CyMath;
	using Cad.CyMath.Collections;
	using Cad.CyMath.Geo2D;
	using Cad.CyMath.Geo3D;
	using Cad.CyUtil;
	using System.Windows.Forms;
	using Application = Cad.CyCore.Application;
	using Cad.CyCore.Resources;
	using Cad.MiveTro;

	public class ToolNPoints : Tool, INextPointTool {
		private readonly int numberOfPoints;
		/// <summary>
		/// Kept alongside points.Count and settable through Count without touching the list.
		/// </summary>
		private int count;
		private readonly Vector3List points;
		private Vector3 startPoint;

		public ToolNPoints(Document doc, BFoil foil, string undoText, Cad.CyCore.Cursors.Cursor cursor, ExclusiveMode exclusiveMode, int numberOfPoints)
			: base(doc, foil, undoText, cursor, exclusiveMode) {
			// The cursor passed in must not be null, because it is told which tool owns it.
			this.cursor.Tool = this;
			this.numberOfPoints = numberOfPoints;
			this.count = 0;
			this.points = new Vector3List(numberOfPoints);
		}

		/// <summary>
		/// Zero before any point has been taken.
		/// </summary>
		public double CurrentDistance {
			get {
				if (this.points.Count > 0)
					return this.currentPoint.GetDistanceTo(this.points[this.points.Count - 1]);
				return 0d;
			}
		}

		public double CurrentAngle {
			get {
				if (this.points.Count > 0) {
					NextPointOptionsControl optionsControl = this.optionsControl as NextPointOptionsControl;
					// When points exist, an options panel may still be absent. If CreateOptionsControl
					// skipped the panel, optionsControl is null here.
					if (optionsControl != null && optionsControl.HoldAngle)
						return optionsControl.CurrentAngle;
					// A 2D view measures in view-manager coordinates and a 3D view in world
					// coordinates; any other view returns 0.
					Vector2 p0 = null;
					Vector2 p = null;
					ViewMap2D viewMap2D = this.currentViewMap as ViewMap2D;
					if (viewMap2D != null) {
						p0 = new Vector2(viewMap2D.ViewMan2D.WCtoViewManC(this.points[this.points.Count - 1]));
						p = new Vector2(viewMap2D.ViewMan2D.WCtoViewManC(this.currentPoint));
					}
					if (this.currentViewMap is ViewMap3D) {
						p0 = new Vector2(this.points[this.points.Count - 1]);
						p = new Vector2(this.currentPoint);
					}
					if (p0 != null)
						return (p - p0).Angle;
				}
				return 0d;
			}
		}

		/// <summary>
		/// Always false here; holding is read from the options control instead.
		/// </summary>
		public bool HoldAngle { get { return false; } }
		public bool HoldDistance { get { return false; } }

		/// <summary>
		/// Null until the first point has been taken.
		/// </summary>
		public Vector3 PreviousPoint {
			get {
				if (this.points.Count > 0)
					return this.points[this.points.Count - 1];
				return null;
			}
		}

		/// <summary>
		/// An abort with points taken clears them and returns GoOn so input starts over; an abort
		/// before any point returns Exit.
		/// </summary>
		public override Result Finish(bool aborted) {
			Result result = base.Finish(aborted);
			if (aborted) {
				if (this.count > 0) {
					this.points.Clear();
					this.count = 0;
					result = Result.GoOn;
				} else
					result = Result.Exit;
			}
			return result;
		}

		protected override Result TransferPoint(Vector3 point) {
			base.TransferPoint(point);
			if (this.count == 0) {
				// The start point is a copy of currentPoint, so later changes to currentPoint
				// do not move it. The entries in the list are copies.
				this.startPoint = new Vector3(this.currentPoint);
				this.CreateOptionsControl();
			}

			// A copy is stored, so later changes to currentPoint leave the list unchanged.
			this.points.Add(new Vector3(this.currentPoint));
			++this.count;
			if (this.count >= this.numberOfPoints)
				return Result.Done;
			return Result.GoOn;
		}

		/// <summary>
		/// Picks one of three texts: a one-point hint, a first-point hint, or the last point's
		/// coordinates and its distance to the current point in the default length unit.
		/// </summary>
		public override void SetStatusbarText() {
			if (this.numberOfPoints == 1)
				Application.StatusbarText = string.Format("{0}: {1}.", ResourceHelper.GetString("strStatusToolOnePoint"), ResourceHelper.GetString("strStatusHintPoint"));
			else if (this.points.Count == 0)
				Application.StatusbarText = string.Format("{0}: {1}.", ResourceHelper.GetString("strStatusToolNPoints"), ResourceHelper.GetString("strStatusHintPoint"));
			else {
				double d = this.points[this.points.Count - 1].GetDistanceTo(this.CurrentPoint);
				Unit u = Application.DefaultLengthUnit;
				Application.StatusbarText = string.Format("{0}: {1}. ({2}  x: {3}, y: {4}, z: {5};  {6}: {7})",
					ResourceHelper.GetString("strStatusToolNPoints"), ResourceHelper.GetString("strStatusHintPoint"), ResourceHelper.GetString("strStatusToolLastPoint"),
					u.FormatValue(this.points[this.points.Count - 1].x, false), u.FormatValue(this.points[this.points.Count - 1].y, false), u.FormatValue(this.points[this.points.Count - 1].z, false),
					ResourceHelper.GetString("strStatusToolDistance"), u.FormatValue(d, false))
					+ (this.IsDoneByEnter ? ("; " + ResourceHelper.GetString("strStatusToolDoneByEnter")) : string.Empty);
			}
		}

		/// <summary>
		/// The panel is created only when the settings enable it for this tool type, so
		/// optionsControl may stay null.
		/// </summary>
		protected override void CreateOptionsControl() {
			if (Application.Settings.Tool.ShowOptionsControl(this.GetType()))
				this.optionsControl = new NextPointOptionsControl(this);
		}

		public override Result OnKeyDown(object sender, KeyEventArgs e, IViewMapGeo viewMap) {
			Result result = base.OnKeyDown(sender, e, viewMap);
			if (result == Result.Abort) {
				// Clears and continues only when more than one point is needed; otherwise the
				// abort ends the tool with Exit.
				if (this.count > 0 && this.numberOfPoints > 1) {
					this.points.Clear();
					this.count = 0;
					result = Result.GoOn;
				} else
					result = Result.Exit;
			}
			return result;
		}

		public override Result OnMouseMove(object sender, MouseEventArgs e, IViewMapGeo viewMap) {
			Result result = base.OnMouseMove(sender, e, viewMap);
			NextPointOptionsControl optionsControl = this.optionsControl as NextPointOptionsControl;
			if (optionsControl != null) {
				// Builds a line of the held length from the last point along X and turns it about
				// Z by CurrentAngle; its end becomes the current point. Example: last point
				// (0,0,0), length 5 and a quarter turn give (0,5,0).
				if (optionsControl.HoldDistance && this.Points.Count > 0) {
					Line3 line3 = new Line3(this.Points[this.Points.Count - 1], Vector3.unitX, optionsControl.CurrentDistance);
					line3.Rotate(line3.p1, Vector3.unitZ, this.CurrentAngle);
					this.currentPoint.CopyValuesFrom(line3.p2);
				}
				optionsControl.CurrentDistance = this.CurrentDistance;
				optionsControl.CurrentAngle = this.CurrentAngle;
			}
			return result;
		}

		public virtual int NumberOfPoints { get { return this.numberOfPoints; } }
		/// <summary>
		/// Setting Count changes when Done is reached but leaves points as it is.
		/// </summary>
		public virtual int Count { get { return this.count; } set { this.count = value; } }
		public virtual Vector3List Points { get { return this.points; } }
		public virtual Vector3 StartPoint { get { return this.startPoint; } set { this.startPoint = value; } }
	}
}
