using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Cad.MiveTro.Collections;
using Cad.CyCore.Graphics3D;
using Cad.MiveTro.Measurement;
using Cad.CyCore.Printing;
using Cad.CyCore.Resources;
using Cad.MiveTro.Settings;
using Cad.MiveTro.Tools;
using Cad.CyGUI;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyMath.HiddenLine;
using Cad.CyUtil;
using Cad.CyUtil.IO;
using Cad.CyUtil.Win32;
using Cad.CyVisu;
using Cad.CyVisu.Collections;
using Cad.CyVisu.Public;
using Cad.CyCore;
using Application = Cad.CyCore.Application;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
using Cad.CyCore.Collections;
using Cad.CyCore.Measurement;
using Cad.CyCore.Tools;

namespace Cad.MiveTro
{
	/// <summary>
	/// The view of a document in 3 dimensions.
	/// </summary>
	public class ViewMap3D : ViewMapGeo
	{
		#region Member definition

		/*[continuous]*/ protected ISceneGraph world;
		/*[continuous]*/ protected IRenderer worldView;
		/*[continuous]*/ protected ILightNode lightA;
		/*[continuous]*/ protected ILightNode light0;
		/*[continuous]*/ protected ILightNode light1;
		/*[continuous]*/ protected ILightNode light2;
		/*[continuous]*/ protected ILightNode light3;
		/*[continuous]*/ protected ICameraNode camera;
		private bool firstTime;
		/*[continuous]*/ protected bool raytracing;
		/*[continuous]*/ protected bool mouseRightTrack;
		/*[continuous]*/ protected bool mouseLeftTrack;
		/*[continuous]*/ protected bool mouseBothTrack;
		private readonly List<Keys> pressedWalkKeys = new List<Keys>();
		protected string backpicURL = string.Empty;
		protected ISceneNode lastPickedObject;
		protected Vector3 lastPickedPosition;
		protected ISceneNode draggedObject;
		/*[continuous]*/ protected bool walkthrough;
		private int mouseDeltaX = int.MaxValue;
		private int mouseDeltaY = int.MaxValue;
		int walkThroughLeftRight, walkThroughUpDown, walkThroughInOut;

		/// <summary>
		/// Defines the amount of seconds between two mouse positions.
		/// </summary>
		private const int HookMovingMaxSeconds = 100;

		/// <summary>
		/// Holds all points to manipulate the reshapeable points of the BaseObject in 3D space.
		/// </summary>
		private List<HookInformation> hookInfo = new List<HookInformation>();

		/// <summary>
		/// Used to create the visual aspect of a hook.
		/// </summary>
		private static ISceneNode hook3D;

		#endregion

		#region Constructors and destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewMap3D"/> class.
        /// </summary>
        /// <param name="view">The window to draw into.</param>
        /// <param name="viewMan">The view manager of this view.</param>
        public ViewMap3D(IView view, ViewManGeo viewMan)
			: base(view, viewMan)
		{
			// Create the scene and visualize it
			world = SceneManager.CreateSceneGraph();
			// The renderer is created by name; the same factory makes the raytracer used for
			// images.
			worldView = SceneManager.CreateRenderer("RendererGL");

			// create the internal stuff
			camera = SceneManager.CreateCameraNode();
			// The camera and lights are marked internal so that they are kept apart from document
			// content.
			camera.IsInternal = true;
			world.AddObject(camera);
			lightA = SceneManager.CreateAmbientLight();
			world.AddObject(lightA);
			light0 = SceneManager.CreateDirectionalLight();
			world.AddObject(light0);
			light1 = SceneManager.CreateDirectionalLight();
			world.AddObject(light1);
			light2 = SceneManager.CreateDirectionalLight();
			world.AddObject(light2);
			light3 = SceneManager.CreateDirectionalLight();
			world.AddObject(light3);

			// Lights must exist and be in the scene before the settings below change them.
			ResetLights();

			// apply settings
			Application.VisuSettings.View.ApplyToViewMap(this);
			Application.VisuSettings.Snap3d.ApplyToViewMap(this);
			Application.VisuSettings.SunAndMoon.ApplyToViewMap(this);

			BNorthArrow northArrow = BNorthArrow.FindNorthArrow(view.Document);
			if (northArrow != null)
			{
				// The north arrow changes the sun position, so its changes reapply the sun
				// settings; OnClosed removes this handler.
				northArrow.DelegateAddToEvent(OnNorthArrowPropertyChanged);
			}
		}

        #endregion

        /// <summary>
        /// Sets up the view map to size, resolution and extents
        /// </summary>
        /// <param name="wcMin">The minimum coordinates in world space.</param>
        /// <param name="wcMax">The maximum coordinates in world space.</param>
        public override void InitViewMap(Vector3 wcMin, Vector3 wcMax)
		{
			AttachWorldViewToWindow();
			firstTime = true;
		}

        /// <summary>
        /// Converts coordinates from device to world space.
        /// </summary>
        /// <param name="pixPoint">The pixel coordinate to convert.</param>
        /// <returns>
        /// The corresponding world space coordinate.
        /// </returns>
        public override Vector3 DCtoWC(Point pixPoint)
		{
			Ray ray = GetViewRay(pixPoint);
			Line3 viewLine = new Line3(ray.origin, ray.origin + ray.direction);
			Vector3 intersection;
			if (WorkingPlane.Intersect(viewLine, out intersection)) {
				return intersection;
			} else {
				// When the view ray misses the working plane, the origin is returned, not an
				// error.
				return new Vector3();
			}
		}

        /// <summary>
        /// Converts coordinates from world to devices space.
        /// </summary>
        /// <param name="worldPoint">The world coordinate to convert.</param>
        /// <returns>
        /// The corresponding device space coordinate.
        /// </returns>
		public override Point WCtoDC(Vector3 worldPoint)
		{
			Vector2 dc = worldView.WCtoDC(worldPoint);
			// Rounding by adding 0.5 and clamping to minDC and maxDC keeps far off-screen points
			// within the Point range.
			return new Point(Util.Clamp((int)(dc.x + 0.5), this.minDC, this.maxDC), Util.Clamp((int)(dc.y + 0.5), this.minDC, this.maxDC));
		}
        
        /// <summary>
        /// Update the content of the view with prechosen behaviour.
        /// </summary>
        /// <param name="reason">Gives the reason why the view should be updated.</param>
        /// <param name="viewMap">The respective IViewMap (from a document that is managed by 
        /// a ViewManager that has this view registered).</param>
        public override void UpdateView(ViewUpdateReason reason, IViewMap viewMap)
		{
			Form viewForm = this.View as Form;
			if(viewForm == null || !viewForm.Visible)
			{
				return;
			}
			if (reason == ViewUpdateReason.InvalidateView)
			{
				// Do redisplay during next windows paint message.
				viewForm.Invalidate();
				// Update paints at once instead of waiting for the next paint message.
				viewForm.Update();
				return;
			}

			using (Graphics graphics = viewForm.CreateGraphics())
			{
				UpdateView(reason, viewMap, graphics);
			}
		}

        /// <summary>
        /// Update the content of the view by using the referenced graphics context.
        /// </summary>
        /// <param name="reason">Gives the reason why the view should be updated.</param>
        /// <param name="viewMap">The respective IViewMap (from a document that is managed by 
        /// a ViewManager that has this view registered).</param>
        /// <param name="graphics">.NET graphics context object reference.</param>
        public override void  UpdateView(ViewUpdateReason reason, IViewMap viewMap, System.Drawing.Graphics graphics)
		{
			switch (reason)
			{
				case ViewUpdateReason.ClearCursor:
					if (!this.IsCursorCleared)
					{
						this.ToolStack.ClearCursor(graphics, this);
						this.cursorCleared = true;
					}
					break;

				case ViewUpdateReason.ReplaceCursor:
					this.ToolStack.ReplaceCursor(graphics, this);
					break;

				case ViewUpdateReason.DrawCursor:
					this.ToolStack.DrawCursor(graphics, this);
					break;

				case ViewUpdateReason.DrawOldCursor:
					this.ToolStack.DrawOldCursor(graphics, this);
					break;

				case ViewUpdateReason.RedrawAllObjects:
					viewMan.ReInsertAllObjects();
					UpdateView(ViewUpdateReason.InvalidateView, viewMap);
					break;

				case ViewUpdateReason.InvalidateView:
					break;
			}
        }

        /// <summary>
        /// Shows the print dialog box
        /// </summary>
        public override void Print()
        {
            PrintDocument doc = Application.PrintDocument;
            if (doc == null)
            {
                return;
            }

            if (doc.ShowPageSetup(false))
            {
                doc.PrintView(this);
            }
        }

		#region Mouse and Cursor handling methods

        /// <summary>
        /// The paint event handler for the window.
        /// </summary>
        /// <param name="sender">The parent view as sender.</param>
        /// <param name="e">PaintEventArgs as required for Windows PaintHandler.
        /// </param>
        public override void OnPaint(object sender, PaintEventArgs e)
		{
			// suppress default painting when raytracing
			if (raytracing || walkthrough)
			{
				return;
			}
			worldView.Render(world, camera);
			if (sender is Form)
			{
				((Form)sender).Validate();
			}
        }

        /// <summary>
        /// The sizing event handler for the window.
        /// </summary>
        /// <param name="sender">The parent view as sender.</param>
        /// <param name="e">EventArgs as required for Windows SizeHandler.</param>
        public override void OnSizeChanged(object sender, EventArgs e)
        {
            // A minimised window reports size zero, and the renderer is not resized to that.
            if (this.ViewForm.ClientSize.Width == 0 || this.ViewForm.ClientSize.Height == 0)
            {
                return;
            }
            if (this.worldView != null)
            {
                // Reflect size changes to renderer
                this.worldView.Resize(this.ViewForm.ClientSize.Width, this.ViewForm.ClientSize.Height);
            }
        }
		
		public override void OnClosed(object sender, EventArgs e)
		{
			// The renderer is released from the window before the scene and renderer are disposed;
			// the internal flags are cleared first so that disposal covers these nodes.
			base.OnClosed (sender, e);
			DetachWorldViewFromHandle();

			lightA.IsInternal = false;
			light0.IsInternal = false;
			light1.IsInternal = false;
			light2.IsInternal = false;
			light3.IsInternal = false;
			lightA = null;
			light0 = null;
			light1 = null;
			light2 = null;
			light3 = null;
			camera.IsInternal = false;
			camera = null;
			SceneManager.DisposeRenderer(worldView);
			worldView = null;
			SceneManager.DisposeSceneGraph(world);
			world = null;

			BNorthArrow northArrow = BNorthArrow.FindNorthArrow(view.Document);
			if (northArrow != null)
			{
				northArrow.DelegateRemoveFromEvent(OnNorthArrowPropertyChanged);
			}

			this.walkthrough = false;
			this.raytracing = false;
		}
		
		public override void OnVisibleChanged(object sender, EventArgs e)
		{
			// Only after InitViewMap has run does visibility attach or detach the renderer, and
			// any walkthrough or raytrace is stopped.
			if (this.firstTime)
			{
				Form viewForm = sender as Form;
				if (viewForm != null && viewForm.Visible)
				{
					AttachWorldViewToWindow();
				}
				else
				{
					DetachWorldViewFromHandle();
				}
				this.walkthrough = false;
				this.raytracing = false;
			}
			base.OnVisibleChanged (sender, e);
		}

        /// <summary>
        /// The mouse movement event handler for the window.
        /// </summary>
        /// <param name="sender">The parent view as sender.</param>
        /// <param name="e">MouseEventArgs as required for Windows MouseHandler.
        /// </param>
		public override void OnMouseMove(object sender, MouseEventArgs e)
		{
			// suppress default painting when walkthrough
			if (walkthrough)
			{
				// The first move after the walkthrough starts only records the position, so the
				// view does not jump.
				if (this.mouseDeltaX == int.MaxValue || this.mouseDeltaY == int.MaxValue)
				{
					this.mouseDeltaX = e.X;
					this.mouseDeltaY = e.Y;
				}
				int dx = e.X - this.mouseDeltaX;
				int dy = e.Y - this.mouseDeltaY;
				// Moves shorter than 3 pixels are ignored and the stored position is kept, so
				// small moves build up until they reach the threshold.
				if (Math.Sqrt(dx * dx + dy * dy) < 3.0)
				{
					return;
				}
				walkThroughLeftRight = e.X - this.mouseDeltaX;
				walkThroughUpDown = e.Y - this.mouseDeltaY;
				this.mouseDeltaX = e.X;
				this.mouseDeltaY = e.Y;
				return;
			}

			// suppress default painting when raytracing
			if (raytracing)
			{
				return;
			}

			// See if foil tool should handle this before proceeding
			ToolStack toolStack = this.ToolStack;
			// The top tool takes the mouse unless it ignores mouse events or Alt is held; Alt
			// forces camera navigation.
			if (!toolStack.IsEmpty && !toolStack.Peek().IsProcessingNoMouseEvents 
				&& (Control.ModifierKeys & Keys.Alt) == 0)
			{
				base.OnMouseMove(sender, e);
				return;
			}

			// A press becomes a drag only after 3 pixels; a shorter move stays a click, which
			// OnMouseUp uses for picking and the context menu.
			if (dragStarting)
			{
				int dx = e.X - mousePos.X;
				int dy = e.Y - mousePos.Y;
				if (Math.Sqrt(dx * dx + dy * dy) < 3.0)
				{
					return;
				}
				dragStarting = false;
			}

			if (worldView == null)
				return;

			if (mouseLeftTrack)
			{
				#region Object drag&drop
				if (lastPickedObject != null || draggedObject != null)
				{
					if (draggedObject == null)
					{
						draggedObject = lastPickedObject.Root;
						BaseObject baseObj = view.Document.FindBaseObjectByGuid(draggedObject.GUID) as BaseObject;
						// if we have an object that may be moved, let's live with that situation:
						if (baseObj != null && view.Document.SelectedObjects.Contains(baseObj))
						{
							// check if any of the selected object can be moved
							int movableObjectCount = 0;
							BaseObject lastMovableObject = null;
							foreach (IBaseObject selectedObj in view.Document.SelectedObjects)
							{
								if (selectedObj.IsMutableBy(Modifications.MoveX) ||
									selectedObj.IsMutableBy(Modifications.MoveY) ||
									selectedObj.IsMutableBy(Modifications.MoveZ))
								{
									++movableObjectCount;
									if (lastMovableObject == null)
										lastMovableObject = selectedObj as BaseObject;
								}
							}
							if (movableObjectCount > 0)
							{
								// Exactly one movable object starts a move tool; several movable
								// objects fall through to orbiting the camera.
								if (movableObjectCount == 1 && lastMovableObject != null)
								{
									// An object that is not mutable by DenyMove3D is not moved
									// here, and the view orbits instead.
									if (!lastMovableObject.IsMutableBy(Modifications.DenyMove3D))
									{
										draggedObject = null;
									}
									else
									{
										Tool tool = lastMovableObject.GetMutationTool(Modifications.MoveX | Modifications.MoveY | Modifications.MoveZ);
										if (tool == null)
										{
											// With no object-specific tool, a plain move tool is
											// used that ends on mouse up.
											tool = new ToolMove(toolStack.Document, activeFoil, ToolMove.ToolMoveFlags.FinishOnMouseUp);
										}
										toolStack.Push(tool, true);
										return;
									}
								}
							}
							else
							{
								draggedObject = null;
							}
						}
						else
						{
							draggedObject = null;
						}
					}
				}
				#endregion

				// pan overrules walkthrough
				if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift || mouseBothTrack)
				{
					int dX = mousePos.X - e.X;
					int dY = mousePos.Y - e.Y;
					worldView.PanBy(dX, dY, world, camera);
				}
				else
				{
					double phi = camera.Phi;
					double psi = camera.Psi;
					// 0.75 degrees per pixel: a 100 pixel drag turns the view by 75 degrees.
					phi += (e.X - mousePos.X) * 0.75;
					// In Top or Side adjustment mode psi is held, so only phi changes, and the
					// status hint is set once while the status bar is empty.
					if (ViewAdjustmentMode == ViewAdjustment.None)
					{
						psi -= (e.Y - mousePos.Y) * 0.75;
					}
					else if (Application.StatusbarText == string.Empty)
					{
						if (ViewAdjustmentMode == ViewAdjustment.Top)
						{
							Application.StatusbarText = Strings.srtViewAdjustmentTop + " - " +
								Strings.strCancelWithEscape;
						}
						else
						{
							Application.StatusbarText = Strings.strViewAdjustmentSide + " - " +
								Strings.strCancelWithEscape;
						}
					}
					camera.SetPhiPsi(phi, psi);
				}
				mousePos.X = e.X;
				mousePos.Y = e.Y;
				viewForm.Invalidate();
			}
			else if (mouseRightTrack && mousePos.Y - e.Y != 0 && !world.WorldBounds.Empty)
			{
				if (mouseBothTrack)
				{
					int dX = mousePos.X - e.X;
					int dY = mousePos.Y - e.Y;
					worldView.PanBy(dX, dY, world, camera);
				}
				else
				{
					double dY = mousePos.Y - e.Y;
					// Each pixel changes the zoom by 0.5 percent: moving up 20 pixels gives a
					// factor of 1.1.
					dY = 1.0 + 0.005 * dY;
					worldView.ZoomFactor(dY, world, camera);

					// HideHooks removes the hooks of every object, so it is called only once.
					bool hooksHidden = false;
					foreach (IBaseObject selectedObj in viewMan.ViewManDoc.SelectedObjects)
					{
						IReshapeable reshapeObj = (BaseObject)selectedObj as IReshapeable;
						if (reshapeObj != null && reshapeObj.AllowedViews.HasFlag(AllowedReshapeViews.View3D))
						{
							BConstructionalElement element = reshapeObj as BConstructionalElement;
							if (element != null && world.Objects.Contains(element.GetVisualizationObject()))
							{
								// Hooks have a fixed screen size, so after a zoom they are rebuilt
								// at the new scale.
								if (!hooksHidden)
								{
									HideHooks(reshapeObj);
									hooksHidden = true;
								}
								ShowHooks(reshapeObj);
							}
						}
					}
				}

				mousePos.X = e.X;
				mousePos.Y = e.Y;
				viewForm.Invalidate();
			}
			else
			{
				// Handle snapping only if we are not dragging
				if (!world.Empty)
				{
					SnapCursor(e.X, e.Y);
				}
				else
				{
					base.OnMouseMove(sender, e);
				}
			}
		}

        /// <summary>
        /// The mouse down event handler for the window.
        /// </summary>
        /// <param name="sender">The parent view as sender.</param>
        /// <param name="e">MouseEventArgs as required for Windows MouseHandler.
        /// </param>
        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
			// suppress default painting when raytracing
			if (raytracing || walkthrough)
			{
				return;
			}

            // Check if a foil tool should handle this first
			ToolStack toolStack = this.ToolStack;
			if (!toolStack.IsEmpty && !toolStack.Peek().IsProcessingNoMouseEvents 
				&& (Control.ModifierKeys & Keys.Alt) == 0)
			{
				toolStack.OnMouseDown(sender, e, this);
			}
			else
			{
				// Initialize mouse click if not busy prior
				if (this.mouseLeftTrack && e.Button == MouseButtons.Right)
				{
					mouseBothTrack = true;
				}
				if (this.mouseRightTrack && e.Button == MouseButtons.Left)
				{
					mouseBothTrack = true;
				}
				if (this.mouseLeftTrack || this.mouseRightTrack)
				{
					return;
				}
				if (e.Button == MouseButtons.Left)
				{
					mouseLeftTrack = true;
					mousePos.X = e.X;
					mousePos.Y = e.Y;
					// Capture keeps mouse events coming while the pointer leaves the window during
					// the drag.
					viewForm.Capture = true;
					dragStarting = true;
					viewForm.Focus();
				}
				else if (e.Button == MouseButtons.Right)
				{
					// We are in zooom mode
					mouseRightTrack = true;
					mousePos.X = e.X;
					mousePos.Y = e.Y;
					viewForm.Capture = true;
					dragStarting = true;
					viewForm.Focus();
				}
			}
		}

        /// <summary>
        /// The mouse up event handler for the window.
        /// </summary>
        /// <param name="sender">The parent view as sender.</param>
        /// <param name="e">MouseEventArgs as required for Windows MouseHandler.
        /// </param>
        /// <param name="contextMenu">Tells the viewmanager to call the context 
        /// menu. View should call IsContextMenuSet and GetDocViewContextMenu to
        /// obtain needed strings and set props (other ones).</param>
        public override void OnMouseUp(object sender, MouseEventArgs e, ContextMenuStrip contextMenu)
        {
			// suppress default painting when raytracing
			if (raytracing || walkthrough)
			{
				return;
			}

			// See if a foil tool should handle this first
			ToolStack toolStack = this.ToolStack;
			if (!toolStack.IsEmpty && !toolStack.Peek().IsProcessingNoMouseEvents && (Control.ModifierKeys & Keys.Alt) == 0)
			{
				base.OnMouseUp(sender, e, contextMenu);
				toolStack.OnMouseUp(sender, e, this, contextMenu);
			}

			if (!this.mouseLeftTrack && !this.mouseRightTrack)
			{
				return;
			}

			// Releasing the second button only ends the pan; the first button keeps tracking.
			if (this.mouseLeftTrack && this.mouseBothTrack && e.Button == MouseButtons.Right)
			{
				this.mouseBothTrack = false;
				return;
			}
			if (this.mouseRightTrack && this.mouseBothTrack && e.Button == MouseButtons.Left)
			{
				this.mouseBothTrack = false;
				return;
			}

			if (mouseLeftTrack && e.Button == MouseButtons.Left)
			{
				mouseLeftTrack = false;
				mouseBothTrack = false;
				// Release mouse tracking.
				viewForm.Capture = false;

				// A release with no drag is a click: a hook starts reshaping, a measure part is
				// highlighted, an object is selected, and empty space clears the selection.
				if (dragStarting)
				{
					dragStarting = false;
					if (lastPickedObject != null)
					{
                        HookInformation hookInformation = FindHookInfoByGuid(lastPickedObject.GUID);
						if (hookInformation != null)
						{
                            BaseObject baseObject = hookInformation.BaseObject;
                            Tool tool = new ToolReshapeObject(baseObject.Document, baseObject.Foil, hookInformation, hookInformation.PointIndex, ResourceHelper.GetString("strUndoPointManipulation"));
                            baseObject.Document.ToolStack.Push(tool, true);
                            return;
                        }
						else
						{
							// Multi select
							bool multiSelect = ((Control.ModifierKeys & Keys.Shift) == Keys.Shift);

                            if (Measures.Measure3DObject != null && Measures.Measure3DObject.ParentProvider != null)
                            {
                                if (lastPickedObject.GUID == Measures.Measure3DObject.LeftArrowGuid)
                                {
                                    Measures.Measure3DObject.HighLight(MeasurePosition.LeftArrow, lastPickedPosition);
                                    viewForm.Invalidate();
                                    return;
                                }
                                if (lastPickedObject.GUID == Measures.Measure3DObject.RightArrowGuid)
                                {
                                    Measures.Measure3DObject.HighLight(MeasurePosition.RightArrow, lastPickedPosition);
                                    viewForm.Invalidate();
                                    return;
                                }
                                if (lastPickedObject.GUID == Measures.Measure3DObject.LineGuid)
                                {
                                    Measures.Measure3DObject.HighLight(MeasurePosition.Line, lastPickedPosition);
                                    viewForm.Invalidate();
                                    return;
                                }
                            }

                            ISceneNode picked = lastPickedObject.Root;
							if (picked != null && (picked is IGroupNode || picked is IGeometryNode))
							{
								Document docu = this.View.Document;
								BaseObject baseObj = docu.FindBaseObjectByGuid(picked.GUID) as BaseObject;
								// A picked subnode may have no document object, so its parents are
								// searched up to the first node that has one.
								while (baseObj == null && picked.Parent != null)
								{
									picked = picked.Parent;
									baseObj = docu.FindBaseObjectByGuid(picked.GUID) as BaseObject;
								}
								if (baseObj != null)
								{
									ObjectDetectionArgs args = new ObjectDetectionArgs(Application.Settings.Selection.SelectableObjectsList);
									args.ActiveFoil = this.ActiveFoil;
									// Ctrl-click on an object outside the selectable set activates
									// its foil and tests it again there.
									if ((Control.ModifierKeys & Keys.Control) != 0 && !args.Matches(baseObj))
									{
										// CTRL-klick auf ein Objekt: Gehe zum Foil, das dem Objekt zugeordnet ist
										baseObj.Foil.SetActive();
										args.ActiveFoil = this.ActiveFoil;
									}
									if (args.Matches(baseObj))
									{
										if (baseObj is IHighlightSubNodeProvider)
										{
											((IHighlightSubNodeProvider)baseObj).HighLightNode = lastPickedObject;
										}
										SelectionList selection = new SelectionList(DCtoWC(mousePos), this);
										selection.Add(new Selection(baseObj, 0.0));
                                      docu.SelectObjects(selection, !multiSelect);
									}
									else
									{
										docu.SelectObjects(null, true);
									}
								}
							}
						}
					}
					else
					{
						Document docu = this.View.Document;
						// If we hit space click on empty space, clear all selections
						foreach (IBaseObject bo in docu.SelectedObjects)
						{
							if (bo is IHighlightSubNodeProvider)
							{
								ISceneNode node = ((IHighlightSubNodeProvider)bo).HighLightNode;
								if (node != null)
								{
									node.Highlighted = false;
								}
							}
						}
						docu.SelectObjects(null, true);
                    }
				}

				if (draggedObject != null)
				{
					draggedObject = null;
				}
			}
			else if (mouseRightTrack && e.Button == MouseButtons.Right)
			{
				mouseRightTrack = false;
				mouseBothTrack = false;
				// Release mouse tracking.
				viewForm.Capture = false;
				// The context menu is built only for a right click without a drag, because a right
				// drag zooms.
				if (dragStarting && contextMenu != null)
				{
                    base.OnMouseUp(sender, e, contextMenu);
					ToolStripItemCollection items = contextMenu.Items;
					// When the first item has a submenu, the entries go into that submenu.
					if (items.Count > 0 && ((ToolStripMenuItem)items[0]).DropDownItems.Count > 0)
					{
						items = ((ToolStripMenuItem)contextMenu.Items[0]).DropDownItems;
					}

					items.Insert(0, new ToolStripSeparator());

					ToolStripMenuItem menuItem = new ToolStripMenuItem(Strings.mnuShowAll);
					menuItem.Click += new EventHandler(OnCmdShowAll);
					menuItem.Enabled = !world.Empty;
					items.Insert(0, menuItem);
					if (worldView != null)
						items.Insert(1, new ToolStripMenuItem(ResourceHelper.GetString("mnuLoadObject"), null, OnCmdLoadObject));
                    if (this.View.Document.SelectedObjects.Count >0)
                    {
                        IReshapeable reshapeObj = this.View.Document.SelectedObjects[0] as IReshapeable;
                        if (reshapeObj != null)
                        {
                            if (reshapeObj.IsModifiableBy(ReshapeModifications.PointDeletion) && reshapeObj.AllowedViews.HasFlag(AllowedReshapeViews.View3D))
                            {
                                ContextMenuAddItem(contextMenu, Strings.mnuReshapePointDeletion, new EventHandler(OnCmdReshapePointDeletion), null, null, null, true, -1);
                            }
                            if (reshapeObj.IsModifiableBy(ReshapeModifications.PointInsertion) && reshapeObj.AllowedViews.HasFlag(AllowedReshapeViews.View3D))
                            {
                                ContextMenuAddItem(contextMenu, Strings.mnuReshapePointInsertion, new EventHandler(OnCmdReshapePointInsertion), null, null, null, true, -1);
                            }
                            if (reshapeObj.IsModifiableBy(ReshapeModifications.EdgeTranslation) && reshapeObj.AllowedViews.HasFlag(AllowedReshapeViews.View3D))
                            {
                                ContextMenuAddItem(contextMenu, Strings.mnuReshapeEdgeTranslation, new EventHandler(OnCmdReshapeEdgeTranslation), null, null, null, true, -1);
                            }
                            if (reshapeObj.IsModifiableBy(ReshapeModifications.EdgesTranslation) && reshapeObj.AllowedViews.HasFlag(AllowedReshapeViews.View3D))
                            {
                                ContextMenuAddItem(contextMenu, Strings.mnuReshapeEdgesTranslation, new EventHandler(OnCmdReshapeEdgesTranslation), null, null, null, true, -1);
                            }
                        }
                        if (this.View.Document.SelectedObjects[0] is Cad.CyCore.V2D.IFrontViewRepresentable)
                            ContextMenuAddItem(contextMenu, Strings.mnuOpenFrontView, new EventHandler(OnCmdOpenFrontView), null, null, null, true, -1);
                    }

					this.CompleteContextMenu(contextMenu);
				}
				dragStarting = false;
			}
		}

        /// <summary>
        /// The mouse wheel event handler for the window.
        /// </summary>
        /// <param name="sender">The parent view as sender.</param>
        /// <param name="e">MouseEventArgs as required for Windows MouseHandler.
        /// </param>
        public override void OnMouseWheel(object sender, MouseEventArgs e)
		{
			if (walkthrough)
			{
				walkThroughInOut = e.Delta;
			}
			else
			{
				base.OnMouseWheel(sender, e);
                foreach (IBaseObject selectedObj in viewMan.ViewManDoc.SelectedObjects)
                {
                    IReshapeable reshapeObj = (BaseObject)selectedObj as IReshapeable;
                    if (reshapeObj != null && reshapeObj.AllowedViews.HasFlag(AllowedReshapeViews.View3D))
                    {
                        HideHooks(reshapeObj);
                        ShowHooks(reshapeObj);
                    }
                }
			}
        }

        public override void OnDoubleClick(object sender, EventArgs e)
        {
            this.mouseLeftTrack = false;
            this.mouseRightTrack = false;
            this.mouseBothTrack = false;

            if (lastPickedObject != null && Measures.Measure3DObject != null && Measures.Measure3DObject.ParentProvider != null)
            {

                if (lastPickedObject.GUID == Measures.Measure3DObject.LeftArrowGuid)
                {
                    Measures.Measure3DObject.ParentProvider.OnMeasure3DClicked(MeasurePosition.LeftArrow);
                    return;
                }
                if (lastPickedObject.GUID == Measures.Measure3DObject.RightArrowGuid)
                {
                    Measures.Measure3DObject.ParentProvider.OnMeasure3DClicked(MeasurePosition.RightArrow);
                    return;
                }
                if (lastPickedObject.GUID == Measures.Measure3DObject.LineGuid)
                {
                    Measures.Measure3DObject.ParentProvider.OnMeasure3DClicked(MeasurePosition.Line);
                    return;
                }
            }
            base.OnDoubleClick(sender, e);
        }

		#endregion
		#region Printing

		public override void OnPrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
		{
			if (e == null || e.Graphics == null)
			{
				return;
			}

			e.Cancel = true;
		}

		#endregion
		#region Keyboard handlers


		public override void OnKeyDown(object sender, KeyEventArgs e)
		{
			if(raytracing || walkthrough)
			{
				// During a walkthrough keys are held in a list while down; the walk loop reads it
				// each pass.
				if (walkthrough && this.pressedWalkKeys.Contains(e.KeyCode) == false)
				{
					this.pressedWalkKeys.Add(e.KeyCode);
				}
				return;
			}
			switch(e.KeyCode)
			{
				case Keys.F2:
					Walkthrough();
					break;

				default:
					base.OnKeyDown(sender, e);
					break;
			}

        }


		public override void OnKeyUp(object sender, KeyEventArgs e)
		{
			if (!this.raytracing && !this.walkthrough)
			{
				// See if a foil tool should handle this first
				base.OnKeyUp(sender, e);
			}
			// Escape stops raytracing and the walkthrough in every mode and leaves view
			// adjustment.
			if (e.KeyCode == Keys.Escape)
			{
				this.raytracing = false;
				this.walkthrough = false;
				if (this.ViewAdjustmentMode != ViewAdjustment.None)
				{
					this.ViewAdjustmentMode = ViewAdjustment.None;
					Application.StatusbarText = string.Empty;
				}
			}
			else if (this.walkthrough && this.pressedWalkKeys.Contains(e.KeyCode))
			{
				this.pressedWalkKeys.Remove(e.KeyCode);
			}
		}

		public override bool ProcessDialogKey(Keys keyData)
		{
			if (this.walkthrough)
			{
				// Arrow keys are not used as dialog keys during a walkthrough, so they reach
				// OnKeyDown as walk keys.
				return false;
			}
			switch (keyData)
			{
				case Keys.Left:
					if (ViewAdjustmentMode != ViewAdjustment.Side)
					{
						// Each arrow key turns the view by 3.75 degrees.
						double phi = camera.Phi - 3.75;
						double psi = camera.Psi;
						camera.SetPhiPsi(phi, psi);
						viewForm.Invalidate();
					}
					return true;

				case Keys.Right:
					if (ViewAdjustmentMode != ViewAdjustment.Side)
					{
						double phi = camera.Phi + 3.75;
						double psi = camera.Psi;
						camera.SetPhiPsi(phi, psi);
						viewForm.Invalidate();
					}
					return true;

				case Keys.Up:
					if (ViewAdjustmentMode != ViewAdjustment.Top)
					{
						double phi = camera.Phi;
						double psi = camera.Psi - 3.75;
						camera.SetPhiPsi(phi, psi);
						viewForm.Invalidate();
					}
					return true;

				case Keys.Down:
					if (ViewAdjustmentMode != ViewAdjustment.Top)
					{
						double phi = camera.Phi;
						double psi = camera.Psi + 3.75;
						camera.SetPhiPsi(phi, psi);
						viewForm.Invalidate();
					}
					return true;
			}
			return false;
		}

		#endregion
        #region Event handlers

        protected virtual void OnCmdReshapeEdgesTranslation(object sender, EventArgs e)
        {
            try
            {
                Document doc = this.view.Document;
                BaseObject obj = doc.SelectedObjects[0] as BaseObject;
                IReshapeable reshapeObj = obj as IReshapeable;
                if (obj != null && reshapeObj != null)
                {
                    HookInformation hookInfo = FindHookInfoByBaseObject(obj);
                    if (hookInfo != null && hookInfo.Geometry is Poly3)
                    {
                        Tool tool = new ToolReshapeEdgeTranslation(doc, obj.Foil, true, hookInfo, ResourceHelper.GetString("strUndoEdgesTranslation"), -1, null);
                        obj.Document.ToolStack.Push(tool, true);
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Log(this, ex);
            }
        }

        protected virtual void OnCmdReshapeEdgeTranslation(object sender, EventArgs e)
        {
            try
            {
                Document doc = this.view.Document;
                BaseObject obj = doc.SelectedObjects[0] as BaseObject;
                IReshapeable reshapeObj = obj as IReshapeable;
                if (obj != null && reshapeObj != null)
                {
                    HookInformation hookInfo = FindHookInfoByBaseObject(obj);
						Tool tool = new ToolReshapeEdgeTranslation(doc, obj.Foil, false, hookInfo, ResourceHelper.GetString("strUndoEdgeTranslation"), -1, null);
						obj.Document.ToolStack.Push(tool, true);
                }
            }
            catch (Exception ex)
            {
                Logging.Log(this, ex);
            }
        }

        protected virtual void OnCmdReshapePointInsertion(object sender, EventArgs e)
        {
			try
			{
				Document doc = this.view.Document;
				BaseObject obj = doc.SelectedObjects[0] as BaseObject;
				IReshapeable reshapeObj = obj as IReshapeable;
				if (obj != null && reshapeObj != null)
				{
                    HookInformation hookInfo = FindHookInfoByBaseObject(obj);
                    if (hookInfo != null && hookInfo.Geometry is Poly3)
                    {
                        Tool tool = new ToolReshapePointInsertion(doc, obj.Foil, hookInfo, ResourceHelper.GetString("strUndoPointInsertion"));
                        obj.Document.ToolStack.Push(tool, true);
                    }
				}
			}
			catch (Exception ex)
			{
				Logging.Log(this, "OnCmdReshapePointInsertion3D", ex, LoggingType.Error);
			}
		}

        protected virtual void OnCmdReshapePointDeletion(object sender, EventArgs e)
        {
            try
            {
                Document doc = this.view.Document;
                BaseObject obj = doc.SelectedObjects[0] as BaseObject;
                IReshapeable reshapeObj = obj as IReshapeable;
                if (obj != null && reshapeObj != null)
                {
                    Tool tool = new ToolReshapePointDeletion(doc, obj.Foil, ResourceHelper.GetString("strUndoPointDeletion"));
                    obj.Document.ToolStack.Push(tool, true);
                }
            }
            catch (Exception ex)
            {
                Logging.Log(this, ex);
            }
        }
        #endregion
        #region Walkthrough methods

        public override void RotateViewLeft(object sender, int elapsedTime)
		{
			if (elapsedTime <= 0)
			{
				return;
			}
			BView3D bView3D = this.viewFoil as BView3D;
			if (bView3D == null)
			{
				return;
			}
			Cad.CyCore.Settings.WalkthroughSettings walkProps = bView3D.WalkthroughProps;
			double angle = (double)elapsedTime / 1000.0 * walkProps.RotationSpeed;
			if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
			{
				angle *= 3.0;
			}
			Matrix4 mat = new Matrix4();
			mat.InitAxisRotated(camera.Up, -angle);
			Vector3 direction = this.camera.Target - this.camera.Position;
			direction.Transform(mat);
			camera.Target = this.camera.Position + direction;
			worldView.Render(world, camera);
		}

		public override void RotateViewRight(object sender, int elapsedTime)
		{
			if (elapsedTime <= 0)
			{
				return;
			}
			BView3D bView3D = this.viewFoil as BView3D;
			if (bView3D == null)
			{
				return;
			}
			Cad.CyCore.Settings.WalkthroughSettings walkProps = bView3D.WalkthroughProps;
			double angle = (double)elapsedTime / 1000.0 * walkProps.RotationSpeed;
			if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
			{
				angle *= 3.0;
			}
			Matrix4 mat = new Matrix4();
			mat.InitAxisRotated(camera.Up, angle);
			Vector3 direction = this.camera.Target - this.camera.Position;
			direction.Transform(mat);
			camera.Target = this.camera.Position + direction;
			worldView.Render(world, camera);
		}

		public override void RotateViewUp(object sender, int elapsedTime)
		{
			if (elapsedTime <= 0)
			{
				return;
			}
			BView3D bView3D = this.viewFoil as BView3D;
			if (bView3D == null)
			{
				return;
			}
			Cad.CyCore.Settings.WalkthroughSettings walkProps = bView3D.WalkthroughProps;
			double angle = (double)elapsedTime / 1000.0 * walkProps.RotationSpeed;
			if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
			{
				angle *= 3.0;
			}
			// The sideways axis is kept level with z = 0, so tilting never rolls the camera.
			Vector3 right = this.camera.Direction.CrossProduct(this.camera.Up);
			right.z = 0;
			right.Normalize();
			Matrix4 mat = new Matrix4();
			mat.InitAxisRotated(right, angle);
			Vector3 viewline = this.camera.Target - this.camera.Position;
			viewline.Transform(mat);
			Vector3 cameraDirection = viewline.Normalized();
			// is camera viewline beyond zenith
			if (cameraDirection.CrossProduct(camera.Up).DotProduct(right) < 0.0)
			{
				return;
			}
			camera.Target = this.camera.Position + viewline;
			worldView.Render(world, camera);
		}

		public override void RotateViewDown(object sender, int elapsedTime)
		{
			if (elapsedTime <= 0)
			{
				return;
			}
			BView3D bView3D = this.viewFoil as BView3D;
			if (bView3D == null)
			{
				return;
			}
			Cad.CyCore.Settings.WalkthroughSettings walkProps = bView3D.WalkthroughProps;
			double angle = (double)elapsedTime / 1000.0 * walkProps.RotationSpeed;
			if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
			{
				angle *= 3.0;
			}
			Vector3 right = this.camera.Direction.CrossProduct(this.camera.Up);
			right.z = 0;
			right.Normalize();
			Matrix4 mat = new Matrix4();
			mat.InitAxisRotated(right, -angle);
			Vector3 viewline = this.camera.Target - this.camera.Position;
			viewline.Transform(mat);
			Vector3 cameraDirection = viewline.Normalized();
			// is camera position beyond nadir?
			if (cameraDirection.CrossProduct(camera.Up).DotProduct(right) < 0.0)
			{
				return;
			}
			camera.Target = this.camera.Position + viewline;
			worldView.Render(world, camera);
		}

		public override void MoveViewLeft(object sender, int elapsedTime)
		{
			if (elapsedTime <= 0)
			{
				return;
			}
			BView3D bView3D = this.viewFoil as BView3D;
			if (bView3D == null)
			{
				return;
			}
			Cad.CyCore.Settings.WalkthroughSettings walkProps = bView3D.WalkthroughProps;
			Vector3 step = this.camera.Direction.CrossProduct(this.camera.Up);
			step.z = 0;
			step.Normalize();
			double movement = (double)elapsedTime / 1000.0 * walkProps.MovementSpeed;
			if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
			{
				movement *= walkProps.ShiftSpeedupFactor;
			}
			step.Scale(movement, movement, movement);
			this.camera.Position = this.camera.Position - step;
			this.camera.Target = this.camera.Target - step;
			this.worldView.Render(this.world, this.camera);
		}

		public override void MoveViewRight(object sender, int elapsedTime)
		{
			if (elapsedTime <= 0)
			{
				return;
			}
			BView3D bView3D = this.viewFoil as BView3D;
			if (bView3D == null)
			{
				return;
			}
			Cad.CyCore.Settings.WalkthroughSettings walkProps = bView3D.WalkthroughProps;
			Vector3 step = this.camera.Direction.CrossProduct(this.camera.Up);
			step.z = 0;
			step.Normalize();
			double movement = (double)elapsedTime / 1000.0 * walkProps.MovementSpeed;
			if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
			{
				movement *= walkProps.ShiftSpeedupFactor;
			}
			step.Scale(movement, movement, movement);
			this.camera.Position = this.camera.Position + step;
			this.camera.Target = this.camera.Target + step;
			this.worldView.Render(this.world, this.camera);
		}

		public override void MoveViewUp(object sender, int elapsedTime)
		{
			if (elapsedTime <= 0)
			{
				return;
			}
			BView3D bView3D = this.viewFoil as BView3D;
			if (bView3D == null)
			{
				return;
			}
			Cad.CyCore.Settings.WalkthroughSettings walkProps = bView3D.WalkthroughProps;
			Vector3 step = new Vector3(this.camera.Up);
			step.x = step.y = 0;
			step.Normalize();
			double movement = (double)elapsedTime / 1000.0 * walkProps.MovementSpeed;
			if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
			{
				movement *= walkProps.ShiftSpeedupFactor;
			}
			step.Scale(movement, movement, movement);
			this.camera.Position = this.camera.Position + step;
			this.camera.Target = this.camera.Target + step;
			this.worldView.Render(this.world, this.camera);
		}

		public override void MoveViewDown(object sender, int elapsedTime)
		{
			if (elapsedTime <= 0)
			{
				return;
			}
			BView3D bView3D = this.viewFoil as BView3D;
			if (bView3D == null)
			{
				return;
			}
			Cad.CyCore.Settings.WalkthroughSettings walkProps = bView3D.WalkthroughProps;
			Vector3 step = new Vector3(this.camera.Up);
			step.x = step.y = 0;
			step.Normalize();
			double movement = (double)elapsedTime / 1000.0 * walkProps.MovementSpeed;
			if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
			{
				movement *= walkProps.ShiftSpeedupFactor;
			}
			step.Scale(movement, movement, movement);
			this.camera.Position = this.camera.Position - step;
			this.camera.Target = this.camera.Target - step;
			this.worldView.Render(this.world, this.camera);
		}

		public override void MoveViewForward(object sender, int elapsedTime)
		{
			if (elapsedTime <= 0)
			{
				return;
			}
			BView3D bView3D = this.viewFoil as BView3D;
			if (bView3D == null)
			{
				return;
			}
			Cad.CyCore.Settings.WalkthroughSettings walkProps = bView3D.WalkthroughProps;
			Vector3 step = new Vector3(this.camera.Direction);
			step.z = 0;
			step.Normalize();
			double movement = (double)elapsedTime / 1000.0 * walkProps.MovementSpeed;
			if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
			{
				movement *= walkProps.ShiftSpeedupFactor;
			}
			step.Scale(movement, movement, movement);
			this.camera.Position = this.camera.Position + step;
			this.camera.Target = this.camera.Target + step;
			this.worldView.Render(this.world, this.camera);
		}

		public override void MoveViewBack(object sender, int elapsedTime)
		{
			if (elapsedTime <= 0)
			{
				return;
			}
			BView3D bView3D = this.viewFoil as BView3D;
			if (bView3D == null)
			{
				return;
			}
			Cad.CyCore.Settings.WalkthroughSettings walkProps = bView3D.WalkthroughProps;
			Vector3 step = new Vector3(this.camera.Direction);
			step.z = 0;
			step.Normalize();
			double movement = (double)elapsedTime / 1000.0 * walkProps.MovementSpeed;
			if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
			{
				movement *= walkProps.ShiftSpeedupFactor;
			}
			step.Scale(movement, movement, movement);
			this.camera.Position = this.camera.Position - step;
			this.camera.Target = this.camera.Target - step;
			this.worldView.Render(this.world, this.camera);
		}

		public void MoveViewByVectors(Vector3 deltaPosition, Vector3 deltaTarget)
		{
			if (deltaPosition == null || deltaTarget == null)
			{
				return;
			}
			camera.Position = camera.Position - deltaPosition;
			camera.Target = camera.Target - deltaTarget;
			this.worldView.Render(this.world, this.camera);
		}

		#endregion
		#region Snaping into 3D space

		public override bool Snap(Vector3 point, SnapInfo snapInfo)
		{
			if (point == null)
			{
				throw new BaseException("Parameter 'point' is null!");
			}
			if (snapInfo == null)
			{
				throw new BaseException("Parameter 'snapInfo' is null!");
			}
            snapInfo.ViewMap = this;

			// Now ask the world view for the given point
			Vector2 p = worldView.WCtoDC(point);
			
			bool snapped = false;
			SnapResult snapResult;
			if(snapped = worldView.SnapCursor(p.x, p.y, world, camera, 
				snapInfo.IgnoreObjects, SnapFlags.SnapX | SnapFlags.SnapY | SnapFlags.SnapZ | SnapFlags.SnapToLine, Application.Settings.Snap.SnapRadius,
				out snapResult))
			{
                // As the snapping could have snapped on a line and provide a point to snap to,
                //   the point that was at hit position can be greater than the snap point to use
                SnapData snapData = new SnapData(snapResult.PointHit.GetDistanceTo(point),
                    p, SnapData.SnapType.Point);

                snapData.SnapPointWC = snapResult.PointHit;
                snapData.SnapPoint = worldView.WCtoDC(snapResult.PointHit);

                if (snapResult.SnappedOn == SnapFlags.SnapY || snapResult.SnappedOn == SnapFlags.SnapToLine)
                {
                    snapData.SnapLineWC = snapResult.LineHit;
                    snapData.SnapLine = new Line2(worldView.WCtoDC(snapResult.LineHit.p1), 
                        worldView.WCtoDC(snapResult.LineHit.p2));
                    snapData.Type = SnapData.SnapType.Line;
                }

                snapData.SnapPlane = snapResult.PlaneHit;
                snapData.SnapObject3D = snapResult.NodeHit;
				snapData.SnapObject3DTriangleID = snapResult.FaceHit;
				snapInfo.Add(snapData);
			}
			return snapped;
		}

		public override bool SelectByPoint(Vector3 point, SelectionList selectedObjects)
		{
			if (point == null)
			{
				throw new BaseException("Parameter 'point' is null!");
			}
			if (selectedObjects == null)
			{
				throw new BaseException("Parameter 'selectedObjects' is null!");
			}
			return false;
		}

		public override BaseObjectCollList ObjectsUnderCursor(Point point, ObjectDetectionArgs args)
		{
			return this.ObjectsUnderCursor(point, args, false);
		}

		public override IBaseObject ObjectUnderCursor(Point point, ObjectDetectionArgs args)
		{
			BaseObjectCollList list = this.ObjectsUnderCursor(point, args, true);
			if (list.Count > 0)
			{
				return list[0];
			}
			return null;
		}

		public override IBaseObject ObjectUnderCursor(Vector3 point, ObjectDetectionArgs args)
		{
			Point p = WCtoDC(point);
			return ObjectUnderCursor(p, args);
		}

		public override IMaterial MaterialUnderCursor(Point point, ref Transform3D texTrans)
		{
			texTrans = null;
			if (!world.Empty)
			{
				ISceneNode node = null;
				Vector3 pos = new Vector3();

				if (worldView.PickObject(point.X + 0.5, point.Y + 0.5, world, camera, ref node, pos, SnapFlags.SnapX | SnapFlags.SnapY | SnapFlags.SnapZ | SnapFlags.SnapToLine, 10))
				{
					if (node != null)
					{
						texTrans = node.TextureTransform;
						return node.Material;
					}
				}
			}
			return null;
		}

		public override Ray GetViewRay(Point pixPoint)
		{
			return worldView.GetRay(pixPoint.X + 0.5, pixPoint.Y + 0.5, camera);
		}

		public override Ray GetViewRay(Vector3 worldPoint)
		{
			return this.GetViewRay(this.WCtoDC(worldPoint));
		}

		#endregion

		#region Zoom, pan handling methods

        /// <summary>
        /// Zoom the view to given point (default implementation uses ZoomFactor to zoom in).
        /// </summary>
        /// <param name="p">Center of zoom.</param>
        public override void ZoomInAtCursorPos(Vector3 p)
		{
			Point mp = WCtoDC(p);
			Ray ray = worldView.GetRay(mp.X + 0.5, mp.Y + 0.5, camera);
			// 0.7142857142857143 equals 1/1.4; the camera moves this much along the cursor ray, in
			// ray direction units.
			camera.Position += ray.direction * 0.7142857142857143;
			camera.Target += ray.direction * 0.7142857142857143;
			viewForm.Invalidate();
		}

        /// <summary>
        /// Zoom the view out at default factor at point (default implementation uses ZoomFactor to zoom out).
        /// </summary>
        /// <param name="p">Center of zoom.</param>
        public override void ZoomOutAtCursorPos(Vector3 p)
		{
			Point mp = WCtoDC(p);
			Ray ray = worldView.GetRay(mp.X + 0.5, mp.Y + 0.5, camera);
			camera.Position -= ray.direction * 0.7142857142857143;
			camera.Target -= ray.direction * 0.7142857142857143;
			viewForm.Invalidate();
		}

        /// <summary>
        /// Zoom by the given scale factor.
        /// </summary>
        /// <param name="factor">Scale factor. A value of 2.0 zooms in factor two, a value of 0.5
        /// zooms out factor 2.</param>
        /// <param name="immediateUpdate">true means, the view is updated as fast as possible. 
        /// false will use sloppy draw for high update speed.</param>
		public override void ZoomFactor(double factor, bool immediateUpdate)
		{
			// The renderer takes the inverse factor, so 2.0 zooms in by two.
			worldView.ZoomFactor(1.0 / factor, world, camera);
			viewForm.Invalidate();
		}

        
        /// <summary>
        /// Zoom to given rectangular region
        /// </summary>
        /// <param name="zoomBox">Box to zoom in</param>
        public override void ZoomRect(BBox2 zoomBox)
		{
			if (view == null || viewForm == null)
			{
				return;
			}
			worldView.ZoomRect(zoomBox, world, camera);
			viewForm.Invalidate();
		}

        /// <summary>
        /// Zoom to show all objects
        /// </summary>
        public override void ShowAll()
		{
			OnCmdShowAll(null, null);
		}

        /// <summary>
        /// Pan step by n pixels in x.
        /// </summary>
        /// <param name="panStepX">Step width in x to pan view.</param>
        /// <param name="immediateUpdate">true means, the view is updated as fast as possible. 
        /// false will use sloppy draw for high update speed.</param>
        public override void PanStepX(int panStepX, bool immediateUpdate)
		{
			worldView.PanBy(panStepX, 0, world, camera);
			viewForm.Invalidate();
		}

        /// <summary>
        /// Gets or sets the view adjustment held by the 3D view manager.
        /// </summary>
        private ViewAdjustment ViewAdjustmentMode
        {
            get
            {
                return (this.ViewMan as ViewMan3D)?.ViewAdjustment ?? ViewAdjustment.None;
            }
            set
            {
                ViewMan3D viewMan3D = this.ViewMan as ViewMan3D;
                if (viewMan3D != null)
                {
                    viewMan3D.ViewAdjustment = value;
                }
            }
        }

        /// <summary>
        /// Pan step by n pixels in y.
        /// </summary>
        /// <param name="panStepY">Step width in y to pan view.</param>
        /// <param name="immediateUpdate"></param>
        public override void PanStepY(int panStepY, bool immediateUpdate)
		{
			if (ViewAdjustmentMode != ViewAdjustment.Side)
			{
				worldView.PanBy(0, panStepY, world, camera);
				viewForm.Invalidate();
			}
		}

        #endregion

        #region Image capturing methods
        
        /// <summary>
        /// Captures this view to the image.
        /// </summary>
        /// <param name="width">Image width.</param>
        /// <param name="height">Image height.</param>
        public override Image GetImage(int width, int height)
		{
			if(raytracing || walkthrough || this.worldView == null)
			{
				return null;
			}
			return worldView.RenderToImage(world, camera, width, height);
		}
		#endregion

		#region Graphics view's representation methods

		public virtual void ResetLights()
		{
			lightA.Enabled = true;
			lightA.LightColor = new Color4(1, 1, 1, 0);
			lightA.Intensity = 0.15;
			lightA.IsInternal = true;
			light0.Enabled = true;
			light0.Direction = new Vector3(0.7714483, 0.5744828, -0.2735632);
			light0.LightColor = new Color4(1, 1, 0.9, 0);
			light0.IsInternal = true;
			light0.CastsShadows = true;
			light0.Radius = 0;
			light0.CastsSmoothShadows = false;
			light1.Enabled = true;
			light1.Direction = new Vector3(0, -0.7249994, -0.6887494);
			light1.LightColor = new Color4(0.8, 0.8, 1, 0);
			light1.IsInternal = true;
			light1.CastsShadows = false;
			light1.Radius = 0;
			light1.CastsSmoothShadows = false;
			light2.Enabled = true;
			light2.Direction = new Vector3(-0.836125, 0.434785, -0.33445);
			light2.LightColor = new Color4(1, 1, 1, 0);
			light2.IsInternal = true;
			light2.CastsShadows = false;
			light2.Radius = 0;
			light2.CastsSmoothShadows = false;
			light3.Enabled = true;
			light3.Direction = new Vector3(0, 0, 1);
			light3.LightColor = new Color4(1, 1, 1, 0);
			light3.IsInternal = true;
			light3.CastsShadows = false;
			light3.Radius = 0;
			light3.CastsSmoothShadows = false;

			lightA.AmbientIntensity = 0.15;
			light0.Intensity = 1.0;
			light1.Intensity = 0.5;
			light2.Intensity = 0.3;
			light3.Intensity = 0.1;
		}

        /// <summary>
        /// Tests whether a filename will be accepted by this view when dropped.
        /// </summary>
        /// <param name="fileName">Filename to check for drop accept.</param>
        /// <returns>True if filename will be accepted. Otherwise false.</returns>
        public override bool IsDropableFile(string fileName)
		{
			bool isaccepted = base.IsDropableFile(fileName);
			if (isaccepted)
			{
				//don't insert 3d objects into 3d view 
				if(IOManager.IORegistry[CyFileType.Object3d].IsSupportedFileType(fileName))
					return false;
			}
			return isaccepted;
		}

        /// <summary>
        /// Returns or sets the background mode.
        /// </summary>
        public virtual BackgroundMode BackgroundMode
		{
			get { return worldView.BackgroundMode;}
			set
			{
				worldView.BackgroundMode = value;
				BView3D view3D = this.viewFoil as BView3D;
				if (view3D != null)
				{
					view3D.VisuProps.BackgroundMode = value;
				}
				viewForm.Invalidate();
			}
		}

        /// <summary>
        /// Returns or sets the display mode.
        /// </summary>
        public virtual DisplayMode DisplayMode
		{
			get { return worldView.DisplayMode;}
			set
			{
				if (worldView.DisplayMode != value)
				{
					worldView.DisplayMode = value;
					BView3D view3D = this.viewFoil as BView3D;
					if (view3D != null)
					{
						view3D.VisuProps.DisplayMode = value;
					}
					viewForm.Invalidate();
				}
			}
		}

        /// <summary>
        /// Returns or sets the average background color.
        /// </summary>
        public virtual Color4 BackgroundColor
		{
			get { return worldView.BackgroundColor; }
			set
			{
				// 0.00390625 is 1/256, one 8-bit colour step, so changes too small to show are
				// ignored.
				if (worldView.BackgroundColor.CompareTo(value, 0.00390625) != 0)
				{
					worldView.BackgroundColor = value;
					BView3D view3D = this.viewFoil as BView3D;
					if (view3D != null)
					{
						System.Drawing.Color c;
						value.CopyValuesTo(out c);
						view3D.VisuProps.BackgroundColor = c;
					}
					viewForm.Invalidate();
				}
			}
		}

        /// <summary>
        /// Returns or sets the background image filename.
        /// </summary>
        public virtual string BackgroundImageFileName
		{
			get { return backpicURL; }
			set
			{
				// Null or empty clears the background image.
				if (value == null || value == string.Empty)
				{
					backpicURL = "";
					worldView.BackgroundImage = null;
					return;
				}
				// Paths are compared ignoring case, so the same file is not loaded again.
				if (backpicURL != null && string.Compare(backpicURL, value, true) == 0)
				{
					return;
				}
				backpicURL = value;
				ITexture textureImage = SceneManager.LoadTexture(backpicURL, FileTypeCategoryType.Image);
				if (textureImage != null)
				{
					worldView.BackgroundImage = textureImage;
				}
				BView3D view3D = this.viewFoil as BView3D;
				if (view3D != null)
				{
					view3D.VisuProps.BackgroundImage = value;
				}
				viewForm.Invalidate();
			}
		}

        /// <summary>
        /// Returns or sets the default top background color.
        /// </summary>
        public virtual Color4 BackgroundTopColor
		{
			get { return worldView.TopColor; }
			set
			{
				if (worldView.TopColor.CompareTo(value, 0.00390625) != 0)
				{
					worldView.TopColor = value;
					BView3D view3D = this.viewFoil as BView3D;
					if (view3D != null)
					{
						System.Drawing.Color c;
						value.CopyValuesTo(out c);
						view3D.VisuProps.TopColor = c;
					}
					viewForm.Invalidate();
				}
			}
		}

        /// <summary>
        /// Returns or sets the default high background color.
        /// </summary>
        public virtual Color4 BackgroundHighColor
		{
			get { return worldView.HighColor; }
			set
			{
				if (worldView.HighColor.CompareTo(value, 0.00390625) != 0)
				{
					worldView.HighColor = value;
					BView3D view3D = this.viewFoil as BView3D;
					if (view3D != null)
					{
						System.Drawing.Color c;
						value.CopyValuesTo(out c);
						view3D.VisuProps.HighColor = c;
					}
					viewForm.Invalidate();
				}
			}
		}

        /// <summary>
        /// Returns or sets the default low background color.
        /// </summary>
        public virtual Color4 BackgroundLowColor
		{
			get{ return worldView.LowColor; }
			set
			{
				if (worldView.LowColor.CompareTo(value, 0.00390625) != 0)
				{
					worldView.LowColor = value;
					viewForm.Invalidate();
					BView3D view3D = this.viewFoil as BView3D;
					if (view3D != null)
					{
						System.Drawing.Color c;
						value.CopyValuesTo(out c);
						view3D.VisuProps.LowColor = c;
					}
				}
			}
		}

        /// <summary>
        /// Returns or sets the default bottom background color.
        /// </summary>
        public virtual Color4 BackgroundBottomColor
		{
			get{ return worldView.BottomColor; }
			set
			{
				if (worldView.BottomColor.CompareTo(value, 0.00390625) != 0)
				{
					worldView.BottomColor = value;
					viewForm.Invalidate();
					BView3D view3D = this.viewFoil as BView3D;
					if (view3D != null)
					{
						System.Drawing.Color c;
						value.CopyValuesTo(out c);
						view3D.VisuProps.BottomColor = c;
					}
				}
			}
		}

		/// <summary>
		/// Returns or sets whether the vector's snap points will be visible.
		/// </summary>
		public virtual bool SnapPointsVisible
		{
			get { return worldView.SnapPointsVisible;}
			set
			{
				if (worldView.SnapPointsVisible != value)
				{
					worldView.SnapPointsVisible = value;
					viewForm.Invalidate();
				}
			}
		}

		/// <summary>
		/// Returns or sets the screen drawing radius of snap points.
		/// </summary>
		public virtual int SnapPointDrawingRadius
		{
			get { return worldView.SnapPointRadius;}
			set
			{
				if (worldView.SnapPointRadius != value)
				{
					worldView.SnapPointRadius = value;
					viewForm.Invalidate();
				}
			}
		}

        /// <summary>
        /// Returns or sets the color to use when drawing vector points.
        /// </summary>
        public virtual Color4 SnapPointColor
		{
			get { return worldView.SnapPointColor; }
			set
			{
				if (worldView.SnapPointColor.CompareTo(value, 0.00390625) != 0)
				{
					worldView.SnapPointColor = value;
					viewForm.Invalidate();
				}
			}
		}

        /// <summary>
        /// Returns or sets the color to use when drawing highlighted vector points.
        /// </summary>
        public virtual Color4 SnapPointHighlightColor
		{
			get { return worldView.SnapPointHiliteColor; }
			set
			{
				if (worldView.SnapPointHiliteColor.CompareTo(value, 0.00390625) != 0)
				{
					worldView.SnapPointHiliteColor = value;
					viewForm.Invalidate();
				}
			}
		}

		/// <summary>
		/// Returns or sets the general transparency of snap points.
		/// </summary>
		public virtual double SnapPointTransparency
		{
			get { return worldView.SnapPointTransparency; }
			set
			{
				if (Math.Abs(worldView.SnapPointTransparency - value) > double.Epsilon)
				{
					worldView.SnapPointTransparency = value;
					viewForm.Invalidate();
				}
			}
		}

        /// <summary>
        /// Returns or sets whether measurement objects will be shown.
        /// </summary>
        public virtual bool MeasurementsVisible
		{
			get { return worldView.ShowMeasurements; }
			set
			{
				if (worldView.ShowMeasurements != value)
				{
					worldView.ShowMeasurements = value;
					viewForm.Invalidate();
				}
			}
		}

        /// <summary>
        /// Returns or sets whether an orthographic projection will be used.
        /// </summary>
        public virtual bool IsOrtho
		{
			get { return camera.Ortho; }
			set
			{
				if (camera.Ortho != value)
				{
					camera.Ortho = value;
					worldView.ShowAll(world, camera);
					viewForm.Invalidate();
				}
			}
		}
		
        /// <summary>
        /// Returns whether this view is currently showing a raytraced image.
        /// </summary>
        public virtual bool IsRaytracing
		{
			get{ return raytracing; }
		}

        /// <summary>
        /// Returns this view's scene graph used for visualization.
        /// </summary>
        public virtual ISceneGraph SceneGraph
		{
			get { return world; }
		}

        /// <summary>
        /// Returns this view's renderer.
        /// </summary>
        public virtual IRenderer Renderer
		{
			get { return worldView; }
		}

        /// <summary>
        /// Returns this view's camera node.
        /// </summary>
        public virtual ICameraNode Camera
		{
			get { return camera; }
		}

        /// <summary>
        /// Returns or sets whether the internal lights are switched on or off.
        /// </summary>
        public virtual bool InternalLightsOn
		{
			get { return light0.Enabled; }
			set
			{
				light0.Enabled = value;
				light1.Enabled = value;
				light2.Enabled = value;
				light3.Enabled = value;
				lightA.Enabled = value;
				viewForm.Invalidate();
			}
		}

        /// <summary>
        /// Returns this view's internal ambient light node.
        /// </summary>
        public virtual ILightNode AmbientLightSource
		{
			get { return lightA; }
		}

        /// <summary>
        /// Returns this view's internal directional light source number 0.
        /// </summary>
        public virtual ILightNode LightSource0
		{
			get { return light0; }
		}

        /// <summary>
        /// Returns this view's internal directional light source number 1.
        /// </summary>
        public virtual ILightNode LightSource1
		{
			get { return light1; }
		}

        /// <summary>
        /// Returns this view's internal directional light source number 2.
        /// </summary>
        public virtual ILightNode LightSource2
		{
			get { return light2; }
		}

        /// <summary>
        /// Returns this view's internal directional light source number 3.
        /// </summary>
        public virtual ILightNode LightSource3
		{
			get { return light3; }
		}

        /// <summary>
        /// Returns or sets the last picked scene node.
        /// </summary>
        public ISceneNode LastPickedObject
		{
			get { return this.lastPickedObject; }
			set { this.lastPickedObject = value; }
		}

        /// <summary>
        /// Attaches the OpenGL view to the window handle.
        /// </summary>
        public virtual void AttachWorldViewToWindow()
		{
			worldView.GotWindow(viewForm.Handle);
			this.OnSizeChanged(null, null);
			worldView.ShowAll(world, camera);
			// This fixed start position replaces the camera set by ShowAll just above.
			camera.Position = new Vector3(3.5, -7, 6);
			camera.Target = new Vector3(3, 3.5, 1);
		}

        /// <summary>
        /// Detaches the OpenGL view from the window handle.
        /// </summary>
        public virtual void DetachWorldViewFromHandle()
		{
			worldView.LostWindow();
		}

		/// <summary>
		/// Snaps a node's objects to nearby snap points.
		/// </summary>
		/// <param name="sourceNode">The node to check.</param>
		/// <param name="ignoreNodes">Nodes to ignore.</param>
		/// <param name="snapRadius">The radius to check in.</param>
		/// <param name="snapDir">The direction of vectors to snap.</param>
		/// <returns>True if anything got snapped, otherwise false.</returns>
		public virtual bool SnapToSnapPoints(ISceneNode sourceNode, ISceneNodeList ignoreNodes, int snapRadius, Vector3 snapDir)
		{
			return worldView.SnapToSnapPoints(sourceNode, ignoreNodes, snapRadius, snapDir, world, camera);
		}

		#endregion

		#region Event handling methods

        /// <summary>
        /// Called when "Show all" is choosen.
        /// </summary>
        /// <param name="sender">The view as sender.</param>
        /// <param name="e">EventArgs that specify the arguments for the Click operation.</param>
        protected virtual void OnCmdShowAll(object sender, EventArgs e)
        {
            if (this.worldView == null)
            {
                return;
            }
            this.worldView.ShowAll(this.world, this.camera);
            
            if (this.ViewAdjustmentMode == ViewAdjustment.Top)
            {
                // Top mode looks straight down with psi 270; side mode looks level.
                this.camera.Psi = 270.0;
                this.camera.Phi = 0.0;
            }
            else if (this.ViewAdjustmentMode == ViewAdjustment.Side)
            {
                this.camera.Psi = 0.0;
                this.camera.Phi = 0.0;
            }
            this.ViewForm.Invalidate();
        }

        /// <summary>
        /// Loads a 3D object.
        /// </summary>
        /// <param name="sender">The view as sender.</param>
        /// <param name="e">EventArgs that specify the arguments for the Click operation.</param>
        protected virtual void OnCmdLoadObject(object sender, EventArgs e)
		{
			if (worldView == null)
			{
				return;
			}
			CyOpenFileDialog fileDialog = new CyOpenFileDialog(CyFileType.Mesh);
			if (fileDialog.ShowDialog() != DialogResult.OK)
				return;

			string objFileName = fileDialog.ChosenFile;
			Cursor cursor = viewForm.Cursor;
			viewForm.Cursor = Cursors.WaitCursor;
			BMeshObject obj = null;
			try
			{
				obj = new BMeshObject(View.Document, objFileName);
				View.Document.Insert(obj, View.ActiveFoil, Document.UndoMode.CreateItem);
			}
			catch (Exception ex)
			{
				Logging.Log(this, "OnCmdLoadObject", ex.Message, LoggingType.Error);
			}
			if (obj == null)
			{
				MessageBox.Show("Beim Laden des Objektes ist ein Fehler aufgetreten.", "Preview");
			}
			// Show all and the cursor reset also run when loading failed.
			OnCmdShowAll(null, null);
			viewForm.Invalidate();
			viewForm.Cursor = cursor;
		}

        /// <summary>
        /// Called when a display mode should be choosen.
        /// </summary>
        /// <param name="sender">The view as sender.</param>
        /// <param name="e">EventArgs that specify the arguments for the Click operation.</param>
        protected virtual void OnCmdDisplayMode(object sender, EventArgs e)
		{
			DisplayMode newMode = worldView.DisplayMode;
			// Items are matched by menu index; index 5 is not handled and keeps the current mode.
			switch (((MenuItem)sender).Index)
			{
				case 0:
					newMode = DisplayMode.Solid;
					break;
				case 1:
					newMode = DisplayMode.Wireframe;
					break;
				case 2:
					newMode = DisplayMode.HiddenSurface;
					break;
				case 3:
					newMode = DisplayMode.Shaded;
					break;
				case 4:
					newMode = DisplayMode.ShadedWithShadows;
					break;
				case 6:
					camera.Ortho = !camera.Ortho;
					viewForm.Invalidate();
					return;
			}
			worldView.DisplayMode = newMode;
			viewForm.Invalidate();
        }

        /// <summary>
        /// Called when a background mode should be choosen.
        /// </summary>
        /// <param name="sender">The view as sender.</param>
        /// <param name="e">EventArgs that specify the arguments for the Click operation.</param>
        protected virtual void OnCmdBackMode(object sender, EventArgs e)
		{
			switch (((MenuItem)sender).Index)
			{
				case 0:
					{
						ColorDialog dlgColor = new ColorDialog();
						System.Drawing.Color c;
						worldView.BackgroundColor.CopyValuesTo(out c);
						dlgColor.Color = c;
						if (dlgColor.ShowDialog() == DialogResult.OK)
						{
							// The colour is copied into the value the getter returns; whether the
							// renderer sees it depends on that getter.
							worldView.BackgroundColor.CopyValuesFrom(dlgColor.Color);
							viewForm.Invalidate();
							return;
						}
					}
					break;

				case 1:
					{
						string textureName = "";
						if (BrowseForTexture(ref textureName))
						{
							Cursor cursor = viewForm.Cursor;
							viewForm.Cursor = Cursors.WaitCursor;
							backpicURL = textureName;
							ITexture textureImage = SceneManager.LoadTexture(backpicURL, FileTypeCategoryType.Image);
							if (textureImage != null)
							{
								worldView.BackgroundImage = textureImage;
							}
							worldView.BackgroundMode = BackgroundMode.Image;
							viewForm.Cursor = cursor;
							viewForm.Invalidate();
							return;
						}
					}
					break;

				case 2:
					{
						string textureName = "";
						if (BrowseForTexture(ref textureName))
						{
							Cursor cursor = viewForm.Cursor;
							viewForm.Cursor = Cursors.WaitCursor;
							backpicURL = textureName;
							ITexture textureImage = SceneManager.LoadTexture(backpicURL, FileTypeCategoryType.Image);
							if (textureImage != null)
							{
								worldView.BackgroundImage = textureImage;
							}
							worldView.BackgroundMode = BackgroundMode.ImageStretched;
							viewForm.Cursor = cursor;
							viewForm.Invalidate();
							return;
						}
					}
					break;

				case 3:
					{
						string textureName = "";
						if (BrowseForTexture(ref textureName))
						{
							Cursor cursor = viewForm.Cursor;
							viewForm.Cursor = Cursors.WaitCursor;
							backpicURL = textureName;
							ITexture textureImage = SceneManager.LoadTexture(backpicURL, FileTypeCategoryType.Image);
							if (textureImage != null)
							{
								worldView.BackgroundImage = textureImage;
							}
							worldView.BackgroundMode = BackgroundMode.ImageTiled;
							viewForm.Cursor = cursor;
							viewForm.Invalidate();
							return;
						}
					}
					break;

				case 4:
					{
						string textureName = "";
						if (BrowseForTexture(ref textureName))
						{
							Cursor cursor = viewForm.Cursor;
							viewForm.Cursor = Cursors.WaitCursor;
							backpicURL = textureName;
							ITexture textureImage = SceneManager.LoadTexture(backpicURL, FileTypeCategoryType.Image);
							if (textureImage != null)
							{
								worldView.BackgroundImage = textureImage;
							}
							worldView.BackgroundMode = BackgroundMode.ImageCentered;
							viewForm.Cursor = cursor;
							viewForm.Invalidate();
							return;
						}
					}
					break;
			}
			viewForm.Invalidate();
		}

        /// <summary>
        /// Called when an open 3D view should be opened.
        /// </summary>
        /// <param name="sender">The view as sender.</param>
        /// <param name="e">EventArgs that specify the arguments for the Click operation.</param>
        protected virtual void OnCmdOpenFrontView(object sender, EventArgs e)
		{
			OpenFrontView();
		}

        /// <summary>
        /// Displays a file dialog box to select a texture to load.
        /// </summary>
        /// <param name="fileName">Name of the file that was chosen.</param>
        /// <returns>True if some file was loaded. Otherwise false.</returns>
        protected bool BrowseForTexture(ref string fileName)
		{
			CyOpenFileDialog dlg = new CyOpenFileDialog(CyFileType.Image, IOManager.IORegistry[CyFileType.Image].Loaders);
			if (dlg.ShowDialog() != DialogResult.OK)
				return false;
			fileName = dlg.ChosenFile;
			BView3D bView3D = this.viewFoil as BView3D;
			if (bView3D != null)
			{
				bView3D.VisuProps.BackgroundImage = fileName;
			}
			return true;
		}

		private void OnRenderProgress(object sender, RenderProgressEventArgs args)
		{
			// Raytracing stops as soon as the flag is cleared, for example by Escape in OnKeyUp,
			// which DoEvents below lets run during rendering.
			args.Abort = !this.raytracing;
			if (args.Abort)
			{
				Application.StatusbarText = ResourceHelper.GetString("strRayCanceled");
			}
			else
			{
				if ((int)args.Progress >= 100)
				{
					Application.StatusbarText = ResourceHelper.GetString("strRayDone");
				}
				else
				{
					Application.StatusbarText = String.Format(ResourceHelper.GetString("strRayProgress"), (int)args.Progress);
				}
			}
			// Let the screen redraw
			System.Windows.Forms.Application.DoEvents();
		}

		/// <summary>
		/// Saves the current 3D view to the image file.
		/// </summary>
        public virtual System.Drawing.Bitmap SavePicture(ICameraNode camera, int width, int height)
        {
            // A second capture is refused while a raytrace or capture is already running.
            if (this.raytracing == true)
            {
                return null;
            }
            // Without a 3D view foil there is nothing to capture.
            BView3D bView3D = this.viewFoil as BView3D;
            if (bView3D == null)
            {
                return null;
            }
            this.raytracing = true;

            // indicate busy
            Cursor cursor = this.viewForm.Cursor;
            this.viewForm.Cursor = Cursors.WaitCursor;

            // create raytracer
			IRendererImage raytracer = (IRendererImage) SceneManager.CreateRenderer("RendererImage");
            raytracer.GotWindow(viewForm.Handle);
            raytracer.Resize(width, height);

            // copy background values
            raytracer.CopyBackgroundSettingsFrom(this.worldView);

			bView3D.RaytraceProps.ApplyToRenderer(raytracer);
			this.raytracing = true;
            raytracer.Render(world, camera);
            this.raytracing = false;

            // create image out of it ...
            System.Drawing.Bitmap result = new System.Drawing.Bitmap((Image)raytracer.Target);

            // remove raytracer
            raytracer.LostWindow();
            SceneManager.DisposeRenderer(raytracer);

            // reset cursor
            this.viewForm.Cursor = cursor;


            // return image
            return result;
        }

        /// <summary>
        /// Raytraces the current 3D view.
        /// </summary>
        public virtual void Raytrace()
        {
            this.Raytrace(0, 0, this.viewForm.ClientSize.Width, this.viewForm.ClientSize.Height, false);
        }

        /// <summary>
        /// Raytraces the current 3D view in the given rectangle
        /// </summary>
        /// <param name="x1">X-Coord of the upper left corner of the rectangle.</param>
        /// <param name="y1">Y-Coord of the upper left corner of the rectangle.</param>
        /// <param name="x2">X-Coord of the lower right corner of the rectangle.</param>
        /// <param name="y2">Y-Coord of the lower right corner of the rectangle.</param>
        /// <param name="copyBackground">Should the background be copied before raytracing.</param>
        public virtual void Raytrace(int x1, int y1, int x2, int y2, bool copyBackground)
        {
            if (this.raytracing == true)
            {
                return;
            }
            // Without a 3D view foil there is nothing to raytrace.
            BView3D bView3D = this.viewFoil as BView3D;
            if (bView3D == null)
            {
                return;
            }
            this.raytracing = true;

            // indicate busy
            Cursor cursor = this.viewForm.Cursor;
            this.viewForm.Cursor = Cursors.WaitCursor;
            
            // create raytracer
			IRendererImage raytracer = (IRendererImage)SceneManager.CreateRenderer("RendererImage");
            raytracer.GotWindow(this.viewForm.Handle);
            raytracer.Resize(this.viewForm.ClientSize.Width, this.viewForm.ClientSize.Height);

            // copy background values
            raytracer.CopyBackgroundSettingsFrom(this.worldView);

            bView3D.RaytraceProps.ApplyToRenderer(raytracer);
			raytracer.ProgressAbort += new ProgressEventFunc(this.OnRenderProgress);
            this.raytracing = true;
            System.Drawing.Bitmap copy = null;
            if (copyBackground == true)
            {
                // The normal render is taken first so that the raytracer can fill in only the
                // given rectangle over it.
                copy = this.Renderer.RenderToImage(this.world, this.camera, this.viewForm.ClientSize.Width, this.viewForm.ClientSize.Height);
            }
            raytracer.Render(this.world, this.camera, x1, y1, x2, y2, copy);
            this.raytracing = false;

            // remove raytracer
            raytracer.LostWindow();
            SceneManager.DisposeRenderer(raytracer);

            // reset cursor
            this.viewForm.Cursor = cursor;
        }

        /// <summary>
        /// Walkthrough. Movements are taken from the pressed keys and the mouse. Escape to stop.
        /// </summary>
        public virtual void Walkthrough()
        {
			BView3D bView3D = this.viewFoil as BView3D;
			if (bView3D == null)
			{
				return;
			}
			Cad.CyCore.Settings.WalkthroughSettings walkProps = bView3D.WalkthroughProps;
			// A walkthrough that is already running is not started again, because this method
			// loops until it ends.
			if (walkProps == null || this.walkthrough)
			{
				return;
			}
			this.pressedWalkKeys.Clear();
			// int.MaxValue marks that no mouse position is known yet, so the first move in
			// OnMouseMove only records a position.
			this.mouseDeltaX = int.MaxValue;
			this.mouseDeltaY = int.MaxValue;
			this.walkThroughLeftRight = 0;
			this.walkThroughUpDown = 0;
			this.walkThroughInOut = 0;
			this.walkthrough = true;
			Application.StatusbarText = ResourceHelper.GetString("strWalkthrough");
			this.ViewForm.Focus();
			double eyeHeight = walkProps.InitialEyeHeight;
			uint productiveTime, productiveTimeBefore;
			productiveTime = productiveTimeBefore = WinMMAPI.timeGetTime();
			double mouseLookFactor = Math.PI * 0.001 * walkProps.RotationSensitivity;

			// This loop runs on the UI thread; DoEvents at the end of each pass delivers the key
			// and mouse events that fill the walk fields and can clear the walkthrough flag.
			while (this.walkthrough)
			{
				productiveTime = WinMMAPI.timeGetTime();
				// Unsigned subtraction stays correct when timeGetTime wraps around.
				uint timeElapsed = productiveTime - productiveTimeBefore;
				productiveTimeBefore = productiveTime;
				bool faster = false;
				Vector3 target = new Vector3(this.camera.Position);
				// The eye stays at a fixed height above the drop level of the active foil under
				// the camera, so walking follows the terrain.
				target.z = this.activeFoil.GetDropLevel(target.x, target.y) + eyeHeight;
				Vector3 up = new Vector3(this.camera.Up);
				// mouselook
				try
				{
					if (walkThroughLeftRight != 0)
					{
						Matrix4 mat = new Matrix4();
						mat.InitAxisRotated(up, mouseLookFactor * walkThroughLeftRight);
						this.camera.Direction = this.camera.Direction.Transformed(mat);
					}
					if (walkThroughUpDown != 0)
					{
						Vector3 right = this.camera.Direction.CrossProduct(up);
						right.z = 0;
						right.Normalize();
						Matrix4 mat = new Matrix4();
						mat.InitAxisRotated(right, mouseLookFactor * -walkThroughUpDown);
						Vector3 cameraDirection = this.camera.Direction.Transformed(mat);
						// is camera position beyond zenith/nadir?
						if (cameraDirection.CrossProduct(up).DotProduct(right) > 0.0)
						{
							this.camera.Direction = cameraDirection;
						}
					}
					if (walkThroughInOut != 0)
					{
						// One wheel notch reports 120, so each notch changes eye height by
						// ElevationPerPixel.
						double eyeHeightDelta = walkThroughInOut / 120.0 * walkProps.ElevationPerPixel;
						eyeHeight += eyeHeightDelta;
						target.z += eyeHeightDelta;
					}
					// Mouse and wheel deltas are used once per pass and then reset, so each event
					// moves the view only once.
					walkThroughLeftRight = 0;
					walkThroughUpDown = 0;
					walkThroughInOut = 0;
				}
				catch(Exception ex)
				{
					Logging.Log(this, ex);
				}
				Vector3 walkDirection = new Vector3(this.camera.Direction.x, this.camera.Direction.y, 0);
				walkDirection.Normalize();
				Vector3 walkTurn = Vector3.CrossProduct(up, walkDirection);
				Vector3 moveTotal = new Vector3();
				try
				{
					foreach (Keys keyPressed in this.pressedWalkKeys)
					{
						if (keyPressed == Keys.Escape)
						{
							this.walkthrough = false;
							break;
						}
						if ((int)keyPressed == walkProps.MoveLeftKey)
							moveTotal.Translate(walkTurn);
						if ((int)keyPressed == walkProps.MoveRightKey)
							moveTotal.Translate(walkTurn.Inverted());
						if ((int)keyPressed == walkProps.MoveForwardKey)
							moveTotal.Translate(walkDirection);
						if ((int)keyPressed == walkProps.MoveBackKey)
							moveTotal.Translate(walkDirection.Inverted());
						if (keyPressed == Keys.Shift || keyPressed == Keys.ShiftKey)
							faster = true;
					}
				}
				catch (Exception ex)
				{
					Logging.Log(this, ex);
				}
				double movement = (double)timeElapsed / 1000.0 * walkProps.MovementSpeed;
				if (faster)
				{
					movement *= walkProps.ShiftSpeedupFactor;
				}
				// Z is scaled by zero so key movement never changes height; height comes only from
				// the drop level and the wheel.
				moveTotal.Scale(movement, movement, 0);
				target.Translate(moveTotal);
				// Target is set before Position so the camera keeps its direction while it moves.
				this.camera.Target = target + this.camera.Direction;
				this.camera.Position = target;
				worldView.Render(world, camera);
				System.Windows.Forms.Application.DoEvents();
			}
			Application.StatusbarText = "";
		}
		#endregion

		#region ViewMap3D specific methods

        /// <summary>
        /// Adds a visualization object to the 3d spatial graph.
        /// </summary>
        /// <param name="visuObject">The visualization instance to add.</param>
        public void AddVisuObject(ISceneNode visuObject)
        {
            if (visuObject == null)
            {
                throw new BaseArgumentNullException("visuObject", "can't add to 3D-world");
            }
            if (!world.Objects.Contains(visuObject))
            {
                world.AddObject(visuObject);
                if (viewMan.ViewManagerEnabled)
                {
                    viewForm.Invalidate();
                }
            }
        }
        
        /// <summary>
        /// Removes a visualization object from the 3D spatial graph.
        /// </summary>
        /// <param name="visuObject">The visualization instance to remove.</param>
        /// <param name="updateView">Whether to update the view immediately.</param>
        public void RemoveVisuObject(ISceneNode visuObject, bool updateView)
        {
            if (visuObject == null)
            {
                throw new BaseArgumentNullException("visuObject", "can't add to 3D-world");
            }
            if (world.Objects.Contains(visuObject))
            {
                world.RemoveObject(visuObject);
                if (updateView)
                {
                    viewForm.Invalidate();
                }
            }
        }

		/// <summary>
		/// Restores the values from an viewpoint.
		/// </summary>
		/// <param name="viewPoint">The viewpoint to restore from.</param>
		public void SetViewpoint(BViewPoint viewPoint)
		{
			if (viewPoint == null)
			{
				throw new BaseArgumentNullException("viewPoint");
			}
			camera.FieldOfView = viewPoint.FieldOfView;
			camera.Ortho = viewPoint.Ortho;
			camera.Position = viewPoint.Position;
			camera.Target = viewPoint.Target;
			camera.Up = viewPoint.Up;
			viewForm.Invalidate();
		}

		/// <summary>
		/// Creates a Graphics2D-objects based on the current content of the 3D scene.
		/// </summary>
		/// <param name="removeHiddenLines">Should the planar layout only contain visible objects.</param>
		public Poly2List GetContentAsGraphics2D(bool removeHiddenLines)
		{
			// find the viewpoint angles
			Point p = new Point(ViewForm.ClientSize.Width / 2, ViewForm.ClientSize.Height / 2);
			Ray ray = GetViewRay(p);
			// A view ray almost straight up or down has no horizontal angle, so rotZ is set to 0.
			Vector2 ray2D = new Vector2(ray.direction.x, ray.direction.y);
			double rotZ, rotX;
			if (ray2D.Length < 1e-05)
			{
				// viewing top-down
				rotZ = 0.0;
				rotX = Util.Atan2(ray.direction.z, 0.0);
			}
			else
			{
				rotZ = Util.Atan2(ray.direction.x, ray.direction.y);
				rotX = Util.Atan2(ray.direction.z, ray2D.Length);
			}
			Matrix4 invView = new Matrix4();
			invView.SetCoordinateSystem(new Vector3(0,0,0), new Vector3(1,0,0), new Vector3(0,1,0), new Vector3(0,0,-1));
			invView = invView * Matrix4.RotationX(0, -1);
			invView = invView * Matrix4.RotationX(-rotX);
			invView = invView * Matrix4.RotationZ(rotZ);
			invView = invView.Inverse();
			Poly2List exportGraphics = new Poly2List();
			Cad.CyCore.Shadowing.TriangledObjectList objList = new Cad.CyCore.Shadowing.TriangledObjectList();
			foreach (IDisplayList nodeData in this.world.DrawableObjects)
			{
				if (nodeData == null)
					continue;
				ISceneNode node = nodeData.SceneNode;
				if (node != null)
				{
					objList.Add(new V2D_Mesh(node, invView, ViewMan2D.Representation2D.MeshObjectsContour));
				}
			}
			if (removeHiddenLines)
			{
				HiddenLineProcessor hlp = new HiddenLineProcessor(eUnitOfMeasurement.MilliMeter);

				// convert the 3D mesh objects' content into hidden line input
				foreach (Cad.CyCore.Shadowing.TriangledObject node in objList)
				{
					if (node.faceTris != null)
					{
						foreach (Triangle3 face in node.faceTris)
						{
							// A cleared neighbour flag marks an edge as a back edge for the hidden
							// line pass.
							bool edge_back_ab = !TriangleNeighbours.TriangleGetFlag(face, 0);
							bool edge_back_bc = !TriangleNeighbours.TriangleGetFlag(face, 1);
							bool edge_back_ca = !TriangleNeighbours.TriangleGetFlag(face, 2);
							hlp.AddTriangle(face.p1, face.p2, face.p3, edge_back_ab, edge_back_bc, edge_back_ca, false, null);
						}
					}
				}

				Poly2List result = hlp.Compute();

				// convert the hidden line result into 2D geometry data
				if (result != null)
				{
					exportGraphics.AddRange(result);
				}
			}
			else
			{
				foreach (Cad.CyCore.Shadowing.TriangledObject node in objList)
				{
					if (node.faceTris != null)
					{
						foreach (Triangle3 face in node.faceTris)
						{
							if(face != null)
								exportGraphics.Add(new Poly2(face));
						}
					}
				}
			}
			
			return exportGraphics;
		}

        /// <summary>
        /// Extracts the current thumbnail image data into a new viewpoint.
        /// </summary>
        /// <returns>The newly created viewpoint.</returns>
		public BViewPoint ExtractViewPoint()
		{
			BView3D bView3D = viewFoil as BView3D;
			if (bView3D == null)
			{
				return null;
			}
			BViewPoint vp = new BViewPoint(this.activeFoil.Document);
			vp.Position = this.camera.Position;
			vp.Target = this.camera.Target;
			vp.Up = this.camera.Up;
			vp.Ortho = this.camera.Ortho;
			vp.FieldOfView = this.camera.FieldOfView;

			vp.RenderProps.BackColor = this.worldView.BackgroundColor;
			vp.RenderProps.HighColor = this.worldView.HighColor;
			vp.RenderProps.LowColor = this.worldView.LowColor;
			vp.RenderProps.TopColor = this.worldView.TopColor;
			vp.RenderProps.BottomColor = this.worldView.BottomColor;
			vp.RenderProps.BackMode = this.worldView.BackgroundMode;
			vp.RaytraceProps.CopyValuesFrom(bView3D.RaytraceProps);
			return vp;
		}

		#region Hook handling methods

		public virtual void ShowHooks(IReshapeable reshapeObj)
        {
            if (!reshapeObj.AllowedViews.HasFlag(AllowedReshapeViews.View3D))
            {
                return;
            }
            if (reshapeObj.GeometricData == null)
            {
                return;
            }
            Poly3 hookShow3D = null;
            Poly3 hookShow3DEx = null;

            Poly3Ex shapes = reshapeObj.GeometricData as Poly3Ex;
            // For a multi-contour shape only the first contour gets hooks.
            if (shapes != null && shapes.Contours.Count > 0)
            {
                hookShow3DEx = shapes[0];
                hookShow3D = new Poly3(shapes[0]);
            }
            else
            {
                hookShow3DEx = reshapeObj.GeometricData as Poly3;
                if (hookShow3DEx != null)
                {
                    hookShow3D = new Poly3(hookShow3DEx);
                }
            }
            if (hookShow3D == null)
            {
                return;
            }
            bool midpointAdded = false;
            // A two-point line gets a midpoint at index 1 so it has a plane; the hook at that
            // index is skipped. The midpoint is also written back into the object's geometry.
            if (hookShow3D.Points.Count == 2)
            {
                Line3 shortLine = new Line3(hookShow3D.Points[0], hookShow3D.Points[1]);
                shortLine.Extend(-shortLine.Length / 2, 0);
                hookShow3D.Points.Insert(1, shortLine.p1);
                hookShow3DEx.CopyValuesFrom(hookShow3D);
                midpointAdded = true;
            }
            // Hooks are placed in the plane of the polygon; the inverse plane matrix is applied to
            // each hook.
            Matrix4 inversePlaneMatrix = hookShow3D.GetPolygonPlane().CreateInverseMatrix();

            hookShow3D.Transform(inversePlaneMatrix);
            Point p = new Point(this.ViewForm.Size.Width / 2, this.ViewForm.Size.Height / 2);
            Vector3 hookSizePosition = this.DCtoWC(p);
            // The first vertex on screen sets the hook size; if none is on screen, no hooks are
            // shown.
            for (int i = 0; i < hookShow3D.Points.Count; i++)
            {
                if (i == 1 && midpointAdded)
                    continue;
                Vector3 loc = hookShow3DEx.Points[i];
                Point pp = WCtoDC(loc);
                if (pp.X <= ViewForm.Size.Width)
                {
                    if (pp.Y <= ViewForm.Size.Height && pp.X > -1 && pp.Y > -1)
                    {
                        hookSizePosition = loc;
                        break;
                    }
                }
                if (i == hookShow3D.Points.Count - 1)
                {
                    return;
                }
            }
            for (int i = 0; i < hookShow3D.Points.Count; i++)
            {
                // This uses the non-short-circuit &, which here gives the same result as &&.
                if (i == 1 & midpointAdded)
                    continue;
                ISceneNode hook3D = Create3DHook(inversePlaneMatrix.Inverse(), hookSizePosition);
				// A bool tag on a point sets that hook's visibility.
				if (hookShow3D.Points[i].Tag is bool)
				{
					hook3D.Visible = (bool) hookShow3D.Points[i].Tag;
				}
				hook3D.TransformControl.MoveTo(hookShow3DEx.Points[i]);
                AddVisuObject(hook3D);
                hookInfo.Add(new HookInformation(i, hook3D.GUID, (BaseObject)reshapeObj));
            }
        }
        
        private ISceneNode Create3DHook(Matrix4 hookPlaneMatrix, Vector3 vectorPosition)
        {
            Color4 hookSelectionColor;
            Color4 lineColor;
            double calculatedDistance;
            hookSelectionColor = new Color4(System.Drawing.Color.Blue);
			hookSelectionColor = new Color4(Cad.CyCore.Application.Settings.Selection.HookColor);
            
            // The template box is shared by all views and is built once; every hook is a clone of
            // it.
            if(ViewMap3D.hook3D == null)
            {
				ViewMap3D.hook3D = SceneManager.CreateSceneNode("BoxNode");
				ViewMap3D.hook3D.Material = SceneManager.CreateBaseMaterial();
				ViewMap3D.hook3D.Material.Transparency = 0.55;
				ViewMap3D.hook3D.Material.BaseColor = new Color4(hookSelectionColor);
            }

			Point vectorPositionPoint = this.WCtoDC(vectorPosition);
			// The hook edge is twice the hook size in pixels, measured at the hook position so it
			// looks the same size at any depth.
			Point pointPlusHookSize = new Point(vectorPositionPoint.X + Cad.CyCore.Application.Settings.Selection.HookSize * 2, vectorPositionPoint.Y);
			Ray vectorPositionPointViewRay = this.GetViewRay(vectorPositionPoint);
			Ray pointPlusHookSizeViewRay = this.GetViewRay(pointPlusHookSize);

			double position = 0;
			Vector3 plumbedVectorPosition = Vector3.PlumbPoint(vectorPosition, vectorPositionPointViewRay.origin, vectorPositionPointViewRay.origin + vectorPositionPointViewRay.direction, ref position);
			Vector3 plumbedPointPlusHookSize = Vector3.PlumbPoint(plumbedVectorPosition, pointPlusHookSizeViewRay.origin, pointPlusHookSizeViewRay.origin + pointPlusHookSizeViewRay.direction, ref position);

			// Determines the world space distance of twice the hook size in screen pixels from the center point,
			// so that the created box follows the hook size determined in the settings.
            calculatedDistance = 1.0;
            if (plumbedPointPlusHookSize != null)
            {
                // The size never goes below 0.0005 world units, so hooks never vanish; without a
                // second plumb point it is 1.
                calculatedDistance = Util.Max(0.0005d, plumbedVectorPosition.GetDistanceTo(plumbedPointPlusHookSize));
            }

			ISceneNode hookNode = ViewMap3D.hook3D.Clone(false, false);
            Vector3 calculatedVectorPosition = plumbedVectorPosition;
            calculatedVectorPosition.x -= 0.5;
            Point calculatedVectorPositionPoint = this.WCtoDC(calculatedVectorPosition);
            Vector3 hook3DExtent = ViewMap3D.hook3D.GetWorldExtends();
            hook3DExtent.x -= 0.5;
            hook3DExtent.x += 1.0;
            Point hook3DExtentVector = this.WCtoDC(new Vector3(plumbedPointPlusHookSize));
			Cad.CyMath.Vector2 calculatedVectorPoint = new Cad.CyMath.Vector2(calculatedVectorPositionPoint.X, calculatedVectorPositionPoint.Y);
			Cad.CyMath.Vector2 hook3DExtentVec = new Cad.CyMath.Vector2(hook3DExtentVector.X, hook3DExtentVector.Y);
			double pixelDistance = calculatedVectorPoint.GetDistanceTo(hook3DExtentVec);

			this.RemoveVisuObject(ViewMap3D.hook3D, true);

			foreach (ColoredLine3 line3D in ViewMap3D.hook3D.Lines3D)
			{
				line3D.ParentNode = ViewMap3D.hook3D;
            }

			hookNode.TransformControl.ScaleBy(calculatedDistance, calculatedDistance, calculatedDistance);
            
			// A box centred on the origin with edge calculatedDistance; the twelve lines below
			// trace its edges.
			Rect3 size3D = new Rect3(new Vector3(-(calculatedDistance / 2), -(calculatedDistance / 2), -(calculatedDistance / 2)), 
				calculatedDistance, calculatedDistance);

			ColoredLine3 line3DObj;
            Line3 edge = new Line3(size3D.leftBottom, size3D.RightBottom);

			lineColor = hookSelectionColor;

			line3DObj = new ColoredLine3(edge, false, lineColor, new Color4(Application.Settings.Selection.SelectionColor));
			hookNode.Lines3D.Add(line3DObj);
			edge.Translate(0, 0, calculatedDistance);
			line3DObj = new ColoredLine3(edge, false, lineColor, new Color4(Application.Settings.Selection.SelectionColor));
			hookNode.Lines3D.Add(line3DObj);

			edge.Translate(0, calculatedDistance, 0);
			line3DObj = new ColoredLine3(edge, false, lineColor, new Color4(Application.Settings.Selection.SelectionColor));
			hookNode.Lines3D.Add(line3DObj);

			edge.Translate(0, 0, -calculatedDistance);
			line3DObj = new ColoredLine3(edge, false, lineColor, new Color4(Application.Settings.Selection.SelectionColor));
			hookNode.Lines3D.Add(line3DObj);

			edge.p1 = new Vector3(-(calculatedDistance / 2), -(calculatedDistance / 2), -(calculatedDistance / 2)); ;
			edge.p2 = new Vector3(-(calculatedDistance / 2), (calculatedDistance / 2), -(calculatedDistance / 2)); ;
			line3DObj = new ColoredLine3(edge, false, lineColor, new Color4(Application.Settings.Selection.SelectionColor));
			hookNode.Lines3D.Add(line3DObj);

			edge.Translate(0, 0, calculatedDistance);
			line3DObj = new ColoredLine3(edge, false, lineColor, new Color4(Application.Settings.Selection.SelectionColor));
			hookNode.Lines3D.Add(line3DObj);

			edge.Translate(calculatedDistance, 0, 0);
			line3DObj = new ColoredLine3(edge, false, lineColor, new Color4(Application.Settings.Selection.SelectionColor));
			hookNode.Lines3D.Add(line3DObj);

			edge.Translate(0, 0, -calculatedDistance);
			line3DObj = new ColoredLine3(edge, false, lineColor, new Color4(Application.Settings.Selection.SelectionColor));
			hookNode.Lines3D.Add(line3DObj);

			edge.p1 = new Vector3(-(calculatedDistance / 2), -(calculatedDistance / 2), -(calculatedDistance / 2)); ;
			edge.p2 = new Vector3(-(calculatedDistance / 2), -(calculatedDistance / 2), (calculatedDistance / 2)); ;
			line3DObj = new ColoredLine3(edge, false, lineColor, new Color4(Application.Settings.Selection.SelectionColor));
			hookNode.Lines3D.Add(line3DObj);

			edge.Translate(calculatedDistance, 0, 0);
			line3DObj = new ColoredLine3(edge, false, lineColor, new Color4(Application.Settings.Selection.SelectionColor));
			hookNode.Lines3D.Add(line3DObj);

			edge.Translate(0, calculatedDistance, 0);
			line3DObj = new ColoredLine3(edge, false, lineColor, new Color4(Application.Settings.Selection.SelectionColor));
			hookNode.Lines3D.Add(line3DObj);

			edge.Translate(-calculatedDistance, 0, 0);
			line3DObj = new ColoredLine3(edge, false, lineColor, new Color4(Application.Settings.Selection.SelectionColor));
			hookNode.Lines3D.Add(line3DObj);

			// Scale and lines are put into the geometry before the plane transform replaces the
			// transform.
			hookNode.ApplyTransformToGeometry();

			hookNode.TransformControl.SetTransform(hookPlaneMatrix);
			return hookNode;
		}

		/// <summary>
		/// Hides all hooks for a reshapeable 3D object, that are currently visible.
		/// </summary>
		/// <param name="reshapeable3D"></param>
		public virtual void HideHooks(IReshapeable reshapeable3D)
		{
			for (int i = 0; i < this.hookInfo.Count; i++)
			{
				ISceneNode hook = SceneManager.FindSceneNode(this.hookInfo[i].Hook3DGuid);
				if (hook != null)
				{
					// Only the last removal invalidates the view, so it is repainted once.
					RemoveVisuObject(hook, (i > this.hookInfo.Count - 2));
				}
			}
            hookInfo.Clear();
        }

		/// <summary>
		/// Finds a hook in our collection.
		/// </summary>
		/// <param name="guid">The GUID to search for.</param>
		/// <returns>The hook, if found. Otherwise null.</returns>
		public HookInformation FindHookInfoByGuid(Guid guid)
		{
			return this.hookInfo.Find(delegate (HookInformation hookInfoObj) { return hookInfoObj.Hook3DGuid == guid; });
		}
        #endregion
        #region Adjust viewing angles

        /// <summary>
        /// To adjust the 3D View and Switch to 2D/Top View
        /// </summary>
        /// <param name="showTopView"></param>
        /// <param name="center"></param>
        /// <param name="cameraPosition"></param>
        public void AdjustView(bool showTopView, Vector3 center, Vector3 cameraPosition)
        {
            if (showTopView == true)
            { 
                this.ViewAdjustmentMode = ViewAdjustment.Top;
                Application.StatusbarText = Strings.srtViewAdjustmentTop + " - " + Strings.strCancelWithEscape;
            }
            else
            {
                this.ViewAdjustmentMode = ViewAdjustment.Side;
                ToolRotateView tool = new ToolRotateView(this.viewMan.ViewManDoc, this.ActiveFoil, string.Empty, null, Tool.ExclusiveMode.Exclusive, this, center, cameraPosition);
                this.viewMan.ViewManDoc.ToolStack.Push(tool, true);
                Application.StatusbarText = Strings.strViewAdjustmentSide;
            }
            this.UpdateView(ViewUpdateReason.RedrawAllObjects, this);
        }

        #endregion

        /// <summary>
        /// Tests a point high in (z) against an existing (default 2d)view.
        /// </summary>
        /// <param name="checkPoint">The point to be hight (z) verify and set.</param>
        /// <param name="viewMap3D">viewmap3D</param>
        /// <param name="excludedNodes">Nodes which should be excluded from the check.</param>
        /// <param name="additionalElems">Additional (nodes) that should be taken into account.</param>
        /// <param name="singleNode">If set, only this node is taken into account.</param>
        /// <remarks>"excludedNodes" and "additionalElems" are mutual exclusive. If singleNode is set nothing else is taken into account.</remarks>
		public static void GetTopInterSectionPoint(Vector3 checkPoint, ViewMap3D viewMap3D,
			SceneNodeList excludedNodes, SceneNodeList additionalElems = null, SceneNode singleNode = null)
		{
			// Starting at double.MinValue means any hit raises the point; if nothing is hit, the
			// point keeps its own height.
			double height = checkPoint.z;
			checkPoint.z = double.MinValue;
			// The hit point starts at the origin, so a node hit must be checked through NodeHit,
			// not through PointHit alone.
			SnapResult res = new SnapResult() { hit = false, FaceHit = -1, LineHit = null, NodeHit = null, PointHit = new Vector3(), PlaneHit = null, SnappedOn = SnapFlags.None };
			// The ray starts at z = 1000 and points straight down, so surfaces above 1000 are
			// never found.
			Ray ray = new Ray(new Vector3(checkPoint) { z = 1000 }, -Vector3.unitZ);

			int face;
			// The scene graph test runs only when exclusions are given and no single node is set;
			// additional nodes are then tested on top of the scene result.
			if (viewMap3D != null && singleNode == null &&  excludedNodes?.Count > 0)
			{
				viewMap3D.SceneGraph.GetRayIntersection(ray, excludedNodes, ref res.NodeHit, res.PointHit, (Vector3)null, (Vector2)null, out face);
				if (res.NodeHit != null && checkPoint.z < res.PointHit.z)
					checkPoint.CopyValuesFrom(res.PointHit);

				if (additionalElems != null && additionalElems.Count > 0)
				{
					foreach (var node in additionalElems)
					{
						// The ray length is shortened by each hit, so later nodes only count when
						// they lie nearer the ray start, which means higher.
						bool excluded = GetRayNodeIntersection(ray, node, ref res.NodeHit, res.PointHit, null, null, out face);
						if (excluded && res.PointHit.z > checkPoint.z)
							checkPoint.CopyValuesFrom(res.PointHit);
					}
				}
			}
			else if (additionalElems != null && additionalElems.Count > 0)
			{
				foreach (var node in additionalElems)
				{
					GetRayNodeIntersection(ray, node, ref res.NodeHit, res.PointHit, null, null, out face);
					if (res.NodeHit != null && checkPoint.z < res.PointHit.z)
						checkPoint.CopyValuesFrom(res.PointHit);
				}
			}
			else if(singleNode != null)
			{
				GetRayNodeIntersection(ray, singleNode, ref res.NodeHit, res.PointHit, null, null, out face);
				if (res.NodeHit != null && checkPoint.z < res.PointHit.z)
					checkPoint.CopyValuesFrom(res.PointHit);
			}
			if (checkPoint.z == double.MinValue)
				checkPoint.z = height;
		}

        /// <summary>
        /// Tests a scene node against a ray.
        /// </summary>
        /// <param name="ray">The ray to check.</param>
        /// <param name="testNode">The node to check.</param>
        /// <param name="node">If not null, receives the node that was hit.</param>
        /// <param name="pos">If not null, receives the position of the hit.</param>
        /// <param name="nrm">If not null, receives the normal at the hit position.</param>
        /// <param name="tex">If not null, receives the texture coordinate at the hit position.</param>
        /// <param name="face">If not null, receives the face number of the node that was hit.</param>
		public static bool GetRayNodeIntersection(Ray ray, ISceneNode testNode,
			ref ISceneNode node, Vector3 pos, Vector3 nrm, Vector2 tex, out int face)
		{
			bool retVal = false;
			face = -1;

			if (testNode == null)
				return false;

			// A copy of the ray is tested, so the caller's ray length changes only when this hit
			// is nearer than the one already held.
			Ray detectRay = new Ray(ray);
			ISceneNode detectNode = null;
			Vector3 detectPos = new Vector3();
			Vector3 detectNrm = null;
			if (nrm != null)
				detectNrm = new Vector3();
			Vector2 detectTex = null;
			if (tex != null)
				detectTex = new Vector2();
			int detectFace;
			if (testNode.GetRayIntersection(detectRay, ref detectNode, detectPos, detectNrm, detectTex, out detectFace) &&
				detectNode != null && detectRay.length < ray.length)
			{
				ray.length = detectRay.length;
				node = detectNode;
				face = detectFace;
				pos.CopyValuesFrom(detectPos);
				if (nrm != null) nrm.CopyValuesFrom(detectNrm);
				if (tex != null) tex.CopyValuesFrom(detectTex);

				retVal = true;
			}
			return retVal;
		}

		/// <summary>
		/// Collects all nodes within the documents which should be excluded from snapping.
		/// </summary>
		/// <param name="doc">The document to iterate.</param>
		/// <param name="viewMap3D"></param>
		/// <param name="foils">Only foils to iterate and whose objects are collected. If null the active foil is taken.</param>
		/// <param name="includedTypes">Nodes of visual objects to be included. Also a sub class of a type in list will be taken into account.</param>
		/// <returns></returns>
		public static SceneNodeList GetExcludedSceneNodes(Document doc, ViewMap3D viewMap3D = null, List<BFoil> foils = null, List<Type> includedTypes = null)
		{
			// With no view given, the last 3D view in the document's view list is used.
			if (viewMap3D == null)
			{
				foreach (var view in doc.Views)
				{
					ViewMap3D map = view.ViewMap as ViewMap3D;
					if (map != null)
						viewMap3D = map;
				}
			}
			if (viewMap3D == null)
				return new SceneNodeList();

			SceneNodeList nodes = new SceneNodeList((SceneNodeList)viewMap3D.SceneGraph.Objects);
			if(foils == null)
			{
				// With no foils given, all foils plus the active document's selectable foils are
				// collected, so one foil may appear twice; duplicates only repeat the removal
				// below.
				foils = doc.FindBaseObjectsByType<BFoil>(true, null, true);
				foreach(var foil in Application.ActiveDocument.GetSelectableFoils())
					foils.Add((BFoil)foil);
			}
			SceneNodeList foilNodes = new SceneNodeList();
			foreach(var foil in foils)
			{
				foreach(var obj in foil.BaseObjectList)
				{
					var bco = obj as BConstructionalElement;
					// Mutator objects are never excluded from the returned list.
					if(bco != null && !(bco is IMutatorObject))
					{
						if(includedTypes == null || includedTypes.Exists(t => t.IsAssignableFrom(bco.GetType())))
						{
							var vo = bco.VisuObject;
							if (vo != null)
								foilNodes.Add(vo);
						}
					}
				}
			}
			// remove all nodes which are in those foils
			foreach(var node in foilNodes)
			{
				// Only the first node with a matching GUID is removed, and the loop breaks at once
				// because the list was changed while enumerating it.
				foreach(var listedNode in nodes)
				{
					if(listedNode.GUID == node.GUID)
					{
						nodes.Remove(listedNode);
						break;
					}
				}
			}
			return nodes;
		}

        /// <summary>
        /// Creates a new instance of 3D polygon based on the input line. The line will be subdivided.
        /// </summary>
        /// <param name="viewMap3D">The  3D view.</param>
        /// <param name="line3D">The 3D line to be divided.</param>
        /// <param name="doc">The document.</param>
        /// <param name="segmentLength">The length of the segments.</param>
        /// <param name="excludedObj">Excluded objects from view.</param>
        /// <param name="ignoreInVisible">If true, not visbile objects will be ignored and taken into account.</param>
        /// <param name="affectedNodes">The affected nodes which should be tested.</param>
        /// <param name="planar">If true z will be set to 0.</param>
        /// <param name="ignoreFirstPoint">If false, the first point (line3D.p1) will be added to result.</param>
        public static Poly3 CreateSegments(ViewMap3D viewMap3D, Line3 line3D,
            Document doc, double segmentLength, SceneNodeList excludedObj, bool ignoreInVisible,
            SceneNodeList affectedNodes = null, bool planar = true, bool ignoreFirstPoint = true, bool adjustSourceLineZ = true)
        {
            SceneNodeList notDisplaySceneNodes = new SceneNodeList();
            if (!ignoreInVisible)
            {
                var allObjs = doc.FindBaseObjectsByType<BConstructionalElement>(true, null, true);
                foreach (var obj in allObjs)
                {
                    if (obj.VisuObject != null && !obj.VisuObject.Visible)
                        notDisplaySceneNodes.Add(obj.VisuObject);
                }
            }
            Poly3 segLine = new Poly3();
            if (!ignoreFirstPoint)
                segLine.Points.Add(line3D.p1);
            Line3 planeLine = new Line3(line3D);
            if (planar)
            {
                planeLine.p1.z = 0;
                planeLine.p2.z = 0;
            }
            double actualSegment = 0;
            
            if(viewMap3D == null)
            {
				foreach (var view in doc.Views)
				{
					if (view.ViewMap is ViewMap3D)
					{
						viewMap3D = (ViewMap3D)view.ViewMap;
						break;
					}
				}
            }
            // A line shorter than one segment is split into a single segment of its own length.
            if (line3D.Length < segmentLength)
                segmentLength = line3D.Length;
            if (viewMap3D != null || affectedNodes != null)
            {
                // Segments of 1e-05 or less would loop nearly forever, so only the two end points
                // are used.
                if (segmentLength > 1e-05)
                {
                    // The loop runs one segment past the end so the end point is always reached.
                    // For example, length 10 and segment 4 gives stations 0, 4, 8 and 12, and the
                    // last one is clamped to the line's end.
                    while (actualSegment <= planeLine.Length + 1e-05 + segmentLength)
                    {
						Vector3 checkPoint;
						// Stations past the planar length use the real end point, and station 0
						// uses the real start, so both keep their own x and y.
						if (adjustSourceLineZ && actualSegment > planeLine.Length)
						{
							checkPoint = line3D.p2;
						}
						else if (adjustSourceLineZ && actualSegment < 1e-05)
						{
							checkPoint = line3D.p1;
						}
						else
						{
							checkPoint = new Vector3(planeLine.CreateCollinearPoint(Math.Min(actualSegment, planeLine.Length)));
						}

	                    GetTopInterSectionPoint(checkPoint, viewMap3D, excludedObj, affectedNodes);
						actualSegment += segmentLength;
						segLine.Points.Add(checkPoint);
					}
                }
                else
                {
					segLine.Points.Add(line3D.p1);
					segLine.Points.Add(line3D.p2);
				}
			}
			else
			{
				segLine.Points.Add(line3D.p1);
				segLine.Points.Add(line3D.p2);
			}

            // Dropping duplicates removes the repeated end point that the overshoot station can
            // produce.
            if (segLine.PointCount > 2)
                segLine.RemoveDuplicates();

            return segLine;
        }

        #region Event handlers

        private void OnNorthArrowPropertyChanged(BaseObjectEventArgs args)
        {
			if (args.Sender is BNorthArrow)
			{
				BView3D bView3D = this.viewFoil as BView3D;
				SunAndMoonData data = null;
				if (bView3D != null)
				{
					data = bView3D.SunAndMoonProps;
				}
				if (data != null)
				{
					data.ApplyToViewMap(this);
				}
				else
				{
					Application.VisuSettings.SunAndMoon.ApplyToViewMap(this);
				}
				viewForm.Invalidate();
			}
		}
		
		protected HookInformation FindHookInfoByBaseObject(BaseObject baseObject)
		{
			return this.hookInfo.Find(delegate (HookInformation hookInfoObj) { return hookInfoObj.BaseObject.ObjectGuid == baseObject.ObjectGuid; });
		}
		
		/// <summary>
		///Snap to a point on screen (X,Y)
		/// </summary>
		/// <param name="X"></param>
		/// <param name="Y"></param>
		protected SnapResult SnapCursor(int X, int Y)
		{
            SnapResult snapResult;
            SceneNodeList ignoredNodes = null;

            bool snapped = false;
            snapped = worldView.SnapCursor(X + 0.5, Y + 0.5, world, camera, (ISceneNode)null, 
                SnapFlags.SnapX | SnapFlags.SnapY | SnapFlags.SnapZ | SnapFlags.SnapToLine, Application.Settings.Snap.SnapRadius, out snapResult);
            // A line hit on a hook is retried without that hook and without line snapping, so the
            // point under the hook is found.
            if (snapped && SnapFlags.SnapToLine == snapResult.SnappedOn &&
                this.FindHookInfoByGuid(snapResult.NodeHit.GUID) != null)
            {
                ignoredNodes = new SceneNodeList();
                ignoredNodes.Add(snapResult.NodeHit);
                snapped = worldView.SnapCursor(X + 0.5, Y + 0.5, world, camera, ignoredNodes, 
                    (SnapFlags.SnapX | SnapFlags.SnapY | SnapFlags.SnapZ), Application.Settings.Snap.SnapRadius, out snapResult);
            }

            if (snapped)
            {
                // The last pick feeds OnMouseUp and OnDoubleClick, which decide by its GUID.
                this.lastPickedObject = snapResult.NodeHit;
                this.lastPickedPosition = snapResult.PointHit;
            }
            else
			{
				this.lastPickedObject = null;
			}

            return snapResult;
		}

		private BaseObjectCollList ObjectsUnderCursor(Point point, ObjectDetectionArgs args, bool firstOnly)
		{
			BaseObjectCollList objects = new BaseObjectCollList();
			if (world.Empty)
			{
				return objects;
			}
			bool firstTime = true;
			ISceneNode node = null;
			Vector3 hit = new Vector3();
			Vector2 mp = new Vector2(point.X + 0.5, point.Y + 0.5);
			Ray ray = worldView.GetRay(mp.x, mp.y, camera);
			// At most 100 picks run, so a ray that keeps hitting the same spot cannot loop
			// forever.
			int maxIterations=100;
			int iterationCounter=0;
			ISceneNode ignoreNode = null;
			if (args != null)
			{
				ignoreNode = args.IgnoreNode;
			}
			while (worldView.PickObject(mp, ray, ignoreNode, world, camera, ref node, hit, SnapFlags.SnapX | SnapFlags.SnapY | SnapFlags.SnapZ | SnapFlags.SnapToLine, 5))
			{
				iterationCounter++;
				if(iterationCounter > maxIterations)
					break;
				
				// Each new pick starts just past the last hit, 0.001 along the ray, so the same
				// surface is not hit again.
				ray.origin = hit + ray.direction * 0.001;
				if (node != null)
				{
					IGroupNode groupNode = node.Root as IGroupNode;
					if (groupNode != null)
					{
						BaseObject baseObj = View.Document.FindBaseObjectByGuid(groupNode.GUID) as BaseObject;
						if (baseObj != null && !objects.Contains(baseObj))
						{
							if (args == null || args.Matches(baseObj))
							{
								objects.Add(baseObj);
								// Only the first matching hit writes HitPosition.
								if (firstTime)
								{
									if (args != null)
									{
										args.HitPosition.CopyValuesFrom(hit);
									}
									if (firstOnly)
									{
										// Remember: Only get the first one
										break;
									}
									else
									{
										firstTime = false;
									}
								}
							}
						}
					}
				}
			}
			return objects;
		}
		#endregion

	}

	#endregion
}
