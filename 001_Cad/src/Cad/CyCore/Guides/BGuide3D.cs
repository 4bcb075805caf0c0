/*
 * Holds a persistent 3D guide line as a document object, defined by two points, an endless flag
 * and an optional reference plane. The points and the plane are copied on construction and on
 * copying, and they are written to and read from serialization data. The first time a 3D view asks
 * for a representation, they are turned into a single scene line. That scene node is then kept and
 * updated in place by Move and IsSelected, and it is released only through Dispose, which lifts
 * the dispose lock set when the node was created.
 */
namespace Cad.CyCore.Guides {
    using System;
    using System.Runtime.Serialization;

    using Cad.CyUtil;
    using Cad.CyGUI;
    using Cad.CyMath;
    using Cad.CyMath.Geo3D;
    using Cad.CyVisu;
    using Cad.CyVisu.Public;
    using Cad.CyVisu.Collections;
    using Cad.MiveTro;


    [Serializable()]
    public class BGuide3D : BaseObject
    {
        public enum EnterMode
        {
            AxisX,
            AxisY,
            AxisZ,
            TwoPoints,
            TwoPointsEndless,
            AutoEdge,
            ParallelEdgePlane,
            ParallelEdgePlaneDistance,
            TwoPointsEndlessPlane,
            OrthogonalPlane,
            VerticalPlane,
            HorizontalPlane
        }

        #region Private Fields
        /// <summary>
        /// Created lazily by Insert3DRep and reused for every later call; null until then, and null
        /// again after Dispose.
        /// </summary>
        private ISceneNode node = null;
        /// <summary>
        /// The reference is readonly but the vector itself is mutable, so Move can translate it in
        /// place.
        /// </summary>
        private readonly Vector3 p1;
        private readonly Vector3 p2;
        private readonly bool endless;
        /// <summary>
        /// Optional; when null it is left out of the serialized data.
        /// </summary>
        private Plane refPlane = null;

        private bool disposed = false; 
        #endregion

        #region Construction
        public BGuide3D(Document doc, ViewMap3D viewMap, Vector3 pt1, Vector3 pt2, bool endless,
                        Plane referencePlane) : base(doc)
        {
            // Cloned so that later changes to the caller's vectors or plane do not move the guide,
            // and so that Move translates only these copies.
            p1 = (Vector3)pt1.Clone();
            p2 = (Vector3)pt2.Clone();
            this.endless = endless;
            refPlane = referencePlane == null ? null : (Plane)referencePlane.Clone();
        }

        // Copy Constructor:
        public BGuide3D(BGuide3D source) : base(source)
        {
            p1 = (Vector3)source.p1.Clone();
            p2 = (Vector3)source.p2.Clone();
            endless = source.endless;
            refPlane = source.refPlane == null ? null : (Plane)source.refPlane.Clone();
        }
        #endregion

        #region Serialization
        /// <summary>
        /// Scans every entry by name because SerializationInfo.GetValue throws when a name is
        /// missing; this lets data written without a reference plane still load.
        /// </summary>
        private static bool HasSerializedField(SerializationInfo info, String fieldName)
        {
            SerializationInfoEnumerator infoEnum = info.GetEnumerator();
            while (infoEnum.MoveNext())
            {
                if (infoEnum.Current.Name == fieldName)
                {
                    return true;
                }
            }
            return false;
        }

        protected BGuide3D(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            p1 = (Vector3)info.GetValue("P1", typeof(Vector3));
            p2 = (Vector3)info.GetValue("P2", typeof(Vector3));
            endless = (bool)info.GetValue("Endless", typeof(bool));
            if (HasSerializedField(info, "ReferencePlane"))
            {
                refPlane = (Plane)info.GetValue("ReferencePlane", typeof(Plane));
            }
            else
            {
                refPlane = null;
            }
        }
        #endregion

        #region IPoolObject Members/Dispose
        /// <summary>
        /// The node is created with LockDispose set, so the lock has to be cleared before
        /// SceneManager can release it. The disposed flag makes repeated calls skip this, while the
        /// base class is still called every time through finally.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if(!disposed)
                {
                    if (disposing)
                    {
                        if (node != null)
                        {
                            node.LockDispose = false;
                            SceneManager.DisposeSceneNode(node);
                            node = null;
                        }
                    }
                disposed = true;
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
        #endregion

        #region Cloning
        /// <summary>
        /// Unlike CloneUndo, gives the copy a fresh Guid so it can exist beside the original as a
        /// separate object.
        /// </summary>
        public override object Clone()
        {
            BGuide3D newObj = new BGuide3D(this);
            newObj.objectGuid = Guid.NewGuid();
            return newObj;
        }
        #endregion

        #region Public Methods/Members of BGuide3D
        #region Public members
        public Vector3 P1
        {
            get { return p1; }
        }

        public Vector3 P2
        {
            get { return p2; }
        }

        public bool Endless
        {
            get { return endless; }
        }

        /// <summary>
        /// The setter stores the given plane as is, without the cloning the constructors do.
        /// </summary>
        public Plane ReferencePlane
        {
            get { return refPlane; }
            set { refPlane = value; }
        }
        #endregion
        #endregion

        #region ISerializable Members
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("P1", p1);
            info.AddValue("P2", p2);
            info.AddValue("Endless", endless);
            // Written only when present, which is why the deserializing constructor checks for the
            // entry first.
            if (refPlane != null)
            {
                info.AddValue("ReferencePlane", refPlane);
            }
        }
        #endregion

        #region IBObject Members
        /// <summary>
        /// Only deletion is allowed: any flag set containing Delete returns true, and anything
        /// without it returns false.
        /// </summary>
        public override bool IsMutableBy(Modifications modification)
        {
            return (modification & Modifications.Delete) != 0;
        }

        public override void UpdateModified(BaseObjectEventArgs eventArgs)
        {
        }

        /// <summary>
        /// When requested, the undo entry is recorded before the points change, so undo sees the
        /// old position.
        /// </summary>
        public override void Move(Vector3 translation, bool createUndoEntry)
        {
            if (createUndoEntry)
            {
                Document.DocUndoManager.AddElement(this);
            }

            p1.Translate(translation);
            p2.Translate(translation);

            // The scene lines hold copies of the points made in Insert3DRep, so they are
            // translated separately to keep the visual in step without rebuilding the node.
            if (node != null)
            {
                foreach (ColoredLine3 line in node.Lines3D)
                {
                    line.Line.p1.Translate(translation);
                    line.Line.p2.Translate(translation);
                }
            }
        }

        public override void Rotate(Vector3 center, Vector3 axis, double angle, bool createUndoEntry)
        {
        }

        public override void Mirror(Vector3 center, Vector3 axis, bool createUndoEntry)
        {
        }

        public override void Mirror(Plane plane, bool createUndoEntry)
        {
        }

        public override void Transform(Matrix4 matrix, bool createUndoEntry)
        {
        }

        public override void Insert2DRep(ViewMan2D viewMan)
        {
        }

        /// <summary>
        /// Does nothing while guides are hidden in the settings, so no node exists until guides are
        /// shown and a view asks again.
        /// </summary>
        public override void Insert3DRep(ViewMan3D viewMan)
        {
            if (!Application.Settings.Common.ShowGuides)
            {
                return;
            }

            if (node == null)
            {
                // The node takes this guide's Guid and is locked against disposal, so that only
                // this class's Dispose releases it.
                node = SceneManager.CreateGroupNode();
                node.GUID = this.ObjectGuid;
                node.LockDispose = true;

                ColoredLine3 line = new ColoredLine3();
                // Values are copied, not shared, so the line does not follow p1 and p2 by itself.
                line.Line.p1.CopyValuesFrom(p1);
                line.Line.p2.CopyValuesFrom(p2);
                line.Endless = this.endless;
                line.Selected = this.IsSelected;
                line.ReferencePlane = this.refPlane;
                line.ParentNode = node;
                node.Lines3D.Add(line);
            }
            // Runs on every call, also when the node already existed, so each view manager
            // receives the same node.
            viewMan.InsertVisualizationObject(this, node);
        }

        public override bool IsSelected
        {
            get { return base.IsSelected; }
            // Passes the selection to the scene lines so an existing node's highlight follows the
            // object; before the node exists, Insert3DRep takes the state from IsSelected.
            set
            {
                base.IsSelected = value;
                if (node != null)
                {
                    foreach (ColoredLine3 line in node.Lines3D)
                    {
                        line.Selected = value;
                    }
                }
            }
        }
        #endregion

        #region ICloneUndo Member
        /// <summary>
        /// Unlike Clone, leaves the Guid as the copy constructor set it.
        /// </summary>
        public override object CloneUndo()
        {
            return new BGuide3D(this);
        }
        #endregion
    }
}
