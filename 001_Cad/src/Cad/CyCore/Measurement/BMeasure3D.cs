using System;
using System.Text;

using Cad.CyGUI.Base;
using Cad.CyMath;
using Cad.CyUtil;
using Cad.CyVisu;
using Cad.CyVisu.Collections;
using Cad.CyVisu.Public;
using System.Runtime.Serialization;
using Cad.MiveTro;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Measurement
{
    /// <summary>
    /// Klasse für ein Messung im 3D-Modell.
    /// </summary>
    [Serializable]
    public class BMeasure3D : BaseObject
    {
        #region Privates Member

        /// <summary>
        /// Repräsentation im 3D-Modell.
        /// </summary>
        ISceneNode _node;

        /// <summary>
        /// Punkt 1 der Messung.
        /// </summary>
        Vector3 _p1;

        /// <summary>
        /// Punkt 2 der Messung.
        /// </summary>
        Vector3 _p2;

        /// <summary>
        /// Dispose-Aufruf bereits ausgeführt.
        /// </summary>
        bool disposed = false;

        #endregion




        #region Konstruktoren

        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="doc">Dokument.</param>
        /// <param name="viewMap">Zeichnungsebene.</param>
        /// <param name="pt1">Startpunkt.</param>
        /// <param name="pt2">Endpunkt.</param>
        public BMeasure3D(Document doc, ViewMap3D viewMap, Vector3 pt1, Vector3 pt2)
            : base(doc)
        {
            // Points are cloned, so a caller that later changes its vectors does not move the
            // measurement.
            _p1 = (Vector3)pt1.Clone();
            _p2 = (Vector3)pt2.Clone();
        }

        /// <summary>
        /// Kopierkonstruktor.
        /// </summary>
        /// <param name="source">Klon-Quelle.</param>
        public BMeasure3D(BMeasure3D source)
            : base(source)
        {
            // The copy gets its own points; _node is not copied, so a clone or undo state has no
            // scene node until Insert3DRep runs.
            _p1 = (Vector3)source._p1.Clone();
            _p2 = (Vector3)source._p2.Clone();
        }

        /// <summary>
        /// Initialisiert die Klasse mit Serialisierung.
        /// </summary>
        /// <param name="info">Serialisierungsinformation.</param>
        /// <param name="context">Streaming-Kontext.</param>
        protected BMeasure3D(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The keys "P1" and "P2" must match those written in GetObjectData, or older saved
            // documents fail to load.
            _p1 = (Vector3)info.GetValue("P1", typeof(Vector3));
            _p2 = (Vector3)info.GetValue("P2", typeof(Vector3));
        }

        /// <summary>
        /// Triggert den Destruktor.
        /// </summary>
        /// <param name="disposing">Flag, ob der Aufruf von Dispose() kommt.</param>
        protected override void Dispose(bool disposing)
        {
            try
            {
                // Nach disposed-Flag fragen
                if (!disposed)
                {
                    // Falls der Aufruf von Dispose() kommt, bzw. in einem
                    // übergeordneten Dispose()-Aufruf geschieht, dann löschen wir
                    // den Graphen und dispose ihn
                    if (disposing && (_node != null))
                    {
                        // The node was locked in Insert3DRep so the scene keeps it on screen; the
                        // lock has to be released first, or the scene manager might not free it.
                        _node.LockDispose = false;
                        SceneManager.DisposeSceneNode(_node);
                        _node = null;
                    }

                    // Set even when the call comes from the finalizer, so the node is never freed
                    // twice; in that case the scene node is left alone.
                    this.disposed = true;
                }
            }
            finally
            {
                // Runs in finally so the base class is disposed even if freeing the scene node
                // throws.
                base.Dispose(disposing);
            }
        }

        #endregion




        #region ICloneable-Members

        /// <summary>
        /// Gibt ein Klon dieser Objektinstanz zurück.
        /// </summary>
        /// <returns>Klon des Objekts.</returns>
        public override object Clone()
        {
            // Erzeugt einen Objektklon und ersetzt die GUID durch eine neue
            BMeasure3D obj = new BMeasure3D(this);
            // A new GUID keeps the clone apart from its source in the document and from the
            // source's scene node; CloneUndo keeps the GUID because it stores the same object's
            // state.
            obj.objectGuid = Guid.NewGuid();

            return obj;
        }

        #endregion




        #region Serialization-Interface

        /// <summary>
        /// Gibt die Objektdaten für die Serialisierung zurück.
        /// </summary>
        /// <param name="info">Serialisierungsinformation.</param>
        /// <param name="context">Streaming-Kontext.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            // Changing these key names breaks loading of documents already saved.
            info.AddValue("P1", _p1);
            info.AddValue("P2", _p2);
        }

        #endregion




        #region Einfügepunkte-Management

        /// <summary>
        /// Prüft, ob die Mutation überhaupt zulässig ist (machbar und erlaubt).
        /// </summary>
        /// <param name="modification">Verlangte Art der Mutation.</param>
        /// <returns>True, wenn die Mutation machbar ist, und sogar erlaubt.</returns>
        public override bool IsMutableBy(Modifications modification)
        {
            // Only deletion is reported as allowed. Move still works when called directly, while
            // rotate, mirror and transform do nothing.
            return ((modification & Modifications.Delete) != 0);
        }

        #endregion




        #region Updating

        /// <summary>
        /// Führt ein ungerichtetes Update auf das Objekt aus.
        /// </summary>
        /// <param name="eventArgs">Argumente des Event-Aufrufs.</param>
        public override void UpdateModified(BaseObjectEventArgs eventArgs)
        {
            // Messungen müssen nicht geupdatet werden
        }

        #endregion




        #region Methoden für geometrische Manipulation

        /// <summary>
        /// Verschiebt die Geometrie des Objekts.
        /// </summary>
        /// <param name="translation">Translation.</param>
        /// <param name="createUndoEntry">Flag, ob ein Undo-Eintrag erstellt werden soll.</param>
        public override void Move(Vector3 translation, bool createUndoEntry)
        {
            // Messung in das Undo-Archv einfügen falls erwünscht
            if (createUndoEntry) Document.DocUndoManager.AddElement(this);

            // Messung verschieben
            _p1.Translate(translation);
            _p2.Translate(translation);

            // Parameter im Knoten aktualisieren
            if (_node != null)
            {
                // The scene copy of the points was taken in Insert3DRep and is not rebuilt later,
                // so it has to be shifted by the same translation to stay in line with _p1 and
                // _p2.
                IMeasurement3DCollection coll = _node.Measures;
                for (int i = 0; i < coll.Count; i++)
                {
                    Measurement3D measure = coll[i];
                    measure.Position1.Translate(translation);
                    measure.Position2.Translate(translation);
                }
            }
        }

        /// <summary>
        /// Dreht die Geometrie des Objekts.
        /// </summary>
        /// <param name="center">Mittelpunkt der Drehung.</param>
        /// <param name="axis">Rotationsachse.</param>
        /// <param name="angle">Rotationswinkel.</param>
        /// <param name="createUndoEntry">Flag, ob ein Undo-Eintrag erstellt werden soll.</param>
        public override void Rotate(Vector3 center, Vector3 axis, double angle, bool createUndoEntry)
        {
            // Geometrie kann nicht gedreht werden
        }

        /// <summary>
        /// Spiegelt die Geometrie des Objekts.
        /// </summary>
        /// <param name="center">Ursprung der Spiegelung.</param>
        /// <param name="axis">Spiegelungsachse (-ebene im 3D-Fall).</param>
        /// <param name="createUndoEntry">Flag, ob ein Undo-Eintrag erstellt werden soll.</param>
        public override void Mirror(Vector3 center, Vector3 axis, bool createUndoEntry)
        {
            // Geometrie kann nicht gespiegelt werden
        }

        /// <summary>
        /// Spiegelt die Geometrie des Objekts.
        /// </summary>
        /// <param name="plane">Symmetrieachse (-ebene im 3D-Fall).</param>
        /// <param name="createUndoEntry">Flag, ob ein Undo-Eintrag erstellt werden soll.</param>
        public override void Mirror(Plane plane, bool createUndoEntry)
        {
            // Geometrie kann nicht gespiegelt werden
        }

        /// <summary>
        /// Transformiert die Koordinaten der Geometrie um die
        /// gegebene Transformationsmatrix.
        /// </summary>
        /// <param name="matrix">Transfomationsmatrix.</param>
        /// <param name="createUndoEntry">Flag, ob ein Undo-Eintrag erstellt werden soll.</param>
        public override void Transform(Matrix4 matrix, bool createUndoEntry)
        {
            // Geometrie kann nicht transformiert werden
        }

        #endregion




        #region Einfüge-Methoden

        /// <summary>
        /// Methode zur Repräsentation des Objekts im 2D-Zeichenmodul.
        /// </summary>
        /// <param name="viewMan">ViewManager für das 2D-Zeichenmodul.</param>
        public override void Insert2DRep(ViewMan2D viewMan)
        {
            // Messungen haben keine 2D-Repräsentation
        }

        /// <summary>
        /// Methode zur Repräsentation des Objekts im 3D-Zeichenmodul.
        /// </summary>
        /// <param name="viewMan">ViewManager für das 3D-Zeichenmodul.</param>
        public override void Insert3DRep(ViewMan3D viewMan)
        {
            // Repräsentation erzeugen
            if (_node == null)
            {
                // Szenenknoten erzeugen
                _node = SceneManager.CreateGroupNode();
                // The node carries the object's GUID, so the 3D view can map a picked node back to
                // this measurement.
                _node.GUID = this.ObjectGuid;

                // Flag zur permanenten Anzeige setzen
                _node.LockDispose = true;

                // Messung erzeugen
                Measurement3D measure = new Measurement3D();
                // Both ends are attached to the same group node, so Position1 and Position2 are
                // read in that node's frame as absolute model coordinates.
                measure.Node1 = _node;
                measure.Node2 = _node;
                // Values are copied rather than shared, so later changes to _p1 or _p2 only reach
                // the view through the explicit updates in Move.
                measure.Position1.CopyValuesFrom(_p1);
                measure.Position2.CopyValuesFrom(_p2);
                measure.Label = "";
                // Scale from model units to the configured display unit, taken from the
                // presentation value of 1.0 in unit entry 1.
                measure.Factor = GlobalConfig.Units[1].GetPresentationValue(1.0);
                // Applies a selection made before the node existed; later changes go through the
                // IsSelected setter.
                measure.Selected = this.IsSelected;

                // Messung in den Szenenknoten einfügen
                _node.Measures.Add(measure);
            }

            // Noch im 3D-Modul einfügen
            viewMan.InsertVisualizationObject(this, _node);
        }

        #endregion




        #region Attribute

        /// <summary>
        /// Selektion abfragen oder setzen.
        /// </summary>
        public override bool IsSelected
        {
            get
            {
                return base.IsSelected;
            }
            set
            {
                // Selektion setzen
                base.IsSelected = value;

                // Selektion im Knoten setzen
                if (_node != null)
                {
                    // Keeps the highlight in the 3D view in step with the object's selection
                    // state; before the node exists, only the base flag is set.
                    IMeasurement3DCollection coll = _node.Measures;
                    for (int i = 0; i < coll.Count; i++)
                    {
                        Measurement3D measure = coll[i];
                        measure.Selected = value;
                    }
                }
            }
        }

        /// <summary>
        /// Zustand des Objekts als Objektkopie zurückgeben.
        /// </summary>
        /// <returns>Objektkopie</returns>
        public override object CloneUndo()
        {
            // The GUID is kept on purpose, unlike Clone, so an undo step restores the same
            // document object.
            return new BMeasure3D(this);
        }

        /// <summary>
        /// Gibt den Namen des Objekttyps zurück.
        /// </summary>
        /// <param name="nameCase">TypeNameCase, der bestimmt, welcher Name zurückzugeben ist.</param>
        /// <returns>Typ-Name.</returns>
        public override string GetTypeName(TypeNameCase nameCase)
        {
            switch (nameCase)
            {
                case (TypeNameCase.Singular): return ResourceHelper.GetString("strMeasure3DSingular");
                case (TypeNameCase.Plural): return ResourceHelper.GetString("strMeasure3DPlural");
                case (TypeNameCase.Genitive): return ResourceHelper.GetString("strMeasure3DGenitive");
                default: return base.GetTypeName(nameCase);
            }
        }

        /// <summary>
        /// Startpunkt der Messung.
        /// </summary>
        public Vector3 P1
        {
            // Returns the stored vector itself. Changing it from outside updates neither the scene
            // node nor the undo history.
            get { return _p1; }
        }

        /// <summary>
        /// Endpunkt der Messung.
        /// </summary>
        public Vector3 P2
        {
            get { return _p2; }
        }
        #endregion
    }
}
