/*
 * Hosts a 2D front view in a WinForms user control and forwards paint, key, mouse and wheel events
 * to a FrontViewMap2D, forwarding nothing while no map is set. Insert is the entry point. The
 * first call, or one with clearAll, runs CreateMap to build or reuse the view manager, create a
 * fresh view foil and register both with the document. Later calls only run ClearView, which also
 * swaps the view manager's document for a new one. Either way the objects are then handed to the
 * map, which builds their graphics.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Cad.CyCore.Graphics2D;
using Cad.CyCore.Views;
using Cad.CyGUI.Base;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyUtil;
using Cad.CyUtil.Collections;

namespace Cad.CyCore.V2D
{
    public partial class FrontViewForm : UserControl, IView
    {
        private string viewName = "FrontViewForm";
        private readonly Guid viewGuid = Guid.NewGuid();
        private Document document;
        private BFoil activeFoil;
        /// <summary>
        /// Null until CreateMap runs or ViewMap is assigned; each event handler checks it before
        /// calling the map.
        /// </summary>
        private FrontViewMap2D map;
        private ViewMan2D viewMan;
        /// <summary>
        /// Once DisableUpdate sets it, ClearView skips its immediate repaint; no other code here
        /// writes it.
        /// </summary>
        private bool disableUpdate;
        /// <summary>
        /// Starts at (-1,-1), off the client area, so the first MouseMove is never filtered as a
        /// repeat.
        /// </summary>
        private Point lastMouseLocation = new Point(-1, -1);
        /// <summary>
        /// Raised after the map has handled a mouse press, with null event args.
        /// </summary>
        public EventHandler AfterMouseSelected;
        #region constructors and destructors
        public FrontViewForm()
        {
            InitializeComponent();
            Paint += ViewPaint;
            MouseWheel += ViewMouseWheel;
        }
        #endregion
        #region Properties
        public Guid ViewGuid
        {
            get { return viewGuid; }
        }
        public bool IsGraphicView
        {
            get { return true; }
        }
        public Document Document
        {
            get { return document; }
            set { document = value; }
        }

        public BFoil ActiveFoil
        {
            get { return activeFoil; }
            set { activeFoil = value; }
        }

        public IViewMap ViewMap
        {
            get { return map; }
            // Any value that is not a FrontViewMap2D leaves the map null.
            set { map = value as FrontViewMap2D; }
        }
        public string ViewName
        {
            get { return viewName; }
            set { viewName = value; }
        }

        public ICyPersistFormProps FormProps
        {
            get { return null; }
        }

        public Timer FormTimer { get; private set; }


        #region Manage Hack
        public ViewMapHookDelegate ViewMapHook { set { } }
        #endregion

        #endregion
        #region creation of  ViewMap
        /// <summary>
        /// Initializes  the Document-Objects
        /// </summary>
        private void CreateMap()
        {


            // Without a map, a new document, a view manager with the identity transform and a map
            // are created. Otherwise the map's existing view manager and that manager's document
            // are reused.
            if (this.map == null)
            {
                this.document = new Document(true);
                this.viewMan = new ViewMan2D(document, Matrix4.identityMatrix);
                this.map = new FrontViewMap2D(this, viewMan);

            }
            else
            {
                this.viewMan = (ViewMan2D)map.ViewMan;
                this.document = viewMan.ViewManDoc;

            }


            // A new foil is created on every call and wired to the map both as its view foil and
            // its active foil.
            activeFoil = new BView2D(this, document, "FrontViewForm",
                new WorkingPlane("Dummy"), View2DProperties.CreateDefaultPropertiesList("FrontViewForm", viewMan));
            ActiveFoil = activeFoil;
            map.ViewFoil = activeFoil as BView;
            ViewMap = map;
            map.ActiveFoil = activeFoil;
            // Keeps the same view manager from being registered twice when the map is reused.
            if (!document.ViewManContainer.Contains(viewMan))
            {
                document.AddViewMan(viewMan);
            }

            document.AddFoil(activeFoil, true);

            map.ZoomThresholdPermissive = true;
            ViewEventArgs e = new ViewEventArgs(this);
            ViewMapGeo view = ViewMap as ViewMapGeo;
            // ShowAll runs only when the map is also a ViewMapGeo.
            if (view != null) view.ShowAll();
        }
        #endregion
        #region public methods
        public void DisableUpdate()
        {
            disableUpdate = true;
        }
        /// <summary>
        /// Clears the Document from graphical View-Objects
        /// Keep Data-Document Objects like FormingBorders and Characteristic lines
        /// </summary>
        public void ClearView()
        {
            // Does nothing until CreateMap has set up both the view manager and the foil.
            if (viewMan != null && activeFoil != null)
            {
                try
                {
                    activeFoil.BaseObjectList.Clear();
                    viewMan.ObjectV2DDictionary.Clear();
                }
                catch (Exception ex)
                {
                    // Failures while clearing are logged and swallowed, and the finally block
                    // still repaints.
                    Logging.Log(this, "ClearView", ex, LoggingType.Error);
                }
                finally
                {
                    if (!disableUpdate)
                    {
                        Invalidate();
                        Update();
                    }
                }
                // Runs after the repaint, so the map's next Insert works against this new
                // document.
                viewMan.ViewManDoc = new Document(true);
            }
        }
        /// <summary>
        /// Later calls without clearAll keep the existing map, view manager and foil and only empty
        /// them. The map's Insert then also clears its selection because onlyUpdate is left false.
        /// </summary>
        public void Insert(BaseList<IFrontViewRepresentable> displayObjectsList, bool clearAll = false)
        {
            if (viewMan == null || clearAll)
            {
                this.CreateMap();
            }
            else
            {
                this.ClearView();
            }
            map.Insert(displayObjectsList);

        }
        #endregion

        private void RefreshMousePosition()
        {
        }

        #region events

        #region Keys
        private void ViewKeyDown(object sender, KeyEventArgs e)
        {
            if (map != null) map.OnKeyDown(sender, e);
        }
        #endregion
        #region Mouse

        private void ViewDoubleClick(object sender, EventArgs e)
        {
            if (map != null) map.OnDoubleClick(sender, e);
            RefreshMousePosition();
        }
        private void ViewMouseDown(object sender, MouseEventArgs e)
        {
            if (map != null) map.OnMouseDown(sender, e);
            if (AfterMouseSelected != null)
                AfterMouseSelected(this, null);
        }
        private void ViewMouseEnter(object sender, EventArgs e)
        {
            if (map != null) map.OnMouseEnter(sender, e);
            RefreshMousePosition();
        }
        private void ViewMouseLeave(object sender, EventArgs e)
        {
            if (map != null) map.OnMouseLeave(sender, e);
            RefreshMousePosition();
        }

        private void ViewMouseMove(object sender, MouseEventArgs e)
        {

            // Drops move events at the same position as the previous one, so the map never sees
            // the same location twice in a row.
            if (e.Location == lastMouseLocation) return;
            lastMouseLocation = e.Location;
            if (map != null) map.OnMouseMove(sender, e);
        }
        private void ViewMouseUp(object sender, MouseEventArgs e)
        {
            // A fresh ContextMenuStrip is built on each right-button release; the map fills it,
            // and it is shown at the cursor only if it received items. Other buttons pass null as
            // the menu.
            if (e.Button == MouseButtons.Right)
            {
                var cm = new ContextMenuStrip();
                if (map != null) map.OnMouseUp(sender, e, cm);

                if (cm.Items.Count > 0)
                {
                    cm.Show(this, new Point(e.X, e.Y));
                }
            }
            else
            {
                if (map != null) map.OnMouseUp(sender, e, null);
            }
            RefreshMousePosition();
        }
        private void ViewMouseWheel(object sender, MouseEventArgs e)
        {
            if (map != null) map.OnMouseWheel(sender, e);
            RefreshMousePosition();
        }
        #endregion
        #region 2D-Paint
        private void ViewPaint(object sender, PaintEventArgs e)
        {
            // Nothing is painted until a map exists.
            if (e == null || map == null)
            {
                return;
            }
            map.OnPaint(sender, e);
        }
        #endregion
        #region keyboard navigation
        /// <summary>
        /// Pro Control gibt es die Eigenschaft keyboard navigation. Verschiedene Tasten
        /// lösen Standardsvorgänge aus. 
        /// </summary>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // The map gets the first chance at each dialog key; when it reports the key handled,
            // the key is consumed, otherwise normal WinForms processing runs.
            if (map == null) return base.ProcessDialogKey(keyData);
            // *** Process keys ***
            bool result = map.ProcessDialogKey(keyData);

            if (result)
            {
                // Swallow key
                return true;

            }
            else
            {
                return base.ProcessDialogKey(keyData);
            }

        }
        #endregion
        #endregion
    }
}
