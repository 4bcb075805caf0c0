using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Cad.CyCore.Collections;
using Cad.CyCore.Groups;
using Cad.CyCore.Guides;
using Cad.CyCore.Measuring;
using Cad.CyCore.Serialization;
using Cad.CyCore.Settings;
using Cad.CyCore.Tools;
using Cad.CyCore.PlugIn;
using Cad.CyCore.Tools.MultiCopy;
using Cad.CyCore.V2D;
using Cad.CyCore.Views;
using Cad.CyGUI.Base;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyMath.Collections;
using Cad.CyUtil;
using Cad.CyUtil.Collections;
using Cad.CyUtil.IO;
using Cad.CyUtil.Win32;
using Cad.CyUtil.Windows.Forms;
using Cad.CyVisu.Files;
using Cad.CyVisu.Public;
using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
using Cad.CyCore.Graphics3D;
using Cad.CyCore.Text;
using Cad.CyCore.Editing.AssignProperties;
using Cad.CyCore.Resources;
using Cad.MiveTro.PlugIn;
using Cad.MiveTro;
using Cad.MiveTro.Settings;

namespace Cad.CyCore
{
	public delegate void NotifyPositionChanged(Point p);

	/// <summary>
	/// Summary description for ViewMap.
	/// </summary>
	public abstract class ViewMapGeo : IViewMapGeo
	{

		#region internals
		/// <summary>
		/// ZoomIn scales by this factor and ZoomOut by its inverse (1 / 1.4 ≈ 0.714), so one step
		/// in followed by one step out returns the view to the same scale.
		/// </summary>
		protected const double zoomFactor = 1.4;
		/// <summary> Schrittweite des verschiebens des Viewports via Cursorpfeiltaste in Pixel </summary>
		protected internal const int panStep = 20;

		protected Point currentMousePos = new Point(0, 0);

		protected IView                        view;
		protected ViewManGeo                   viewMan;
		protected Vector3                      lastPointDrawn = new Vector3(0, 0, 0);
		protected BFoil                        activeFoil;
		protected bool                         cursorCleared = true;
		protected SnapInfo                     cursorSnapInfo;
		protected ContainerControl             viewForm;
		protected BView                        viewFoil;

		protected bool dragStarting = false;
		protected Point   mousePos     = new Point();
		protected string  lastDragFileName;
		protected CyFileType lastDragFileType;
		protected const double dragThreshold = 3.0; // pixels 
		protected bool staticFoil = false;

		/// <summary>
		/// These are the default device coordinate limits. SetMinMaxDC overrides them and
		/// ResetMinMaxDC restores them.
		/// </summary>
		protected const int minDCPreset = -36384;
		protected const int maxDCPreset = 36384;
		protected int minDC = minDCPreset;
		protected int maxDC = maxDCPreset;

		public static Guid EditToolContextMenuID = new Guid("{5FEDAEB9-CEF7-4cd7-8BD9-E938489B5696}");

		/// <summary>
		/// Passed to a registered shortcut's handler so it can tell that it was started from a key
		/// press in a view.
		/// </summary>
		public static Guid RegisteredShortcutMenuID = new Guid("{5FEDAEB9-CEF7-4cd7-8BD9-E938489B5696}");

		/// <summary>
		/// These are checked before the built-in keys in OnKeyDown. A key registered here replaces
		/// the built-in action for that key.
		/// </summary>
		public static readonly BaseDictionary<Keys, ToolsData> RegisteredShortcuts = new BaseDictionary<Keys, ToolsData>();


		#endregion internals

		#region Types
		public delegate void AddingCustomTasksEventHandler(BaseObject baseObject, ContextMenuStrip contextMenu);
		#endregion Types

		#region Events
		/// <summary>
		/// This event is fired when the set of visible foils changes, i.e. when the user has changed the view property
		/// (hidden foils) and applied this property.
		/// </summary>
		public EventHandler VisibleFoilsChanged;

		/// <summary>
		/// This event is fired, when additional ContextMenuItems are declared for a BaseObjekt in OnMouseUp().
		/// It corresponds very closely to the ICustomTaskProvider-Interface, but is needed as long as Interfaces
		/// may not have Events.
		/// </summary>
		public event AddingCustomTasksEventHandler AddingAdditionalTasks;

		#endregion Events



		#region Construction and finalizing

		/// <summary>
		/// Initializes a new ViewMapGeo.
		/// </summary>
		/// <param name="view">The view containing this ViewMapGeo.</param>
		/// <param name="viewMan">The view manager to register the ViewMapGeo with.</param>
		public ViewMapGeo(IView view, ViewManGeo viewMan)
		{
			// viewForm is null when the view is not a ContainerControl, and ViewForm then returns
			// null as well.
			this.view = view;
			this.viewForm = this.view as ContainerControl;
			this.viewMan = viewMan;
			// The map registers itself with its view manager on creation. OnClosed removes it
			// again.
			this.viewMan.Add(this);
		}
		#endregion Construction and finalizing

		#region general

		/// <summary> Initializes the viewmap with minimum and maximum values in worldspace. </summary>
		/// param name="wcMin">minimum values in world space</param>
		/// param name="wcMax">maximum values in world space</param>			
		public abstract void InitViewMap(Vector3 wcMin, Vector3 wcMax);

		#endregion general

		#region Coordinate transformation tools

		/// <summary> converts device coordinates to world coordinates </summary>
		/// <param name="pixPoint"> device coordinates </param> 
		public abstract Vector3 DCtoWC(Point pixPoint);

		/// <summary> converts world coordinates to device coordinates </summary>
		/// <param name="worldPoint"> world coordinates	</param>
		public abstract Point   WCtoDC(Vector3 worldPoint);

		/// <summary>
		/// This method updates the view. Corresponds to IViewMap.UpdateView().
		/// </summary>
		/// <param name="reason">The reason for this update. Some update actions must
		/// only be performed for specific reasons.</param>
		/// <param name="viewMap">The view map to update.</param>
		public abstract void UpdateView(ViewUpdateReason reason, IViewMap viewMap);

		/// <summary>
		/// This method updates the view. Corresponds to IViewMap.UpdateView().
		/// Can be used for RedrawClient to force an additional updating iteration 
		/// so that the RedrawClient gets a redraw with the latest view matrix.
		/// </summary>
		/// <param name="reason">The reason for this update. Some update actions must
		/// only be performed for specific reasons.</param>
		/// <param name="viewMap">The view map to update.</param>
		/// <param name="graphics">The graphics in which to draw.</param> 
		public abstract void UpdateView(ViewUpdateReason reason, IViewMap viewMap, Graphics graphics);

			#endregion

		#region Handling of the view being drawn


		public abstract void OnPaint(object sender, PaintEventArgs e);

		public abstract void OnSizeChanged(object sender, EventArgs e);

		public virtual void Print()
		{
		}

		#endregion Handling of the view being drawn



		#region Handling of input from the mouse, the contextual menu and the keyboard

		/// <summary> 
		/// Method for snaping to a given point in world coordinates
		/// </summary>
		/// <param name="point"> point to be snaped to </param>
		/// <param name="snapInfo"> snapping constraints </param>
		public abstract bool   Snap(Vector3 point, SnapInfo snapInfo);

		/// <summary> 
		/// Method for finding an object graphics at a specified point in world coordinates
		/// </summary>
		/// <param name="point"> point where to look for objects </param>
		/// <param name="selectedObjects"> objects found at the given point </param>
		public abstract bool   SelectByPoint(Vector3 point, SelectionList selectedObjects);

		public abstract IMaterial MaterialUnderCursor(Point point, ref Transform3D texTrans);

		public abstract Ray    GetViewRay(Point pixPoint);

		public abstract Ray    GetViewRay(Vector3 worldPoint);
		internal void SetMinMaxDC(int minDC, int maxDC) { this.minDC = minDC; this.maxDC = maxDC; }
		internal void ResetMinMaxDC() { this.minDC = minDCPreset; this.maxDC = maxDCPreset; }

		public abstract void ZoomFactor(double factor, bool immediateUpdate);

		private void OnCopySelectionToFoilClick(object sender, EventArgs e)
		{
			this.ViewMan.ViewManDoc?.FireStartCopyingFoil(null);
		}

		public abstract void ShowAll();

		public abstract void PanStepX(int panStep, bool immediateUpdate);

		public abstract void PanStepY(int panStep, bool immediateUpdate);

		public Point   MousePos { get { return mousePos; } }

		public int[]   MinMaxDC { get { return new int[] { this.minDC, this.maxDC }; } }

		public abstract Image GetImage(Int32 width, int height);

		protected void OpenFrontView()
		{
			// Does nothing when nothing is selected. Otherwise the first selected object must
			// implement IFrontViewRepresentable, or the cast throws.
			if (ViewMan.ViewManDoc.SelectedObjects.Count == 0) return;

			ViewManFrontView viewMan = new ViewManFrontView(Matrix4.identityMatrix, this.ViewMan.ViewManDoc);
			View2DProperties viewProps = new View2DProperties(false);
			IFrontViewRepresentable baseObject = (IFrontViewRepresentable)this.ViewMan.ViewManDoc.SelectedObjects[0];

			// The object is deselected before the new front view shows it.
			this.ViewMan.ViewManDoc.SelectedObjects[0].IsSelected = false;

			viewProps.ObjectName = ResourceHelper.GetString("strFrontView");
			BViewFront2D viewFrom2D = new BViewFront2D(null, this.ViewMan.ViewManDoc, "FrontViewForm", new WorkingPlane(baseObject.PlaneName));
			viewProps.Scale = 50.0;
			viewFrom2D.DisplayObjectsList.Add(baseObject);
			viewFrom2D.Properties.Add(viewProps);
			Application.DocManager.NewCustomView(this.ViewMan.ViewManDoc, viewMan, viewFrom2D, null, null);
			viewFrom2D.InsertDisplayList();
		}


		/// <summary>
		/// Method to be invoked upon key down events
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">Event arguments</param>
		public virtual void OnKeyDown(object sender, KeyEventArgs e)
		{
			// ToolStack can return null after showing an error message (see the ToolStack
			// property).
			ToolStack toolStack = this.ToolStack; // shortcut

			// A registered shortcut handles the key only when it has a handler and the view form
			// is visible. In every other case the key falls through to the built-in handling
			// below.
			if (RegisteredShortcuts.Count > 0 && RegisteredShortcuts.ContainsKey(e.KeyCode))
			{
				ToolsData td = RegisteredShortcuts[e.KeyCode];
				// No actions via registered shortcuts if this view isn't visible
				if (td != null && td.ToolClickHandler != null && ViewForm.Visible)
				{
					// A shortcut limited to 2D views is swallowed in other views. It neither runs
					// nor reaches the switch.
					if (td.SupportView2DOnly && !(this is ViewMap2D)) return;
					td.ToolClickHandler(View, RegisteredShortcutMenuID);
					return;
				}
			}


			// The keys handled here do not reach the tool stack, except Escape while a tool is
			// active. Any other key goes to the tool stack through the default branch.
			switch (e.KeyCode)
			{
				case Keys.Home:
					ZoomAll();
					break;

				case Keys.Add:
				case Keys.Oemplus:
					ZoomIn();
					break;

				case Keys.Subtract:
				case Keys.OemMinus:
					ZoomOut();
					break;

				case Keys.Multiply:
					// currentMousePos is the last position recorded by OnMouseMove, so the zoom
					// centres on where the mouse was last seen over this view.
					Vector3 worldPointAtCursor = DCtoWC(currentMousePos);
					ZoomInAtCursorPos(worldPointAtCursor);
					break;

				case Keys.Divide:
					Vector3 worldPointAtCursor2 = DCtoWC(currentMousePos);
					ZoomOutAtCursorPos(worldPointAtCursor2);
					break;

				case Keys.NumPad0:
					ZoomAll();
					break;

				case Keys.Left:
				case Keys.NumPad4:
					PanLeft();
					break;

				case Keys.Right:
				case Keys.NumPad6:
					PanRight();
					break;

				case Keys.Up:
				case Keys.NumPad8:
					PanUp();
					break;

				case Keys.Down:
				case Keys.NumPad2:
					PanDown();
					break;

				case Keys.Escape:
					// With an active tool, Escape goes to that tool. Without one, it clears the
					// selection.
					if (!toolStack.IsEmpty)
					{
						toolStack.OnKeyDown(sender, e, this);
					}
					else
					{
						// Deselect all objects if no tool is active
						View.Document.SelectObjects(null, true);
					}
					break;

				case Keys.D:
					Measuring.Measuring.OnMeasuringHow1Click(View);
					break;

				case Keys.H:
					Guides.Guides.OnGuideHow2Click(view, "GuideLine");
					break;

				case Keys.G:
					{
						Guides.Guides.OnGuideHow1Click(view, "GuideLine");
						break;
					}
					
				case Keys.P:
					{
						Guides.Guides.OnGuideHow8Click(view, "GuideLine");
						break;
					}
				case Keys.C:
					// The copy is pasted straight away through this view. Nothing happens when
					// nothing is selected.
					if (View.Document.SelectedObjects.Count > 0) {
						View.Document.CopySelection();
						View.Document.Paste(view,true);
						break;
					}
					break;
				case Keys.R:
					if (View.Document.SelectedObjects.Count > 0) {
						View.Document.MoveSelection(view,true);
						break; 
					}
					break;

				default:
					toolStack.OnKeyDown(sender, e, this);
					break;
			}
		}

		/// <summary>
		/// Method to be invoked upon the user pressing an arrow key within a view f.i.
		/// </summary>
		/// <param name="keyData">
		/// One of the <see cref="System.Windows.Forms.Keys"/> values that represents the key that was pressed.
		/// </param>
		/// <returns>true if the key was processed else false</returns>
		public virtual bool ProcessDialogKey(Keys keyData)
		{
			// The arrow keys are handled here and true is returned, so Windows Forms does not use
			// them to move the focus. The NumPad equivalents are handled only in OnKeyDown.
			switch (keyData)
			{
				case Keys.Left:
					this.PanLeft();
					return true;
				case Keys.Right:
					this.PanRight();
					return true;
				case Keys.Up:
					this.PanUp();
					return true;
				case Keys.Down:
					this.PanDown();
					return true;
			}
			return false; // keyData is not supported
		}

		/// <summary>
		/// Method to be invoked upon key up events
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">Event arguments</param>
		public virtual void OnKeyUp(object sender, KeyEventArgs e)
		{
			// Dispatch event to the tool stack
			ToolStack.OnKeyUp(sender, e, this);
		}

		#endregion Handling of input from the mouse, the contextual menu and the keyboard

		#region Event handling methods

		public virtual void OnActivated(object sender, EventArgs e)
		{
		}

		public virtual void OnDeactivated(object sender, EventArgs e)
		{
		}

		public virtual void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
		{
		}

		/// <summary>
		/// Method to be invoked when a view closes
		/// </summary>
		/// <param name="sender">sender object</param> 
		/// <param name="e">event arguments</param> 
		public virtual void OnClosed(object sender, EventArgs e)
		{
			// The order matters. Tools are told first, then the manager is disabled and emptied,
			// derived resources are disposed, and the map is unregistered last.
			this.ToolStack.NotifyViewClosed(this);

			this.viewMan.Disable(true);

			this.viewMan.RemoveAllObjects(false);

			// Dispose derived classes of ViewMapGeo too
			IDisposable disposable = this as IDisposable;
			// Derived classes that implement IDisposable are disposed here. The base class does
			// not implement it.
			if (disposable != null)
			{
				disposable.Dispose();
			}

			this.viewMan.Remove(this); 
		}

		/// <summary>
		/// Method to be invoked when a view is visible or is hidden
		/// </summary>
		/// <param name="sender">sender object</param> 
		/// <param name="e">event arguments</param>
		public virtual void OnVisibleChanged(object sender, EventArgs e)
		{
			// Only a Form sender is handled. Any other sender leaves freezing and the stored
			// visibility unchanged.
			Form viewForm = sender as Form;
			if (viewForm == null)
				return;

			if (viewMan != null)
			{
				// A hidden view freezes its manager, and showing it again unfreezes the manager.
				if (viewForm.Visible)
					viewMan.UnFreeze();
				else
					viewMan.Freeze();
			}
			if (view != null)
			{
				// Keeps the persisted form state in line with the actual visibility.
				view.FormProps.FormProps.Visible = viewForm.Visible;
			}
		}

		/// <summary>
		/// Method to be invoked upon mouse entering a view
		/// </summary>
		/// <param name="sender">sender object</param> 
		/// <param name="e">event arguments</param> 
		public virtual void OnMouseEnter(object sender, EventArgs e)
		{
			// Dispatch event to the tool stack
			ToolStack.OnMouseEnter(sender, e, this);
		}

		/// <summary>
		/// Method to be invoked upon mouse leaving a view
		/// </summary>
		/// <param name="sender">sender object</param> 
		/// <param name="e">event arguments</param> 
		public virtual void OnMouseLeave(object sender, EventArgs e)
		{
			// Dispatch event to the tool stack
			ToolStack.OnMouseLeave(sender, e, this);
		}

		/// <summary> Method to be invoked upon mouse move events </summary>
		/// <param name="sender">sender object</param> 
		/// <param name="e">event arguments</param> 
		public virtual void OnMouseMove(object sender, MouseEventArgs e)
		{
			// Shortcut to the current tool stack
			ToolStack toolStack = this.ToolStack;

			// Mouse input is ignored entirely while the view manager is disabled.
			if ((viewMan != null) && !viewMan.ViewManagerEnabled)
				return;

			// Dispatch event to the tool stack
			toolStack.OnMouseMove(sender, e, this);

			// Update current mouse position
			currentMousePos.X = e.X;
			// The position is stored after dispatching. While a tool handles the move,
			// currentMousePos still holds the previous position.
			currentMousePos.Y = e.Y;
		}

		public virtual void OnMouseDown(object sender, MouseEventArgs e)
		{
			// Shortcut to the current tool stack
			ToolStack toolStack = this.ToolStack;

			if ((viewMan != null) && !viewMan.ViewManagerEnabled)
				return;

			// With no active tool, a left click pushes a multi-select tool and a middle click
			// pushes a rectangle-select tool with panning. A right click pushes nothing.
			if (toolStack.IsEmpty)
			{
				if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Middle)
				{
					if (e.Button == MouseButtons.Left)
						toolStack.Push(new ToolSelect(view.Document,
							ToolSelect.BehaviourFlags.MultiSelect), true);

					else if (e.Button == MouseButtons.Middle)
						toolStack.Push(new ToolSelect(view.Document,
							ToolSelect.BehaviourFlags.RectSelect |
							ToolSelect.BehaviourFlags.PanMode), true);
				}
			}

			// Dispatch event to the tool stack
			toolStack.OnMouseDown(sender, e, this);
		}

		public virtual void OnMouseUp(object sender, MouseEventArgs e,
			ContextMenuStrip contextMenu)
		{
			if ((viewMan != null) && !viewMan.ViewManagerEnabled)
				return;

			// context menu
			if (e.Button == MouseButtons.Right && contextMenu != null)
			{
				// <VIEW TYPE>
				ICustomTaskProvider taskProvider = viewFoil as ICustomTaskProvider;
				if (taskProvider != null)
				{
					CustomTaskList customTasks = new CustomTaskList();
					if (taskProvider.AddCustomTasks(customTasks))
					{
						foreach (CustomTask task in customTasks)
							ContextMenuAddItem(contextMenu, task.Text, task.OnClick, null, null, task.Shortcut);

						contextMenu.Items.Add(new ToolStripSeparator());
					}
				}
				// </VIEW TYPE> 

				// <FOIL 2D> 
				ToolStripItemCollection itemCollection = contextMenu.Items;
				// When objects are selected, the view commands go into a submenu so the top level
				// stays free for object commands.
				if (view.Document.SelectedObjects.Count > 0)
				{
					var objectsMenu = new ToolStripMenuItem(Strings.mnuToolView);
					contextMenu.Items.Add(objectsMenu);
					itemCollection = objectsMenu.DropDownItems;
				}

				ToolStripMenuItem propertiesMenu = new ToolStripMenuItem(Strings.mnuVisibilities);
				propertiesMenu.Click += this.OnCmdViewVisibilities;
				itemCollection.Add(propertiesMenu);

				propertiesMenu = new ToolStripMenuItem(Strings.mnuCopyVisibilities);
				propertiesMenu.Click += this.OnCmdViewCopyVisibilities;
				itemCollection.Add(propertiesMenu);

				propertiesMenu = new ToolStripMenuItem(Strings.mnuProperties);
				propertiesMenu.Click += this.OnCmdViewProperties;
				itemCollection.Add(propertiesMenu);
				// </FOIL 2D> 

				// <OBJECT GROUPS>
				bool objectGroupSelected = false;
				// One selected object group is enough to offer the ungroup command.
				foreach (var o in view.Document.SelectedObjects)
					if (o is BBaseObjectGroup) objectGroupSelected = true;

				if (objectGroupSelected)
					ContextMenuAddItem(contextMenu, Strings.menuDeleteObjectGroup,
						  new EventHandler(this.cmdViewDelObjGrp), null, null, null);
				// </OBJECT GROUPS>
			}
		}

		/// <summary>
		/// Method to be invoked upon mouse wheel events. Depending on the modifier keys
		/// and the input settings the view is zoomed or panned.
		/// </summary>
		/// <param name="sender">sender object</param> 
		/// <param name="e">event arguments</param> 
		public virtual void OnMouseWheel(object sender, MouseEventArgs e)
		{
			// Shortcut to the current tool stack
			ToolStack toolStack = this.ToolStack;

			// The active tool gets the wheel unless Alt is pressed
			if (!toolStack.IsEmpty && toolStack.Peek().IsProcessingMouseWheel && (Form.ModifierKeys & Keys.Alt) == 0)
			{
				toolStack.OnMouseWheel(sender, e, this);
				return;
			}

			Point cursorPos = new Point(e.X, e.Y);
			// The world point is computed before any zoom, so the zoom keeps this point under the
			// cursor.
			Vector3 worldPointAtCursor = DCtoWC(cursorPos);

			// Ctrl+Shift pans vertically, or zooms at the cursor when OldZoom is set. Ctrl alone
			// zooms around the view. Shift pans horizontally. No modifier zooms at the cursor, or
			// pans vertically when OldZoom is set. So OldZoom swaps the roles of plain wheel and
			// Ctrl+Shift+wheel.
			if ((Form.ModifierKeys & Keys.Control) != 0)
			{
				if ((Form.ModifierKeys & Keys.Shift) != 0)
				{
					if (!Application.Settings.Input.OldZoom)
					{
						// A positive delta means the wheel was turned away from the user.
						if (e.Delta > 0)
							PanUp();
						else
							PanDown();
					}
					else
					{
						if (e.Delta > 0)
							ZoomInAtCursorPos(worldPointAtCursor);
						else
							ZoomOutAtCursorPos(worldPointAtCursor);
					}
				}
				else
				{
					if (e.Delta > 0)
						ZoomIn();
					else
						ZoomOut();
				}
			}
			else if ((Form.ModifierKeys & Keys.Shift) != 0)
			{
				if (e.Delta > 0)
					PanLeft();
				else
					PanRight();
			}
			else if (!Application.Settings.Input.OldZoom)
			{
				if (e.Delta > 0)
					ZoomInAtCursorPos(worldPointAtCursor);
				else
					ZoomOutAtCursorPos(worldPointAtCursor);
			}
			else
			{
				if (e.Delta > 0)
					PanUp();
				else
					PanDown();
			}
		}

		#endregion Event handling methods

		#region context menu Methods

		/// <summary>
		/// Appends the object, clipboard and edit commands after whatever the menu already holds.
		/// </summary>
		protected void CompleteContextMenu(ContextMenuStrip contextMenu)
		{
			// Object commands
			if (view.Document.SelectedObjects.Count > 0)
			{
				// Properties
				contextMenu.Items.Add("-");
				// Object-specific entries are offered only for a single selection. A multiple
				// selection gets only the foil entry and the default task.
				if (view.Document.SelectedObjects.Count == 1)
				{
					BaseObject selectedObject = view.Document.SelectedObjects[0] as BaseObject;

					// A selected object that is not a BaseObject ends the menu here. The separator
					// has already been added and the clipboard commands are not added.
					if (selectedObject == null) return;

					// <ASSIGN PROPERTIES>
					ContextMenuAddItem(contextMenu, Strings.mnuToolAssignProperties,
						new EventHandler(this.OnAssignPropertiesClick));
					// </ASSIGN PROPERTIES>

					// <MULTI COPY> 
					if (selectedObject.IsMutableBy(Modifications.Copy))
						ContextMenuAddItem(contextMenu, Strings.mnuToolMultiCopy,
							new EventHandler(this.OnMultiCopyClick));
					// </MULTI COPY>

					// <EDIT ITEM TEXT> 
					IItemTextProvider itemTextProvider = selectedObject as IItemTextProvider;
					if (itemTextProvider != null)
						ContextMenuAddItem(contextMenu, Strings.mnuToolEditItemText,
							new EventHandler(this.OnEditItemTextClick));
					// </EDIT ITEM TEXT>

					contextMenu.Items.Add(new ToolStripSeparator());

					// <EDIT TOOLS> 
					bool addedEditTools = false;
					// Each registered edit tool whose type filter matches gets an entry tagged
					// with its data. OnEditToolClick reads that tag back.
					foreach (EditToolsData etd in Application.RegisteredEditTools)
					{
						if (etd.TypeFilter.Matches(selectedObject))
						{
							ContextMenuAddItem(contextMenu, etd.ToolName,
								OnEditToolClick, null, etd);
							addedEditTools = true;
						}
					}
					if (addedEditTools) contextMenu.Items.Add(new ToolStripSeparator());
					// </EDIT TOOLS> 

					// <ADDITIONAL TASKS>
					if (AddingAdditionalTasks != null)
						AddingAdditionalTasks(selectedObject, contextMenu);
					// </ADDITIONAL TASKS>

					// <OBJECT TYPE>
					// BaseObjectFeature's own context menu items ...
					ICustomTaskProvider taskProvider = selectedObject as ICustomTaskProvider;
					if (taskProvider != null)
					{
						CustomTaskList customTasks = new CustomTaskList();
						if (taskProvider.AddCustomTasks(customTasks))
						{
							foreach (CustomTask task in customTasks)
								ContextMenuAddItem(contextMenu, task.Text, task.OnClick, null, null,
								   (Keys)task.Shortcut);
						}
					}
					cmdViewFoil2D(contextMenu);


					IDefaultTaskCustomizer defaultTaskCustomizer = selectedObject as IDefaultTaskCustomizer;

					// An object may replace the default "Properties" entry with its own text and
					// handler.
					if (defaultTaskCustomizer != null)
						ContextMenuAddItem(contextMenu, defaultTaskCustomizer.DefaultTaskMenuEntryText,
							new EventHandler(defaultTaskCustomizer.OnDefaultTask));
					else
						ContextMenuAddItem(contextMenu, Strings.mnuDefaultTaskText,
							new EventHandler(this.OnPropertiesClick));
					// </OBJECT TYPE>
				}
				else
				{
					cmdViewFoil2D(contextMenu);

					ContextMenuAddItem(contextMenu, Strings.mnuDefaultTaskText,
						new EventHandler(this.OnPropertiesClick));
				}

				// </OBJECTS FOIL ASSIGMENT> 
				contextMenu.Items.Add(new ToolStripSeparator());
				ContextMenuAddItem(contextMenu, Strings.mnuCopySelectionToFoil,
					new EventHandler(this.OnCopySelectionToFoilClick));
				// </OBJECTS FOIL ASSIGMENT> 

				contextMenu.Items.Add(new ToolStripSeparator());
			}
			// Section views get no cut, copy, delete or paste entries. The clipboard entries are
			// disabled rather than hidden when there is nothing to act on.
			if (!(this.viewMan is ViewManSection))
			{
				bool objectSelected = (view.Document.SelectedObjects.Count > 0);
				ContextMenuAddItem(contextMenu, Strings.strCut,
					new EventHandler(this.OnCutClick), ResourceHelper.LoadBitmap("imgCut16"), null,
					Keys.X | Keys.Control, objectSelected);
				ContextMenuAddItem(contextMenu, Strings.strCopy,
					new EventHandler(this.OnCopyClick), ResourceHelper.LoadBitmap("imgCopy16"), null,
					Shortcut.CtrlC, objectSelected);
				ContextMenuAddItem(contextMenu, Strings.strDelete,
					new EventHandler(this.OnDeleteClick), ResourceHelper.LoadBitmap("imgDelete16"), null,
					Shortcut.Del, objectSelected);
				ContextMenuAddItem(contextMenu, Strings.strPaste,
					new EventHandler(this.OnPasteClick), ResourceHelper.LoadBitmap("imgPaste16"), null,
					Shortcut.CtrlV, Application.CopyBuffer.Count > 0);
			}
		}

		/// <summary>
		/// Helper method to ease adding items to a context menu.
		/// </summary>
		/// <param name="item">Context menu to add the item to.</param>
		/// <param name="text">Text of the menu item.</param>
		/// <param name="eventHandler">Event handler for the <code>Click</code>
		/// event of the menu item.</param>
		/// <param name="image">Image to display with the menu item.</param>
		/// <param name="tag">Tag value to associate with the menu item.</param>  
		public static void ContextMenuAddItem(object item, string text,
			EventHandler eventHandler, Image image = null, object tag = null,
			Enum shortCut = null, bool enabled = true, int position = -1)
		{
			// The text "-" adds a separator. The handler, image, tag, shortcut and enabled
			// arguments are then ignored.
			ToolStripItem menuItem = null;
			if (text != "-")
			{
				menuItem = (image != null)
					? new ToolStripMenuItem(text, image) : new ToolStripMenuItem(text);

				if (eventHandler != null) menuItem.Click += eventHandler;
				if (tag != null) menuItem.Tag = tag;

				menuItem.Enabled = enabled;

				// Keys and Shortcut are both cast to Keys. Any other enum, or null, leaves the
				// item without a shortcut.
				if (shortCut is Keys || shortCut is Shortcut)
				{
					var mii = (ToolStripMenuItem)menuItem;
					mii.ShortcutKeys = (Keys)shortCut;
					// Builds the display text from the localized Ctrl name and the remaining key.
					// For example, Ctrl+X shows as the Ctrl text, "+" and "X".
					if (mii.ShortcutKeys.HasFlag(Keys.Control))
					{
						Keys key = mii.ShortcutKeys;
						// Removing the Control bit leaves only the key itself, for example Keys.X
						// from Keys.X | Keys.Control.
						key -= (int)Keys.Control; // This is used to get the actual key stroke without Control defined

						mii.ShortcutKeyDisplayString = Strings.strCTRLLocalized + "+" + key.ToString();
					}
					// Delete and Insert get localized display texts. Other keys without Ctrl keep
					// the default text.
					if (mii.ShortcutKeys == Keys.Delete)
						mii.ShortcutKeyDisplayString = Strings.strDELLocalized;

					if (mii.ShortcutKeys == Keys.Insert)
						mii.ShortcutKeyDisplayString = Strings.strINSLocalized;
				}
			}
			else
			{
				menuItem = new ToolStripSeparator();
			}

			// A negative position appends and any other position inserts. A target that is neither
			// a ContextMenuStrip nor a ToolStripMenuItem leaves the item unattached.
			ContextMenuStrip contextMenu = item as ContextMenuStrip;
			if (contextMenu != null)
			{
				if (position < 0)
					contextMenu.Items.Add(menuItem);
				else
					contextMenu.Items.Insert(position, menuItem);
			}
			else
			{
				ToolStripMenuItem parentItem = item as ToolStripMenuItem;
				if (parentItem != null)
				{
					if (position < 0)
						parentItem.DropDownItems.Add(menuItem);
					else
						parentItem.DropDownItems.Insert(position, menuItem);
				}
			}
		} // ContextMenuAddItem() 

		/// <summary>
		/// Helper method to ease adding items to a context menu.
		/// </summary>
		/// <param name="item">Context menu to add the item to.</param>
		/// <param name="text">Text of the menu item.</param>
		/// <param name="eventHandler">Event handler for the <code>Click</code>
		/// event of the menu item.</param>
		/// <param name="image">Image to display with the menu item.</param>
		/// <param name="tag">Tag value to associate with the menu item.</param> 
		public static void ToolStripMenuItemAddItem(ToolStripMenuItem parentItem
			, string text, EventHandler eventHandler, Image image = null, object tag = null,
			Shortcut shortCut = Shortcut.None, bool enabled = true)
		{
			ToolStripMenuItem item = (image != null)
				? new ToolStripMenuItem(text, image) : new ToolStripMenuItem(text);

			if (eventHandler != null) item.Click += eventHandler;
			if (tag != null) item.Tag = tag;

			item.Enabled = enabled;

			// The Shortcut is mapped to Keys through its numeric value.
			item.ShortcutKeys = (Keys)shortCut;

			parentItem.DropDownItems.Add(item);

		} // ContextMenuAddItem() 

		#endregion context menu Methods 

		#region context-menu cmd handlers

		/// <summary>
		/// The tag set in CompleteContextMenu identifies which edit tool was chosen.
		/// </summary>
		private void OnEditToolClick(object sender, EventArgs e)
		{
			ToolStripMenuItem mi = sender as ToolStripMenuItem;
			if (mi == null) return;

			EditToolsData etd = mi.Tag as EditToolsData;
			if (etd == null) return;

			etd.ToolClickHandler(view, EditToolContextMenuID);
		}

		/// <summary>
		/// Offers the foil assignment dialog only when at least one selected object is neither
		/// view- nor foil-specific and the selection lies on exactly one foil.
		/// </summary>
		private void cmdViewFoil2D(ContextMenuStrip ctx)
		{
			Document doc = view.Document;
			if (doc == null) return;
			if (doc.SelectedObjects.Count == 0) return;

			doc.GetSelectableFoils();

			bool assignable = false;
			foreach (IBaseObject selectedObject in doc.SelectedObjects)
			{
				if (selectedObject.IsViewSpecific == false && selectedObject.IsFoilSpecific == false)
				{
					assignable = true;
					break;
				}
			}

			BaseObjectCollList foils = doc.SelectedObjects.GetObjectFoils();

			if (!assignable) return;
			if (foils == null) return;
			if (foils.Count != 1) return;

			ContextMenuAddItem(ctx, Strings.mnuChangeObjectFoilDialog,
				new EventHandler(OnChangeObjectFoilDialogClick), null, null, null);
		}
		#endregion context-menu cmd handlers

		public virtual void OnDoubleClick(object sender, EventArgs e)
		{
			ToolStack.OnDoubleClick(sender, e, this);
		}
		#region Events
		/// <summary>
		/// Method to be invoked upon drag drop events.  The drag drop operation
		/// is done by opening a part  file which gets added to the document.
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">Event arguments</param>
		public virtual void OnDragDrop(object sender, DragEventArgs e)
		{
			ToolStack toolStack = this.ToolStack; // shortcut

			// The drop relies on the file name and type cached in OnDragEnter. The drop data
			// itself is not read again.
			if (!string.IsNullOrEmpty(lastDragFileName) && lastDragFileType != CyFileType.Undefined)
				this.StartInsertionTool(lastDragFileName, this.lastDragFileType, e.KeyState);
		}

		/// <summary>
		/// Method to be invoked upon drag and drop events.  If the drag drop fails then
		/// the drag and drop effects will be reset.
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">Event arguments</param>
		public virtual void OnDragEnter(object sender, DragEventArgs e)
		{
			// Copy is the only effect offered, and only for existing files of a supported type.
			string fileName = GetDragDropFileName(e.Data);
			if (IsDropableFile(fileName))
				e.Effect = DragDropEffects.Copy;
			else
				e.Effect = DragDropEffects.None;

			if (string.IsNullOrEmpty(fileName))
			{
				lastDragFileName = null;
				lastDragFileType = CyFileType.Undefined;
				return;
			}

			ToolStack toolStack = ToolStack;
			// A different file dragged in while a placement tool is active aborts that tool. The
			// same file, compared case-insensitively, keeps it.
			if (!toolStack.IsEmpty)
			{
				Type holderType = toolStack.Peek().GetType();
				if (ToolPlaceObject.SpecializedToolTypes.ContainsValue(holderType))
				{
					if (string.Compare(fileName, lastDragFileName, true) != 0)
						toolStack.Pop(Tool.Result.Abort);
				}
			}


			lastDragFileName = fileName;
			// The type is cached for OnDragDrop. A file of no known type leaves it Undefined, and
			// the drop is then ignored.
			lastDragFileType = IOManager.GetTypeOfFile(fileName);
		}

		/// <summary>The first file of dropped file data, else null.</summary>
		private static string GetDragDropFileName(IDataObject data)
		{
			string[] files = data?.GetData(DataFormats.FileDrop) as string[];
			return files != null && files.Length > 0 ? files[0] : null;
		}

		/// <summary>
		/// Method to be invoked upon drag and drop leave events.
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">Event arguments</param>
		public virtual void OnDragLeave(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Method to be invoked upon drag and drop over events.
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">Event arguments</param>
		public virtual void OnDragOver(object sender, DragEventArgs e)
		{
		}

		/// <summary>
		/// Method to be invoked to give feedback as to what the dropped object is.
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">Event arguments</param>
		public virtual void OnDragGiveFeedback(object sender, GiveFeedbackEventArgs e)
		{
		}

		/// <summary>
		/// Method to be invoked to query the contination of drag and drop.
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">Event arguments</param>
		public virtual void OnQueryContinueDrag(object sender, QueryContinueDragEventArgs e)
		{
		}

		public virtual void OnFormTimer(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Method to be invoked upon printout events.  This method specifies
		/// that everything is completed previously therefore the cancel property is
		/// set to true.
		/// </summary>
		/// <param name="sender">sender object</param>
		/// <param name="e">event arguments</param>
		public virtual void OnPrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
		{
			// Setting Cancel stops printing at this page.
			e.Cancel = true;
		}

		#endregion Events

		#region Commands

		public virtual void RotateViewLeft(object sender, int elapsedTime)
		{
		}

		public virtual void RotateViewRight(object sender, int elapsedTime)
		{
		}

		public virtual void RotateViewUp(object sender, int elapsedTime)
		{
		}

		public virtual void RotateViewDown(object sender, int elapsedTime)
		{
		}

		public virtual void MoveViewLeft(object sender, int elapsedTime)
		{
		}
		public virtual void MoveViewRight(object sender, int elapsedTime)
		{
		}
		public virtual void MoveViewUp(object sender, int elapsedTime)
		{
		}
		public virtual void MoveViewDown(object sender, int elapsedTime)
		{
		}
		public virtual void MoveViewForward(object sender, int elapsedTime)
		{
		}
		public virtual void MoveViewBack(object sender, int elapsedTime)
		{
		}
		#endregion Commands

		#region Public properties
		/// <summary>
		/// Returns the currently installed tool stack.
		/// </summary>
		public virtual ToolStack ToolStack
		{
			get
			{
				try
				{
					return View.Document.ToolStack;
				}
				catch (Exception exp)
				{
					// Any failure while reaching the document's tool stack is shown to the user
					// and turned into a null result.
					MessageBox.Show(exp.Message);
					return null;
				}
			}
		}

		/// <summary>
		/// Returns the view referenced by this view map.
		/// </summary>
		public virtual IView View
		{
			get
			{
				return view;
			}
		}

		/// <summary>
		/// Returns the form representing the view.
		/// </summary>
		public virtual System.Windows.Forms.ContainerControl ViewForm
		{
			get
			{
				return viewForm;
			}
		}

		/// <summary>
		/// Returns the current view manager.
		/// </summary>
		public virtual ViewMan ViewMan
		{
			get
			{
				return viewMan;
			}
		}

		/// <summary>
		///  Get/set the ViewFoil associated with this view frame. Currently only used in ViewMapFront2D
		/// </summary>
		public BView ViewFoil
		{
			get
			{
				return viewFoil;
			}
			set
			{
				if (value != viewFoil)
				{
					viewFoil = value;
				}
			}
		}

		public virtual BFoil ActiveFoil
		{
			get
			{
				return activeFoil;
			}
			set
			{
				activeFoil = value;
			}
		}

		public virtual bool AllowsOnlyActiveFoilObjects
		{
			// The base class never restricts objects to the active foil, and setting this property
			// has no effect.
			get { return false; }
			set { }
		}

		public virtual bool IsValid(IViewMapGeo startViewMap, Tool tool)
		{
			return true;
		}
		#endregion Public properties

		#region Basic user interface methods (zoom, etc.)

		public virtual void ZoomIn()
		{
			ZoomFactor(zoomFactor, true);
		}

		public virtual void ZoomOut()
		{
			ZoomFactor(1.0 / zoomFactor, true);
		}

		public virtual void ZoomAll()
		{
			ShowAll();
		}

		#endregion Basic user interface methods (zoom, etc.)

		#region Selection
		/// <summary> 
		/// Method for finding an object graphics at a specified region in world coordinates
		/// </summary>
		/// <param name="selectionRect"> coordinates of selection rectangle where to look for objects</param>
		/// <param name="selectedObjects"> objects found in the given rect </param>
		public virtual bool SelectByRect(BBox2 selectionRect, SelectionList selectedObjects)
		{
			return false;
		}

		public virtual BaseObjectCollList ObjectsUnderCursor(Point point, ObjectDetectionArgs args)
		{
			return null;
		}

		public virtual BaseObjectCollList ObjectsUnderCursor(Vector3 point, ObjectDetectionArgs args)
		{
			return null;
		}

		public virtual IBaseObject ObjectUnderCursor(Point point, ObjectDetectionArgs args)
		{
			return null;
		}

		public virtual IBaseObject ObjectUnderCursor(Vector3 point, ObjectDetectionArgs args)
		{
			return null;
		}

		/// <summary>
		/// Returns the objects which are intersected by a line
		/// </summary>
		/// <param name="line">The line used to test for intersection</param>
		/// <param name="filterType">An optional type-filter for the objects to be returned. null is allowed</param>
		public virtual BaseObjectCollList ObjectsIntersectedByLine(Line3 line, Type filterType)
		{
			return null;
		}

		#endregion

		#region Drag&Drop-Stuff
		public virtual bool IsDropableFile(string fileName)
		{
			if (string.IsNullOrEmpty(fileName)) return false;
			if (!System.IO.File.Exists(fileName)) return false;

			// The fixed file types are checked first, then every registered category's register.
			// The file must also exist.
			if (IOManager.IORegistry[CyFileType.CgfList].IsSupportedFileType(fileName)
				|| IOManager.IORegistry[CyFileType.SignalFile].IsSupportedFileType(fileName)
				|| IOManager.IORegistry[CyFileType.MaterialFile].IsSupportedFileType(fileName)
				|| IOManager.IORegistry[CyFileType.TextureFile].IsSupportedFileType(fileName)
				|| IOManager.IORegistry[CyFileType.GrpFile].IsSupportedFileType(fileName)
			   )
				return true;


			foreach (IFileTypeCategory fileTypeCategory in IOManager.IOCategories)
				if (fileTypeCategory.IORegister.IsSupportedFileType(fileName))
					return true;

			return false;
		}
		/// <summary>
		/// Diese Methode sagt der Interaction-Stack, wo der Maustaste gerade gedrückt ist
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="fileType"></param>
		public virtual void StartInsertionTool(string fileName, CyFileType fileType, int keyState)
		{
			ToolStack toolStack = ToolStack;

			// Materials and textures are applied to the construction element under the current
			// cursor position. Other types start a placement tool.
			if (fileType == CyFileType.MaterialFile || fileType == CyFileType.TextureFile)
			{
				// The cursor is read from the screen and converted to view coordinates, because
				// the caller passes no position.
				System.Drawing.Point mousePos = this.viewForm.PointToClient(Cursor.Position);

				ObjectDetectionArgs odArgs = new ObjectDetectionArgs();
				odArgs.IncludeTypes.Add(typeof(BConstructionalElement));

				BaseObject baseObject = this.ObjectUnderCursor(mousePos, odArgs) as BaseObject;
				if (baseObject != null)
				{
					Transform3D texTrans = null;
					IMaterial newMaterial = MaterialUnderCursor(mousePos, ref texTrans);
					// Nothing is replaced when no material is found at that point.
					if (newMaterial == null)
						return;

					if (fileType == CyFileType.MaterialFile)
					{
						IMaterial material = SceneManager.LoadMaterial(fileName);
						if (material != null)
						{
							baseObject.Document.ReplaceMaterialOnBaseObject(baseObject, newMaterial, material,
							  odArgs.HitPosition, null, null, true, true);

							// The loaded material is disposed once it has been applied. The
							// texture is not disposed.
							SceneManager.DisposeMaterial(material);
						}
					}
					else if (fileType == CyFileType.TextureFile)
					{
						ITexture texture = SceneManager.LoadTexture(fileName);
						if (texture != null)
						{
							// 8 is the Ctrl key state of a drag operation
							baseObject.Document.ReplaceTextureOnBaseObject(baseObject, newMaterial, texture,
							  odArgs.HitPosition, ((keyState & 8) == 8) ? false : true,
							  null, null, true, true);
						}
					}
				}
			}
			else
			{
				bool error = false;
				try
				{
					// This is the generic placement tool, used when no more specific tool is found
					// below.
					Type toolType = typeof(ToolPlaceObject);

					ISceneNode sceneNode = null;

					if (fileType == CyFileType.CgfList)
					{
						sceneNode = SceneManager.LoadSceneNode(fileName);
						if (sceneNode == null)
						{
							// A load failure is thrown so the catch below logs it and no tool is
							// pushed.
							throw new BaseInvalidOperationException(string.Format("Failed to load {0}!", fileName));
						}

						// The info chunk's object type selects the specialized tool category. An
						// unlisted type keeps the Unspecified category.
						foreach (FileChunk fc in sceneNode.NonVisualChunks)
						{
							if (fc.ChunkID == CadChunkIDs.CYG_CHUNK_ID_INFO)
							{
								CygFileInfo cygFileInfo = CygFile.DecodeInfoChunk(fc);
								if (cygFileInfo != null)
								{
									IFileTypeCategory category = FileTypeCategory.Unspecified;
									switch (cygFileInfo.ObjectType)
									{
										case CygObjectType._3dVisObject:
											category = IOManager.IOCategories[CyFileTypeSpecification.Physical3DObject];
											break;
										case CygObjectType.LaminaObject:
											category = IOManager.IOCategories[CyFileTypeSpecification.LaminaObject];
											break;
										case CygObjectType.ObstacleObject:
											category = IOManager.IOCategories[CyFileTypeSpecification.ObstacleObject];
											break;
										case CygObjectType.ProfileObject:
											category = IOManager.IOCategories[CyFileTypeSpecification.ProfileObject];
											break;
									}
									toolType = ToolPlaceObject.SpecializedToolTypes[category];
								}
							}

						}
					}
					else if (fileType == CyFileType.GrpFile)
					{
						// The first category that both supports the file and has a specialized
						// tool wins. If none matches, the generic tool type stays.
						foreach (IFileTypeCategory category in IOManager.IOCategories)
						{
							if (category.FileType == CyFileType.GrpFile &&
								ToolPlaceObject.SpecializedToolTypes.ContainsKey(category) &&
								category.IORegister.IsSupportedFileType(fileName))
							{
								toolType = ToolPlaceObject.SpecializedToolTypes[category];
								break;
							}
						}
					}
					else if (fileType == CyFileType.Custom)
					{
						foreach (IFileTypeCategory category in IOManager.IOCategories)
						{
							if (category.FileType == CyFileType.Custom &&
								ToolPlaceObject.SpecializedToolTypes.ContainsKey(category) &&
								category.IORegister.IsSupportedFileType(fileName))
							{
								toolType = ToolPlaceObject.SpecializedToolTypes[category];
								break;
							}
						}
					}

					// Any placement tool already on the stack is aborted, so only one placement
					// runs at a time.
					if (!toolStack.IsEmpty)
					{
						Type holderType = toolStack.Peek().GetType();
						if (ToolPlaceObject.SpecializedToolTypes.ContainsValue(holderType))
						{
							toolStack.Pop(Tool.Result.Abort);
						}
					}

					// Ctrl forces generic mesh placement even when a specialized tool was found.
					// Group files never take this path.
					if ((toolType == typeof(ToolPlaceObject) || ((Form.ModifierKeys & Keys.Control) != 0))
						&& fileType != CyFileType.GrpFile)
					{
						BMeshObject bmo = new BMeshObject(View.Document, sceneNode, fileName);
						error = bmo == null;
						Tool placeTool = new ToolPlaceObject(bmo, view.Document, view.ActiveFoil, ResourceHelper.GetString("strMeshObjectSingular"), Tool.ExclusiveMode.Exclusive);
						this.ToolStack.Push(placeTool, true);
					}
					else if (fileType == CyFileType.GrpFile)
					{
						PersistentObjectGroup group = null;
						// First try to find a specific loader for the type of group
						ObjectGroupLoader groupLoader = IOManager.IORegistry[CyFileType.GrpFile].FindLoaderByExtension(fileName) as ObjectGroupLoader;

						if (groupLoader != null)
							group = groupLoader.Load(fileName, true);

						if (group != null)
						{
							// Group objects need at least one base property set, so a default one
							// is added when none is registered.
							BasePropertiesCollList baseProps = Application.BaseProps
								.FindBasePropertiesList(typeof(BBaseObjectGroup), 0);
							if (baseProps.Count == 0)
								baseProps.Add(new BaseObjectGroupProperties());

							Tool placeTool = new ToolPlaceObjectGroup(
								new BBaseObjectGroup(this.ViewMan.ViewManDoc, group, fileName, baseProps),
								view.Document, view.ActiveFoil, Strings.strObjectGroupSingular, Tool.ExclusiveMode.Exclusive);
							this.ToolStack.Push(placeTool, true);
						}
					}
					else
					{
						// A specialized tool type must have a constructor taking the document and
						// the active foil. File-based tools then get the file name through
						// Initialize.
						Tool tempTool = Activator.CreateInstance(toolType, new object[] { view.Document, view.ActiveFoil }) as Tool;
						IFileBasedTool fileBasedTool = tempTool as IFileBasedTool;
						error = tempTool == null && fileBasedTool == null;
						if (fileBasedTool != null)
							fileBasedTool.Initialize(fileName);
						if (tempTool != null)
							this.ToolStack.Push(tempTool, true);
					}

					// The loaded scene node is disposed once the tool has been created.
					if (sceneNode != null)
					{
						SceneManager.DisposeSceneNode(sceneNode);
					}
				}
				catch (Exception e)
				{
					// Load and tool errors are only logged. The views are still refreshed below
					// unless error was set.
					Logging.Log(this, "OnDragDrop", e.Message, LoggingType.Error);
				}
				if (error)
					return;
			}

			// All views are redrawn and the view takes focus, so keys such as Escape reach it
			// straight after the drop.
			viewMan.UpdateAllViews(ViewUpdateReason.InvalidateView, this);
			this.viewForm.Focus();
		}

		#endregion

		#region Other public members

		public virtual bool IsCursorCleared
		{
			get
			{
				return cursorCleared;
			}
			set
			{
				cursorCleared = value;
			}
		}

		public virtual Vector3 LastPointDrawn
		{
			get
			{
				return lastPointDrawn;
			}
			set
			{
				lastPointDrawn = value;
			}
		}

		public virtual SnapInfo CursorSnapInfo
		{
			get
			{
				return cursorSnapInfo;
			}
			set
			{
				cursorSnapInfo = value;
			}
		}

		public virtual WorkingPlane WorkingPlane
		{
			get
			{
				// activeFoil must be set before this property is read or written. A null value is
				// ignored when setting.
				return activeFoil.WorkingPlane;
			}
			set
			{
				if (value != null)
				{
					activeFoil.WorkingPlane = value;
				}
			}
		}

		public bool StaticFoil
		{
			get
			{
				return staticFoil;
			}
		}

		/// <summary>	
		/// Method that returns if a handle of a BaseObject is the nearest one to a point //(und ob der liniefit schon das handle kreuzt)
		/// </summary>
		/// <param name="baseObject"> BaseObject containing the handles </param>
		/// <param name="point">given point that will be checked </param> 
		public virtual int GetAnchorPointIndex(BaseObject baseObject, Vector3 point)
		{
			return -1;
		}

		public virtual bool GetMeasureIntersectionPoints(BaseObject baseObject, Line3 ml, Vector3List iPoints)
		{
			return false;
		}
		#endregion Other public members

		#region Zooming

		public virtual void   ZoomInAtCursorPos(Vector3 p)
		{
			ZoomFactorAtCursorPos(p, zoomFactor);
		}

		public virtual void   ZoomOutAtCursorPos(Vector3 p)
		{
			ZoomFactorAtCursorPos(p, 1.0 / zoomFactor);
		}

		public virtual void   ZoomRect(BBox2 zoomBox)
		{		
		}

		public virtual void   ZoomFactorAtCursorPos(Vector3 p, double factor)
		{	
		}
		#endregion Zooming

		#region Panning

		public virtual void PanLeft()
		{			
			PanStepX(-panStep, true);
		}

		public virtual void PanRight()
		{			
			PanStepX(panStep, true);
		}

		public virtual void PanDown()
		{	
			PanStepY(panStep, true);
		}

		public virtual void PanUp()
		{
		    PanStepY(-panStep, true);
		}

		public virtual void PanStepXY(int panStepX, int panStepY)
		{
		}

		#endregion Panning

		/// <summary>
		/// Might be overriden by derived classes to provide object tool tips
		/// for MouseHover items. In such cases, the derived class should store
		/// additional information in the returned ObjectToolTipInfo.Tag mptyperty.
		/// <p>BEWARE
		/// This method is NOT final. It could be required to be overriden
		/// by other kinds of ViewMapGeos (not belonging to CyCore.Graphics3D)</p>
		/// </summary>
		/// <param name="point">As passed to OnMouseHover</param>
		/// <returns>A string comprising the tool tip or null</returns>
		public virtual ObjectToolTipInfo GetToolTipInfoAtPoint(Point point)
		{
			// No tooltip is shown while a tool is active.
			if (!ToolStack.IsEmpty) return null;

			var bo = ObjectUnderCursor(point, null) as BaseObject;
			if (bo == null) return null;

			var tooltipInfo = bo.GetToolTipInfo();
			// The object is stored in Tag so the caller can tell which object the tip belongs to.
			if (tooltipInfo != null)
				tooltipInfo.Tag = bo;
			return tooltipInfo;
		}

		protected virtual void OnCmdViewVisibilities(object sender, EventArgs e)
		{
			new ViewVisibilitySettings(this.ViewMan).ShowDialog(Application.MDIWindow);
		}

		protected virtual void OnCmdViewCopyVisibilities(object sender, EventArgs e)
		{
			var dialog = new ViewVisibilitySettings(this.ViewMan);
			var sourceDialog = new CopyViewVisibilitiesDlg();

			if (sourceDialog.ShowDialog(this.ViewForm) == DialogResult.OK)
			{
				Visibility dstVisibility = viewMan.ViewVisibilities;
				Visibility srcVisibility = sourceDialog.SourceViewMan.ViewVisibilities;

				// The target's exclusion lists are replaced rather than merged, so the target
				// afterwards hides exactly what the source view hides.
				dstVisibility.ExcludedBaseObjectTypes.Clear();
				dstVisibility.ExcludedSubTypes.Clear();
				dstVisibility.ExcludedFoils.Clear();

				foreach (Type objectType in srcVisibility.ExcludedBaseObjectTypes)
					dstVisibility.ExcludedBaseObjectTypes.Add(objectType);

				foreach (var subType in srcVisibility.ExcludedSubTypes)
					dstVisibility.ExcludedSubTypes.Add(subType);

				foreach (var foil in srcVisibility.ExcludedFoils)
					dstVisibility.ExcludedFoils.Add(foil);

				// The view is redrawn before VisibleFoilsChanged is raised, so listeners see the
				// new state.
				this.UpdateView(ViewUpdateReason.RedrawAllObjects, null);

				if (this.VisibleFoilsChanged != null)
					this.VisibleFoilsChanged(this, null);
			}
		}

		protected virtual void OnCmdViewProperties(object sender, EventArgs e)
		{
			var visSettings = new ViewVisibilitySettings(this.ViewMan);
			if (this.viewFoil != null)
			{
				try
				{
					// The visibility pages are added to the view foil's dialog only for the time
					// it is shown. The finally block removes them even if the dialog throws.
					this.viewFoil.Properties.Add(visSettings.VisibleCategories);
					this.viewFoil.Properties.Add(visSettings.VisibleFoils);

					if (this.viewFoil.ShowDialog(Application.MDIWindow) == DialogResult.OK)
					{
						// Changes are applied only when the dialog is confirmed.
						bool reasignViews = visSettings.InitializeUpdate();
						visSettings.FinalizeUpdate(reasignViews);
					}
				}
				finally
				{
					this.viewFoil.Properties.Remove(visSettings.VisibleCategories);
					this.viewFoil.Properties.Remove(visSettings.VisibleFoils);
				}
			}
			else
				visSettings.ShowDialog(Application.MDIWindow);
		}

		private void OnChangeObjectFoilDialogClick(object a, EventArgs b)
		{
			Application.MDIParent.InvokeToolClickEvent(
				new Guid("{10B2936B-B8B9-45B0-B339-241F221F117F}").ToString());
		}

		void cmdViewDelObjGrp(object a, EventArgs b)
		{
			viewMan.UnGroupObjectGroup();
		}
		/// <summary>
		/// Methode die die ausgewählten Objekte verschiebt und den Objekten die neue Foil-Zuordnung gibt.
		/// Die ViewMap-Subklasse kann hier nicht zugewiesene Objekte den entsprechenden BFoils zuweisen indem die
		/// Methode Document.ShowAssignObject2DDialog() aufgerufen wird. Die eigentliche V2D-Umzuweisung passiert 
		/// dann im Document.
		/// </summary>
		/// <remarks>
		/// Für spezifische Views ist dies eine 'Fehlfunktion', da dann immer der ObjectFoil per 
		/// Dokument gesetzt wird.<br/>
		/// </remarks>
		private void OnChangeV2DBaseObjectFoil(object sender, EventArgs e)
		{
			MenuItem mi = sender as MenuItem;
			if (mi == null) return;

			BFoil targetFoil = mi.Tag as BFoil;
			if (targetFoil == null)
				return;

			Document doc = activeFoil.Document;

			if (doc == null) return;
			if (doc.SelectedObjects.Count < 1) return;

			doc.ChangeObjectFoil(doc.SelectedObjects, targetFoil, true);
		}//OnChangeV2DBaseObjectFoil()

		/// <summary>
		/// Add multi copy context item.
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">Event arguments</param>
		private void OnMultiCopyClick(object sender, EventArgs e)
		{
			// These handlers reach the document through activeFoil, so it must be set when they
			// run.
			Document doc = activeFoil.Document;
			
			if (doc == null) return;
			if (doc.SelectedObjects.Count < 1)  return;
			if (doc.SelectedObjects[0] == null) return;

			// The multi-copy tool is pushed onto the document's tool stack with the active foil.
			doc.ToolStack.Push(new ToolMultiCopy(doc, activeFoil), false);
		}

		/// <summary>
		/// Add copy tool context item.
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">Event arguments</param>
		private void OnCopyClick(object sender, EventArgs e)
		{
			view.Document.CopySelection();
		}

		/// <summary>
		/// Add paste tool context item.
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">Event arguments</param>
		private void OnPasteClick(object sender, EventArgs e)
		{
			view.Document.Paste(view,false);
		}

		/// <summary>
		/// Add cut context item.
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">Event arguments</param>
		private void OnCutClick(object sender, EventArgs e)
		{
			view.Document.CutSelection();
		}

		/// <summary>
		/// Add delete context item.
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">Event arguments</param>
		private void OnDeleteClick(object sender, EventArgs e)
		{
			view.Document.DeleteSelectedObjects();
		}

		/// <summary>
		/// Add assign properties context item.
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">Event arguments</param>
		private void OnAssignPropertiesClick(object sender, EventArgs e)
		{
			Document doc = activeFoil.Document;

			if (doc == null) return;
			if (doc.SelectedObjects.Count < 1) return;

			IBaseObject bo = doc.SelectedObjects[0];			

			if (bo == null) return;

			AssignProperties.AssignObjectProperties(bo);
		}

		/// <summary>
		/// Add EditItemText tool context item.
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">Event arguments</param>
		private void OnEditItemTextClick(object sender, EventArgs e)
		{
			Document doc = activeFoil.Document;

			if (doc == null) return;
			if (doc.SelectedObjects.Count < 1) return;

			IItemTextProvider itemTextProvider = doc.SelectedObjects[0] as IItemTextProvider;

			if (itemTextProvider == null) return;

			EditTextDialog editTextDialog =
				new EditTextDialog(itemTextProvider.ItemText);
			editTextDialog.Title = ResourceHelper.GetString("strEditItemTextTitle");
			if (editTextDialog.ShowDialog(Application.MDIWindow) == DialogResult.OK)
			{
				itemTextProvider.ItemText = editTextDialog.CurrentValue;

				BaseObject baseObject = itemTextProvider as BaseObject;

				if (baseObject != null)
				{
					// Raising ObjectChanged lets views and listeners pick up the edited item text.
					baseObject.FireBaseObjectModifiedEvent(new BaseObjectEventArgs(baseObject, BaseObjectEventDescription.ObjectChanged, null));
				}
			}
		}

		/// <summary>
		/// Method for adding a properties button to the context menu. The
		/// method is invoked with the first context item being selected.
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">Event arguments</param>
		private void OnPropertiesClick(object sender, EventArgs e)
		{
			// The properties dialog is opened for the current selection with this view map as
			// context.
			this.activeFoil.Document.PropertiesDialog(this);
		}

	}
}
