using System;
using System.Windows.Forms;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyCore.Collections;
using Cad.CyCore.Cursors;
using Cad.CyCore.Tools;
using Cad.CyUtil.Configuration;
using Cad.CyGUI.Base;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Measuring
{
    /// <summary>
    /// The measuring tool for test measurements in the track plan.<BR/>
    /// (Das Maß-Tool für Messung im Gleisplan.)
    /// </summary>
    public class MeasuringTool : ToolTwoPoints
    {
        private readonly MeasuringProperties measuringProps = null;
        private readonly MeasuringType type;
        private Line3 snapLine;                                    // Als Richtungsanzeiger fungierende Linie			
        private Vector3 direction;								 // Vektor für die Richtung in der diese Linie verlaufen wird

        /// <summary>
        /// Constructor.<BR/>
        /// (Konstruktor)
        /// </summary>
        /// <param name="doc">
        /// Document.<BR/>
        /// (Dokument)
        /// </param>
        /// <param name="foil">
        /// Foil.<BR/>
        /// (Foil)
        /// </param>
        /// <param name="measuringType">
        /// Measuring Type.<BR/>
        /// (Mass Typ)
        /// </param>
        public MeasuringTool(Document doc, BFoil foil, MeasuringType measuringType) : base(doc, foil, ResourceHelper.GetString("strMeasuring"), new CursorMeasuring(null), ExclusiveMode.Exclusive, false)
        {
            // Measuring points are not restricted to the working plane.
            this.restrictToWorkingPlane = false;
            this.type = measuringType;

            // This is the same shared properties instance the settings dialog edits, so the
            // Permanent setting is read live.
            measuringProps = (MeasuringProperties)Application.BaseProps.FindBaseProperties(typeof(BMeasuring), 0);

            if (measuringProps == null)
                measuringProps = new MeasuringProperties();

            // This handler is removed in OnDeactivate. Removing with a new delegate works because
            // delegates compare equal by target and method.
            Application.DocManager.DocumentWriting += new DocumentCancelEventHandler(OnDocumentWriting);
        }

        #region properties

        /// <summary>
        /// The Tool's properties.<BR/>
        /// (Die Eigenschaften für das Tool)
        /// </summary>
        public override BasePropertiesCollList Properties
        {
            get
            {
                // A new collection is built on every call, holding the shared properties.
                BasePropertiesCollList collection = new BasePropertiesCollList();
                collection.Add(measuringProps);
                return collection;
            }
        }
        #endregion

        #region methods and functions

        /// <summary>
        /// Sets a measuring tool into an inactive state.<BR/>
        /// (Setzt die Messung in inaktives Stadium.)
        /// </summary>
        /// <param name="result">
        /// Specifies, whether to save the result or not.<BR/>
        /// (Gibt an, ob das Ergebnis gesichert werden soll oder nicht.)
        /// </param>
        public override void OnDeactivate(Result result)
        {
            // Event-Handler wieder entfernen
            Application.DocManager.DocumentWriting -= new DocumentCancelEventHandler(OnDocumentWriting);

            // Bestehende Maße löschen
            Measuring.RemoveExistingMeasuring(document, startViewMap, foil);

            // Existing measurements have already been removed, including permanent ones, before
            // the base deactivation runs.
            base.OnDeactivate(result);
        }

		/// <summary>
		/// Finishes the Tool.<BR/>
		/// (Beendet das Zeichen-Tool)
		/// </summary>
		/// <param name="aborted">
        /// The tool is finished, if true. Otherwise the tool will abort.<BR/>
        /// (Das Tool wird beendet, wenn true. Andernfalls das Tool dagegen abgebrochen)
        /// </param>
        /// <returns>
        /// A result enumeration that denotes whether the object needs an update or not.<BR/>
        /// (Ein Ergebnis-Enumerationswert, der angibt, ob eine Aktualisierung des Objekts benötigt wird oder nicht)
        /// </returns>
        public override Result Finish(bool aborted)
        {
            // Bestehende Maße löschen
            Measuring.RemoveExistingMeasuring(document, startViewMap, foil);

            return base.Finish(aborted);
        }

        /// <summary>
        /// Saves the Points.<BR/>
        /// (Speichert die Punkte)
		/// </summary>
		/// <param name="point">
		/// Position of the cursor in world coordinates.<BR/>
		/// (Position des Cursors in Weltkoordinaten)
		/// </param>
        /// <returns>
        /// A result enumeration that denotes whether the object needs an update or not.<BR/>
        /// (Ein Ergebnis-Enumerationswert, der angibt, ob eine Aktualisierung des Objekts benötigt wird oder nicht)
        /// </returns>
        protected override Result TransferPoint(Vector3 point)
        {
            // The base stores the point first, and the count is checked afterwards.
            base.TransferPoint(point);

            // Linien-Punkt-Lot-Maß
			if (type == MeasuringType.LinePoint && count == 1)
			{
                ViewMap2D viewMap = currentViewMap as ViewMap2D;
                if (viewMap == null)
					return Result.GoOn;

                // Only the first point fixes the snap line. The second point then completes the
                // perpendicular.
                if (snapLine == null)
				{
					// Hier wird geschaut, ob eine Linie gesnappt worden ist.
                    if (snapInfo != null && snapInfo.Count > 0 && snapInfo[0].Type == SnapData.SnapType.Line)
                    {
                        // Linie anlegen, welche mit der gesnappten Linie korrespondiert
                        Line2 line = snapInfo[0].SnapLine;
                        snapLine = new Line3(viewMap.ViewManCtoWC(line.p1), viewMap.ViewManCtoWC(line.p2));

                        ViewMan2D vm = viewMap.ViewMan as ViewMan2D;

                        if (vm == null)
                            return Result.GoOn;

                        // The cross product of the view normal and the line direction is
                        // perpendicular to the snap line within the view plane. Example: normal
                        // (0,0,1) and direction (1,0,0) give (0,1,0).
                        direction = Vector3.CrossProduct(vm.ViewPlane.Normal, snapLine.GetDirection(true));
                        UpdateAllViews(ViewUpdateReason.DrawCursor);
                    }
                    else
                        // Wurde keine Linie gesnappt, so starte den Vorgang der Messung von vorne.
                        count = 0;
                }
            }

            // When no line was snapped, count was reset to 0 above, so no measurement is inserted.
            if (Count >= 2)
            {
                // With non-permanent measurements only the latest one stays visible.
                if (!measuringProps.Permanent)
                    // Nicht permanente Maße werden vor dem Einfügen des neuen Maßes gelöscht
                    Measuring.RemoveExistingMeasuring(document, startViewMap, foil);

                InsertMass();

                // The snap line is cleared so the next line-point measurement must snap a new
                // line.
                if (snapLine != null)
                    snapLine = null;

                // The tool stays active and starts the next measurement from the beginning.
                count = 0;
            }

			return Result.GoOn;
		}

        /// <summary>
        /// When the mouse goes down.<BR/>
        /// (Wenn die Maus nach unten geht.)
        /// </summary>
        /// <param name="sender">
        /// Sender of event.<BR/>
        /// (Der das Ereignis auslösende)
        /// </param>
        /// <param name="e">
        /// <see cref="System.Windows.Forms.MouseEventArgs">MouseEventArgs</see>.<BR/>
        /// <see cref="System.Windows.Forms.MouseEventArgs">MouseEventArgs</see>.
        /// </param>
        /// <param name="viewMap">
        /// The view-map.<BR/>
        /// (Das View-Map)
        /// </param>
        /// <returns>
        /// A result enumeration that denotes whether the object needs an update or not.<BR/>
        /// (Ein Ergebnis-Enumerationswert, der angibt, ob eine Aktualisierung des Objekts benötigt wird oder nicht)
        /// </returns>		
        public override Result OnMouseDown(object sender, MouseEventArgs e, IViewMapGeo viewMap)
        {
            // The first click fixes startViewMap, which is used for insertion, removal and the
            // cursor's view check.
            if (Count == 0)
            {
                // start view map ermitteln -> wird auch für die Flächenlöschung benötigt
                IViewMap tmpStartViewMap = Application.ActiveViewMap;
                startViewMap = tmpStartViewMap;

                return base.OnMouseDown(sender, e, tmpStartViewMap as IViewMapGeo);
            }
            else
                return base.OnMouseDown(sender, e, viewMap);
        }

        #endregion

        /// <summary>
        /// The measuring's specific properties.<BR/>
        /// (Die spezifischen Eigenschaften des Maßes.)
        /// </summary>
        public MeasuringProperties Props
        {
            get { return measuringProps; }
        }

        /// <summary>
        /// The measuring's specific type.<BR/>
        /// (Der spezifische Typ des Maßes.)
        /// </summary>
        public MeasuringType Type
        {
            get { return type; }
        }

		/// <summary>
		/// The line serving as direction indicator.<BR/>
        /// (Die als Richtungsanzeiger fungierende Linie.)
		/// </summary>
        public Line3 SnapLine
        {
            get { return snapLine; }
        }

        /// <summary>
        /// Direction vector of projection orthogonally to SnapLine.<BR/>
        /// (Richtungsvektor zur senkrechten Projektion auf die Linie.)
        /// </summary>
        public Vector3 Direction
        {
            get { return direction; }
        }

        private void OnDocumentWriting(DocumentCancelEventArgs e)
        {
            // Measurements are removed before the document is written, so none of them are saved,
            // permanent ones included.
            Measuring.RemoveExistingMeasuring(document, startViewMap, foil);
        }

        private void InsertMass()
        {
            // The rubber line is cleared before the measurement object is inserted.
            UpdateAllViews(ViewUpdateReason.ClearCursor);

            // Outside a 2D view nothing is inserted, but TransferPoint still resets the count.
            if (currentViewMap is ViewMap2D)
            {
                Poly3 p = new Poly3();

                p.Points.Add(new Vector3(startPoint));
                p.Points.Add(new Vector3(currentPoint));

                // The measurement gets the shared properties instance together with the start and
                // end points.
                BMeasuring measuring = new BMeasuring(document, true, p, type, measuringProps);

                // Hier wird die Messung eingefügt
                document.InsertExclusively(measuring, startViewMap, Document.UndoMode.None);
            }
        }

    }
}
