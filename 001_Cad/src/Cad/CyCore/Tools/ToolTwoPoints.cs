/*
 * Collects a start point and an end point for tools built on it, tracking clicks in count. The
 * first click stores the current point as startPoint and, with freezeInput and the tool's setting
 * on, creates a NextPointOptionsControl; the second ends with Done unless it nearly equals the
 * start, which drops count back to 1. An abort through Finish or OnKeyDown after the first point
 * only resets count to 0 and returns GoOn, so a new start can be picked. On each mouse move the
 * options control is given CurrentDistance and CurrentAngle.
 */
using System.Windows.Forms;

using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyUtil;
using Cad.CyCore.Resources;
using Cad.MiveTro;

namespace Cad.CyCore.Tools
{
	public class ToolTwoPoints : Tool, INextPointTool
	{

		/// <summary>
		/// Number of points taken: 0 before the start point, 1 after it; subclasses also use larger
		/// values.
		/// </summary>
		protected int count;
		protected Vector3 startPoint;
		/// <summary>
		/// When true, and the settings show options for this tool type, the start point creates a
		/// NextPointOptionsControl.
		/// </summary>
		protected bool freezeInput;
		/// <summary>
		/// When set, CurrentAngle reports this direction's angle instead of the cursor direction.
		/// </summary>
		protected Vector2 inputDirection;


		public ToolTwoPoints(Document doc, BFoil foil, string undoText, Cursors.Cursor cursor, Tool.ExclusiveMode exclusiveMode, bool freezeInput = false)
			: base(doc, foil, undoText, cursor, exclusiveMode)
		{
			this.count = 0;
			this.freezeInput = freezeInput;
		}


		public virtual double CurrentDistance
		{
			get
			{
				if (this.startPoint != null)
				{ return this.currentPoint.GetDistanceTo(this.startPoint); }

				return 0;
			}
		}


		public double CurrentAngle
		{
			get
			{
				// In 2D views the angle is taken in view-manager coordinates, in 3D views from
				// world x and y; any other view, or no start point, gives 0.
				if (this.startPoint != null)
				{
					Vector2 p1 = null;
					Vector2 p2 = null;
					ViewMap2D viewMapGeo = this.currentViewMap as ViewMap2D;
					if (viewMapGeo != null)
					{
						p1 = new Vector2(viewMapGeo.ViewMan2D.WCtoViewManC(this.startPoint));
						p2 = new Vector2(viewMapGeo.ViewMan2D.WCtoViewManC(this.currentPoint));
					}
					if (this.currentViewMap is ViewMap3D)
					{
						p1 = new Vector2(this.startPoint);
						p2 = new Vector2(this.currentPoint);
					}
					if (p1 != null)
					{
						if (this.inputDirection != null)
						{ return this.inputDirection.Angle; }
						else
						{ return (p2 - p1).Angle; }
					}
				}
				return 0;
			}
		}


		public bool HoldAngle
		{ get { return false; } }


		public bool HoldDistance
		{ get { return false; } }


		public Vector3 PreviousPoint
		{ get { return this.startPoint; } }


		public override Tool.Result Finish(bool aborted)
		{
			Tool.Result result = base.Finish(aborted);

			// Aborting after the start point only drops that point and keeps the tool running.
			if (aborted && this.count == 1)
			{
				this.count = 0;
				result = Tool.Result.GoOn;
			}
			return result;
		}


		protected override Tool.Result TransferPoint(Vector3 point)
		{
			base.TransferPoint(point);
			this.count++;
			if (this.count >= 2)
			{
				// A second point near the start is rejected: count goes back to 1 and the start
				// stays.
				if (this.startPoint.NearEqual(point))
				{
					this.count = 1;
					return Tool.Result.GoOn;
				}
				if (this.ShouldCloseToolOptionsWindow)
				{ Application.CloseToolOptionsWindow(); }
				return Tool.Result.Done;
			}
			this.startPoint = new Vector3(this.CurrentPoint);
			// The options control is created only once a start point exists, since its distance
			// and angle depend on it.
			this.CreateOptionsControl();
			return Tool.Result.GoOn;
		}


		public override void SetStatusbarText()
		{
			if (this.Count == 0)
			{ Application.StatusbarText = string.Format("{0}: {1}.", ResourceHelper.GetString("strStatusToolTwoPoints"), ResourceHelper.GetString("strStatusHintStartPoint")); }
			else
			{
				// The status line shows the start coordinates and current length in the default
				// length unit.
				double distance = this.StartPoint.GetDistanceTo(this.CurrentPoint);
				Unit u = Application.DefaultLengthUnit;
				Application.StatusbarText = string.Format("{0}: {1}. ({2}  x: {3}, y: {4}, z: {5};  {6}: {7})",
					ResourceHelper.GetString("strStatusToolTwoPoints"),
					ResourceHelper.GetString("strStatusHintEndPoint"),
					ResourceHelper.GetString("strStatusToolStartPoint"), u.FormatValue(this.startPoint.x, false),
					u.FormatValue(this.startPoint.y, false), u.FormatValue(this.startPoint.z, false),
					ResourceHelper.GetString("strStatusToolLength"), u.FormatValue(distance, false));
			}
		}


		protected override void CreateOptionsControl()
		{
			if (this.freezeInput && Application.Settings.Tool.ShowOptionsControl(this.GetType()))
			{
				// An existing NextPointOptionsControl is kept; any other control is replaced.
				if (this.optionsControl == null || !(this.optionsControl is NextPointOptionsControl))
				{ this.optionsControl = new NextPointOptionsControl((INextPointTool)this); }
			}
		}


		public override Tool.Result OnKeyDown(object sender, KeyEventArgs e, IViewMapGeo viewMap)
		{
			Tool.Result result = base.OnKeyDown(sender, e, viewMap);

			// As in Finish, an abort with only the start point resets to picking a new start and
			// closes the options window where required.
			if (result == Tool.Result.Abort && this.count == 1)
			{
				this.count = 0;
				if (this.ShouldCloseToolOptionsWindow)
				{ Application.CloseToolOptionsWindow(); }
				return Tool.Result.GoOn;
			}
			else
			{ return result; }
		}


		public override Tool.Result OnMouseMove(object sender, MouseEventArgs e, IViewMapGeo viewMap)
		{
			Tool.Result result = base.OnMouseMove(sender, e, viewMap);
			// Keeps the options control's distance and angle in step with the mouse.
			if (this.optionsControl is NextPointOptionsControl control)
			{
				control.CurrentDistance = this.CurrentDistance;
				control.CurrentAngle = this.CurrentAngle;
			}

			return result;
		}


		public virtual Vector3 StartPoint
		{
			get { return this.startPoint; }
			set { this.startPoint = value; }
		}


		public virtual int Count
		{
			get { return this.count; }
			set { this.count = value; }
		}


		public bool FreezeInput
		{
			get { return this.freezeInput; }
			set { this.freezeInput = value; }
		}

		public Vector2 InputDirection
		{ get { return this.inputDirection; } }
	}
}
