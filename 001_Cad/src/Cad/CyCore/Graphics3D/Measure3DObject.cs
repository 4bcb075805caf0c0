/*
 * Builds an on-screen dimension for a 3D line: two cone arrowheads, a thin cylinder shaft and a
 * text label showing the length. These parts are grouped under one geometry node, which hangs
 * below the visualization node of the providing construction element. Draw3DMeasureObject must run
 * first, because it creates every scene node the other members use and records the line and the
 * provider; HideMeasureObject detaches the group again. GetArrowSide and HighLight work as a pair
 * for picking: the first says which end a world point is closer to, the second paints that arrow
 * green and the others red.
 */
using System.Drawing;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CySolid;
using Cad.CySolid.Csg;
using Cad.CyUtil;
using Cad.CyVisu.Collections;
using Cad.CyVisu.Public;
using Cad.CyVisu;
using Cad.CyMath.Collections;
using Cad.MiveTro;


namespace Cad.CyCore.Graphics3D
{
    public class Measure3DObject
    {
        private IGeometryNode measureVisuObject;
        /// <summary>
        /// Red and green are created once per instance and reused by every draw and highlight call,
        /// so the shaft and both arrows share the same red material instance.
        /// </summary>
        private IMaterial materialRed;
        private IMaterial materialGreen;
        private ISceneNode measureArrow1;
        private ISceneNode measureArrow2;
        private ISceneNode measureLine3Dvis;
        /// <summary>
        /// Free distance kept at each end of the line for an arrowhead; it is also used as the
        /// cone's height and base radius.
        /// </summary>
        private double arrowOffset = 0.05;
        /// <summary>
        /// Line from the last Draw3DMeasureObject call, read by GetArrowSide.
        /// </summary>
        private Line3 line3;

        public Measure3DObject()
        {
            // Both materials start half transparent and two-sided; Draw3DMeasureObject later makes
            // them opaque.
            this.materialRed = SceneManager.CreateBaseMaterial();
            this.materialRed.BaseColor = new Color4(Color.Red);
            this.materialRed.Transparency = 0.5;
            this.materialRed.TwoSided = true;

            this.materialGreen = SceneManager.CreateBaseMaterial();
            this.materialGreen.BaseColor = new Color4(Color.Green);
            this.materialGreen.Transparency = 0.5;
            this.materialGreen.TwoSided = true;
        }

        public void Draw3DMeasureObject(Line3 line, IMeasure3DProvider provider, double horiAngle, double vertAngle, ViewMap3D viewMap3D)
        {
            this.line3 = line;
            // Only BConstructionalElement providers are handled, because the group is attached to
            // that element's visualization node. For any other provider nothing is drawn, and
            // line3 is the only field changed.
            BConstructionalElement conEle = provider as BConstructionalElement;
            // not in my house!
            if (conEle == null)
            {
                return;
            }
            this.materialRed.Transparency = 0;
            this.materialGreen.Transparency = 0;
            this.ParentProvider = provider;
            // The shaft and the first arrow start one arrow offset along the line.
            Vector3 position = line.CreateCollinearPoint(this.arrowOffset);
            // create arrow...
            this.arrowOffset = 0.05;
            // The arrowhead is a CSG cone whose height and base radius both equal the arrow offset
            // (0.05), with tip radius 0 and 12 segments; a single default Transform3D is passed in
            // to compute the solid.
            CsgTree csgConeTree = new CsgTree(PrimitiveType.Cone);
            CsgNodeCone csgCone = (CsgNodeCone)csgConeTree.Root;
            csgCone.Height = this.arrowOffset;
            csgCone.BottomRadius = arrowOffset;
            csgCone.TopRadius = 0.0;
            csgCone.Segments = 12;
            Transform3DList transformList = new Transform3DList();
            transformList.Add(new Transform3D());
            Solid coneSolid = csgCone.ComputeSolid(transformList);
            // The cone is turned a quarter turn about X and shifted back by half its height along
            // Y before it serves both arrows.
            coneSolid.Rotate(Vector3.zeroVector, Vector3.unitX, -Util.PIhalf);
            coneSolid.Translate(0.0, -this.arrowOffset / 2, 0);

            // now create visu objects...
            MaterialList materialList = new MaterialList();
            materialList.Add(this.materialRed);
            // Both arrow nodes come from the same cone solid, each with its own list holding the
            // same red material.
            this.measureArrow1 = coneSolid.VisualizationObject(materialList);
            materialList = new MaterialList();
            materialList.Add(this.materialRed);
            this.measureArrow2 = coneSolid.VisualizationObject(materialList);
            this.measureVisuObject = SceneManager.CreateGeometryNode();

            // The second arrow is turned by π relative to the first.
            this.measureArrow2.TransformControl.Rotate(Util.PI);
            Solid measureLine = new Solid();
            // The shaft fills the gap between the arrowheads, with radius 0.01 and length Length −
            // 2·offset; a line of length 1.0 gives a 0.9 shaft.
            measureLine.Cylinder(0.01, line.Length - this.arrowOffset * 2);

            // vertAngle tilts the shaft about X, then horiAngle turns it about Z around the start
            // point; the arrows get the same pair of turns below.
            measureLine.Rotate(Vector3.zeroVector, Vector3.unitX, Util.PIhalf - vertAngle);

            materialList = new MaterialList();
            materialList.Add(this.materialRed);
            this.measureLine3Dvis = measureLine.VisualizationObject(materialList);
            this.measureLine3Dvis.TransformControl.MoveTo(position);
            this.measureLine3Dvis.TransformControl.Rotate(position, Vector3.unitZ, (Util.PIhalf - horiAngle));
            // arrow1 transform...
            this.measureArrow1.TransformControl.MoveBy(position);
            // Each arrow is tilted about X around its own world position, then turned about Z
            // around its anchor point.
            this.measureArrow1.TransformControl.Rotate(this.measureArrow1.GetWorldPosition(), Vector3.unitX, -vertAngle);
            this.measureArrow1.TransformControl.Rotate(position, Vector3.unitZ, (Util.PIhalf - horiAngle));
            // arrow2 transform...
            position = line.CreateCollinearPoint(line.Length-this.arrowOffset);
            this.measureArrow2.TransformControl.MoveBy(position);
            this.measureArrow2.TransformControl.Rotate(measureArrow2.GetWorldPosition(), Vector3.unitX, -vertAngle);
            this.measureArrow2.TransformControl.Rotate(position, Vector3.unitZ, (Util.PIhalf - horiAngle));

            IGeometryNode textVisu = SceneManager.CreateGeometryNode();

            // The "f" format gives two decimals by default, so 12.3456 becomes 12.35, using the
            // current culture's decimal mark.
            string distText = string.Format("{0:f}", line.Length);
            // set data in coords
            textVisu.TextData.Add(new Text3DData(distText, new Font("Arial", 3.5f), Color.Red, false, 7));
            // The label goes at the midpoint of a line parallel to the measured one, two offsets
            // (0.1) away, so it does not sit on the shaft.
            Line3 line3d = line.CreateParallel3D(this.arrowOffset*2);
            Vector3 textPos = line3d.CreateCollinearPoint(line3d.Length / 2);
            textVisu.TextData[0].WorldPosition.CopyValuesFrom(textPos);

            this.measureVisuObject.AddChild(textVisu);
            this.measureArrow1.Material.CopyFrom(materialRed, false);
            this.measureVisuObject.AddChild(measureArrow1);
            this.measureVisuObject.AddChild(measureLine3Dvis);
            this.measureVisuObject.AddChild(measureArrow2);
            this.measureArrow1.SolidMaterialIndex = -1;
            this.measureLine3Dvis.SolidMaterialIndex = -1;
            this.measureArrow2.SolidMaterialIndex = -1;
            this.measureArrow1.SolidMaterialIndex = -1;
            // Attaching the group to the element's node is what makes the dimension appear;
            // HideMeasureObject removes it from that same node.
            conEle.GetVisualizationObject().AddChild(this.measureVisuObject);
        }

        /// <summary>
        /// Entfehnrt das assoziierte Visu-Objekt im internen Baum. (falls eins da ist.)
        /// </summary>
        public void HideMeasureObject()
        {
            // ParentProvider is set only by a successful draw and is cleared below, so any call
            // after the first does nothing.
            if (this.ParentProvider== null)
            {
                return;
            }
            BConstructionalElement conEle = this.ParentProvider as BConstructionalElement;
            if (conEle == null)
            {
                return;
            }
            ISceneNode visuGroup = conEle.GetVisualizationObject();
            if (visuGroup != null)
            {
                // After removal this object still holds the nodes, so the Guid properties keep
                // returning the ids of the detached nodes.
                visuGroup.RemoveChild(measureVisuObject);
            }
            this.ParentProvider = null;
        }

        /// <summary>
        /// proveides if nearer to left or right arrow
        /// </summary>
        /// <param name="worldPosition">the click position 2d/world</param>
        /// <returns>index for left or right.</returns>
        public MeasurePosition GetArrowSide(Vector3 worldPosition)
        {
            // Compares the distances to the two end points of the last drawn line, and a tie
            // counts as RightArrow. With ends at x=0 and x=10, a click at x=5 gives RightArrow.
            if (this.line3.p1.GetDistanceTo(worldPosition) < this.line3.p2.GetDistanceTo(worldPosition))
            {
                return MeasurePosition.LeftArrow;
            }
            else
            {
                return MeasurePosition.RightArrow;
            }
        }

        /// <summary>
        /// highlights the edge we collide with.
        /// </summary>
        public void HighLight(MeasurePosition measurePosition, Vector3 position )
        {
            MeasurePosition measurePosVisu = measurePosition;
            // Green is reset to its base color on each call. The shaft always goes back to red,
            // and only the arrow on the given side turns green while the other turns red.
            this.materialGreen.BaseColor = new Color4(Color.Green);
            this.measureLine3Dvis.Material = this.materialRed;
            this.measureArrow2.Material = measurePosVisu == MeasurePosition.RightArrow ? this.materialGreen : this.materialRed;
            this.measureArrow1.Material = measurePosVisu == MeasurePosition.LeftArrow ? this.materialGreen : this.materialRed;
        }


        #region Properties
        /// <summary>
        /// Set when a draw succeeds and cleared by HideMeasureObject; while it is non-null, the
        /// group counts as attached.
        /// </summary>
        public IMeasure3DProvider ParentProvider
        {
            get;
            set;
        }

        /// <summary>
        /// Das Visualisierungsobjekt zur gesammten Messung.
        /// </summary>
        public IGeometryNode MeasureVisuObject
        {
            get
            {
              return this.measureVisuObject;
            }
        }
        /// <summary>
        /// Id des Visu-objektes (links)
        /// </summary>
        public System.Guid LeftArrowGuid
        {
            get
            {
               // The arrow and line nodes exist only after Draw3DMeasureObject has run; before
               // that, these getters dereference null.
               return this.measureArrow1.GUID;
            }
        }
        /// <summary>
        /// Id des Visu-objektes (rechts)
        /// </summary>
        public System.Guid RightArrowGuid
        {
            get
            {
              return this.measureArrow2.GUID;
            }
        }
        /// <summary>
        /// Id des Visu-objektes (Mitte)
        /// </summary>
        public System.Guid LineGuid
        {
            get
            {
              return this.measureLine3Dvis.GUID;
            }
        }
        #endregion 




    }
}
