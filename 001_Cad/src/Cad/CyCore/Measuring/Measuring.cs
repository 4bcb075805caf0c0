using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Cad.CyMath;
using Cad.CyMath.Geo3D;
using Cad.CyCore.Collections;
using Cad.CyCore.Cursors;
using Cad.CyCore.Graphics2D;
using Cad.CyCore.Hatchures;
using Cad.CyCore.Tools;
using Cad.CyUtil;
using Cad.CyUtil.Attributes;
using Cad.CyGUI.Base;
using Cad.CyGUI.Drawing;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Measuring
{
    /// <summary>
    /// Provides the core functionality of the measuring data type of the CyCAD platform.<BR/>
    /// (Realisiert die Kernfunktionalitäten des Maß-Datentyps der CyCAD-Plattform)
    /// </summary>
    public class Measuring
    {
        /// <summary>
        /// Handles the "click" event for a menu button that conducts a measurement in a specific view.<BR/>
        /// (Verarbeitet das Click-Ereignis auf ein Menü-Element, das die Messung in einer gegebenen Ansicht durchführt)
        /// </summary>
        /// <param name="activeView">
        /// The view in which the measurement is conducted.<BR/>
        /// (Ansicht, in der die Messung stattfindet)
        /// </param>
        public static void OnMeasuringHow1Click(IView activeView)
        {
            // A measurement starts only in a graphic view that has a document.
            if (activeView != null)
                if (activeView.IsGraphicView)
                    if (activeView.Document != null)
                    {
                        MeasuringTool measuringTool = new MeasuringTool(activeView.Document, activeView.ActiveFoil, MeasuringType.Distance);
                        // The tool is pushed onto the document's tool stack, which makes it the
                        // active tool.
                        activeView.Document.ToolStack.Push(measuringTool, true);
                    }
        }

        /// <summary>
        /// Handles the "click" event for a menu button that conducts a measurement in a specific view.<BR/>
        /// (Verarbeitet das Click-Ereignis auf ein Menü-Element, das die Messung in einer gegebenen Ansicht durchführt)
        /// </summary>
        /// <param name="activeView">
        /// The view in which the measurement is conducted.<BR/>
        /// (Ansicht, in der die Messung stattfindet)
        /// </param>
        public static void OnMeasuringHow2Click(IView activeView)
        {
            if (activeView != null)
                if (activeView.IsGraphicView)
                    if (activeView.Document != null)
                    {
                        // The same as the distance handler, but it starts the line-point
                        // perpendicular measurement.
                        MeasuringTool measuringTool = new MeasuringTool(activeView.Document, activeView.ActiveFoil, MeasuringType.LinePoint);
                        activeView.Document.ToolStack.Push(measuringTool, true);
                    }
        }

        /// <summary>
        /// Handles the "click" event for a menu button that conducts a measurement in a specific view.<BR/>
        /// (Verarbeitet das Click-Ereignis auf ein Menü-Element, das die Messung in einer gegebenen Ansicht durchführt)
        /// </summary>
        /// <param name="activeView">
        /// The view in which the measurement is conducted.<BR/>
        /// (Ansicht, in der die Messung stattfindet)
        /// </param>
        public static void OnMeasuringHow3Click(IView activeView)
        {
            if (activeView != null)
                if (activeView.IsGraphicView)
                    if (activeView.Document != null)
                    {
                        // This starts the polygon tool with false as its flag.
                        MeasuringToolPolygon measuringTool = new MeasuringToolPolygon(activeView.Document, activeView.ActiveFoil, false);
                        activeView.Document.ToolStack.Push(measuringTool, true);
                    }
        }

        /// <summary>
        /// Handles the "click" event for a menu button that conducts a measurement in a specific view.<BR/>
        /// (Verarbeitet das Click-Ereignis auf ein Menü-Element, das die Messung in einer gegebenen Ansicht durchführt)
        /// </summary>
        /// <param name="activeView">
        /// The view in which the measurement is conducted.<BR/>
        /// (Ansicht, in der die Messung stattfindet)
        /// </param>
        public static void OnMeasuringHow4Click(IView activeView)
        {
            if (activeView != null)
                if (activeView.IsGraphicView)
                    if (activeView.Document != null)
                    {
                        // Starts the angle measuring tool.
                        MeasuringToolAngle measuringTool = new MeasuringToolAngle(activeView.Document, activeView.ActiveFoil);
                        activeView.Document.ToolStack.Push(measuringTool, true);
                    }
        }

        /// <summary>
        /// Handles the "click" event for a menu button that conducts a measurement in a specific view.<BR/>
        /// (Verarbeitet das Click-Ereignis auf ein Menü-Element, das die Messung in einer gegebenen Ansicht durchführt)
        /// </summary>
        /// <param name="activeView">
        /// The view in which the measurement is conducted.<BR/>
        /// (Ansicht, in der die Messung stattfindet)
        /// </param>
        public static void OnMeasuringHow5Click(IView activeView)
        {
            if (activeView != null)
                if (activeView.IsGraphicView)
                    if (activeView.Document != null)
                    {
                        // The same as the other polygon handler, but it passes true as the flag.
                        MeasuringToolPolygon measuringTool = new MeasuringToolPolygon(activeView.Document, activeView.ActiveFoil, true);
                        activeView.Document.ToolStack.Push(measuringTool, true);
                    }
        }

        /// <summary>
        /// Handles the "click" event for a menu button that opens a dialog to set the measurement parameters.<BR/>
        /// (Verarbeitet das Click-Ereignis auf ein Menü-Element, das ein Formular zur Einstellung der Messparameter öffnet)
        /// </summary>
        public static void OnMeasuringRightClick(IView activeView)
        {
            // Uses the application-wide properties for BMeasuring at index 0, which the tools also
            // read. The fallback is a fresh instance that is not registered here, so settings
            // edited on it are not kept.
            MeasuringProperties measuringProps = (MeasuringProperties)Application.BaseProps.FindBaseProperties(typeof(BMeasuring), 0);

            if (measuringProps == null)
                measuringProps = new MeasuringProperties();

            measuringProps.ShowDialog();
        }

        /// <summary>
        /// Removes all existing measuring objects.<BR/>
        /// (Entfernt alle existierenden Maßketten-Objekte.)
        /// </summary>
        /// <param name="document">
        /// Document.<BR/>
        /// (Dokument)
        /// </param>
        /// <param name="startViewMap">
        /// The start view map.<BR/>
        /// (Ansichtsfenster, in dem die Messung beginnt.)
        /// </param>
        /// <param name="foil">
        /// Foil.<BR/>
        /// (Folie)
        /// </param>
        public static void RemoveExistingMeasuring(Document document, IViewMap startViewMap, BFoil foil)
        {
            // ... alle ViewMen disablen
            bool disableAllViewManFlag = document.DisableAllViewMans(ViewMan.DefaultViewManUpdateFlags);

			// The view mans were disabled above so that the removal is not redrawn per object.
			// They are re-enabled only if this call disabled them, so an outer caller's disabled
			// state is left alone.
			try
			{
                // Objects are collected first and removed afterwards, so the foil lists are not
                // changed while they are being enumerated.
                BaseObjectCollList baseObjectColList = new BaseObjectCollList();

                // Liste der durchzunehmenden BFoiln extrahieren
                foreach (IView view in document.Views)
                {
                    // Only 2D views are scanned. BMeasuring objects on the foils of other views
                    // are left in place.
                    ViewMap2D vm = view.ViewMap as ViewMap2D;
                    if (vm == null) continue;
                    foreach (BaseObject BO in vm.ViewFoil.BaseObjectList)
                    {
                        // Every BMeasuring is removed here, whether or not it is permanent.
                        if (BO is BMeasuring)
                            baseObjectColList.Add(BO);
                    }
                }

                // UndoMode.None keeps the removal of measurements out of the undo history.
                document.Remove(baseObjectColList, Document.UndoMode.None);
			}
			finally
			{
				if (disableAllViewManFlag)
					document.EnableAllViewMans(true);
			}
        }

        /// <summary>
        /// This class holds only static members, so it cannot be instantiated.
        /// </summary>
        private Measuring() { }
    }

    /// <summary>
    /// Specifies the properties of the Measuring.<BR/>
    /// (Enthält die Eigenschaften des Maßes.)
    /// </summary>
    [Serializable()]
    public class MeasuringProperties : BaseProperties, ICyDialogPageProvider, ICyDialogDefaultsProvider
    {
        private readonly LineProperties lineProps;                 // für die Linien-Definition des Objekts
        private readonly HatchFillProperties fillProps; // für die Hatchlinien-Definition des Objekts

        private bool permanent;

        /// <summary>
        /// Constructor.<BR/>
        /// (Konstruktor)
        /// </summary>
        public MeasuringProperties() : base(typeof(BMeasuring), 0)
        {
            // By default measurements are not permanent and are removed when the tool ends or the
            // document is saved.
            lineProps = new LineProperties(LineProperties.Default);				
            fillProps = new HatchFillProperties(FillStyle.Hatch, Color.Black);
            permanent = false;
        }

        /// <summary>
        /// Constructor.<BR/>
        /// (Konstruktor)
        /// </summary>
        /// <param name="source">
        /// The measuring's property source.<BR/> 
        /// (Die zu kopierenden Mass-Eigenschaften)
        /// </param>
        public MeasuringProperties(MeasuringProperties source) : base(source)
        {
            if (source == null)
                throw new BaseArgumentNullException("source", "Trying to initialize a 'MeasuringProperties' object using a null reference.");

            // These are copied into new objects, so editing the copy does not change the source.
            lineProps = new LineProperties(source.lineProps);
            fillProps = new HatchFillProperties(source.fillProps);

            permanent = source.permanent;
        }

        /// <summary>
        /// SerializationInfoConstructor.<BR/>
        /// (SerializationInfo-Konstruktor)
        /// </summary>
        /// <param name="info">
        /// SerializationInfo.<BR/>
        /// (SerializationInfo)
        /// </param>
        /// <param name="context">
        /// StreamingContext.<BR/>
        /// (StreamingContext)
        /// </param>
        protected MeasuringProperties(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            lineProps = (LineProperties)info.GetValue("LineProps", typeof(LineProperties));

            // Migrationsunterstützung, von alten Versionen aus.
            SerializationInfoEnumerator seInfoEnum = info.GetEnumerator();
            // Old data may hold the fill entry as a plain FillProperties object; it is wrapped in
            // a HatchFillProperties. The entry is "FillStle", as GetObjectData writes it, or
            // "FillProperties" in old data; it is read under the name found.
            while (seInfoEnum.MoveNext())
            {
                if (seInfoEnum.Name == "FillProperties" || seInfoEnum.Name == "FillStle")
                {
                    if (seInfoEnum.ObjectType == typeof(FillProperties))
                    {
                        fillProps = new HatchFillProperties(info.GetValue(seInfoEnum.Name, typeof(FillProperties)) as FillProperties);
                        break;
                    }

                    fillProps = info.GetValue(seInfoEnum.Name, typeof(HatchFillProperties)) as HatchFillProperties;
                    break;
                }
            };

            // Permanent must be present, because GetValue throws a SerializationException when the
            // entry is missing.
            permanent = (bool)info.GetValue("Permanent", typeof(bool));
        }

		/// <summary>
		/// The measuring's line properties.<BR/>
		/// (Die Linien-Definition des Objekts)
		/// </summary>
		public LineProperties LineProps
		{
			get { return lineProps; }
		}

		/// <summary>
		/// The measuring's fill properties.<BR/>
		/// (Die Schraffur-Definition des Objekts)
		/// </summary>
		public HatchFillProperties FillProps
		{
			get { return fillProps; }
		}

        /// <summary>
        /// Is the measuring a permanent object or not.<BR/>
        /// (Ist das Maß-Objekt ein permanentes Objekt oder nicht)
        /// </summary>
        public bool Permanent
        {
            get { return permanent; }
            set { permanent = value; }
        }

        /// <summary>
        /// Copy measuring's data.<BR/>
        /// (Kopiert einen Satz von Maß-Eigenschaften.)
        /// </summary>
        /// <param name="destination">
        /// The destination Data.<BR/> 
        /// (Die Zieleigenschaftsdaten)
        /// </param>
        public override void CopyValuesTo(CyDialogData destination)
        {
            if (destination == null)
                throw new BaseArgumentNullException("destination");

            // Copying onto itself is a no-op.
            if (destination == this)
                return;

            MeasuringProperties destinationProps = destination as MeasuringProperties;
            if (destinationProps == null)
                throw new BaseArgumentException("Parameter 'destination' is not of type 'MeasuringProperties'!");

            // Values are copied into the destination's existing objects, so references to them
            // held elsewhere stay valid.
            lineProps.CopyValuesTo(destinationProps.LineProps);
            fillProps.CopyValuesTo(destinationProps.FillProps);
            destinationProps.Permanent = permanent;
        }

        #region ICyDialogPageProvider Members

        /// <summary>
        /// Adding tab pages.<BR/>
        /// (Fügt Tab-Pages hinzu)
        /// </summary>
        /// <param name="args">
        /// The arguments.<BR/>
        /// (Die Argumente)
        /// </param>
        /// <returns>
        /// True, if successful.<BR/>
        /// (Ob alles geklappt hat)
        /// </returns>
        public bool AddDialogPages(CyDialogPageArgs args)
        {
            if (args == null)
                return false;

            AddDialogPagesEventArgs addDialogPagesEventArgs = new AddDialogPagesEventArgs(args);
            // The adding and added events bracket the page insertion, so listeners can add their
            // own pages before and after this one.
            FireAddingDialogPages(addDialogPagesEventArgs);

            MeasuringPropertyPage pageMeasuringProperties = new MeasuringPropertyPage();
            pageMeasuringProperties.SetDataReference(this);

            // Set the images of the page
            pageMeasuringProperties.TreeImage = ResourceHelper.LoadBitmap("imgMeasuringPropertyPage16");
            pageMeasuringProperties.ListImage = ResourceHelper.LoadBitmap("imgMeasuringPropertyPage32");

            // Add this page to the specified page-container.
            if (args.ParentPageNode != null)
                args.ParentPageNode.PageNodes.Add(pageMeasuringProperties);
            else
                args.PageContainer.PageNodes.Add(pageMeasuringProperties);

            FireAddedDialogPages(addDialogPagesEventArgs);
            return true;
        }

        #endregion

        #region ICyDialogDefaultsProvider members

        /// <summary>
        /// Reads the defaults.<BR/>
        /// (Liest die Standardwerte)
        /// </summary>
        /// <param name="eventArgs">
        /// The event arguments.<BR/>
        /// (Die Ereignis-Argumente)
        /// </param>
        /// <returns>
        /// True, if successful.<BR/>
        /// (Ob alles geklappt hat)
        /// </returns>
        public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
        {
            var configCategory = eventArgs.ConfigCategory;
            // With no config category nothing is read, and the current values stay as they are.
            if (configCategory == null)
                return false;

            // LineProps
            lineProps.ReadDefaults(eventArgs);

            // FillProps
            fillProps.ReadDefaults(eventArgs);

            // Permanent
            permanent = configCategory.GetValue<bool>("Permanent", false);

            return true;
        }

        /// <summary>
        /// Writes the defaults.<BR/>
        /// (Schreibt die Standardwerte)
        /// </summary>
        /// <param name="eventArgs">
        /// The event arguments.<BR/>
        /// (Die Ereignis-Argumente)
        /// </param>
        /// <returns>
        /// True, if successful.<BR/>
        /// (Ob alles geklappt hat)
        /// </returns>
        public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
        {
            var configCategory = eventArgs.ConfigCategory;
            if (configCategory == null)
                return false;

            // LineProps
            lineProps.WriteDefaults(eventArgs);

            // FillProps
            fillProps.WriteDefaults(eventArgs);

            configCategory.SetValue("Permanent", permanent);

            // The result depends on whether the configuration could be persisted, not only on
            // whether the values were set.
            return configCategory.Configuration.PersistChanges();
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Clone method.<BR/>
        /// (Clone-Methode)
        /// </summary>
        public override object Clone()
        {
            // This is a deep copy through the copy constructor.
            return new MeasuringProperties(this);
        }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// Gets the object data.<BR/>
        /// (Gibt die Objekt-Informationen zurück)
        /// </summary>
        /// <param name="context">
        /// Serialization context.<BR/>
        /// (Serialisierungs Kontext)
        /// </param>
        /// <param name="info">
        /// Serialization info.<BR/>
        /// (Serialisierungs Informationen)
        /// </param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
			// Benutzer-Daten-Serialisierung von Grundgerüst ableiten lassen
			base.GetObjectData(info, context);

            // Linien
            info.AddValue("LineProps", lineProps);

            // Schraffur
            info.AddValue("FillStle", fillProps);

            // permanente objekt oder nicht
            info.AddValue("Permanent", permanent);
        }
        #endregion
    } 

    #region MeasuringPropertyPage
    /// <summary>
    /// Summary description for MeasuringPropertyPage.<BR/>
    /// (Enthält die Einstell-Seite des Maßes.)
    /// </summary>
    public partial class MeasuringPropertyPage : CyUserDialogPage
	{
		private System.ComponentModel.IContainer components = null;
		private Label lblLineProps;
		private Label lblFillProps;
		private CheckBox chkPermanent;
		private LinePropertiesPreview prvLineProps;
		private FillPropertiesPreview prvFillProps;
		private GroupBox grpRepresentation;

        /// <summary>
        /// Initializes a new instance of the MeasuringPropertyPage class.<BR/>
        /// (Initialisiert eine Instanz der MeasuringPropertyPage-Klasse)
        /// </summary>
        public MeasuringPropertyPage() : this(false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the MeasuringPropertyPage class.<BR/>
        /// (Initialisiert eine Instanz der MeasuringPropertyPage-Klasse)
        /// </summary>
        /// <param name="preInitialize">
        /// Denote whether the object is to be pre-initialized or not.<BR/>
        /// (Gibt an, ob das Objekt vorinitialisiert werden soll oder nicht.)
        /// </param>
        public MeasuringPropertyPage(bool preInitialize)
        {
            // A pre-initialized page reads only its size and text from resources and defers
            // building the controls. For such a page, InitializeComponent is called later in
            // PostInitialize.
            if (preInitialize)
            {
                this.preInitialized = true;

                var resources = new System.Resources.ResourceManager(typeof(MeasuringPropertyPage));
                this.preInitSize = (Size)resources.GetObject("$this.Size");
                this.preInitText = resources.GetString("$this.Text");
            }
            else
            {
                // This call is required by the Windows.Forms designer.
                InitializeComponent();
            }
        }

		/// <summary>
		/// Clean up resources that are used.<BR/>
        /// (Räumt die zum Einsatz kommenden Resourcen auf)
		/// </summary>
		/// <param name="disposing">
		/// Dispose, if true. Otherwise dispose is called by the garbage collector.<BR/>
        /// (Die Löschung wird durchgeführt, wenn true. Anderenfalls wird die Löschung durch den "Garbage Collector" ausgeführt.)
		/// </param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

        #region UserDialogPage methods

        /// <summary>
        /// Throws a 'CyInitDialogEvent'.<BR/>
        /// (Wirft ein 'CyInitDialogEvent')
        /// </summary>
        /// <param name="sender">
        /// Sender of the event.<BR/>
        /// (Der die Ereignis auslösende)
        /// </param>
        /// <param name="e">
        /// <see cref="Cad.CyGUI.Base.CyInitDialogEventArgs">CyInitDialogEventArgs</see>.<BR/>
        /// (<see cref="Cad.CyGUI.Base.CyInitDialogEventArgs">CyInitDialogEventArgs</see>.)
        /// </param>
        protected override void OnInitDialogPage(object sender, CyInitDialogEventArgs e)
        {
            // Die Eigenschaften
            MeasuringProperties props = Data as MeasuringProperties;

            if (props != null)
            {
                // The previews get the same objects as the properties, so line and fill edits made
                // there change the properties directly. Only Permanent is transferred in
                // UpdateDialogData.
                prvLineProps.LineProperties = props.LineProps;
                prvFillProps.FillProperties = props.FillProps;
            }

            base.OnInitDialogPage(sender, e);
        }

        /// <summary>
        /// Updates the dialog data.<BR/>
        /// (Aktualisiert die Eingabedaten innerhalb des Dialogs)
        /// </summary>
        /// <param name="updateDialogData">
        /// Denotes whether to the data is to be updated or not.<BR/>
        /// (Bezeichnet, ob die Daten zu aktualisieren sind oder nicht)
        /// </param>
        /// <returns>
        /// The result of the update.<BR/>
        /// (Das Ergebnis der Aktualisierung)
        /// </returns>
        protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
        {
            // This guard blocks re-entry while the controls and data are being synchronized.
            if (updatingDialogData)
                return UpdateDialogDataResult.FailUnspecified;

            // Die Properties
            MeasuringProperties props = Data as MeasuringProperties;
            if (props == null)
                return UpdateDialogDataResult.FailInvalidCastOfData;

            updatingDialogData = true;
            UpdateDialogDataResult result;

            // false copies data into the controls; true copies the controls back into the data.
            if (!updateDialogData)
            {
                // Von Daten -> Dialogelemente
                chkPermanent.Checked = props.Permanent;
                result = UpdateDialogDataResult.PageAdded;
            }
            else
            {
                // Von Dialogelemente -> Daten
                props.Permanent = chkPermanent.Checked;
                result = UpdateDialogDataResult.Ok;
            }

            updatingDialogData = false;
            return result;
        }

        /// <summary>
        /// Adds a page graphically.<BR/>
        /// (Fügt eine Seite graphisch hinzu)
        /// </summary>
        public override void PostInitialize()
        {
            base.PostInitialize();

			InitializeComponent();
        }

        #endregion

        #region Code generated by the Windows Form Designer

		/// <summary>
		/// This method and its contents are to be modified by the Windows Forms designer only.<BR/>
		/// (Notwendige Methode zur Unterstützung des Windows-Forms-Designers - der Inhalt der Methode wird im Designer modifiziert)
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MeasuringPropertyPage));
            this.lblLineProps = new System.Windows.Forms.Label();
            this.lblFillProps = new System.Windows.Forms.Label();
            this.chkPermanent = new System.Windows.Forms.CheckBox();
            this.prvLineProps = new Cad.CyGUI.Drawing.LinePropertiesPreview();
            this.prvFillProps = new Cad.CyCore.Graphics2D.FillPropertiesPreview();
            this.grpRepresentation = new System.Windows.Forms.GroupBox();
            this.grpRepresentation.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            ((System.Windows.Forms.Control)(this)).SuspendLayout();
            resources.ApplyResources(this.lblLineProps, "lblLineProps");
            this.lblLineProps.Name = "lblLineProps";
            resources.ApplyResources(this.lblFillProps, "lblFillProps");
            this.lblFillProps.Name = "lblFillProps";
            resources.ApplyResources(this.chkPermanent, "chkPermanent");
            this.chkPermanent.Name = "chkPermanent";
            ((System.Windows.Forms.Control)(this.prvLineProps)).Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.prvLineProps, "prvLineProps");
            ((System.Windows.Forms.Control)(this.prvLineProps)).Name = "prvLineProps";
            ((System.Windows.Forms.Control)(this.prvFillProps)).Cursor = System.Windows.Forms.Cursors.Hand;
            this.prvFillProps.FillProperties = null;
            resources.ApplyResources(this.prvFillProps, "prvFillProps");
            ((System.Windows.Forms.Control)(this.prvFillProps)).Name = "prvFillProps";
            this.grpRepresentation.Controls.Add(this.lblFillProps);
            this.grpRepresentation.Controls.Add(this.prvFillProps);
            this.grpRepresentation.Controls.Add(this.lblLineProps);
            this.grpRepresentation.Controls.Add(this.prvLineProps);
            resources.ApplyResources(this.grpRepresentation, "grpRepresentation");
            this.grpRepresentation.Name = "grpRepresentation";
            this.grpRepresentation.TabStop = false;
            ((System.Windows.Forms.Control.ControlCollection)(this.Controls)).Add(this.grpRepresentation);
            ((System.Windows.Forms.Control.ControlCollection)(this.Controls)).Add(this.chkPermanent);
            ((System.Windows.Forms.Control)(this)).Name = "MeasuringPropertyPage";
            resources.ApplyResources(this, "$this");
            this.grpRepresentation.ResumeLayout(false);
            this.grpRepresentation.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            ((System.Windows.Forms.Control)(this)).ResumeLayout(false);
		}
		#endregion
    }
    #endregion
}
