/*
 * A WinForms user control that shows a 2D CAD view by building, when it loads, a hidden host form,
 * its own Document, a view manager, a foil and a view map, and then passing paint, resize, key,
 * mouse and timer events on to that view map. Objects reach the view in one of two ways: as
 * document inserts, or through a single lazily created symbol that collects loose 2D objects. Each
 * change repaints at once unless DisableUpdate is in effect; EnableUpdate then catches up on the
 * symbol. Mouse, double-click and timer wiring is attached only through InitUserInterAction or the
 * UserInteraction setter.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Cad.MiveTro;
using Cad.MiveTro.Collections;
using Cad.MiveTro.Graphics2D;
using Cad.MiveTro.Tools;
using Cad.CyMath;
using Cad.CyMath.Geo3D;
using Cad.CyUtil;
using Cad.CyCore;
using Cad.CyCore.Collections;
using Cad.CyCore.Graphics2D;
using Cad.CyCore.V2D;
using Cad.CyCore.Tools;

namespace Cad.MiveTro.V2D {

	public class View2DControl : System.Windows.Forms.UserControl, ISupportInitialize {
		/// <summary>
		/// Invisible Form that serves as the IView for the view map. SetUpView creates it, and
		/// Resize keeps its size equal to this control's client area.
		/// </summary>
		private View2DControl.ViewHostForm viewForm;

		protected Document viewDocument;
		protected ViewMap2D viewMap;
		private BFoil viewFoil;

		private ViewMan2D viewMan;
		private BSymbol symbol;
		/// <summary>
		/// World extent passed to InitViewMap in SetUpView. The parameterless constructor uses the
		/// square from (-2,-2) to (2,2) at z 0.
		/// </summary>
		private readonly BBox3 initialWorldSize;

		/// <summary>
		/// While true, Insert, Add and ClearView skip their immediate Invalidate and Update, and
		/// Add also skips inserting the symbol's representation; EnableUpdate makes up for both.
		/// </summary>
		private bool updateDisabled = false; // Update - false -> update View
		private bool userInteraction = false; // User Action Zoom and Pan of Chart

		/// <summary>
		/// Created by InitUserInterAction. Its Tick is passed to the view map, which can reach it
		/// through ViewHostForm.FormTimer.
		/// </summary>
		private Timer formTimer;

		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private readonly System.ComponentModel.Container components;

		public event EventHandler Loaded;
		public View2DControl() : this(new BBox3(new Vector3(-2, -2, 0), new Vector3(2, 2, 0)))
		{
		}
		/// <summary>
		/// Set by EndInit and checked only by BeginInit and EndInit.
		/// </summary>
		private bool initialized;
		/// <summary>
		/// Delegate fields: a non-null ViewMap_MouseDown or ViewMap_MouseMove replaces the view
		/// map's own handling, while AfterViewMap_MouseUp runs after the view map for buttons other
		/// than the right one.
		/// </summary>
		public MouseEventHandler AfterViewMap_MouseUp;
		public MouseEventHandler ViewMap_MouseDown;
		public MouseEventHandler ViewMap_MouseMove;
		/// <summary>
		/// Starts at (-1,-1), so the first real move event is never taken for a repeat.
		/// </summary>
		System.Drawing.Point lastMouseLocation = new Point(-1, -1);

		public View2DControl(BBox3 initialWorldSize) {
			InitializeComponent();
			// Makes the whole client area repaint on resize, not just newly exposed strips.
			ResizeRedraw = true;	// inform PaintEhandler to renew
            this.initialWorldSize = initialWorldSize;
		}


        #region Component Designer generated code
            /// <summary>
            /// Das Steuerelement wird vom Designer benötigt. Verwenden Sie ihn nicht zum Ändern der Methode.
            /// Verwenden Sie den Codeeditor, um die Methode zu ändern.
            /// </summary>
        private void InitializeComponent() {
            // 
            // View2DControl
            // 
            this.SuspendLayout();
            this.BackColor = System.Drawing.Color.White;
            this.Name = "View2DControl";
            this.Paint += new System.Windows.Forms.PaintEventHandler(View2DControl_Paint);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(View2DControl_KeyDown);
            this.Resize += new System.EventHandler(View2DControl_Resize);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Any key zooms to fit when AllowZoom is set. viewMap is only assigned by SetUpView, so
        /// this relies on OnLoad having run.
        /// </summary>
        private void View2DControl_KeyDown(object sender, KeyEventArgs e) {
            if (AllowZoom) {
				viewMap.ZoomAll();
			}
	    }

        public bool AllowZoom { get; set; }

        public bool HideLineWidth { get; set; }
        #endregion

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose(bool disposing) {
			// The control owns the Document created in SetUpView and disposes it here.
			// base.Dispose sits in finally so it still runs if disposing the document throws.
			try {
				if (disposing) {
					if (components != null) {
						components.Dispose();
					}

					if (viewDocument != null) {
						viewDocument.Dispose();
						viewDocument = null;
					}
				}
			}
			finally {
				base.Dispose(disposing);
			}
        }

        #region ISupportInitialize
		public void BeginInit() {
            if (initialized) return;

			// nothing to Do
		}

		public void EndInit() {
            if (initialized) return;

			initialized = true;
		}
		#endregion

		#region InitUserInterAction
		/// <summary>
		/// Handlers are attached only on the first call, guarded by formTimer being null. Later
		/// calls, even with other flags, attach nothing, which prevents duplicate subscriptions.
		/// Double-click is always wired, whatever the flags.
		/// </summary>
		public void InitUserInterAction(bool mouseUpEvent, bool mouseMoveEvent, bool mouseDownEvent) {
			userInteraction = true;
			
			if (userInteraction) {
				if (formTimer == null) {
					formTimer = new Timer();
					formTimer.Tick += new EventHandler(TimerElapse);
					DoubleClick += new EventHandler(MouseDblClick);

					if (mouseUpEvent)
						MouseUp += new MouseEventHandler(OnMouseUp);
					if (mouseMoveEvent)
    					MouseMove += new MouseEventHandler(OnMouseMove);
					if (mouseDownEvent)
						MouseDown +=new MouseEventHandler(OnMouseDown);
				}
			} 
		}
		#endregion

		/// <summary>
		/// Before SetUpView creates viewMan, reads return the default 50 and writes are dropped.
		/// </summary>
		[Browsable(true), DefaultValue(50d)]
		public double ViewManScale {
			get {
				if (viewMan == null)
					return 50;
				return viewMan.Scale;
			}
			set {
				if (viewMan != null)
					viewMan.Scale = value;
			}
		}

		[Browsable(true), DefaultValue(false)]
		public bool UserInteraction {
			get {
				return userInteraction;
			}
			set {
				userInteraction = value;
				InitUserInterAction(true,true,true); 
			}
		}

		#region Public-Methods (GUI)

		public Document Document {
			get {
				return viewDocument;
			}
		}

		public bool DrawGraphics { get; set; }


		/// <summary>
		/// Inserts into the control's own document without an undo record, against this view map.
		/// Exceptions are logged, not rethrown, and the finally block repaints even after a failed
		/// insert. A null argument throws before anything else, while a missing view (before load)
		/// is a silent no-op.
		/// </summary>
		public void Insert(BaseObject baseObject) {
			if (baseObject == null) {
				throw new BaseArgumentNullException("baseObject");
			}
			if (viewDocument != null && viewFoil != null) {
				try {
					viewDocument.InsertExclusively(baseObject,viewMap,Document.UndoMode.None);
				}
				catch (Exception e) {
					Logging.Log(this,"Insert",e,LoggingType.Error);
				}
				finally {
					if (!updateDisabled) {
						Invalidate();
						Update();
					}
				}
			}
		}

		/// <summary>
		/// Same flow as the single-object overload, with the whole collection passed to
		/// InsertExclusively in one call.
		/// </summary>
		public void Insert(BaseObjectCollList baseObjects) {
			if (baseObjects == null) {
				throw new BaseArgumentNullException("baseObject");
			}
			if (viewDocument != null && viewFoil != null) {
				try {
					viewDocument.InsertExclusively(baseObjects,viewMap,Document.UndoMode.None);
				}
				catch (Exception e) {
					Logging.Log(this,"Insert",e,LoggingType.Error);
				}
				finally {
					if (!updateDisabled) {
						Invalidate();
						Update();
					}
				}
			}
		}

		/// <summary>
		/// Empties the foil's object list, the view manager's object-to-representation dictionary
		/// and the symbol's 2D objects. The symbol itself is kept, so later Add calls append to it
		/// instead of creating a new one.
		/// </summary>
		public void ClearView() {
			if (viewMan != null && viewFoil != null) {
				try {
					viewFoil.BaseObjectList.Clear();
					viewMan.ObjectV2DDictionary.Clear();
					if (symbol != null)
						symbol.V2DObjects.Clear();
				}
				catch (Exception e) {
					Logging.Log(this,"ClearView",e,LoggingType.Error);
				}
				finally {
					if (!updateDisabled) {
						Invalidate();
						Update();
					}
				}
			}
		}

        
        public void ZoomAll() {
            if (viewMap != null)
                viewMap.ZoomAll();
        }

		/// <summary>
		/// Creates only a view representation, not a document insert. An object already present in
		/// ObjectV2DDictionary is skipped, so adding it twice changes nothing but still repaints.
		/// </summary>
		public void Add(BaseObject baseObject,bool autoZoomAll) {
			if (baseObject == null) {
				throw new BaseArgumentNullException("baseObject");
			}
			if (viewMan != null) {
				try {
					if (!viewMan.ObjectV2DDictionary.ContainsKey(baseObject)) {
						viewMan.InsertRepresentation(baseObject);
						if (autoZoomAll)
							viewMap.ZoomAll();
					}
				}
				catch (Exception e) {
					Logging.Log(this,"Add",e,LoggingType.Error);
				}
				finally {
					if (!updateDisabled) {
						Invalidate();
						Update();
					}
				}
			}
		}

		// wrappe die versch. 2DObjekte in ein Symbol, falls kein Symbol bereits vorhanden ist (zum anzeigen durch V2DControl) 
		public void Add(V2DObjectCollList v2dObjects,bool autoZoomAll, bool leaveOwner = false) {
            // An empty list returns before any repaint. The first call builds the symbol from the
            // list itself and inserts it into the document. Later calls append the objects,
            // marking them non-selectable, and move ownership to the symbol unless leaveOwner is
            // set. The first batch keeps its Selectable values.
            if (v2dObjects == null) {
                throw new BaseArgumentNullException("v2dObjects");
            }
            if (v2dObjects.Count == 0) {
                return;
            }
            if (viewMan != null) {
				try {
					bool symbolCreated = false;

					if (symbol == null) {
						symbol = new BSymbol(viewDocument,v2dObjects,"Dummy.cys");
						viewDocument.InsertExclusively(symbol,viewMap,Document.UndoMode.None);
						symbolCreated = true;
					}
					else {
						foreach (V2DObject v2dObject in v2dObjects) {
							v2dObject.Selectable = false;
							symbol.V2DObjects.Add(v2dObject);
						}
                        if (!leaveOwner) {
                            symbol.V2DObjects.PromoteOwner(symbol);
                        }
					}
					
					// For a symbol that already existed, its old representation is removed before
					// reinsertion, so the view holds one representation that reflects the grown
					// list. The removal happens even while updates are disabled, leaving
					// EnableUpdate to reinsert it.
					if (!symbolCreated) {
						viewMan.RemoveBaseObject(symbol,false);
					}
					if (!updateDisabled) {
						viewMan.InsertRepresentation(symbol);
					}
					if (autoZoomAll) 
						viewMap.ZoomAll();
				}
				catch (Exception e) {
					Logging.Log(this,"Add",e,LoggingType.Error);
				}
				finally {
					if (!updateDisabled) {
						Invalidate();
						Update();
					}
				}
			}
		}

		// wrappe das 2DObjekt in ein Symbol, falls kein Symbol bereits vorhanden ist (zum anzeigen durch V2DControl) 
		public void Add(V2DObject v2dObject, bool autoZoomAll) {
			// Wraps the object in a one-element list and follows the list overload. Unlike that
			// overload, the object keeps its Selectable value, and ownership is always moved to
			// the symbol.
			if (v2dObject == null) {
				throw new BaseArgumentNullException("v2dObject");
			}
			if (viewMan != null) {
				try {
					V2DObjectList v2dObjects = new V2DObjectList();
					v2dObjects.Add(v2dObject);
					bool symbolCreated = false;

					if (symbol == null) {
						symbol = new BSymbol(viewDocument,v2dObjects,"Dummy.cys");
						viewDocument.InsertExclusively(symbol,viewMap,Document.UndoMode.None);
						symbolCreated = true;
					}
					else {
						foreach (V2DObject listedObject in v2dObjects) {
							symbol.V2DObjects.Add(listedObject);
						}
						symbol.V2DObjects.PromoteOwner(symbol);
					}
					
					if (!symbolCreated) {
						viewMan.RemoveBaseObject(symbol,false);
					}
					if (!updateDisabled) {
						viewMan.InsertRepresentation(symbol);
					}
					if (autoZoomAll)
						viewMap.ZoomAll();
				}
				catch (Exception e) {
					Logging.Log(this,"Add",e,LoggingType.Error);
				}
				finally {
					if (!updateDisabled) {
						Invalidate();
						Update();
					}
				}
			}
		}

		public void DisableUpdate() {
			updateDisabled = true;
		}

		/// <summary>
		/// Does nothing unless DisableUpdate was called. For example, DisableUpdate, then three Add
		/// calls, then EnableUpdate(true) gives one InsertRepresentation for the symbol and one
		/// repaint instead of three of each.
		/// </summary>
		public void EnableUpdate(bool immediateUpdate) {
			if (!updateDisabled)
				return;
			updateDisabled = false;
			if (viewMan != null && symbol != null) {
				viewMan.InsertRepresentation(symbol);
			}
			if (immediateUpdate) {
				Invalidate();
				Update();
			}
		}

		/// <summary>
		/// Renders into a bitmap the size of the host form's client area. DrawGraphics is forced on
		/// so DrawToGraphics calls DrawAll instead of UpdateView, and the finally block restores it
		/// even if drawing throws. Needs SetUpView to have run, since viewMap is used without a
		/// check. The caller owns the returned image.
		/// </summary>
		public System.Drawing.Image GetImage() {
			System.Drawing.Image image = new Bitmap(viewMap.ViewForm.ClientRectangle.Width,viewMap.ViewForm.ClientRectangle.Height);
			using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(image)) {
				graphics.Clear(Color.White);
				bool savedDrawGraphics = DrawGraphics;
				DrawGraphics = true;
				try {
					DrawToGraphics(graphics, viewMap.ViewForm.ClientRectangle);
				}
				finally {
					DrawGraphics = savedDrawGraphics;
				}
				graphics.Flush();
			}
			return image;
		}

		/// <summary>
		/// The full-size rendering is disposed once the scaled copy exists. The abort callback
		/// never cancels.
		/// </summary>
		public System.Drawing.Image GetImage(int width, int height) {
			using (System.Drawing.Image _im = GetImage()) {
				return _im.GetThumbnailImage(width, height, new System.Drawing.Image.GetThumbnailImageAbort(AbortMethod), IntPtr.Zero);
			}
		}

		private static bool AbortMethod() {
			return false;
		}
        
        #endregion

        #region Events
        /// <summary>
        /// The view is built before Loaded fires, so handlers can already use Document. Loaded is
        /// raised with null event args.
        /// </summary>
        protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			SetUpView();
			if (Loaded != null)
				Loaded(this,null);
		}

		/// <summary>
		/// Keeps the hidden form the same size as the control, so the view map's viewport matches
		/// the visible area. Every resize then zooms to fit, replacing any current zoom or pan.
		/// </summary>
		private void View2DControl_Resize(object sender, System.EventArgs e) {
			if (viewForm != null) {
				viewForm.Width = ClientRectangle.Width; 
				viewForm.Height = ClientRectangle.Height;
				if (viewMap != null) {
					viewMap.ZoomAll();
				}
			}
		}

		/// <summary>
		/// DrawGraphics takes precedence over DisablePainting. Only when both are off does the view
		/// map paint through its own OnPaint.
		/// </summary>
		private void View2DControl_Paint(Object sender, PaintEventArgs e) {
			if (e == null) {
				return;
			}
			if (DrawGraphics) {
				DrawToGraphics(e.Graphics, e.ClipRectangle);
				return;
			}
			if (DisablePainting) {
				return;
			}
			if (viewMap != null) {
				viewMap.OnPaint(sender,e);
			}
		}

        public bool DisablePainting { get; set; }

        private void MouseDblClick(Object sender, EventArgs e) {
			if (viewMap != null) {
				viewMap.OnDoubleClick(sender,e);
			}
		}

		private void OnMouseDown(Object sender, MouseEventArgs e) {
			if (ViewMap_MouseDown != null) {
				ViewMap_MouseDown(this, e);
			}
			else if (viewMap != null) {
				viewMap.OnMouseDown(sender,e);
			}
		}

		/// <summary>
		/// A subscriber to ViewMap_MouseMove takes over completely. Otherwise repeated events at an
		/// unchanged position are ignored. After the view map handles the move, every tool left on
		/// the document's tool stack is popped as Done, with all views redrawn after each pop.
		/// </summary>
		private void OnMouseMove(Object sender, MouseEventArgs e) {
			if (ViewMap_MouseMove != null) {
				ViewMap_MouseMove(this, e);
			}
            else {
                if (e.Location == lastMouseLocation) return;
                lastMouseLocation = e.Location;
            
                if (viewMap != null) {
                    viewMap.OnMouseMove(sender, e);
                }
                while (!Document.ToolStack.IsEmpty) {
                    Document.ToolStack.Pop(Tool.Result.Done);
                    Document.UpdateAllViews(ViewUpdateReason.RedrawAllObjects, viewMap);
                }
            }
		}

		/// <summary>
		/// A right click builds a fresh context menu for the view map to fill, and it is shown only
		/// if items were added. Other buttons go to the view map first and then to
		/// AfterViewMap_MouseUp.
		/// </summary>
		private void OnMouseUp(Object sender, MouseEventArgs e) {
			if (e.Button == MouseButtons.Right) {
				ContextMenuStrip cms = new ContextMenuStrip();
				if (viewMap != null) {
					viewMap.OnMouseUp(sender,e,cms);
				}
				if (cms.Items.Count > 0) {
					cms.Show(this, new Point(e.X, e.Y));
				}
			}
			else {
				if (viewMap != null) {
					viewMap.OnMouseUp(sender,e,null);
				}
				if (AfterViewMap_MouseUp != null) {
					AfterViewMap_MouseUp(this, e);
				}
			}
		}

		private void TimerElapse(Object sender, EventArgs e) {
			if (viewMap != null) {
				viewMap.OnFormTimer(sender,e);
			}
		}
		#endregion
		
		/// <summary>
		/// With DrawGraphics off, this does not draw into g; it asks the view map to invalidate
		/// itself. A red cross marks an exception during view drawing, which is swallowed here. A
		/// blue cross marks a view that was never set up.
		/// </summary>
		protected virtual void DrawToGraphics(Graphics g, System.Drawing.Rectangle clipRectangle) {
			if (g == null) {
				return;
			}
			if (viewForm != null && viewMap != null) {
				try {
					if (DrawGraphics) {
                        viewMap.DrawAll(g, clipRectangle);
                    }
                    else {
                        viewMap.UpdateView(ViewUpdateReason.InvalidateView, viewMap);
                    }
				}
				catch {
					g.Clear(BackColor);
					g.DrawLine(Pens.Red,0,0,ClientRectangle.Width,ClientRectangle.Height);
					g.DrawLine(Pens.Red,0,ClientRectangle.Height,ClientRectangle.Width,0);
				}
			}
			else {
				g.DrawLine(Pens.Blue,0,0,ClientRectangle.Width,ClientRectangle.Height);
				g.DrawLine(Pens.Blue,0,ClientRectangle.Height,ClientRectangle.Width,0);
			}
		}


		#region SetUpView
		/// <summary>
		/// The order matters: the foil and view map need the form, document and view manager, and
		/// both the form and the view map are linked to the foil and to each other before
		/// InitViewMap. Only after that are the manager and foil registered with the document. On
		/// any failure the host form is disposed and cleared, while other fields may remain set;
		/// DrawToGraphics then shows the blue cross.
		/// </summary>
		private void SetUpView() {
			try { // Setting It Up Panel
				viewForm = new View2DControl.ViewHostForm(this);
				viewForm.BackColor = Color.White;
				viewDocument = new Document(true);
                viewForm.Document = viewDocument;
				viewMan = new ViewMan2D(viewDocument,null);
				viewFoil = new BView2D(viewForm,viewDocument, "View2DControl", new WorkingPlane("Dummy"),Cad.CyCore.Views.View2DProperties.CreateDefaultPropertiesList("View2DControl",viewMan));
	            viewForm.ActiveFoil = viewFoil;
	            viewMap = new ViewMap2D(viewForm, viewMan);
				viewMap.ActiveFoil = viewFoil;
				viewMap.ViewFoil = viewFoil as BView;
				viewForm.ViewMap = viewMap;
                viewMap.InitViewMap(initialWorldSize.min, initialWorldSize.max);
                viewDocument.AddViewMan(viewMan);
				viewDocument.AddFoil(viewFoil, true);
				viewMap.ZoomThresholdPermissive = true;
			}
			catch {
				if (viewForm != null) {
					try {
						DisposeView();
					}
					catch (Exception e) {
						Logging.Log(this,"SetUpView", e,LoggingType.Error);
					}
					finally {
						viewForm = null;
					}
				}
			}
		}

		private void DisposeView() {
			viewForm.Dispose();
			viewForm = null;
		}
		#endregion

    #region internal class ViewHostForm
    /// <summary>
    /// Hidden Form that meets the IView contract for the view map. It copies its location and
    /// client size from the hosting control when constructed.
    /// </summary>
    internal class ViewHostForm: Form, IView {
        private Document document;
        private BFoil activeFoil;
        private ViewMap2D viewMap;
        /// <summary>
        /// A fresh identifier for each host form instance.
        /// </summary>
        private readonly Guid viewGuid = Guid.NewGuid();
        private readonly Control hostingControl;
        private string viewName = "View2DControl";

        public ViewHostForm(Control hostingControl) {
            this.hostingControl= hostingControl;
            Location = hostingControl.Location;
            ClientSize = hostingControl.ClientSize;
            Visible = false;
        }

        #region IView Members

        public Guid ViewGuid {
            get {
                return viewGuid;
            }
        }

        public bool IsGraphicView {
            get {
                return true;
            }
        }

        public Document Document {
            get {
                return document;
            }
            set {
                document = value;
            }
        }

        public BFoil ActiveFoil {
            get {
                return activeFoil;
            }
            set {
                activeFoil = value;
            }
        }

        public IViewMap ViewMap {
            get {
                return viewMap;
            }
            set {
                // A value that is not a ViewMap2D is stored as null by the as cast.
                viewMap = value as ViewMap2D;
            }
        }

        public string ViewName {
            get {
                return viewName;
            }
            set {
                viewName = value;
            }
        }

        public Cad.CyGUI.Base.ICyPersistFormProps FormProps {
            get {
                return null;
            }
        }

        /// <summary>
        /// Reads the hosting control's timer, which stays null until InitUserInterAction has run or
        /// when the host is not a View2DControl.
        /// </summary>
        public System.Windows.Forms.Timer FormTimer {
            get {
                var hostingView = hostingControl as View2DControl;
                if (hostingView != null) {
                    return hostingView.formTimer;
                }
                return null;
            }
        }

        public ViewMapHookDelegate ViewMapHook {
            set {
            }
        }

        public Control HostingControl {
            get {
                return hostingControl;
            }
        }
        #endregion
    }
    #endregion
	}
}
