using System;
using System.Drawing;
using System.Windows.Forms;

using Cad.CyCore.Collections;
using Cad.CyCore.Cursors;
using Cad.CyCore.Settings;
using Cad.CyCore.Tools.MultiSelection;
using Cad.CyCore.Tools.PointConstruction;
using Cad.CyCore.UndoRedo;
using Cad.CyGUI;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyUtil;
using Cad.CyUtil.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using Infragistics.Win.UltraWinEditors;

namespace Cad.CyCore.Tools
{
    using Cursor = Cad.CyCore.Cursors.Cursor;
    using Resources = Cad.CyCore.Resources.Strings;
    using Cad.MiveTro;
    using Cad.MiveTro.Settings;
    using Cad.MiveTro.Tools.MultiSelection;

    /// <summary>
    /// Die Tool-Klasse ist die Basisklasse zu allen Tools, die in CyCAD verwendet werden.
    /// Tools erlauben es, Aktionen in der Anwendung auszuführen, wie z.B. das Erzeugen
    /// eines Fensters, das Bearbeiten von geometrischen Objekten, usw. Die mehrstufigen
    /// Aktionen, die von CyCAD unterstützt werden, lassen sich meist als Hintereinanderschaltung
    /// (Verkettung) von solchen Tools interpretieren. Dabei generiert z.B. ein Tool ein
    /// neues Tool, reicht ihm einen zusammengesetzten Parameter mit Informationen mit, das
    /// zweite Tool generiert nun aufgrund dieser weitere Informationen, wie z.B. einen
    /// Geometrie-Typ, und reicht das Geometrie-Objekt mit allen Zwischenparametern an ein
    /// drittes Tool weiter. Mit jeder Parameterübergabe werden neue Eingabefelder verlangt.
    /// Somit ist es möglich, mehrstufige Tool-Ketten mit beliebiger Länge zu erzeugen, die
    /// im Tool-Stack untergebracht werden. Der TS verwaltet dabei die Hierarchie der
    /// verknüpften Tools und dirigiert die Übergabe von Parametern.
    /// Die Tool-Klasse ist auch gleleichzeitig die Basisklasse für Dialoge. Dialoge
    /// erlauben es, Informationen in Falureneingabefeldern einzugeben (z.B. wie viele
    /// Rippen in der Maske soll erezugt werden?). Solche Tools bestehen meist aus nur
    /// einer einzigen Stufe.
    /// </summary>
    public abstract class Tool
    {
        #region Bits and Pieces

        /// <summary>
        /// Die exklusiven Tools legen fest, ob sich ein Tool auf dem Tool-Stack um andere
        /// Tools kümmern kann. Tools bestehen aus einer Reihe von Maus-Ereignissen (KeyDown,
        /// KeyUp, MouseMove, MouseDown, MouseUp, ...). Diese Ereignisse müssen an das
        /// jeweils nächste Tool des Tool-Stacks weitergeleitet werden. Mit zunehmender
        /// Komplexizität der Funktionen, die von CyCAD unterstützt wird, wird jedoch in
        /// den Fällen, in denen bereits ein Tool dieselbe Aufgabe erfüllt, lediglich
        /// eine zweite Instanz des selben Tools geöffnet. Als beliepiel dient der
        /// Dialog zur Koordinateneingabe: Er nimmt Koordinaten an der Tastatur entgegen
        /// und kann dient daher als Zuarbeiter für andere Tools und Dialoge.
        /// Ein Koordinateneingabedialog, der bereits auf den Stack liegt, bekommt den
        /// neuen Koordinateneingabedialog als zusätzlichen Zuarbeiter gemeldet.
        /// Der erste kennt den zweiten. Der zweite ist dann "exklusiv" für das Tool
        /// am Stack und wird nicht als zusätzlicher Zuarbeiter (z.B.für ein Koord-Eingabe-
        /// dialog der in einem nicht-exklusiven (Flanschdialog) Tool verwendet wird) weiter
        /// gereicht. Wenn man jetzt bedenkt, daß ein Tool vielleicht viele Ereignisse zu
        /// verarbeiten hat, ist es wichtig, dass Tools, die einen Zuarbeiter haben, diesen
        /// schon selber kennen. Allerdings ist es auch wichtig, daß die eigentlich unnötige
        /// Verarbeitung dieser Ereignise nicht ausgeführt wird.
        /// </summary>
        public enum ExclusiveMode
        {
            /// <summary>
            /// Das Tool ist exklusiv. Die Mouse- und Keyboard-Ereignisse brauchen nicht mehr
            /// an die Tools weitergeleitet zu werden, die sich unter diesem exklusiven Tool
            /// auf dem Stack befinden.
            /// </summary>
            Exclusive,
            /// <summary>
            /// Das Tool ist nicht exklusiv. Sobald es auf den Stack gelegt wird, muß gewärleistet
            /// sein, dass alle Mouse- und Keyboard-Ereignisse an die darunterliegenden Tools
            /// weitergeleitet werden.
            /// </summary>
            Nestable,
        }

        /// <summary>
        /// Die Ergebnisse, die eine Rückkehr aus einer Methode, die einem Tool ein Mouse-
        /// oder Keyboard-Ereignis bekannt macht bedeutet, werden hier aufgezählt.
        /// </summary>
        public enum Result
        {
            /// <summary>
            /// Default Wert. Das Tool erwartet keine weiteren Ereignisse (Meldungen) von
            /// MDI. Die Tool-Reihe geht ohne das Tool weiter.
            /// </summary>
            GoOn,
            /// <summary>
            /// Das Tool hat alle Eingaben ordnungsgemäß bekommen und kann zufrieden mit
            /// seiner Arbeit die Bühne verlassen.
            /// </summary>
            Done,
            /// <summary>
            /// Das tool erwartet einen Punkt (die normale Meldung für AutoCAD-Tools)
            /// </summary>
            Point,
            /// <summary>
            /// Das Tool erwartet ein Objekt von MDI
            /// </summary>
            Object,
            /// <summary>
            /// Das Tool wird verworfen
            /// </summary>
            Abort,
            /// <summary>
            /// Alle Tools bieten die Deinstallation von sich selber als einfache Möglichkeit
            /// an. Das bedeutet den Abbruch aller Aktionen, die Cyborg zusammenfassend zu
            /// einer "Einfügeoperation" ausführt. Allerdings signalisiert dieser Wert kein
            /// Fehler oder Programmprobleme. Im Gegenteil wird ein bewußter Schritt des
            /// Cyborg-Benutzers als "nicht mehr ausführen" gedeutet.
            /// </summary>
            Exit
        }

        /// <summary>
        /// Ein Auswahl-Flag für SnapOnObjects.
        /// </summary>
        [Flags]
        public enum SnapOnObjectFlags
        {
            /// <summary>
            /// Dieses Flag muss gesetzt werden, damit die Spitzen-Auf-Punkt-Green-Balls bei SnapOnObjects eingezeichnet werden
            /// </summary>
            SnapOnObjects = 0x10,
            /// <summary>
            /// Dieses Flag muss gesetzt werden, damit die Spitzen-Auf-Punkt-Green-Balls bei SnapOnObjects an und Umformbaren Objkten eingezeichnet werden
            /// </summary>
            IsReshapeable = 0x20
        }

        /// <summary>
        /// Zusätzliche Flags.
        /// </summary>
        [Flags]
        public enum ToolFlags
        {
            /// <summary>
            /// Das Tool eignet sich zum Beenden per Enter-Taste.
            /// </summary>
            DoneByEnter = 1 << 0,
            /// <summary>
            /// Das Tool unterstützt keine Punkt-Konstruktion.
            /// </summary>
            NoPointConstruction = 1 << 1,
            /// <summary>
            /// Der Mauselsrad wird unterstützt, wodurch die View-Größe verändert werden kann.
            /// </summary>
            ProcessingMouseWheel = 1 << 2,
            /// <summary>
            /// Das Optionsfenster, wie z.B. für die Werkzeuge, bleibt nach dem Abschluss aktiv.
            /// </summary>
            PermanentOptionsControl = 1 << 3,
            /// <summary>
            /// Das Werkzeug arbeitet ohne Mausinteraktion.
            /// </summary>
            ProcessingNoMouseEvents = 1 << 4,
            /// <summary>
            /// Focus auf das Optionsfenster, wenn es geöffnet wird.
            /// </summary>
            FocusOptionsControl = 1 << 5,
            /// <summary>
            /// Das Werkzeug bringt eigene Eingabefelder in der Ansicht mit.
            /// </summary>
            HasOptionsControl = 1 << 6
        }
        #endregion

        #region Felder

        /// <summary>
        /// Bezug zum Dokument.
        /// </summary>
        protected Document document;

        /// <summary>
        /// Bezug zum Profil.
        /// </summary>
        protected BFoil foil;

        /// <summary>
        /// Der Text für den Undo-Button.
        /// </summary>
        protected string undoText;

        /// <summary>
        /// Der Cursor zum Zeichnen.
        /// </summary>
        protected Cursor cursor;

        /// <summary>
        /// Der Ausschließlichkeitsmode.
        /// </summary>
        protected ExclusiveMode exclusivityMode;

        /// <summary>
        /// Die View die zu Beginn verwendet wird. Das ist die View in der das erste Tool erstellt
        /// wird und so lange bewerkstelligt wird bis das restriktive Flag wieder auf false gestellt
        /// wird (z.B. in einem untergeordneten Werkzeug).
        /// </summary>
        protected IViewMap startViewMap;

        /// <summary>
        /// Enthält die View in der zum letzten Mal eine Aktion bzw. ein Ereignis stattfand.
        /// </summary>
        protected IViewMap currentViewMap;

        /// <summary>
        /// In diesem Feld wird der Punkt bezogen auf den BCS abgelegt. Das erleichtert den
        /// Umgang mit geometrischen Objekten. Gleichzeitig werden alle Einga- und Ausgaben im
        /// BCS abgewickelt. Dadurch entfällt die Notwendigkeit von zwei verschiedenen Punkten.
        /// Das wäre nicht mehr symmetrisch.
        /// </summary>
        protected Vector3 currentPoint;

        /// <summary>
        /// Der letzte aktuelle Punkt.
        /// </summary>
        protected Vector3 lastCurrentPoint;

        /// <summary>
        /// Ein Zwischenpunkt, um beim Modi Punkt-Abfrage an die Objekt-Abfrage einen
        /// Temporären Punkt zwischen zu halten.
        /// </summary>
        protected Vector3 currentTransferPoint;

        /// <summary>
        /// Der letzte transferierte Punkt.
        /// </summary>
        protected Vector3 lastTransferPoint;

        /// <summary>
        /// Vom Anwender getroffene Punkt in Bildschirmkoordinaten.
        /// </summary>
        protected Point currentPixPoint;

        /// <summary>
        /// Die Informationen zu einem Snap, so dass das Tool später die SnapCursor zeichen kann.
        /// </summary>
        protected SnapInfo snapInfo;

        /// <summary>
        /// Die Snap-Infos des vorherigen Moves.
        /// </summary>
        protected SnapInfo lastSnapInfo;

        /// <summary>
        /// Das Kontextmenu, wird bei einem RMB-Klick eingeblendet
        /// </summary>
        protected ContextMenuStrip menu;

        /// <summary>
        /// Flags der Tools.
        /// </summary>
        protected ToolFlags flags;

        /// <summary>
        /// Die Toggle-Offsets.
        /// </summary>
        protected Vector3List toggleOffsets = new Vector3List();

        /// <summary>
        /// Der Index des Toggle-Offsets.
        /// </summary>
        protected int toggleIndex;

        /// <summary>
        /// Der Offset fuer die Arbeitsebene.
        /// </summary>
        protected double workingPlaneOffset;

        /// <summary>
        /// Dieses Flag legt fest ob das Tool innerhalb einer bestimmten View als Default zu handeln ist
        /// oder Tool in einer anderen View den geforderten Punkt an das View senden soll. WICHTIG für
        /// Tools die in jedem View festhängen können. Eingabe-Dialoge.
        /// </summary>
        protected bool restrictToStartViewMap;
        /// <summary>
        /// dieses Flag legt fest ob das Tool innerhalb einer bestimmten View auf der Arbeitsebene
        /// bleiben soll. WICHTIG für Tools die auch in freier Ansicht verwendet werden sollen.
        /// Grundsätzlich sind in 2D verwendete Tool der Arbeitsebene fest verwurzelt.
        /// Sobald man aber auch auf der richtigen z-Koordinate auf verschiedenen Ansichten arbeiten möchte, muss auf false gestellt werden.
        /// Stehts auf true, wird dann z-Koordinate fest auf der Arbeitsebene. In TV wird der point auf die Arbeitsebene gesetzt.
        /// </summary>
        protected bool restrictToWorkingPlane = true;

        /// <summary>
        /// Unterdrückt eine Snap-Funktion in einem Tool.
        /// Kriterien sind GridSnap unterdrücken oder ObjectSnap an besonderen vom
        /// Anwender spezifizierten Positionen nicht zu benutzen.
        /// Verhindert geringfügige Bewegung beim Zeichnen eines Objekts.
        /// </summary>
        protected bool suppressSnapping;

        /// <summary>
        /// der Offset des Tools zur Drwaing-Position.
        /// </summary>
        protected Vector3 externalOffset;

        /// <summary>
        /// Für ein Tool wird hier das Ergebnis des letzten Mouse- oder Keyboard-Ereignisses gespeichert.
        /// Es repräsentiert die Sicht dieses Tools auf seine Aufgabe. Der TS wird nach dem Nachbearbeiten
        /// jedes Ereignisses nach dem Ergebnis fragen.
        /// </summary>
        protected object resultingObject;

        /// <summary>
        /// Ist das Gesamtfenster (des Tool Options Controls) des Werkzeugs.
        /// </summary>
        protected ToolOptionsControl optionsControl;

        /// <summary>
        /// Flags to control appearance and behaviour when mouse is nearby a CO which is reshapeable
        /// oder even selectable.
        /// </summary>
        protected SnapOnObjectFlags adjustAtObjectFlags;

        /// <summary>
        /// This flag is to temporary disable the coordinate construction within the context menu.
        /// Use it to handle coordinate construction in a very special way.
        /// </summary>
        protected bool disableCoordinateConstruction;

        /// <summary>
        /// Liste der eingeblendeten HowButtons von diesem Werkzeug
        /// </summary>
        private readonly GuidCollList temporaryHowButtonGuidList;

        /// <summary>
        /// Does not leave cursors on screen.
        /// </summary>
        protected bool leaveCursor;

        /// <summary>
        /// Cursor when the CURSOR is outside of drawing area
        /// </summary>
        private System.Windows.Forms.Cursor mouseFormCursor;

        /// <summary>
        /// Die Zwangsbedingungen aller Tools
        /// </summary>
        private readonly ToolConstraintStack toolConstraintStack;
        #endregion

        #region Properties

        /// <summary>
        /// Die Help-Linien, die angezeigt werden sollen.
        /// </summary>
        public Line3List SnapHelpLines
        {
            get;
        }

        /// <summary>
        /// Liefert das Document, daß das Tool erzeugt hat.
        /// </summary>
        public Document Document
        {
            get
            {
                return document;
            }
        }

        /// <summary>
        /// Das Foil
        /// </summary>
        public BFoil Foil
        {
            get
            {
                return foil;
            }
        }

        /// <summary>
        /// Aktuell benutzer übergebener Wert von TS an nachfolgendes Tool.
        /// </summary>
        public virtual Vector3 CurrentTransferPoint
        {
            get
            {
                return currentTransferPoint;
            }
            set
            {
                currentTransferPoint = value;
            }
        }

        /// <summary>
        /// Letzter benutzer übergebener Wert von TS an nachfolgendes Tool.
        /// </summary>
        public virtual Vector3 LastTransferPoint
        {
            get
            {
                return lastTransferPoint;
            }
            set
            {
                lastTransferPoint = value;
            }
        }

        /// <summary>
        /// Liefert den zuletzt generierten Arbeitspunkt in WC.
        /// </summary>
        public virtual Vector3 CurrentPoint
        {
            get
            {
                return currentPoint;
            }
        }

        /// <summary>
        /// Letzter Arbeitspunkt in pixel-koordinaten von averageView.
        /// </summary>
        public Point CurrentPixPoint
        {
            get
            {
                return currentPixPoint;
            }
        }

        /// <summary>
        /// Der Cursor der Tools
        /// </summary>
        public Cursor Cursor
        {
            get
            {
                return cursor;
            }
            set
            {
                cursor = value;
            }
        }

        /// <summary>
        /// Der zu verwendete Exklusionsmodus.
        /// </summary>
        public ExclusiveMode ExclusivityMode
        {
            get
            {
                return exclusivityMode;
            }
            set
            {
                exclusivityMode = value;
            }
        }

        public ContextMenuStrip Menu
        {
            get
            {
                return menu;
            }
            set
            {
                menu = value;
            }
        }

        /// <summary>
        /// Die Eigenschaften des Werkzeugs. Bei den meisten Werkzeugen wird NULL zurückgegeben,
        /// ansonsten di entsprechende Eigenschaften, wie sie im Feld properties innerhalb
        /// des Werkzeugs abgelegt sind.
        /// </summary>
        public virtual BasePropertiesCollList Properties
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Die Bedingungen, die für den Cursor gelten.
        /// </summary>
        public ToolConstraintStack ToolConstraintStack
        {
            get
            {
                return toolConstraintStack;
            }
        }

        /// <summary>
        /// Das Ergebnisobjekt des Tools.
        /// </summary>
        public object ResultingObject
        {
            get
            {
                return resultingObject;
            }
            set
            {
                resultingObject = value;
            }
        }

        /// <summary>
        /// (De-)Aktiviert das Snapping für Hilfsgeometrie.
        /// </summary>
        public virtual bool SuppressSnapping
        {
            get
            {
                return suppressSnapping;
            }
            set
            {
                suppressSnapping = value;
            }
        }

        /// <summary>
        /// Liefert die SnapInfo zurück.
        /// </summary>
        public virtual SnapInfo SnapInfo
        {
            get
            {
                return snapInfo;
            }
            set
            {
                snapInfo = value;
            }
        }

        /// <summary>
        /// Liefert die vorherige SnapInfo zurück.
        /// </summary>
        public virtual SnapInfo LastSnapInfo
        {
            get
            {
                return lastSnapInfo;
            }
            set
            {
                lastSnapInfo = value;
            }
        }

        /// <summary>
        /// Der aktuelle Toggle-Offset.
        /// </summary>
        public virtual Vector3 ToggleOffset
        {
            get
            {
                // The index is kept within the list by ToggleInputMode and ResetToggleOffsets; a
                // subclass that removes entries without calling ResetToggleOffsets can make this
                // throw.
                return toggleOffsets[toggleIndex];
            }
        }

        /// <summary>
        /// Die Liste der Toggle-Offsets.
        /// </summary>
        public Vector3List ToggleOffsets
        {
            get
            {
                return toggleOffsets;
            }
        }

        /// <summary>
        /// Der TOggle-Index.
        /// </summary>
        public int ToggleIndex
        {
            get
            {
                return toggleIndex;
            }
        }

        /// <summary>
        /// Der View bei der Erstellung des Werkzeugs.
        /// </summary>
        public IViewMap StartViewMap
        {
            get
            {
                return startViewMap;
            }
        }

        /// <summary>
        /// ViewMap am Anfang des Tool.
        /// </summary>
        public IViewMap CurrentViewMap
        {
            get
            {
                return currentViewMap;
            }
        }

        /// <summary>
        /// Der externe Offset.
        /// </summary>
        public Vector3 ExternalOffset
        {
            get
            {
                return externalOffset;
            }
            set
            {
                // The offset is copied into the existing vector instead of being replaced, so a
                // caller's later changes to its own vector do not move the tool; null resets it to
                // zero.
                if (value != null)
                {
                    externalOffset.CopyValuesFrom(value);
                }
                else
                {
                    externalOffset.SetValues(0.0, 0.0, 0.0);
                }
            }
        }

        /// <summary>
        /// Die maus Cursor-Form das angezeigt wird wenn der Cursor sich auserhalb
        /// des Zeichenbreich des Tools bewegt.
        /// </summary>
        public System.Windows.Forms.Cursor FormCursor
        {
            get
            {
                return mouseFormCursor;
            }
            set
            {
                // The form cursor is only set when the value changes and a view form exists; null
                // falls back to the default cursor.
                if (mouseFormCursor != value)
                {
                    mouseFormCursor = value;
                    if (currentViewMap != null && currentViewMap.ViewForm != null)
                    {
                        currentViewMap.ViewForm.Cursor = mouseFormCursor ?? System.Windows.Forms.Cursors.Default;
                    }
                }
            }
        }

        internal Vector3 LastCurrentPoint
        {
            get
            {
                return lastCurrentPoint;
            }
        }

        /// <summary>
        /// Wenn das Tool mit der Eingabetaste (Enter) beendet wird, wird diese benutzt
        /// um das Ergebnis des Tools in den Undo/Redo-Stack abzulegen.
        /// </summary>
        public bool IsDoneByEnter
        {
            get
            {
                return (flags & ToolFlags.DoneByEnter) == ToolFlags.DoneByEnter;
            }
        }

        /// <summary>
        /// Gibt an, dass das Werkzeug das Mausrad verarbeitet.
        /// </summary>
        public virtual bool IsProcessingMouseWheel
        {
            get
            {
                return (flags & ToolFlags.ProcessingMouseWheel) == ToolFlags.ProcessingMouseWheel;
            }
        }

        /// <summary>
        /// Gibt an, dass das Werkzeug keine Mausevents verarbeitet.
        /// </summary>
        public virtual bool IsProcessingNoMouseEvents
        {
            get
            {
                return (flags & ToolFlags.ProcessingNoMouseEvents) == ToolFlags.ProcessingNoMouseEvents;
            }
        }

        /// <summary>
        /// Das Optionsfenster des Werkzeugs.
        /// </summary>
        internal ToolOptionsControl ToolOptionsControl
        {
            get
            {
                return optionsControl;
            }
            set
            {
                optionsControl = value;
            }
        }

        /// <summary>
        /// Prüft ob Optionsfenster NACH Abschluss des Werkzeugs geschlossen werden soll.
        /// </summary>
        protected virtual bool ShouldCloseToolOptionsWindow
        {
            get
            {
                // PermanentOptionsControl keeps the window open even when a control exists;
                // otherwise it closes only if there is one.
                if ((flags & ToolFlags.PermanentOptionsControl) == ToolFlags.PermanentOptionsControl)
                {
                    return false;
                }

                return optionsControl != null;
            }
        }

        /// <summary>
        /// Flags for snapping on objects.
        /// </summary>
        public virtual SnapOnObjectFlags AdjustAtObjectFlags
        {
            get
            {
                return adjustAtObjectFlags;
            }
            set
            {
                adjustAtObjectFlags = value;
            }
        }

        #endregion

        #region Konstruktoren
        public Tool(Document doc, BFoil foil, string undoText, Cursor cursor, ExclusiveMode exclusiveMode)
        {
            // Default-Wert ist das Document
            this.document = doc;
            this.foil = foil;

            this.undoText = undoText;
            // A null cursor gets a cross-wire default bound to this tool; a given cursor is bound
            // to this tool, so one cursor instance must not be shared by two tools.
            if (cursor == null)
            {
                this.cursor = new CursorStandard(this, CursorStandard.CursorType.CrossWire);
            }
            else
            {
                this.cursor = cursor;
                this.cursor.Tool = this;
            }
            this.exclusivityMode = exclusiveMode;

            // Die ViewMap, in welcher das zugehörige Tool erstellt wurde (obsolet)
            startViewMap = Application.ActiveViewMap;

            // Current ViewMap wird auf Constructor ViewMap initialisiert, kann sich jedoch später ändern.
            currentViewMap = startViewMap;

            currentPixPoint = new Point(0, 0);

            currentPoint = new Vector3();
            lastCurrentPoint = new Vector3();
            currentTransferPoint = new Vector3();

            externalOffset = new Vector3();

            temporaryHowButtonGuidList = new GuidCollList();
            toolConstraintStack = new ToolConstraintStack();

            menu = null;

            SnapHelpLines = new Line3List();

            // This guarantees one zero toggle offset at index 0 before any event reads
            // ToggleOffset.
            ResetToggleOffsets();
        }
        #endregion

        #region Eventbehandlungsroutinen

        /// <summary>
        /// Diese Methode reicht ein Key-Down-Event in die Tool-Kette hinein, weil irgendein Tool
        /// sich dafür interessiert. Diese Reihenfolge wird durch den Tool-Stack verwaltet.
        /// Eingabe-Tools erstellen neue Tools, die dazwischen hängen, Stationen-Tools,
        /// entfernen sich aus der Kette.
        /// </summary>
        /// <param name="sender">Wer unten reingeschickt wurde...</param>
        /// <param name="e">Was für ein Gefühl...</param>
        /// <param name="viewMap">Für welches TopLevel gilt das.</param>
        public virtual Result OnKeyDown(object sender, KeyEventArgs e, IViewMapGeo viewMap)
        {
            Tool.Result result = Result.GoOn;

            // Escape still passes through in a foreign view so the user can always abort a tool
            // that is bound to its start view.
            if (restrictToStartViewMap && !ReferenceEquals(startViewMap, currentViewMap) && e.KeyCode != Keys.Escape)
            {
                return Result.GoOn;
            }

            // Tasten, die jeder Tool kann. Tasten die der spezifischen Tool nichts
            // anhaben können werden überhaupt nicht verarbeitet.
            switch (e.KeyCode)
            {
                // The cursor is cleared before Abort or Done is returned, because the tool stack
                // may remove this tool before the next repaint.
                case Keys.Escape:
                    UpdateAllViews(ViewUpdateReason.ClearCursor);
                    result = Tool.Result.Abort;
                    break;
                case Keys.Enter:                   // Enter
                    UpdateAllViews(ViewUpdateReason.ClearCursor);
                    result = Result.Done;
                    break;
                case Keys.Space:                   // Space
                    // Space only moves focus when the options window is already open; it never
                    // creates one.
                    if (Application.ShowingToolOptionsWindow)
                    {
                        if (ToolOptionsControl != null)
                        {
                            ToolOptionsControl.Focus();
                        }
                    }
                    break;
                case Keys.W:
                    // Ctrl+W cycles the toggle offsets, and a plain W toggles the options window.
                    // Other modifier combinations do nothing.
                    if (e.Modifiers == Keys.Control)
                    {
                        ToggleInputMode();
                    }
                    else if (e.Modifiers == Keys.None)
                    {
                        if (ToolOptionsControl == null)
                        {
                            // The checked state is stored per tool type before the control is
                            // created, so the next tool of the same type opens its options window
                            // too.
                            Application.Settings.Tool.ToolsWithOptionsControl.SetCheckedState(this.GetType(), true);
                            CreateOptionsControl();
                            InitializeToolOptionsControl();
                        }
                        else
                        {
                            Application.CloseToolOptionsWindow(true);
                        }
                    }
                    break;
                // These letter shortcuts push the same point-construction tools as the context
                // menu, regardless of the NoPointConstruction flag or
                // disableCoordinateConstruction.
                case Keys.A:
                    Menu_PCOffsetPointClick(this, EventArgs.Empty);
                    break;
                case Keys.K:
                    Menu_PCCoordinatesClick(this, EventArgs.Empty);
                    break;
                case Keys.L:
                    Menu_PCPerpendicularClick(this, EventArgs.Empty);
                    break;
                case Keys.M:
                    Menu_PCMidPointClick(this, EventArgs.Empty);
                    break;
                case Keys.S:
                    Menu_PCIntersectionPointClick(this, EventArgs.Empty);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Der Key up event handler. Tools, die die Taste benötigen, dürfen diese
        /// nicht in den Tool-Stack weitergeleitet.
        /// </summary>
        public virtual Result OnKeyUp(object sender, KeyEventArgs e, IViewMapGeo viewMap)
        {
            return Result.GoOn;
        }

        public virtual Result OnMouseEnter(object sender, EventArgs e, IViewMapGeo viewMap)
        {
            // Focus is taken on enter so that key events reach the tool without a click first.
            if (!viewMap.ViewForm.Focused)
            {
                viewMap.ViewForm.Focus();
            }

            // In a view other than the start view of a restricted tool, the "no" form cursor is
            // shown and the tool cursor is cleared, which signals that input there is ignored.
            if (restrictToStartViewMap && startViewMap != viewMap)
            {
                Application.StatusbarText = string.Empty;
                viewMap.ViewForm.Cursor = System.Windows.Forms.Cursors.No;
                UpdateAllViews(ViewUpdateReason.ClearCursor);
            }
            else
            {
                viewMap.ViewForm.Cursor = System.Windows.Forms.Cursors.Default;
                UpdateAllViews(ViewUpdateReason.DrawCursor);
            }

            return Result.GoOn;
        }

        public virtual Result OnMouseLeave(object sender, EventArgs e, IViewMapGeo viewMap)
        {
            if (restrictToStartViewMap && startViewMap != viewMap)
            {
                return Result.GoOn;
            }
            else
            {
                UpdateAllViews(ViewUpdateReason.ClearCursor);
            }

            return Result.GoOn;
        }

        /// <summary>
        /// Der Mouse Move event handler.
        /// </summary>
        public virtual Result OnMouseMove(object sender, MouseEventArgs e, IViewMapGeo viewMap)
        {
            if (restrictToStartViewMap && startViewMap != viewMap)
            {
                return Result.GoOn;
            }

            // Order matters: the world point is computed first, then snapped, then constrained, so
            // constraints always act on the snapped point and not on the raw mouse point.
            UpdateCurrentFields(viewMap, e.X, e.Y);
            UpdateSnapInfo();

            if (toolConstraintStack != null)
            {
                toolConstraintStack.ConstrainPoint(this, ref currentPoint);
            }

            Application.SetCurrentCoordinates(currentPoint);
            SetStatusbarText();

            // The redraw happens only when the point really changed, which avoids flicker when
            // snapping keeps the point at the same spot during small mouse moves.
            if (currentPoint != lastCurrentPoint)
            {
                UpdateAllViews(ViewUpdateReason.ReplaceCursor);
            }

            return Result.GoOn;
        }

        /// <summary>
        /// Die Methode wird von OnMouseDown aufgerufen, um zu ermitteln, ob das Werkzeug in OnMouseDown aktiv
        /// fortgesetzt wird (die Aktion ist z.B. der Platz-Dialog), oder ob diese Methode beendet ist.
        /// </summary>
        /// <returns></returns>
        public virtual Result MouseDownResult()
        {
            // Tools flagged ProcessingNoMouseEvents stay on the stack after a click, while all
            // others report Done.
            if (IsProcessingNoMouseEvents)
            {
                return Result.GoOn;
            }
            else
            {
                return Result.Done;
            }
        }

        /// <summary>
        /// Der Mouse Down event handler für den Normalfall.
        /// </summary>
        public virtual Result OnMouseDown(object sender, MouseEventArgs e, IViewMapGeo viewMap)
        {
            if (restrictToStartViewMap && startViewMap != viewMap)
            {
                return Result.GoOn;
            }

            // A view that the start view map rejects as context is ignored entirely, without
            // updating currentPoint.
            if (!IsContextValid(viewMap))
            {
                return Result.GoOn;
            }

            UpdateCurrentFields(viewMap, e.X, e.Y);

            UpdateSnapInfo();

            // The external offset is added after snapping, so the snap target is found at the
            // mouse position and the whole result is shifted; TransferPoint subtracts it again for
            // lastTransferPoint.
            currentPoint += externalOffset;

            // Right clicks update the point and snap state but never transfer a point; the context
            // menu is built in OnMouseUp instead.
            if (e.Button == MouseButtons.Right)
            {
                return Tool.Result.GoOn;
            }

            // TransferPoint clears the cursor and applies the constraints before the options
            // window is shown, so the window opens with the final point already set.
            Result result = TransferPoint(CurrentPoint);

            InitializeToolOptionsControl();

            return result;
        }

        /// <summary>
        /// Der Mouse Up event handler.
        /// </summary>
        public virtual Result OnMouseUp(object sender, MouseEventArgs e, IViewMapGeo viewMap, ContextMenuStrip contextMenu)
        {
            // The menu handed in is emptied so that a restricted tool shows no entries in a
            // foreign view.
            if (restrictToStartViewMap && startViewMap != viewMap)
            {
                if (contextMenu != null)
                {
                    contextMenu.Items.Clear();
                }
                return Result.GoOn;
            }

            if (e.Button == MouseButtons.Right)
            {
                if (contextMenu != null)
                {
                    // The given strip is kept and its existing items are regrouped by
                    // SetContextMenu, so it must already hold the view items from the caller.
                    menu = contextMenu;
                    // Kontextmenu aufbauen
                    SetContextMenu();
                }
            }

            return Result.GoOn;
        }

        /// <summary>
        /// Rechts Doppelklick.
        /// </summary>
        /// <param name="sender">wer auch immer</param>
        /// <param name="e">Event Argumente</param>
        /// <param name="viewMap">der ViewMap wo der Doppelklick erkannt wurde</param>
        /// <returns></returns>
        public virtual Result OnDoubleClick(object sender, EventArgs e, IViewMapGeo viewMap)
        {
            return Result.GoOn;
        }

        public virtual Result OnMouseWheel(object sender, MouseEventArgs e, IViewMapGeo viewMap)
        {
            return Result.GoOn;
        }

        /// <summary>
        /// unterstützt intern die Zeigeräte (hier Maus) um zwischen ToggleOffsets zu wechseln
        /// dadurch wird toggleIndex beeinflusst (Default = Index 0 = ToggleOffset(0,0,0))
        /// </summary>
        public virtual void ToggleInputMode()
        {
            // nächsten Index von toggleOffsetList bestimmen
            toggleIndex++;

            // last Index -> erster Eintrag (= default) wird gesetzt
            if (toggleIndex >= toggleOffsets.Count)
            {
                toggleIndex = 0;
            }

            // The point is constrained again at once, so the new toggle offset takes effect
            // without a mouse move.
            if (toolConstraintStack != null)
            {
                toolConstraintStack.ConstrainPoint(this, ref currentPoint);
            }

            UpdateAllViews(ViewUpdateReason.ReplaceCursor);
        }
        #endregion

        #region Menü-Events
        /// <summary>
        /// Der Befehl Abbrechen wurde ausgeführt.
        /// </summary>
        public virtual void Menu_CancelClick(object sender, EventArgs e)
        {
            UpdateAllViews(ViewUpdateReason.ClearCursor);
            ToolStack toolStack = document.ToolStack;
            if (toolStack != null)
            {
                // Finish decides the outcome; a GoOn result keeps the tool on the stack.
                Result result = Finish(true);

                if (result != Result.GoOn)
                {
                    toolStack.Pop(result);
                }
            }
        }

        /// <summary>
        /// Der Befehl Fertig wurde ausgeführt.
        /// </summary>
        public virtual void Menu_DoneClick(object sender, EventArgs e)
        {
            UpdateAllViews(ViewUpdateReason.ClearCursor);
            ToolStack toolStack = document.ToolStack;
            if (toolStack != null)
            {
                Result result = Finish(false);

                if (result != Result.GoOn)
                {
                    toolStack.Pop(result);
                }
            }
        }

        /// <summary>
        /// Der Befehl Beenden wurde ausgeführt.
        /// </summary>
        public virtual void Menu_ExitClick(object sender, EventArgs e)
        {
            UpdateAllViews(ViewUpdateReason.ClearCursor);
            ToolStack toolStack = document.ToolStack;
            if (toolStack != null)
            {
                // The result of Finish is ignored here: the stack is always popped with Exit, so
                // Finish runs only for its side effects.
                Result result = Finish(true);

                toolStack.Pop(Result.Exit);
            }
        }

        /// <summary>
        /// Zeigt das Eigenschaften-Fenster des Tools.
        /// </summary>
        /// <param name="sender">wer auch immer</param>
        /// <param name="e">Event-Argumente</param>
        public virtual void Menu_PropertiesClick(object sender, DialogEventArgs e)
        {
            // Eigenschaften-Fenster anzeigen, falls vorhanden
            BasePropertiesCollList collection = Properties;
            if (collection != null)
            {
                e.DialogResult = collection.ShowDialog(Application.MDIWindow);
            }

            // OnPropertiesChanged is called with case 0 even when the tool has no properties and
            // no dialog was shown, so e.DialogResult may stay at its default.
            OnPropertiesChanged(0, e);
        }

        /// <summary>
        /// Mittelpunkt das Tool erstellen, das einen Punkt als Mittelpunkt anbietet.
        /// </summary>
        /// <param name="sender">wer auch immer</param>
        /// <param name="e">Event-Argumente</param>
        public virtual void Menu_PCMidPointClick(object sender, EventArgs e)
        {
            // Each construction tool gets this tool as its owner and is pushed on top, so it
            // delivers its point back into this tool's chain.
            ToolMidPoint tool = new ToolMidPoint(this, document, foil, null);

            ToolStack toolStack = document.ToolStack;
            if (toolStack != null)
            {
                toolStack.Push(tool, true);
            }

            ConstructionToolStarted();
        }

        /// <summary>
        /// Schnittpunkt das Tool erstellen, das einen Punkt als Schnittpunkt anbietet.
        /// </summary>
        /// <param name="sender">wer auch immer</param>
        /// <param name="e">Event-Argumente</param>
        public virtual void Menu_PCIntersectionPointClick(object sender, EventArgs e)
        {
            ToolIntersectionPoint tool = new ToolIntersectionPoint(this, document, foil, null);

            ToolStack toolStack = document.ToolStack;
            if (toolStack != null)
            {
                toolStack.Push(tool, true);
            }

            ConstructionToolStarted();
        }

        /// <summary>
        /// Senkrechte das Tool erstellen, das einen Punkt als Senkrechte anbietet.
        /// </summary>
        /// <param name="sender">wer auch immer</param>
        /// <param name="e">Event-Argumente</param>
        public virtual void Menu_PCPerpendicularClick(object sender, EventArgs e)
        {
            ToolPerpendicularLinePoint tool = new ToolPerpendicularLinePoint(this, document, foil, null);

            ToolStack toolStack = document.ToolStack;
            if (toolStack != null)
            {
                toolStack.Push(tool, true);
            }

            ConstructionToolStarted();
        }

        /// <summary>
        /// PointInDistance das Tool erstellen, das einen Punkt im Abstand anbietet.
        /// </summary>
        /// <param name="sender">wer auch immer</param>
        /// <param name="e">Event-Argumente</param>
        public virtual void Menu_PCPointInDistanceClick(object sender, EventArgs e)
        {
            // The last argument selects the mode: true for a point at a distance, false for a
            // point on the extension.
            ToolConstraintLinePoint tool = new ToolConstraintLinePoint(this, document, foil, null, true);

            ToolStack toolStack = document.ToolStack;
            if (toolStack != null)
            {
                toolStack.Push(tool, true);
            }

            ConstructionToolStarted();
        }

        /// <summary>
        /// PointInExtension das Tool erstellen, das einen Punkt in der Verlängerung anbietet.
        /// </summary>
        /// <param name="sender">wer auch immer</param>
        /// <param name="e">Event-Argumente</param>
        public virtual void Menu_PCPointInExtensionClick(object sender, EventArgs e)
        {
            ToolConstraintLinePoint tool = new ToolConstraintLinePoint(this, document, foil, null, false);

            ToolStack toolStack = document.ToolStack;
            if (toolStack != null)
            {
                toolStack.Push(tool, true);
            }

            ConstructionToolStarted();
        }

        /// <summary>
        /// Punkt per Koordinatenwerte das Tool erstellen, das einen Punkt anbietet. Das Werkzeug verwendet
        /// die momentane Cursor-Position als Vorbelegung für die Koordinaten in der View beim Einsatz des Tools.
        /// </summary>
        /// <param name="sender">wer auch immer</param>
        /// <param name="e">Event-Argumente</param>
        public virtual void Menu_PCCoordinatesClick(object sender, EventArgs e)
        {
            // The coordinate tool is seeded with the current cursor point as its initial value.
            ToolPointCoordinates tool = new ToolPointCoordinates(this, document, foil, null, null, ExclusiveMode.Nestable, currentPoint);

            ToolStack toolStack = document.ToolStack;
            if (toolStack != null)
            {
                toolStack.Push(tool, true);
            }

            ConstructionToolStarted();
        }

        /// <summary>
        /// Punkt im Abstand das Tool erstellen, das einen Punkt anbietet.
        /// </summary>
        /// <param name="sender">wer auch immer</param>
        /// <param name="e">Event-Argumente</param>
        public virtual void Menu_PCOffsetPointClick(object sender, EventArgs e)
        {
            ToolPointWithOffset tool = new ToolPointWithOffset(this, document, foil, null);

            ToolStack toolStack = document.ToolStack;
            if (toolStack != null)
            {
                toolStack.Push(tool, true);
            }

            ConstructionToolStarted();
        }
        #endregion

        #region Methoden
        /// <summary>
        /// This removes the type from the excluded categories of the view so that objects of that
        /// type can be hit; it does nothing if the type is already visible or the view is null.
        /// </summary>
        public static void EnsureVisibiliy(IView view, Type baseObjectType)
        {
            if (view == null)
            {
                return;
            }

            //base object category shall be visible, otherwise ISceneNode clicking is very distorted
            ViewVisibilitySettings viewVisibilitySettings = new ViewVisibilitySettings(view.ViewMap.ViewMan);
            int index = viewVisibilitySettings.VisibleCategories.ExcludedTypes.IndexOf(baseObjectType);
            if (index >= 0)
            {
                // The removal sits between InitializeUpdate and FinalizeUpdate so the view
                // refreshes once and only if the update asked for it.
                bool refresh = viewVisibilitySettings.InitializeUpdate();
                viewVisibilitySettings.VisibleCategories.ExcludedTypes.RemoveAt(index);
                viewVisibilitySettings.FinalizeUpdate(refresh);
            }
        }

        /// <summary>
        /// Wenn ein Tool fertig ist oder abgebrochen wird, wird diese Methode aufgerufen.
        /// Hier kann entschieden werden, diese muss ein Wert an das aufrufende Tool zurückgegeben werden.
        /// Default Wert ist "Result.Done".
        /// </summary>
        /// <param name="aborted">Wurde das Tool abgebrochen?</param>
        public virtual Result Finish(bool aborted)
        {
            // By default an abort maps to Abort and a normal end to Done; override this to keep
            // the tool running by returning GoOn.
            return aborted ? Result.Abort : Result.Done;
        }

        /// <summary>
        /// Der ausgewählte Punkt wird als aktueller Punkt gesetzt und es wird versucht ans aufrufende Tool zu übergeben.
        /// </summary>
        protected virtual Result TransferPoint(Vector3 point)
        {
            UpdateAllViews(ViewUpdateReason.ClearCursor);
            currentPoint = point;
            if (toolConstraintStack != null)
            {
                toolConstraintStack.ConstrainPoint(this, ref currentPoint);
            }

            // lastTransferPoint holds the point without the external offset, so chained tools get
            // drawing coordinates; for example an offset of (5,0,0) on a constrained point
            // (15,2,0) gives (10,2,0).
            lastTransferPoint = currentPoint - externalOffset;

            // The outcome depends only on whether the tool handles mouse events: Done for normal
            // tools, GoOn for tools flagged ProcessingNoMouseEvents.
            return MouseDownResult();
        }

        /// <summary>
        /// Der aktuelle Cursor wird an ein anderes Tool im ToolStack übergeben, welches den Punkt anfordert.
        /// </summary>
        public virtual Result TransferPoint()
        {
            // currentPoint is set here and then again inside TransferPoint(point), where the
            // constraint stack may still change it.
            currentPoint = currentTransferPoint;
            return TransferPoint(currentTransferPoint);
        }

        /// <summary>
        /// Das eben instanzierte Objekt wird an ein anderes Tool im ToolStack übergeben,
        /// welche das Objekt anfordert.
        /// Implementierung dazu erfolgt in den abgeleiteten Werkzeugen.
        /// </summary>
        public virtual Result TransferObject()
        {
            return Result.GoOn;
        }

        /// <summary>
        /// Alle Views dieses Dokuments müssen den Tool-Cursor überschreiben oder löschen.
        /// </summary>
        public virtual void UpdateAllViews(ViewUpdateReason reason)
        {
            // for Points getting Start View Map so that the changes will be update in Start View Map and Current Map
            if (startViewMap != null)
            {
                document.UpdateAllViews(reason, startViewMap);
            }
            else
            {
                document.UpdateAllViews(reason, currentViewMap);
            }
        }

        /// <summary>
        /// Allgemein sorgt diese Methode dafür, dass alle relevanten Informationen in der Statusleiste angezeigt werden.
        /// Die Methode kann in den jeweiligen Tools überschrieben werden, um zusätzliche Information hinzuzufügen.
        /// </summary>
        public virtual void SetStatusbarText()
        {
            Application.StatusbarText = string.Empty;
        }

        /// <summary>
        /// Setzt die Cursor Position.
        /// </summary>
        /// <param name="newPos">Neue Cursor Position.</param>
        /// <param name="doSnapping">Sagt ob am aktuellen Punkt recherchiert wird. DRZ am StartPunkt im Loft soll nicht stattfinden!</param>
        public virtual void SetCurrentPoint(Vector3 newPos, bool doSnapping)
        {
            // Same order as in OnMouseMove: snap first, then constrain. The pixel point is taken
            // from the unsnapped position and currentViewMap must not be null here.
            lastCurrentPoint = currentPoint;
            currentPoint = new Vector3(newPos);
            currentPixPoint = currentViewMap.WCtoDC(currentPoint);

            // Skipping the snap keeps the given position exactly, apart from the constraints.
            if (doSnapping)
            {
                UpdateSnapInfo();
            }

            if (toolConstraintStack != null)
            {
                toolConstraintStack.ConstrainPoint(this, ref currentPoint);
            }

            Application.SetCurrentCoordinates(currentPoint);
            SetStatusbarText();

            if (currentPoint != lastCurrentPoint)
            {
                UpdateAllViews(ViewUpdateReason.ReplaceCursor);
            }
        }

        /// <summary>
        /// Entfernt alle temporären HowButtons
        /// </summary>
        public void RemoveAllTemporaryHowButtons()
        {
            // RemoveTemporaryHowButton removes the guid from this same list, so the list is
            // walked backwards by index.
            for (int i = temporaryHowButtonGuidList.Count - 1; i >= 0; i--)
            {
                RemoveTemporaryHowButton(temporaryHowButtonGuidList[i]);
            }
        }

        /// <summary>
        /// Prüft ob der übergebene IViewMapGeo dem SetView als Context umfasst.
        /// </summary>
        /// <param name="candidateViewMap">Zu gebender IViewMapGeo, der geprüft wird</param>
        /// <returns></returns>
        public virtual bool IsContextValid(IViewMapGeo candidateViewMap)
        {
            if (candidateViewMap == null)
            {
                return false;
            }
            // The check is delegated to the candidate view with the start view as reference; a
            // start view that is not geometric is passed as null.
            return candidateViewMap.IsValid(startViewMap as IViewMapGeo, this);
        }

        /// <summary>
        /// Default ViewMap des Tools neu belegen
        /// </summary>
        /// <param name="newViewMap">Neu zu verwendende ViewMap. Die soll mit dem Current View Map übereinstimmen</param>
        public void ChangeDefaultViewMap(IViewMap newViewMap)
        {
            // Both maps are reset together so that the start-view restriction and redraws refer to
            // the new view at once.
            startViewMap = newViewMap;
            currentViewMap = startViewMap;
        }

        /// <summary>
        /// Der Cursor wird an die aktuelle Position in die View gezeichnet.
        /// Solange der Wert "cursor.DrawOldCursor=false" ist, wird immer versucht, den Cursor neu an den alten Positionen
        /// (Clear) und in der View zu zeichnen.
        /// </summary>
        /// <param name="graphics">Prcessing Surface</param>
        /// <param name="viewMap">Der Drawmaster.</param>
        /// <param name="point">falls Punkt gegeben ist, wird DrawCursor auf die Stelle gezeichnet
        /// sonst wird der aktuelle Punkt mit Cursor markiert</param>
        public virtual void DrawCursor(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
        {
            if (!IsContextValid(viewMap))
            {
                return;
            }

            // A cursor is drawn only on a cleared view, so Draw and Clear stay paired, which
            // matters for 2D cursors that are erased by a repaint.
            if (viewMap.IsCursorCleared)
            {
                // A null point means the current point.
                if (point == null)
                {
                    point = currentPoint;
                }

                cursor.DrawOldCursor = false;

                // Drawing errors are logged and swallowed so that a failing cursor never breaks
                // event handling; the view is still marked as drawn.
                try
                {
                    if (viewMap is ViewMap3D)
                    {
                        cursor.Draw3D(viewMap, point);
                    }
                    else
                    {
                        // The help line is drawn first so that the cursor and the snap marker sit
                        // on top of it.
                        cursor.DrawSnapHelpLine(graphics, viewMap, point);
                        cursor.Draw(graphics, viewMap, point);
                        cursor.DrawSnap(graphics, viewMap, point);
                    }
                }
                catch (Exception exc)
                {
                    Logging.Log(this, exc);
                }

                viewMap.LastPointDrawn = point;
                viewMap.IsCursorCleared = false;
            }
        }

        /// <summary>
        /// Der Cursor wird an die aktuelle Position in die View gezeichnet.
        /// Solange der Wert "cursor.DrawOldCursor=false" ist, wird immer versucht, den Cursor neu an den alten Positionen
        /// (Clear) und in der View zu zeichnen.
        /// </summary>
        public virtual void ReplaceCursor(Graphics graphics, IViewMapGeo viewMap)
        {
            if (!IsContextValid(viewMap))
            {
                return;
            }

            // A cursor that is still visible is moved by Replace and not drawn again, which would
            // otherwise leave a second copy on screen.
            if (viewMap.IsCursorCleared)
            {
                cursor.DrawOldCursor = false;

                try
                {
                    ModifyCursorOnReplace(viewMap);

                    //Transformation implizit durch Point auf dem Cursor passiert
                    if (viewMap is ViewMap3D)
                    {
                        cursor.Draw3D(viewMap, currentPoint);
                    }
                    else
                    {
                        cursor.Draw(graphics, viewMap, currentPoint);
                        cursor.DrawSnap(graphics, viewMap, currentPoint);
                    }
                }
                catch (Exception exc)
                {
                    Logging.Log(this, exc);
                }

                viewMap.IsCursorCleared = false;
            }
            else
            {
                cursor.Replace(graphics, viewMap);
            }

            // LastPointDrawn is updated in both branches so that DrawOldCursor can redraw at
            // exactly this position later.
            viewMap.LastPointDrawn = currentPoint;
        }

        /// <summary>
        /// Method that is called within ReplaceCursor before Draw is performed.
        /// Can be used for example to update the CompoundObject in a CursorCompoundObjectGeo
        /// </summary>
        public virtual void ModifyCursorOnReplace(IViewMapGeo viewMap)
        {
        }

        /// <summary>
        /// Der Cursor wird an die alte Position gelöscht.
        /// </summary>
        public virtual void ClearCursor(Graphics graphics, IViewMapGeo viewMap)
        {
            // With leaveCursor set, the cursor stays on screen and the view is never marked
            // cleared, so later DrawCursor calls draw nothing.
            if (leaveCursor)
            {
                return;
            }

            if (!IsContextValid(viewMap))
            {
                return;
            }

            if (!viewMap.IsCursorCleared)
            {
                cursor.DrawOldCursor = true;

                try
                {
                    // derived tools should not overwrite the ClearCursor() method to
                    // draw anything related to the mouse pointer.
                    // They can implement the OnMouseMove method and draw data based on
                    // the current mouse position.

                    if (viewMap is ViewMap3D)
                    {
                        cursor.Clear3D(viewMap);
                    }
                    else
                    {
                        ViewMap2D viewMap2D = viewMap as ViewMap2D;

                        // wir löschen den Cursor noch im Sichtbarkeitsfenster, indem wir
                        // zum letzten, bearbeiteten Punkt zurückgehen und alle folgenden
                        // Operationen neu zeichnen bis zum jetzt erreichten Punkt
                        viewMap2D?.Repaint(graphics);
                    }
                }
                catch (Exception exc)
                {
                    Logging.Log(this, exc);
                }

                viewMap.IsCursorCleared = true;
            }
        }

        /// <summary>
        /// Der Cursor wird an die alte Position gezeichnet.
        /// Diese Funktion wird nur bei einem ungültigen Context aufgerufen.
        /// </summary>
        public virtual void DrawOldCursor(Graphics graphics, IViewMapGeo viewMap)
        {
            if (!IsContextValid(viewMap))
            {
                return;
            }

            // The cursor is redrawn at LastPointDrawn, not at currentPoint, so it appears where it
            // was before it was cleared.
            if (!viewMap.IsCursorCleared)
            {
                cursor.DrawOldCursor = false;

                try
                {
                    if (viewMap is ViewMap3D)
                    {
                        cursor.Draw3D(viewMap, viewMap.LastPointDrawn);
                    }
                    else
                    {
                        cursor.Draw(graphics, viewMap, viewMap.LastPointDrawn);
                        cursor.DrawSnap(graphics, viewMap, viewMap.LastPointDrawn);
                    }
                }
                catch (Exception exc)
                {
                    Logging.Log(this, exc);
                }

                viewMap.IsCursorCleared = false;
            }
        }

        /// <summary>
        /// Das Tool wird aktiviert.
        /// </summary>
        public virtual void OnActivate()
        {
            if (toolConstraintStack != null)
            {
                toolConstraintStack.OnToolActivate(this);
            }
            SetStatusbarText();

            // show options window
            InitializeToolOptionsControl();
        }

        /// <summary>
        /// Das Tool hat Daten erhalten.
        /// </summary>
        public virtual void OnDataReceived(Result result)
        {
            InitializeToolOptionsControl();
        }

        /// <summary>
        /// Das Tool wird deaktiviert.
        /// </summary>
        public virtual void OnDeactivate(Result result)
        {
            if (toolConstraintStack != null)
            {
                toolConstraintStack.OnToolDeactivate(this);
            }

            Application.StatusbarText = String.Empty;

            // options window verstecken
            if (optionsControl != null)
            {
                // Closing happens whenever a control exists, without regard to
                // PermanentOptionsControl; ShouldCloseToolOptionsWindow is not consulted here.
                Application.CloseToolOptionsWindow();
            }

            if (cursor != null)
            {
                // The cursor is disposed on every deactivation, so a tool that is activated again
                // must not use this cursor afterwards.
                cursor.Dispose(); // Ressourcen frei geben
            }
        }

        /// <summary>
        /// Das Tool wird von einem anderen Tool nach dessen Dialog benachrichtigt.
        /// </summary>
        /// <param name="caseID">Die Aktion im ToolStack führt zurück.
        /// ACHTUNG: manche Klassen erlauben 2 oder 3 verschiedene work space dialoge: auf case ID müssen von der unterklasse geprüft werden.
        /// in diesem Fall müssen case IDs die nicht für uns sind, falsch zurückgegeben werden, damit sie wieder auf den Toolstack gelegt
        /// werden (gesteuert von Toolstack)
        /// Es ergibt Result besonders bei meheren Tool Stack mit meheren workspacedialog, die hintereinander aufgerufen werden.
        /// Bsp: eine PFKM-Berechnung muss solche cases berücksichtigen</param>
        ///
        /// <param name="e">Der Event mit den erhaltenen Daten. e kann nach der Bearbeitung in den abgeleiteten
        ///           Klassen auscommentiert werden, da die obere Klasse keine Ergebnisdaten aus dem Dialog erhält, möglicherweise muss FDR
        ///           angepasst werden.</param>
        public virtual void OnPropertiesChanged(int caseID, DialogEventArgs e)
        {
        }

        /// <summary>
        /// UndoRedo Objekt.
        /// </summary>
        /// <param name="undoRedoData">undo/redo Datencontainer</param>
        public virtual void OnUndoRedo(UndoRedoData undoRedoData)
        {
        }

        /// <summary>
        /// Die view wurde geschlossen.
        /// </summary>
        public virtual void NotifyViewClosed(IViewMap viewMap)
        {
            // Only the current view map is dropped; startViewMap still points at the closed view,
            // and code that reads currentViewMap must handle null.
            if (ReferenceEquals(currentViewMap, viewMap))
            {
                currentViewMap = null;
            }
        }

        /// <summary>
        /// Das Tool wurde vom ToolStack entfernt.
        /// </summary>
        /// <param name="result">Die Instanz an dem die Tool-Aktion zurückgeht</param>
        public virtual void OnRemovedFromToolStack(Result result)
        {
        }

        /// <summary>
        /// Initializes the option control of a tool.
        /// </summary>
        internal void InitializeToolOptionsControl()
        {
            // Nothing happens while some options window is already shown, so the call is harmless
            // from OnActivate, OnDataReceived and every mouse down.
            if (optionsControl != null && !Application.ShowingToolOptionsWindow)
            {
                ToolOptionsWindow toolOptionsWindow = Application.InitToolOptionsWindow();
                if (toolOptionsWindow != null)
                {
                    toolOptionsWindow.Controls.Add(optionsControl);
                    // The window takes the size of the control, so a control's size at this moment
                    // sets the window size.
                    toolOptionsWindow.ClientSize = new Size(optionsControl.Width, optionsControl.Height);

                    if (!string.IsNullOrEmpty(optionsControl.Text))
                    {
                        toolOptionsWindow.Text = optionsControl.Text;
                    }

                    try
                    {
                        // A modal control blocks here until the window is closed, inside the mouse
                        // or key event that opened it.
                        if (optionsControl.Modal)
                        {
                            toolOptionsWindow.ShowDialog();
                        }
                        else
                        {
                            toolOptionsWindow.Show();
                        }
                    }
                    catch (Exception exc)
                    {
                        Logging.Log(this, exc.Message);

                        // may happen in special cases
                        flags &= ~ToolFlags.FocusOptionsControl;
                    }

                    if (!flags.HasFlag(ToolFlags.FocusOptionsControl))
                    {
                        Application.ActivateView(Application.ActiveView);
                    }
                    else
                    {
                        toolOptionsWindow.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// Wird im Tool eine beliebige Schaltfläche eingefügt, fügt sich dieses bei unvorhersehbaren Fällen wieder aus dem ToolStack heraus
        /// bzw. entfernt die Liste der temporären HowButtons
        /// wird überschrieben für den Fall, das andere Schaltflächen noch außer der von der Oberklasse gebraucht werden
        /// </summary>
        /// <param name="buttonDescriptor">zu anzuzeigendes Schaltflächenelement</param>
        protected virtual void AddTemporaryHowButton(ButtonDescriptor buttonDescriptor)
        {
            if (buttonDescriptor == null)
            {
                throw new BaseArgumentNullException(nameof(buttonDescriptor));
            }

            // An empty guid is refused because RemoveTemporaryHowButton(Guid) treats it as "no
            // button" and would never remove it from the MDI parent.
            if (buttonDescriptor.ButtonGuid == Guid.Empty)
            {
                throw new BaseArgumentException("Empty Guid not accepted", "buttonDescriptor.ButtonGuid");
            }

            temporaryHowButtonGuidList.Add(buttonDescriptor.ButtonGuid);
            Application.MDIParent.AddTemporaryHowButton(buttonDescriptor);
        }

        /// <summary>
        /// Schaltflächenelement wird aus der Liste entfernt, meist ist das GUID aus der ButtonDescriptor bekannt.
        /// </summary>
        /// <param name="buttonDescriptor">zu entfernendes Schaltflächenelement</param>
        protected virtual void RemoveTemporaryHowButton(ButtonDescriptor buttonDescriptor)
        {
            if (buttonDescriptor != null)
            {
                RemoveTemporaryHowButton(buttonDescriptor.ButtonGuid);
            }
        }

        /// <summary>
        /// Schaltflächenelement wird aus der Liste entfernt, daher ist auch GUID bekannt
        /// </summary>
        /// <param name="guid">zu entfernendes Schaltflächenelement</param>
        protected virtual void RemoveTemporaryHowButton(Guid guid)
        {
            // An empty guid is still removed from the local list but never sent to the MDI parent.
            if (guid != Guid.Empty)
            {
                Application.MDIParent.RemoveTemporaryHowButton(guid);
            }

            temporaryHowButtonGuidList.Remove(guid);
        }

        ///<summary>
        /// Zum Initialisieren bzw. Abstimmung der ToggleOffset mit der ToggleIndex
        ///</summary>
        protected void ResetToggleOffsets()
        {
            if (toggleOffsets == null)
            {
                toggleOffsets = new Vector3List();
            }
            // A list with two or more entries is cleared and refilled with a single zero vector; a
            // list with exactly one entry is kept as it is, even if that entry is not zero.
            if (toggleOffsets.Count > 1)
            {
                toggleOffsets.Clear();
            }
            if (toggleOffsets.Count == 0)
            {
                toggleOffsets.Add(new Vector3(Vector3.zeroVector));
            }

            // The index is reset last so that ToggleOffset always finds an entry at index 0.
            toggleIndex = 0; // bei default wird auf 0 gesetzt
        }

        /// <summary>
        /// In diesem Methode können bestimmte Nodes dem Snapping (der Highlight-Suche in Objekten) von Anfang an ausgenommen
        /// werden. Wird sie überschrieben, dann soll stets diese Methode der Oberklasse nach Änderungen aufgerufen werden!
        /// </summary>
        protected virtual void CustomizeSnapInfo()
        {
            if (cursor == null)
            {
                return;
            }

            // ignore multi selection
            if (this is IMultiSelectionTool multiSelectionTool)
            {
                foreach (MultiSelectionModification multiSelectionModification in multiSelectionTool.MultiSelection)
                {
                    // Only constructional elements with a visualization node can be ignored; other
                    // selected objects stay snappable.
                    Cad.CyVisu.Public.ISceneNode sceneNode = multiSelectionModification.TransformableObject is BConstructionalElement bConstructionalElement ? bConstructionalElement.GetVisualizationObject() : null;
                    if (sceneNode != null)
                    {
                        snapInfo.IgnoreObjects.Add(sceneNode);
                    }
                }
            }

            // The 3D cursor geometry would otherwise be the nearest snap target under the mouse.
            if (cursor.Cursor3D != null)
            {
                snapInfo.IgnoreObjects.Add(cursor.Cursor3D);
            }
        }

        /// <summary>
        /// Erstellung eines ToolOptionsController; Diese sollte in den abgeleiteten Klassen überschrieben werden.
        /// </summary>
        protected virtual void CreateOptionsControl()
        {
        }

        /// <summary>
        /// Wird von den Methoden innerhalb der Oberklasse aufgerufen, wenn ein Konstruktionswerkzeug innerhalb
        /// eines Werkzeugs aufgerufen wurde.
        /// </summary>
        protected virtual void ConstructionToolStarted()
        {
        }
        #endregion

        #region Ausgelagerte Methoden
        /// <summary>
        /// Eigenschaften des Tools.
        /// </summary>
        private void OnMenuPropertiesClick(object sender, EventArgs e)
        {
            Menu_PropertiesClick(sender, new DialogEventArgs());
        }

        /// <summary>
        /// Der Aufbau des Kontextmenu
        /// </summary>
        private void SetContextMenu()
        {
            // Einträge hinzufügen
            if (menu == null)
            {
                menu = new ContextMenuStrip();
            }

            ToolStripMenuItem menuView = null;
            ToolStripMenuItem menuSelection = null;
            // The menu from the view is regrouped: its items move into a "View" submenu, and when
            // the first item has children, the items after it go into a "Selection" submenu.
            if (menu.Items.Count > 0)
            {
                ToolStripMenuItem firstMenu = (ToolStripMenuItem)menu.Items[0];
                if (firstMenu.DropDownItems.Count == 0)
                {
                    menuView = new ToolStripMenuItem(Resources.mnuToolView);

                    // Adding an item to another collection takes it out of the menu, so menu.Items
                    // shrinks with each add.
                    menuView.DropDownItems.Add(menu.Items[0]);

                    MoveAllItems(menu.Items, menuView.DropDownItems);
                }
                else
                {
                    menuView = new ToolStripMenuItem(Resources.mnuToolView);

                    menuSelection = new ToolStripMenuItem(Resources.mnuToolSelection);

                    // This moves the children of the first item into the View submenu until none
                    // are left.
                    MoveAllItems(firstMenu.DropDownItems, menuView.DropDownItems);

                    menu.Items.Remove(firstMenu);

                    if (menu.Items.Count > 0)
                    {
                        menu.Items.Remove(menu.Items[0]);
                    }

                    MoveAllItems(menu.Items, menuSelection.DropDownItems);
                }
            }

            // Werkzeug abbrechen
            ViewMapGeo.ContextMenuAddItem(menu, Resources.mnuToolAbort, new EventHandler(Menu_CancelClick), null, null, null, true, -1);

            // Werkzeug fertig
            if ((flags & ToolFlags.DoneByEnter) == ToolFlags.DoneByEnter)
            {
                ViewMapGeo.ContextMenuAddItem(menu, Resources.mnuToolDone, new EventHandler(Menu_DoneClick), null, null, null, true, -1);
            }

            // Punkt-Konstruktion
            if (!FlagSet.AllFlagsSet(flags, ToolFlags.NoPointConstruction))
            {
                menu.Items.Add(new ToolStripSeparator());

                ToolStripMenuItem pointConstruction = new ToolStripMenuItem(Resources.mnuToolPointConstruction);
                menu.Items.Add(pointConstruction);

                // Mittelpunkt
                ViewMapGeo.ContextMenuAddItem(pointConstruction, Resources.mnuToolPCMidpoint, new EventHandler(Menu_PCMidPointClick), null, null, null, true, -1);

                // Schnittpunkt
                ViewMapGeo.ContextMenuAddItem(pointConstruction, Resources.mnuToolPCIntersectionPoint, new EventHandler(Menu_PCIntersectionPointClick), null, null, null, true, -1);

                // Punkt im Abstand
                ViewMapGeo.ContextMenuAddItem(pointConstruction, Resources.mnuToolPCOffsetPoint, new EventHandler(Menu_PCOffsetPointClick), null, null, null, true, -1);

                // Senkrechte
                ViewMapGeo.ContextMenuAddItem(pointConstruction, Resources.mnuToolPCPerpendicular, new EventHandler(Menu_PCPerpendicularClick), null, null, null, true, -1);

                // Punkt in distance
                ViewMapGeo.ContextMenuAddItem(pointConstruction, Resources.mnuToolPCPointInDistance, new EventHandler(Menu_PCPointInDistanceClick), null, null, null, true, -1);

                // Punkt in extension
                ViewMapGeo.ContextMenuAddItem(pointConstruction, Resources.mnuToolPCPointInExtension, new EventHandler(Menu_PCPointInExtensionClick), null, null, null, true, -1);

                // The coordinates entry can be hidden on its own, while the K key still opens it.
                if (!disableCoordinateConstruction)
                {
                    // Punkt-Koordinaten
                    ViewMapGeo.ContextMenuAddItem(pointConstruction, Resources.mnuToolPCCoordinates, new EventHandler(Menu_PCCoordinatesClick), null, null, null, true, -1);
                }
            }

            // View-Legende
            if (menuView != null)
            {
                menu.Items.Add(new ToolStripSeparator());
                menu.Items.Add(menuView);
            }

            // The selection menu
            if (menuSelection != null && menuSelection.DropDownItems.Count > 0)
            {
                menu.Items.Add(menuSelection);
            }

            // Eigenschaften
            menu.Items.Add(new ToolStripSeparator());

            ViewMapGeo.ContextMenuAddItem(menu, Resources.mnuToolProperties,
                new EventHandler(OnMenuPropertiesClick), null, null, null, true, -1);

            // Separator
            menu.Items.Add(new ToolStripSeparator());

            // Werkzeug beenden
            ViewMapGeo.ContextMenuAddItem(menu, Resources.mnuToolExit, new EventHandler(Menu_ExitClick), null, null, null, true, -1);
        }

        /// <summary>
        /// Moves every item of source into target, in order. Adding an item to another collection
        /// takes it out of source; if an add leaves it in place, it is removed by hand, so the loop
        /// always ends.
        /// </summary>
        private static void MoveAllItems(ToolStripItemCollection source, ToolStripItemCollection target)
        {
            while (source.Count > 0 && source[0] != null)
            {
                int c = source.Count;
                target.Add(source[0]);
                if (c == source.Count)
                {
                    source.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Hilfsmethode für das private Update des aktuellen Feldes
        /// </summary>
        /// <param name="newViewMap"></param>
        /// <param name="newMousePosX"></param>
        /// <param name="newMousePosY"></param>
        protected virtual void UpdateCurrentFields(IViewMapGeo newViewMap, int newMousePosX, int newMousePosY)
        {
            this.currentViewMap = newViewMap;

            currentPixPoint.X = newMousePosX;
            currentPixPoint.Y = newMousePosY;

            lastCurrentPoint = currentPoint;

            // Mouse pixel is turned into a world point here; in a 2D view under working-plane
            // restriction (or any top view) the z from the projection is then replaced by the
            // working plane z plus workingPlaneOffset, so a plane at z = 10 with offset 2.5 always
            // yields points with z = 12.5.
            currentPoint = newViewMap.DCtoWC(currentPixPoint);

            // The top-view test applies even when restrictToWorkingPlane is false, so tools that
            // turn the restriction off still get plane-bound z in a top view, but only if the view
            // map is a ViewMap2D.
            if (restrictToWorkingPlane || newViewMap.ViewMan is ViewManTopView)
            {
                if (newViewMap is ViewMap2D)
                {
                    currentPoint.z = foil.WorkingPlane.PlanePoint.z + workingPlaneOffset;
                }
            }
        }

        /// <summary>
        /// Hilfsmethode für das private Update der SnapInformationen, snapInfo kann
        /// über diese Methode aktualisiert werden
        /// </summary>
        protected virtual void UpdateSnapInfo()
        {
            // With snapping suppressed, snapInfo and lastSnapInfo stay as they were, so cursors
            // keep drawing the previous snap markers and currentPoint stays the raw mouse point.
            if (suppressSnapping)
            {
                return;
            }

            // The old info is kept before replacement so the cursor can erase the previous snap
            // marker on the next repaint.
            lastSnapInfo = snapInfo;
            snapInfo = new SnapInfo();

            // Ignore lists must be filled before Snap runs, otherwise the tool would snap onto its
            // own cursor geometry or onto the objects it is moving.
            CustomizeSnapInfo();

            // A view map that is not geometric gets a fresh, empty snapInfo and no snap.
            IViewMapGeo viewMapGeo = currentViewMap as IViewMapGeo;
            if (viewMapGeo == null)
            {
                return;
            }

            // Only the first snap hit is used; if Snap reports success, snapInfo[0] must exist and
            // carry a world point.
            if (viewMapGeo.Snap(currentPoint, snapInfo))
            {
                // Under the same rule as in UpdateCurrentFields the snapped x and y are taken but
                // the planned z is kept, so snapping to an object at another height never lifts
                // the point off the working plane.
                if (restrictToWorkingPlane || currentViewMap.ViewMan is ViewManTopView)
                {
                    double plannedZ = currentPoint.z;
                    currentPoint.CopyValuesFrom((IGeo3D)snapInfo[0].SnapPointWC);
                    currentPoint.z = plannedZ;
                }
                else
                {
                    currentPoint.CopyValuesFrom((IGeo3D)snapInfo[0].SnapPointWC);
                }
            }
        }
        #endregion
    }
}
