/*
 * Paints one rectangle of a 2D view map into its back buffer: Render clears the clipping rectangle
 * with the view form's background colour, then Draw lays down the view's 2D display objects. Draw
 * sorts each object's display list into pale, normal, highlighted, selected and guide buckets,
 * drops lists or items outside the clip while not printing, and paints the buckets in that order
 * so later ones end up on top. Initialize must be called before Render to set the clip and reset
 * the stop flag; RequestStop makes the loops give up early, leaving a partly drawn buffer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;

using Cad.CyCore.Collections;
using Cad.CyCore.Graphics2D;
using Cad.CyCore.Text;
using Cad.CyMath;
using Cad.CyUtil;
using Cad.CyMath.Geo2D;
using Cad.CyCore.V2D;
using Cad.CyGUI.Controls;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo3D;

namespace Cad.CyCore
{
	#region ViewMap rendering classes

	internal class RenderObject
	{
		private readonly ViewMap2D parentViewMap2D;

		private Rectangle clippingRect;

		/// <summary>
		/// Volatile so that a RequestStop call made on another thread is seen by the loops in Draw,
		/// which check it between steps.
		/// </summary>
		private volatile bool stopRequested;

		public RenderObject(ViewMap2D parentViewMap2D)
		{
			this.parentViewMap2D = parentViewMap2D;
		}

		/// <summary>
		/// Stores the clip rectangle and clears any earlier stop request; the graphics argument is
		/// not kept.
		/// </summary>
		public void Initialize(Graphics graphics, Rectangle clippingRect)
		{
			this.clippingRect = clippingRect;
			this.stopRequested = false;
		}

		public void RequestStop()
		{
			this.stopRequested = true;
		}

		public void Render()
		{
			if (parentViewMap2D == null)
			{
				return;
			}

			// A zero-width or zero-height clip, or a missing back buffer, leaves nothing to paint,
			// so even the clear is skipped.
			if (parentViewMap2D.backGraphics == null || clippingRect.Width == 0 || clippingRect.Height == 0)
			{
				return;
			}

			// Clear screen...
			using (Brush b = new SolidBrush(parentViewMap2D.ViewForm.BackColor))
			{
				parentViewMap2D.backGraphics.FillRectangle(b, clippingRect);
			}

			Draw(parentViewMap2D.backGraphics);
			
		}
		
		/// <summary>
		/// Zeichnet die Kopie des aktuellen Views auf einen bestimmten Bereich der als Control angegebenen Form.
		/// </summary>
		/// <param name="g"></param>
		private void Draw(Graphics g)
		{
			try
			{
				if (parentViewMap2D == null || g == null || clippingRect.IsEmpty)
				{
					return;
				}

				if (parentViewMap2D.View == null || parentViewMap2D.View.Document == null || parentViewMap2D.View.Document.IsDisposed)
				{
					return;
				}

				// ClipBox gives the V2D objects the clip in view-manager coordinates while they
				// draw, built from the top-left and bottom-right device corners, e.g. a rectangle
				// at (10,20) of size 100x50 gives (10,20) and (110,70). The finally block sets it
				// back to null on every exit.
				parentViewMap2D.ClipBox = new BBox2(parentViewMap2D.DCtoViewManC(clippingRect.Location), parentViewMap2D.DCtoViewManC(new Point(clippingRect.Location.X + clippingRect.Width, clippingRect.Location.Y + clippingRect.Height)));

				V2DObjectListCollList v2doPale = new V2DObjectListCollList();
				V2DObjectListCollList v2doNormal = new V2DObjectListCollList();
				V2DObjectListCollList v2doSelected = new V2DObjectListCollList();
				V2DObjectListCollList V2DObjectsHighlighted = new V2DObjectListCollList();
				V2DObjectListCollList v2doGuides = new V2DObjectListCollList();
				BaseObjectV2DObjectListDictionary v2dObjectsToDrawDictionary = new BaseObjectV2DObjectListDictionary();

				var parentObjectV2DObjectsDictionary = parentViewMap2D.ViewMan2D.ObjectV2DDictionary;


				// Section view managers always draw the dictionary as it stands; others may
				// reorder it by the print foil sequence.
				if (!(parentViewMap2D.ViewMan2D is ViewManSection))
				{
					if (parentViewMap2D.ViewMan2D.UsePrintingSequence && parentViewMap2D.ViewMan2D.PrintFoilSequence != null)
					{
						List<BFoil> printfoilList = new List<BFoil>(parentViewMap2D.ViewMan2D.PrintFoilSequence);

						// Foils are taken from the end of a copy of the sequence and their entries
						// appended, so for sequence A,B,C the entries of C come first and those of
						// A last; within each bucket A's objects are then drawn last, on top.
						while (printfoilList.Count > 0)
						{
							var foil = printfoilList[printfoilList.Count - 1];

							foreach (var objects in parentObjectV2DObjectsDictionary)
							{
								if (objects.Key.Foil == foil)
								{
									v2dObjectsToDrawDictionary.Insert((v2dObjectsToDrawDictionary.Count == 0 ? 0 : v2dObjectsToDrawDictionary.Count), objects.Key, objects.Value);
								}
							}
							printfoilList.RemoveAt(printfoilList.Count - 1);
						}
					}
				}

				// If the print sequence yields no entry, or is not in use, the full dictionary is
				// drawn in its own order; when it does yield entries, objects on foils outside the
				// sequence are not drawn.
				foreach (var objects in ((v2dObjectsToDrawDictionary.Count > 0) ? v2dObjectsToDrawDictionary : parentObjectV2DObjectsDictionary) )
				{
					if (stopRequested)
					{
						break;
					}

					BaseObject bo = objects.Key;

					V2DObjectList v2dList = objects.Value;

					// Infinite lists skip the visibility test and are the only ones that can go to
					// the guide bucket.
					if (v2dList.IsInfinite)
					{
						if (bo.IsSelected && !Cad.CyCore.Application.IsPrinting)
						{
							v2doSelected.Add(v2dList);
						}
						else if (parentViewMap2D.IsPale(bo))
						{
							v2doPale.Add(v2dList);
						}
						else if (bo.IsHighlighted && !Cad.CyCore.Application.IsPrinting)
						{
							V2DObjectsHighlighted.Add(v2dList);
						}
						else if( bo is Cad.CyCore.Guides.BGuide)
						{
							v2doGuides.Add(v2dList);
						}
						else
						{
							v2doNormal.Add(v2dList);
						}
					}
					else
					{
						// Complex lists are clipped item by item into a new list holding only
						// items whose drawing rect meets the clip; while printing they take the
						// whole-list path below, where no clipping is done.
						if (v2dList.IsComplex && !Cad.CyCore.Application.IsPrinting)
						{
							V2DObjectList drawingList = new V2DObjectList(v2dList.Count);
							foreach (var v2dListObj in v2dList)
							{
								var drawingRect = v2dListObj.GetDrawingRect(parentViewMap2D.ViewMan2D, parentViewMap2D);

								if (stopRequested)
								{
									break;
								}

								if (!drawingRect.IsEmpty)
								{
									if (parentViewMap2D.IsVisible(clippingRect, drawingRect))
									{
										drawingList.Add(v2dListObj);
									}

									if (stopRequested)
									{
										break;
									}
								}
							}

							// This path runs only when not printing, so the selection and
							// highlight states need no printing check here.
							if (bo.IsSelected)
							{
								v2doSelected.Add(drawingList);
							}
							else if (parentViewMap2D.IsPale(bo))
							{
								v2doPale.Add(drawingList);
							}
							else if (bo.IsHighlighted)
							{
								V2DObjectsHighlighted.Add(drawingList);
							}
							else
							{
								v2doNormal.Add(drawingList);
							}
						}
						else
						{
							bool isVisible = true;

							if (!Cad.CyCore.Application.IsPrinting)
							{
								V2DBoundingBox UtilizedRect = v2dList.GetDrawingRect(parentViewMap2D.ViewMan2D, parentViewMap2D);

								if (stopRequested)
								{
									break;
								}

								// An empty drawing rect means nothing to draw, so the object is
								// left out of every bucket.
								if (UtilizedRect.IsEmpty)
								{
									continue;
								}

								isVisible = parentViewMap2D.IsVisible(clippingRect, UtilizedRect);

								if (stopRequested)
								{
									break;
								}
							}

							if (isVisible)
							{
								if (bo.IsSelected && !Cad.CyCore.Application.IsPrinting)
								{
									v2doSelected.Add(v2dList);
								}
								else if (parentViewMap2D.IsPale(bo))
								{
									v2doPale.Add(v2dList);
								}
								else if (bo.IsHighlighted && !Cad.CyCore.Application.IsPrinting)
								{
									V2DObjectsHighlighted.Add(v2dList);
								}
								else
								{
									v2doNormal.Add(v2dList);
								}
							}

						}
					}
				}

				if (stopRequested)
				{
					return;
				}

				if (v2doPale.Count > 0)
				{
					foreach (V2DObjectList v2doList in v2doPale)
					{
						if(stopRequested)
						{
							break;
						}

						foreach (var v2dObj in v2doList)
						{
							if (stopRequested)
							{
								break;
							}

							// Each draw here and in the other buckets is wrapped so that an object
							// whose Draw throws is passed over and the rest still paint.
							try
							{
								v2dObj.Draw(parentViewMap2D, g, V2DObjectDrawingFlags.Pale);
							}
							catch (Exception)
							{
							}
						}
					}
				}

				if(stopRequested)
				{
					return;
				}

				if (v2doNormal.Count > 0)
				{
					foreach (V2DObjectList v2doList in v2doNormal)
					{
						if (stopRequested)
						{
							break;
						}

						foreach (var v2dObj in v2doList)
						{
							if (stopRequested)
							{
								break;
							}

							try
							{
								v2dObj.Draw(parentViewMap2D, g, V2DObjectDrawingFlags.None);
							}
							catch (Exception)
							{
							}
						}
					}
				}

				if (stopRequested)
				{
					return;
				}

				if (V2DObjectsHighlighted.Count > 0)
				{
					foreach (V2DObjectList v2doList in V2DObjectsHighlighted)
					{
						if (stopRequested)
						{
							break;
						}

						foreach (var v2dObj in v2doList)
						{
							if (stopRequested)
							{
								break;
							}

							try
							{
								v2dObj.Draw(parentViewMap2D, g, V2DObjectDrawingFlags.Highlighted);
							}
							catch (Exception)
							{
							}
						}
					}
				}

				if (stopRequested)
				{
					return;
				}

				if (v2doSelected.Count > 0)
				{
					foreach (V2DObjectList v2doList in v2doSelected)
					{
						if (stopRequested)
						{
							break;
						}

						// Holds the owners whose view-map buttons were already shown for this
						// list, so an owner with several items gets its buttons once; it starts
						// empty for each list.
						BaseObjectCollList bParents = new BaseObjectCollList();

						foreach (var v2dObj in v2doList)
						{
							// Buttons are shown only while the owner's document has exactly one
							// selected object and the owner is an active IViewMapButtonProvider.
							if(v2dObj.Owner?.Document.SelectedObjects.Count == 1)
							{
								var viewMapProvider = v2dObj.Owner as Cad.CyCore.IViewMapButtonProvider;
								if(viewMapProvider != null && viewMapProvider.IsActive && !bParents.Contains(v2dObj.Owner))
								{
									parentViewMap2D.ShowViewMapButtons(v2dObj.Owner);
									bParents.Add(v2dObj.Owner);
								}
							}

							if (stopRequested)
							{
								break;
							}

							try
							{
								v2dObj.DrawSelected(parentViewMap2D, g);
							}
							catch (Exception)
							{
							}
						}
					}

					if (stopRequested)
					{
						return;
					}

					// Hooks and buttons go over the selected objects, and only when at least one
					// selected list exists.
					parentViewMap2D.DrawHooks(g);
					parentViewMap2D.DrawButtons(g);
				}

				// Guides are drawn last, so they lie over everything else, selected objects
				// included.
				if (v2doGuides.Count > 0)
				{
					foreach (V2DObjectList v2doList in v2doGuides)
					{
						if (stopRequested)
						{
							break;
						}

						foreach (var v2dObj in v2doList)
						{
							if (stopRequested)
							{
								break;
							}

							try
							{
								v2dObj.Draw(parentViewMap2D, g, V2DObjectDrawingFlags.None);
							}
							catch (Exception)
							{
							}
						}
					}

					if (stopRequested)
					{
						return;
					}
				}
			}
			finally
			{
				if(parentViewMap2D != null)
				{
					parentViewMap2D.ClipBox = null;
				}
			}
		}

	}

	#endregion
}
