/*
 * A 2D view manager that can be narrowed to one referenced object, and that can copy what another
 * 2D view shows into the document as view-specific objects. When narrowed, the IsBaseObjectView
 * flag and the referenced object together limit visibility to that object's foil and to objects of
 * its exact type, and limit selection to its foil. GetObjectData writes the flag word and the
 * referenced object's GUID; the deserialization constructor reads them back, and
 * OnDeserializationFinished turns the GUID into an object of the document. InitializeFromView
 * hands the source's ViewMan2D to FillFromViewMan2D, which converts each drawn primitive into a
 * new object and inserts it.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo3D;
using Cad.CyUtil;
using Cad.CyCore;
using Cad.CyCore.Graphics2D;
using Cad.CyGUI;
using Cad.CyGUI.Controls;
using System.Windows.Forms;
using Cad.CyCore.Collections;
using Cad.CyCore.V2D;
using Cad.MiveTro.Graphics2D;

namespace Cad.CyCore
{
	/// <summary>
	/// Contains the system specific ViewManager settings for the BrinoRio.Application.
	/// </summary>
	[Serializable]
	public class ViewManCustom : ViewMan2D
	{
		// 1 = Is BaseObject view
		private CustomViewManFlags viewManFlags;

		/// <summary>
		/// The object this view is narrowed to, kept in step with the flag by ReferencedObject; the
		/// copy constructor shares the same instance.
		/// </summary>
		private BaseObject baseObject;

		/// <summary>
		/// Set only by the deserialization constructor and read in OnDeserializationFinished;
		/// Guid.Empty means no referenced object.
		/// </summary>
		private readonly Guid referencedObjectGuidSerialized;

		public ViewManCustom(Document doc, Matrix4 viewTrans)
			: base(doc, viewTrans)
		{
		}

		/// <summary>
		/// Copies the flags and the reference, but not the serialized GUID.
		/// </summary>
		public ViewManCustom(ViewManCustom source)
			: base(source)
		{
			viewManFlags = source.viewManFlags;
			baseObject = source.baseObject;
		}

		protected ViewManCustom(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			viewManFlags = (CustomViewManFlags)info.GetInt32("ViewManFlags");
			referencedObjectGuidSerialized = (Guid)info.GetValue("ReferencedObject", typeof(Guid));
		}

		/// <summary>
		/// Gets if the specific ViewManager is prefered if available during replacement.
		/// </summary>
		public override bool PrefersViewSpecific
		{
			get { return true; }
		}

		/// <summary>
		/// Gets true, if the specified baseObject is visible according to the BaseObjectType view visibilities of this ViewManager.
		/// </summary>
		/// <param name="baseObject">The BaseObject to test.</param>
		/// <returns></returns>
		public override bool IsObjectVisible(BaseObject baseObject)
		{
			// Outside a referenced-object view, or while no object is referenced, the base
			// visibility check applies.
			if (IsBaseObjectView && this.baseObject != null)
			{
				// The referenced object's foil stays under the base check; any other foil reaches
				// the type test below and is hidden unless it has the referenced object's type.
				if (baseObject is BFoil && baseObject == this.baseObject.Foil)
				{
					return base.IsObjectVisible(baseObject);
				}
				// Compares exact runtime types, so subclasses of the referenced object's type are
				// hidden as well.
				if (baseObject.GetType().Equals(this.baseObject.GetType()))
				{
					return base.IsObjectVisible(baseObject);
				}
				else
				{
					return false;
				}
			}
			else
			{
				return base.IsObjectVisible(baseObject);
			}
		}

		public override BaseObjectCollList GetSelectableFoils()
		{
			// A narrowed view offers only the referenced object's foil, and only when that foil is
			// selectable; otherwise the base list applies.
			if(IsBaseObjectView && baseObject != null && baseObject.Foil.IsSelectable)
			{
				return new BaseObjectCollList { baseObject.Foil };
			}

			return base.GetSelectableFoils();
		}

		/// <summary>
		/// Populates a specified System.Runtime.Serialization.SerializationInfo with the data needed to serialize the current System.Object.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);

			info.AddValue("ViewManFlags", (int)viewManFlags);
			// Only the GUID is stored, as OnDeserializationFinished looks the object up again in
			// the document; no reference is written as Guid.Empty.
			info.AddValue("ReferencedObject", baseObject != null ? baseObject.ObjectGuid : Guid.Empty);
		}

		public override void OnDeserializationFinished()
		{
			base.OnDeserializationFinished();
			if (referencedObjectGuidSerialized == Guid.Empty)
			{
				baseObject = null;
				return;
			}

			// Runs after base deserialization has finished; the as cast leaves the reference null
			// when the found object is not a BaseObject.
			baseObject = document.FindBaseObjectByGuid(referencedObjectGuidSerialized) as BaseObject;

		}

		public override object Clone()
		{
			// The copy gets a new viewManGuid so it can be told apart from its source.
			return new ViewManCustom(this) { viewManGuid = Guid.NewGuid() };
		}

		#region Properties

		public virtual bool IsBaseObjectView
		{
			get
			{
				// With BaseObjectView among other bits set, the and keeps only that bit, so the
				// comparison holds; the setter sets or clears this bit alone.
				return (viewManFlags & CustomViewManFlags.BaseObjectView) == CustomViewManFlags.BaseObjectView;
			}
			set
			{
				if (value)
				{
					viewManFlags |= CustomViewManFlags.BaseObjectView;
				}
				else
				{
					viewManFlags &= ~CustomViewManFlags.BaseObjectView;
				}
			}
		}

		public BaseObject ReferencedObject
		{
			get
			{
				return baseObject;
			}
			set
			{
				// Setting a non-null object turns on the narrowed view and resets visibilities:
				// its foil made visible, all types hidden, then its own type shown again, an order
				// that matters because SetNoTypesVisible would undo that last step. Setting null
				// only clears the flag and leaves the visibilities as they were.
				this.baseObject = value;

				if (baseObject != null)
				{
					this.IsBaseObjectView = true;
					this.ViewVisibilities.SetFoilVisible(baseObject.Foil);
					this.ViewVisibilities.SetNoTypesVisible();
					this.ViewVisibilities.SetBaseObjectTypeVisible(baseObject.GetType());
				}
				else
				{
					this.IsBaseObjectView = false;
				}

			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Erstellt die Objekte der view aus einem "normalen" View.
		/// </summary>
		/// <param name="originView"></param>
		public virtual void InitializeFromView(IView originView)
		{
			// Throws when the view or its ViewMap is null; a ViewMan that is not a ViewMan2D is
			// ignored and nothing is filled.
			if (originView == null)
				throw new BaseArgumentNullException("originView");

			if (originView.ViewMap == null)
				throw new BaseNullReferenceException("originView.ViewMap is null");

			ViewMan2D sourceViewMan = originView.ViewMap.ViewMan as ViewMan2D;
			if (sourceViewMan != null)
			{
				FillFromViewMan2D(sourceViewMan);
			}

		}

		private void FillFromViewMan2D(ViewMan2D sourceViewMan)
		{
			if (sourceViewMan == null)
				return;

			// Takes over the source scale before converting objects.
			scale = sourceViewMan.Scale;

			foreach (var kvp in sourceViewMan.ObjectV2DDictionary)
			{
				var baseObject = kvp.Key;
				if (baseObject != null)
				{
					// Eigentlich sollten keine Objekte im ViewMan sein, deren Foil ein InternalFoil ist,
					// bzw. BFoilSchell Objekte.
					if (!(baseObject.Foil is BFoilInternal) && !(baseObject.Foil is BFoilShell))
					{
						// Symbols are cloned whole and marked view-specific instead of being
						// broken into primitives.
						if (baseObject is Graphics2D.BSymbol)
						{
							var bsClone = new Graphics2D.BSymbol(baseObject as Graphics2D.BSymbol);
							bsClone.IsViewSpecific = true;
							// New objects are inserted under this view manager's first entry, or
							// under null when it is empty, with Document.UndoMode.None.
							document.InsertExclusively(bsClone, Count > 0 ? this[0] : null, Document.UndoMode.None);
						}
						else
						{
							var v2dList = kvp.Value;
							BaseObjectCollList bClone = new BaseObjectCollList();

							foreach (var v2dObj in v2dList)
							{
								if (v2dObj.Visible)
								{
									// Items drawn only for selected owners are copied only while
									// their owner is selected.
									if (!v2dObj.DrawSelectedOnly || v2dObj.Owner.IsSelected)
									{
										BaseObject bo = null;

										if (v2dObj is V2DPoint)
										{
											var v2dPoint = v2dObj as V2DPoint;
											var pointProps = new Point2DProperties(typeof(BasePoint), 0, v2dPoint.MarkerProps);
											bo = new BasePoint(document, true, new Vector3(v2dPoint.Point), pointProps, false);
										}
                                        if (v2dObj is V2DLine)
                                        {
											var v2dLine = v2dObj as V2DLine;
											var lineProps = new Line2DProperties(typeof(BaseLine), 0, v2dLine.LineProps);
                                            bo = new BaseLine(document, true, new Vector3(v2dLine.Line.p1), new Vector3(v2dLine.Line.p2), lineProps, false);
                                        }
                                        else if (v2dObj is V2DPolygon)
										{
											try
											{
												var v2dPoly = v2dObj as V2DPolygon;
												var fillProps = new Filled2DProperties(typeof(BasePoly), 0, Filled2DType.Poly, v2dPoly.LineProps, v2dPoly.FillProps);

												if (v2dPoly.Poly == null || v2dPoly.Poly.Contours == null)
												{
													continue;
												}

												// A single contour of two points becomes a line and
												// one of more points a polygon; fewer than two
												// points produce nothing.
												if (v2dPoly.Poly.Contours.Count == 1)
												{
													var contour = v2dPoly.Poly.Contours[0];


													if (contour.Points.Count == 2)
													{
														var lineProps = new Line2DProperties(typeof(BaseLine), 0, fillProps.LineProps);
														bo = new BaseLine(document, true, new Vector3(contour.Points[0]), new Vector3(contour.Points[1]), lineProps, false);

													} else if(contour.Points.Count > 2)
													{
														var poly3 = new Poly3(contour);
														bo = new BasePoly(document, true, poly3, fillProps, false, false);
													}
												}
												else if (v2dPoly.Poly.Contours.Count > 1)
												{
													// With several contours, two-point contours are
													// inserted at once as separate lines, while contours
													// of three or more points are gathered into one
													// BasePolyEx; if none has three points, no polygon
													// is made.
													var poly3exNeu = new Poly3Ex();
													foreach (var contourPoly3 in v2dPoly.Poly.Contours)
													{
														if (contourPoly3 != null && contourPoly3.Points != null)
														{
															if (contourPoly3.Points.Count == 2)
															{
																var lineProps = new Line2DProperties(typeof(BaseLine), 0, fillProps.LineProps);
																var newLine = new BaseLine(document, true, new Vector3(contourPoly3.Points[0]), new Vector3(contourPoly3.Points[1]), lineProps, false);
																newLine.DrawingPriority = v2dObj.DrawingPriority;
																document.InsertExclusively(newLine, Count > 0 ? this[0] : null, Document.UndoMode.None);

															}else if(contourPoly3.Points.Count > 2)
															{
																var poly3 = new Poly3(contourPoly3);
																poly3exNeu.Contours.Add(poly3);
															}
														}
													}

													if(poly3exNeu.Contours.Count > 0)
													{ 
														bo = new BasePolyEx(document, true, poly3exNeu, fillProps, false, false);
                                                    }
												}
											}
											catch (Exception ex)
											{
												// A failed polygon conversion is logged and the item
												// skipped; the remaining items are still converted.
												Logging.Log(this, "FillFromViewMan2D", ex, LoggingType.Error);
											}
										}
										else if (v2dObj is V2DMeshObject)
										{
											var v2dMesh = v2dObj as V2DMeshObject;
											var meshLines = v2dMesh.MeshLines;
											// Up to 50 mesh lines become single BaseLine objects
											// inserted at once, more become one BaseMultiLines,
											// e.g. 50 lines give 50 objects and 51 lines give one
											// object with 51 segments.
											if (meshLines.Count <= 50)
											{
												var lineProps = new Line2DProperties(typeof(BaseLine), 0, v2dMesh.LineProps);
												foreach (var meshLine in meshLines)
												{
													var newLine = new BaseLine(document, true, new Vector3(meshLine.p1), new Vector3(meshLine.p2), lineProps, false);
													newLine.DrawingPriority = v2dObj.DrawingPriority;
													document.InsertExclusively(newLine, Count > 0 ? this[0] : null, Document.UndoMode.None);
												}
											}
											else
											{
												var lineProps = new Line2DProperties(typeof(BaseMultiLines), 0, v2dMesh.LineProps);
												{
													var linesList = new Line3List();
													foreach (var meshLine in meshLines)
													{
														var nLine = new Line3(meshLine);
														linesList.Add(nLine);
													}
													bo = new BaseMultiLines(document, true, linesList, lineProps, false);
												}
											}
										}
										else if (v2dObj is V2DMultiLines)
										{
											var v2dMultiLines = v2dObj as V2DMultiLines;
											var linesList = v2dMultiLines.Lines;
											var lineProps = new Line2DProperties(typeof(BaseMultiLines), 0, v2dMultiLines.LineProps);
											var lines3l = new Line3List();
											foreach (var line in linesList)
											{
												var neuLine = new Line3(line);
												lines3l.Add(neuLine);
											}
											bo = new BaseMultiLines(document, true, lines3l, lineProps, false);
										}
										else if (v2dObj is V2DImage)
										{
											var v2dImage = v2dObj as V2DImage;
											var poly2exNeu = v2dImage.Poly;
											// The first contour needs at least four points, and
											// its first four become the image corners.
											if (poly2exNeu == null || poly2exNeu.Contours == null || poly2exNeu.Contours[0] == null)
											{
												continue;
											}
											var contourVector2 = poly2exNeu.Contours[0].Points;
											if (contourVector2 == null || contourVector2.Count < 4)
											{
												continue;
											}
											var imageProps = new Image2DProperties(typeof(BaseImage), 0, Filled2DType.Poly);
											imageProps.FillProps.CopyValuesFrom(v2dImage.FillProps);
											imageProps.LineProps.CopyValuesFrom(v2dImage.LineProps);
											bo = new BaseImage(document, true, new Vector3(contourVector2[0]), new Vector3(contourVector2[1]), new Vector3(contourVector2[2]), new Vector3(contourVector2[3]), imageProps, false);
										}
										else if (v2dObj is V2DText)
										{
											var v2dText = v2dObj as V2DText;
											// Text is rebuilt only when the owner is a BText, from
											// its text properties and the item's position, and is
											// bound to the View of this manager's first entry when
											// there is one.
											var textOrig = v2dText.Owner as Text.BText;
											if (textOrig == null)
											{
												continue;
											}
											Vector3 position = new Vector3(v2dText.Position);
											bo = new Text.BText(document, Count > 0 ? this[0].View : null, true, position, textOrig.TextProps, false);
										}

										if (bo != null)
										{
											// Each converted object keeps the drawing priority of
											// the item it came from.
											bo.DrawingPriority = v2dObj.DrawingPriority;
											bClone.Add(bo);
										}
									}
								}
							}
							// Objects gathered in bClone are inserted after the loop, so lines
							// split off polygons and small meshes, inserted during the loop, come
							// before them.
							var parentOfIBase = Count > 0 ? this[0] : null;
							foreach (var centerPoint in bClone)
							{
								var bCenterPoint = (BaseObject)centerPoint;
								document.InsertExclusively(bCenterPoint, parentOfIBase, Document.UndoMode.None);
							}
						}
					}
				}
			}
		}

		#endregion




	}
}
