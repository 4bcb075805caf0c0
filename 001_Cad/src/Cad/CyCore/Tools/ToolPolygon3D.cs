using Cad.CyCore.Cursors;

using Cad.CyMath;
using Cad.MiveTro;

namespace Cad.CyCore.Tools
{
    /// <summary>
    /// A 3D tool to create polygon.
    /// </summary>
    public class ToolPolygon3D : ToolPolygon
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ToolPolygon3D"/> class.
        /// </summary>
        /// <param name="doc">Document to create the Polygon in.</param>
        /// <param name="foil">Current foil.</param>
        /// <param name="undoText">Text shown in undo menu.</param>
        /// <param name="cursor">Cursor to use.</param>
        /// <param name="exclusiveMode">Mode to run tool in.</param>
        /// <param name="polyType">Type of outline to draw.</param>
        public ToolPolygon3D(Document doc, BFoil foil, string undoText, Cursor cursor, ExclusiveMode exclusiveMode, PolyType polyType)
            : base(doc, foil, undoText, cursor, exclusiveMode, polyType)
        {
        }

        protected override void UpdateCurrentFields(IViewMapGeo newViewMap, int newMousePosX, int newMousePosY)
        {
            // Replaces the base update: the mouse position is mapped to world coordinates
            // directly, and the previous point is kept for comparison.
            currentViewMap = newViewMap;
            currentPixPoint.X = newMousePosX;
            currentPixPoint.Y = newMousePosY;
            lastCurrentPoint = currentPoint;
            currentPoint = newViewMap.DCtoWC(currentPixPoint);

            ViewMap3D vm;
            // In a top view with no reference plane and snap data present, the first 3D view is
            // used to lift the point to the top of the geometry below it.
            if (newViewMap.ViewMan is ViewManTopView)
            {
                // This ray is built but not used.
                Ray r = new Ray(currentPoint, Cad.CyMath.Vector3.unitZ);
                if (ReferencePlane == null && snapInfo != null)
                {
                    foreach (IView view in Document.Views)
                    {
                        if (view.ViewMap is ViewMap3D)
                        {
                            vm = (ViewMap3D)view.ViewMap;
                            ViewMap3D.GetTopInterSectionPoint(currentPoint, vm, ViewMap3D.GetExcludedSceneNodes(document, vm, null, null), null, null);
                            // Only the first 3D view found is asked.
                            break;
                        }
                    }
                }
            }
        }

        public bool FreezeDirection { get; set; }

        public Cad.CyMath.Geo3D.Line3 RestrictedLine { get; set; }

        public double SegmentLength { get; set; }

        protected override void CreateDefaultCursor(bool show3D)
        {
            cursor = new CursorPolygon3D(this, show3D);
        }
    }
}
