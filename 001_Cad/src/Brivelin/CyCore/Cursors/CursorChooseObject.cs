/*
 * Cursor for choosing an existing object. In 2D it draws the lines the choose tool has prepared
 * for the current view map, and in 3D it draws a default cursor, a solid or a bounding box at
 * pos3D. UpdateBounds3D is what rebuilds the 3D geometry and moves pos3D, since Draw3D ignores the
 * point it is given.
 */
using System.Drawing;
using Brivelin.CyCore.Tools;
using Brivelin.CyGUI.Drawing;
using Brivelin.CyMath;
using Brivelin.CyMath.Collections;
using Brivelin.CyUtil;
using Brivelin.CyVisu.Public;
using Brivelin.CyVisu.Visuals;

namespace Brivelin.CyCore.Cursors
{ 
    public class CursorChooseObject : CursorStandard
    {
        private readonly Vector3 pos3D = new Vector3();

        /// <summary> Create choose object cursor </summary>
        /// <param name="tool">Tool object</param>
        public CursorChooseObject(Tool tool) : base(tool, CursorType.None)
        {
            // A null tool throws; the lines are drawn green with width 2.
            if (tool == null)
            {
                throw new BaseArgumentNullException("tool");
            }
            lineWidth = 2;
            lineColor = Color.Green;

            var chooseToolObject = tool as ToolChooseObject;
            // With a simplified representation, the 3D cursor is created here and its node is
            // handed to the tool's detection arguments as IgnoreNode.
            if (chooseToolObject != null && chooseToolObject.SimplifiedRepresentation)
            {
                CreateDefaultCursor3D();
                chooseToolObject.DetectionArgs.IgnoreNode = visuObject;
            }
        }

        /// <summary> Draw cursor to the graphics device </summary> 
        /// <param name="graphics">Graphics device to draw on</param>
        /// <param name="viewMap">ViewMap object for which the drawing is done</param>
        /// <param name="point">Point where to draw cursor</param>
        public override void Draw(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
        {
            // When the tool holds lines for this view map, they replace the current lines;
            // otherwise the earlier lines are drawn again, always with the zero vector instead of
            // point.
            var toolChooseObject = Tool as ToolChooseObject;
            if (toolChooseObject != null && toolChooseObject.ViewMapLines.ContainsKey(viewMap))
            {
                Lines3DClear();
                Line3List line3List = toolChooseObject.ViewMapLines[viewMap];
                lines3D.AddRange(line3List);
            }
            base.Draw(graphics, viewMap, Vector3.zeroVector);
        }

        public override void Draw3D(IViewMapGeo viewMap, Vector3 point)
        {
            // The given point is ignored, so the cursor stays at pos3D.
            base.Draw3D(viewMap, pos3D);
        }

        /// <summary> 3D position of the cursor </summary> 
        public Vector3 Pos3D
        {
            get
            {
                return pos3D;
            }
        }

        public void UpdateBounds3D()
        {
            // Without a 3D cursor nothing happens. Old lines and faces are cleared before the
            // checks, so a current object that is not a construction element leaves an empty
            // cursor.
            if (visuObject == null)
            {
                return;
            }
            visuObject.Lines3D.Clear();
            visuFaces.ClearGeometry();

            if (!(Tool is ToolChooseObject toolChooseObject))
            {
                return;
            }

            if (!(toolChooseObject.CurrentObject is BConstructionalElement bConstructionalElement))
            {
                return;
            }

            pos3D.CopyValuesFrom(bConstructionalElement.Transformation.Matrix.Origin);
            // A solid provider overrides the origin: pos3D becomes the bounds' sphere center
            // lowered by half the box height, so center z 2 and height 4 give z 0. The solid is
            // disposed after drawing.
            if (bConstructionalElement is ISolidCursorProvider cursorProvider)
            {
                var solid = cursorProvider.CreateSolid();
                IBounds bounds = solid.GetBounds();
                pos3D.CopyValuesFrom(bounds.SphereCenter);
                pos3D.z -= 0.5 * bounds.BoxHeight;
                DrawSolid3D(solid, null);
                solid.Dispose();
                return;
            }
            ISceneNode visualizationObject = bConstructionalElement.GetVisualizationObject();
            if (visualizationObject != null && !visualizationObject.WorldBounds.Empty)
            {
                DrawBoundingBox3D(visualizationObject.WorldBounds, null);
            }
        }
    }
}
