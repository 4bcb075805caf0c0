/*
 * On a left button release after a start point, zooms the view to the rectangle spanned by the
 * start and current points, then clears the cursor and ends the tool; other releases go to the
 * base class.
 */
using Cad.CyMath;
using Cad.CyUtil;
using Cad.CyMath.Geo2D;
using Cad.MiveTro;

namespace Cad.CyCore.Tools
{
	public class ToolRectZoom : ToolRectangleFromView
	{
		#region Constructor/Destructor
		public ToolRectZoom(Document doc, BFoil foil) 
			: base(doc, foil)
		{
		}
		#endregion

		public override Result OnMouseUp(object sender, System.Windows.Forms.MouseEventArgs e, IViewMapGeo viewMap, System.Windows.Forms.ContextMenuStrip contextMenu)
		{
			ViewMapGeo vm = viewMap as ViewMapGeo;
			if (e.Button == System.Windows.Forms.MouseButtons.Left && vm != null && StartPoint != null)
			{
				BBox2 zoomArea = null;
				if (viewMap is ViewMap3D)
				{
					System.Drawing.Point start = vm.WCtoDC(StartPoint);
					System.Drawing.Point current = vm.WCtoDC(currentPoint);
					// In 3D views the rectangle is in device pixels; min and max make drag
					// direction irrelevant, e.g. (300,50) and (100,200) give 100,50 to 300,200.
					zoomArea = new BBox2(Util.Min(start.X, current.X), Util.Min(start.Y, current.Y), Util.Max(start.X, current.X), Util.Max(start.Y, current.Y));
				}
				else
				{
					ViewMap2D vm2d = viewMap as ViewMap2D;
					if (vm2d != null)
					{
						// In 2D views the rectangle is in view-manager coordinates.
						Vector2 start = vm2d.WCtoViewManC(this.StartPoint);
						Vector2 current = vm2d.WCtoViewManC(this.currentPoint);
						zoomArea = new BBox2(Util.Min(start.x, current.x), Util.Min(start.y, current.y), Util.Max(start.x, current.x), Util.Max(start.y, current.y));
					}
				}
				if (zoomArea != null)
					vm.ZoomRect(zoomArea);
				// Done is returned even when no zoom area could be built.
				UpdateAllViews(ViewUpdateReason.ClearCursor);
				return Result.Done;
			}
			return base.OnMouseUp(sender, e, viewMap, contextMenu);
		}
	}
}
