/*
 * Returns the midpoint of two clicked points: ToolTwoPoints counts clicks and keeps the first as
 * startPoint, and once the second arrives the current point is replaced by the midpoint and Point
 * returned.
 */
namespace Cad.CyCore.Tools.PointConstruction
{
	public class ToolMidPoint : ToolTwoPoints
	{
		private Tool parent;


		public ToolMidPoint(Tool tool, Document doc, BFoil foil, string undoText)
			: base(doc, foil, undoText, null, ExclusiveMode.Nestable, false)
		{
			this.restrictToWorkingPlane = false;
			this.parent = tool;
			this.cursor = new Cursors.PointConstruction.CursorMidPoint(this, CyCore.Cursors.CursorStandard.CursorType.RubberLine);
		}


		protected override Tool.Result TransferPoint(Cad.CyMath.Vector3 point)
		{
			base.TransferPoint(point);
			if (this.count >= 2)
			{
				this.currentPoint = this.startPoint.MidPoint(point);
				return Tool.Result.Point;
			}
			return Tool.Result.GoOn;
		}


		public Tool ParentTool
		{ get { return this.parent; } }

	}
}
