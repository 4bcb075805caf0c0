/*
 * Builds status bar text for a rectangle tool that collects points through ToolNPoints, either as
 * two opposite corners or as three points. It shows the start point together with the current
 * width and height, each rounded to three decimals. What width and height measure depends on the
 * rectangle type and on how many points are placed.
 */
using Cad.CyCore.Cursors;
using Cad.CyMath;
using Cad.CyUtil;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Tools
{
	public class ToolRectangle : ToolNPoints
	{
		public enum RectType { TwoPoints, ThreePoints }
		private readonly RectType rectType;

		#region Constructor/Destructor

		public ToolRectangle(Document doc, BFoil foil, string undoText, Cursor cursor, ExclusiveMode exclusiveMode, int nPoints, RectType rectType)
			: base(doc, foil, undoText, cursor, exclusiveMode, nPoints)
		{
			this.rectType = rectType;
			// Points snap onto objects, with reshapeable objects flagged as well.
			this.adjustAtObjectFlags = SnapOnObjectFlags.SnapOnObjects | SnapOnObjectFlags.IsReshapeable;
		}

		#endregion

		public override void SetStatusbarText()
		{
			if (Count == 0)
				Application.StatusbarText = string.Format("{0}: {1}.", ResourceHelper.GetString("strStatusToolRect"), ResourceHelper.GetString("strStatusHintRectPoint1"));
			else
			{
				if (Count == 1)
				{
					double width = 0.0;
					double height = 0.0;
					if (this.rectType == RectType.TwoPoints)
					{
						// Width and height are the absolute x and y differences, e.g. start (1,2)
						// and cursor (4,0) give 3 and 2.
						width = Util.Abs(CurrentPoint.x - StartPoint.x);
						height = Util.Abs(CurrentPoint.y - StartPoint.y);
					}
					else if (rectType == RectType.ThreePoints)
						height = Points[0].GetDistanceTo(currentPoint);
					// Each number is right-aligned in six characters with three decimals.
					Application.StatusbarText = string.Format(
						"{0}: {1}. ({2}  x: {3,6:F3}, y: {4,6:F3}, z: {5,6:F3};  {6}: {7,6:F3};  {8}: {9,6:F3})",
						ResourceHelper.GetString("strStatusToolRect"),
						ResourceHelper.GetString("strStatusHintRectPoint2"),
						ResourceHelper.GetString("strStatusToolStartPoint"),
						Util.Round(StartPoint.x, 3),
						Util.Round(StartPoint.y, 3),
						Util.Round(StartPoint.z, 3),
						ResourceHelper.GetString("strStatusToolWidth"),
						Util.Round(width, 3),
						ResourceHelper.GetString("strStatusToolHeight"),
						Util.Round(height, 3));
				}
				else
				{
					// After two points, height is the first edge and width the distance from the
					// second point to the cursor.
					double width = Points[1].GetDistanceTo(currentPoint);
					double height = Points[0].GetDistanceTo(Points[1]);
					Application.StatusbarText = string.Format(
						"{0}: {1}. ({2}  x: {3,6:F3}, y: {4,6:F3}, z: {5,6:F3};  {6}: {7,6:F3};  {8}: {9,6:F3})",
						ResourceHelper.GetString("strStatusToolRect"),
						ResourceHelper.GetString("strStatusHintRectPoint3"),
						ResourceHelper.GetString("strStatusToolStartPoint"),
						Util.Round(StartPoint.x, 3),
						Util.Round(StartPoint.y, 3),
						Util.Round(StartPoint.z, 3),
						ResourceHelper.GetString("strStatusToolWidth"),
						Util.Round(width, 3),
						ResourceHelper.GetString("strStatusToolHeight"),
						Util.Round(height, 3));
				}
			}
		}

		protected void CreateDefaultCursor(bool show3D)
		{
			cursor = new CursorRectangle(this, show3D);
		}

		public virtual RectType Type
		{
			get { return rectType; }
		}
	}
}
