/*
 * Provides a WinForms control that hosts a FrontViewMap2D and implements IView for it. Insert
 * builds the view on first use or when clearAll is set. It creates or reuses a ViewMan2D and
 * document, adds a new BView2D foil, and then hands the representable objects to the map. On later
 * calls it only clears the existing foil and object dictionary before the map inserts again. Key,
 * mouse, wheel, paint and dialog-key events are forwarded to the map once it exists, and
 * AfterMouseSelected is raised after every mouse down. DisableUpdate stops ClearView from
 * repainting the control.
 */
namespace Brivelin.CyCore.V2D
{
    #region Using directives

    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Brivelin.CyGUI.Base;
    using Brivelin.CyCore.Collections;
    using Brivelin.CyUtil;
    using Brivelin.CyUtil.Collections;
    using Brivelin.CyCore.Views;
    using Brivelin.CyCore.Options;
    using Brivelin.CyCore.Graphics2D;
    using Brivelin.CyMath;
    #endregion

    /// <summary>
    /// Description of FrontViewForm.
    /// </summary>
    public class FrontViewForm : UserControl, IView
    {
        #region Fields

        private string viewName = "FrontViewForm";
        /// <summary>
        /// Created once per instance and returned through ViewGuid.
        /// </summary>
        private readonly Guid frontViewGuid = Guid.NewGuid();
        private Document document;
        private BFoil viewFoil;
        private FrontViewMap2D _frontViewMap;
        private ViewMan2D viewMan;
        /// <summary>
        /// Set by DisableUpdate and never reset here; while set, ClearView skips its immediate
        /// repaint.
        /// </summary>
        private bool supressUpdate = false;
        /// <summary>
        /// Last position forwarded by FrontViewForm_MouseMove; it starts at (-1,-1), outside the
        /// client area.
        /// </summary>
        private System.Drawing.Point lastMouseDownPoint = new Point(-1, -1);
        /// <summary>
        /// Raised with null event args after each mouse down, once the map has handled it.
        /// </summary>
        public EventHandler AfterMouseSelected;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public FrontViewForm()
        {
            this.InitializeComponent();
            // Paint and MouseWheel are wired here; the other input events are wired in
            // InitializeComponent.
            this.Paint += new
                System.Windows.Forms.PaintEventHandler(this.FrontViewForm_Paint);
            this.MouseWheel += new
                System.Windows.Forms.MouseEventHandler(this.FrontViewForm_MouseWheel);
        }

        #region IView Members

        /// <summary>
        /// Gets the immutable guid of this view instance
        /// </summary>
        public Guid ViewGuid
        {
            get { return this.frontViewGuid; }
        }

        /// <summary>
        /// Gets true if the view is a graphic view, false if it does not show graphics.
        /// </summary>
        public bool IsGraphicView
        {
            get { return true; }
        }

        /// <summary>
        /// Gets or sets document
        /// </summary>
        public Document Document
        {
            get
            {
                return this.document;
            }
            set
            {
                this.document = value;
            }
        }

        /// <summary>
        /// Gets or sets the active foil 
        /// </summary>
        public BFoil ActiveFoil
        {
            get { return this.viewFoil; }
            set { this.viewFoil = value; }
        }

        /// <summary>
        /// Gets or sets the view map 
        /// </summary>
        public IViewMap ViewMap
        {
            get { return this._frontViewMap; }
            set { this._frontViewMap = value as FrontViewMap2D; }
        }

        /// <summary>
        /// Gets or sets the ViewName
        /// </summary>
        public string ViewName
        {
            get
            {
                return this.viewName;
            }

            set
            {
                this.viewName = value;
            }
        }

        /// <summary>
        /// Gets the view properties
        /// </summary>
        public ICyPersistFormProps FormProps
        {
            // This view has no persisted form properties.
            get { return null; }
        }
        /// <summary>
        /// Gets the timer
        /// </summary>
        public Timer FormTimer
        {
            get;
            private set;
        }


        /// <summary>
        /// The hook is accepted and discarded.
        /// </summary>
        public ViewMapHookDelegate ViewMapHook
        {
            set {; }
        }

        #endregion

        /// <summary>
        /// Without a map, creates a new document, a ViewMan2D with the identity matrix and a new
        /// map. With a map, takes the view manager from it and the document from the view manager.
        /// Either way a new BView2D foil named FrontViewForm is created and wired into the map and
        /// the document.
        /// </summary>
        private void InitDefaultView()
        {
            if (_frontViewMap == null)
            {
                document = new Document(true);

                this.viewMan = new ViewMan2D(this.document, Matrix4.identityMatrix);
                _frontViewMap = new FrontViewMap2D(this, this.viewMan);
            }
            else
            {
                this.viewMan = (ViewMan2D)_frontViewMap.ViewMan;
                this.document = this.viewMan.ViewManDoc;
            }

            this.viewFoil = new BView2D(this, this.document, "FrontViewForm", new WorkingPlane("Dummy"),
                View2DProperties.CreateDefaultPropertiesList("FrontViewForm", this.viewMan));

            this.ActiveFoil = this.viewFoil;

            // The map receives the foil both as its view foil and as its active foil.
            _frontViewMap.ViewFoil = this.viewFoil as BView;
            ViewMap = _frontViewMap;
            _frontViewMap.ActiveFoil = this.viewFoil;

            // The view manager is added only when missing, so reusing an existing map does not
            // register it twice.
            if (!document.ViewManContainer.Contains(this.viewMan))
            {
                this.document.AddViewMan(this.viewMan);
            }

            this.document.AddFoil(this.viewFoil, true);

            _frontViewMap.ZoomThresholdPermissive = true;
            ViewEventArgs eventArgs = new ViewEventArgs(this);

            // ShowAll is called only when the map is also a ViewMapGeo.
            var viewMapGeo = ViewMap as ViewMapGeo;
            if (viewMapGeo != null)
            {
                viewMapGeo.ShowAll();
            }
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrontViewForm));
            this.SuspendLayout();
            // 
            // FrontViewForm
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Name = "FrontViewForm";
            resources.ApplyResources(this, "$this");
            this.DoubleClick += new System.EventHandler(this.FrontViewForm_DoubleClick);
            this.Enter += new System.EventHandler(this.FrontViewForm_Enter);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FrontViewForm_KeyDown);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FrontViewForm_MouseDown);
            this.MouseLeave += new System.EventHandler(this.FrontViewForm_MouseLeave);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.FrontViewForm_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.FrontViewForm_MouseUp);
            this.ResumeLayout(false);
        }

        private void UpdateView()
        {
        }

        /// <summary>
        /// Inserts the objects to be shown.
        /// </summary>
        /// <param name="displayObjectsList">List of objects to be visualized</param>
        /// <param name="clearAll">Clear flag</param>
        public void Insert(BaseList<IFrontViewRepresentable> displayObjectsList, bool clearAll = false)
        {
            // The first call (no view manager yet) or clearAll rebuilds the whole view; otherwise
            // only the existing foil contents are cleared before the map re-inserts the list.
            if (this.viewMan == null | clearAll)
            {
                this.InitDefaultView();
            }
            else
            {
                this.ClearView();
            }                        

            this._frontViewMap.Insert(displayObjectsList);
        }

        public void DisableUpdate()
        {
            this.supressUpdate = true;
        }

        /// <summary>
        /// Empties the foil's object list and the view manager's object dictionary, logging any
        /// exception as a warning. It then repaints immediately unless DisableUpdate was called.
        /// Last, the view manager is given a new Document, so the objects of the old one are no
        /// longer reachable through it.
        /// </summary>
        public void ClearView()
        {
            if (this.viewMan != null && this.viewFoil != null)
            {
                try
                {
                    this.viewFoil.BaseObjectList.Clear();
                    this.viewMan.ObjectV2DDictionary.Clear();
                }
                catch (Exception err)
                {
                    Logging.Log(this, "ClearView", err, LoggingType.Warning);
                }
                finally
                {
                    if (!this.supressUpdate)
                    {
                        this.Invalidate();
                        this.Update();
                    }
                }
                this.viewMan.ViewManDoc = new Document(true); 
            }  
        }

        private void FrontViewForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (this._frontViewMap != null)
            {
                this._frontViewMap.OnKeyDown(sender, e);
            }
        }

        private void FrontViewForm_DoubleClick(object sender, EventArgs e)
        {
            if (this._frontViewMap != null)
            {
                this._frontViewMap.OnDoubleClick(sender, e);
            }

            this.UpdateView();
        }

        private void FrontViewForm_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (this._frontViewMap != null)
            {
                this._frontViewMap.OnMouseDown(sender, e);
            }
            if (this.AfterMouseSelected != null)
            {
                this.AfterMouseSelected(this, null);
            }
        }

        private void FrontViewForm_Enter(object sender, EventArgs e)
        {
            if (this._frontViewMap != null)
            {
                this._frontViewMap.OnMouseEnter(sender, e);
            }
            this.UpdateView();
        }

        private void FrontViewForm_MouseLeave(object sender, EventArgs e)
        {
            if (this._frontViewMap != null)
            {
                this._frontViewMap.OnMouseLeave(sender, e);
            }
            this.UpdateView();
        }

        private void FrontViewForm_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Move events reporting the same location as the previous one are dropped before
            // reaching the map.
            if (e.Location == this.lastMouseDownPoint)
            {
                return;
            }

            this.lastMouseDownPoint = e.Location;

            if (this._frontViewMap != null)
            {
                this._frontViewMap.OnMouseMove(sender, e);
            }
        }

        private void FrontViewForm_MouseUp(object sender, MouseEventArgs e)
        {
            // On a right click the map gets a new context menu to fill, which is shown at the
            // click position only if the map added items. Other buttons pass a null menu.
            if (e.Button == MouseButtons.Right)
            {
                ContextMenu popMenu = new ContextMenu();
                if (this._frontViewMap != null)
                {
                    this._frontViewMap.OnMouseUp(sender, e, popMenu);
                }
                if (popMenu.MenuItems.Count > 0)
                {
                    popMenu.Show(this, new Point(e.X, e.Y));
                }
            }
            else
            {
                if (this._frontViewMap != null)
                {
                    this._frontViewMap.OnMouseUp(sender, e, null);
                }
            }

            this.UpdateView();
        }

        private void FrontViewForm_MouseWheel(object sender, MouseEventArgs e)
        {
            if (this._frontViewMap != null)
            {
                this._frontViewMap.OnMouseWheel(sender, e);
            }
            this.UpdateView();
        }

        private void FrontViewForm_Paint(object sender, PaintEventArgs e)
        {
            // Painting is skipped until Insert has created the map.
            if (e == null || this._frontViewMap == null)
            {
                return;
            }

            this._frontViewMap.OnPaint(sender, e);
        }

        /// <summary>
        /// Basic UserControl overrides for arrow keys support.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Dialog keys such as the arrows go to the map first; base handling runs when there is
            // no map or when the map returns false.
            if (this._frontViewMap == null)
            {
                return base.ProcessDialogKey(keyData);
            }

            return this._frontViewMap.ProcessDialogKey(keyData) || base.ProcessDialogKey(keyData);
        }
    }
}
