using System;
using System.Runtime.Serialization;
using System.Windows.Forms;

using Cad.CyCore.Settings;
using Cad.CyCore.Views;
using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
using Cad.CyGUI.Base;
using Cad.CyGUI.Drawing;
using Cad.CyMath;
using Cad.CyUtil;
using Cad.CyUtil.Attributes;

namespace Cad.CyCore {
	/// <summary>
	/// Represents a special view-object inside a document.
	/// </summary>
	[Serializable]
	public class BView2D : BView {
		/// <summary>
		/// Represents the persisted horizontal and vertical alignment of viewmap to secure COG when switching between section and graphics view
		/// </summary>
		protected ViewMap2D.CoordTrans persistentCoordTrans;

		/// <summary>
		/// Initializes a new instance of the <see cref="Cad.CyCore.BView2D"/> class.
		/// </summary>
		/// <param name="view">View which uses this view object.</param>
		/// <param name="doc">Document object.</param>
		/// <param name="name">Name of the special view.</param>
		/// <param name="workingPlane">Working plane of the foil.</param>
		/// <param name="propsList">Settings collection for this group derived from parent instance!</param>
		public BView2D(IView view, Document doc, String name, WorkingPlane workingPlane, System.Collections.IList propsList)
			: base(view, doc, name, workingPlane) {
			Type thisType = typeof(BView2D);

			foreach (Object obj in propsList) {
				BaseProperties baseProperties = obj as BaseProperties;
				// Only properties of exactly BView2D with subtype 0 are taken; they are cloned so
				// the view does not share property objects with the parent list.
				if (baseProperties != null && baseProperties.BaseObjectType == thisType && baseProperties.BaseObjectSubType == 0) {
					// insert settings for this type of view object only
					objectProps.Add((BaseProperties)baseProperties.Clone());
				}
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Cad.CyCore.BView2D"/> class.
		/// </summary>
		/// <param name="view">View which uses this view object.</param>
		/// <param name="doc">Document object.</param>
		/// <param name="name">Name of the special view.</param>
		/// <param name="workingPlane">Working plane of the foil.</param>
		public BView2D(IView view, Document doc, String name, WorkingPlane workingPlane)
			: base(view, doc, name, workingPlane) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Cad.CyCore.BView2D"/> class.
		/// </summary>
		/// <param name="source">Source.</param>
		public BView2D(BView2D source)
			: base(source) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Cad.CyCore.BView2D"/> class.
		/// </summary>
		protected BView2D(SerializationInfo info, StreamingContext context)
			: base(info, context) {
			persistentCoordTrans = (ViewMap2D.CoordTrans)info.GetValue("CoordTrans", typeof(ViewMap2D.CoordTrans));
		}

		#region Properties
		/// <summary>
		/// Gets the persistent transform.
		/// </summary>
		/// <value>The persistent transform.</value>
		public ViewMap2D.CoordTrans PersistentCoordTrans {
			get { return persistentCoordTrans; }
		}

		/// <summary>
		/// Gets the view props.
		/// </summary>
		/// <value>The view props.</value>
		public View2DProperties ViewProps {
			get {
				// The second argument is passed so the lookup can supply a View2DProperties entry;
				// ViewName and Scale still guard against a null result.
				return this.objectProps.GetTypedObject(typeof(View2DProperties), true) as View2DProperties;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is section view.
		/// </summary>
		/// <value><c>true</c> if this instance is section view; otherwise, <c>false</c>.</value>
		public bool IsSectionView {
			get {
				return (this.view != null && this.view.ViewMap != null && this.view.ViewMap.ViewMan != null && (this.view.ViewMap.ViewMan is ViewManSection));
			}
		}

		/// <summary>
		/// Name of this special current view containing container
		/// </summary>
		public override String ViewName {
			get {
				View2DProperties viewProps = ViewProps;
				if(viewProps != null) {
					return viewProps.ObjectName;
				}
				return "";
			}
			set {
				if (value != null) {
					View2DProperties viewProps = ViewProps;
					if(viewProps != null) {
						viewProps.ObjectName = value;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the scale.
		/// </summary>
		/// <value>The scale.</value>
		public virtual double Scale {
			get {
				View2DProperties viewProps = ViewProps;
				if(viewProps != null) {
					return viewProps.Scale;
				} else {
					// Unlike ViewName, scale has no usable fallback, so a missing properties entry
					// is an error here.
					throw new BaseNullReferenceException("No View2DProperties-object found!");
				}
			}
			set {
				View2DProperties viewProps = ViewProps;
				if(viewProps != null) {
					viewProps.Scale = value;
				} else {
					throw new BaseNullReferenceException("No View2DProperties-object found!");
				}
			}
		}
		#endregion

		/// <summary>
		/// CreateTreeImage generates a image , which will be used to as tree image.
		/// </summary>
		/// <returns>The tree image.</returns>
		public override System.Drawing.Image CreateTreeImage() {
			if (view != null && view.ViewMap != null) {
				if (view.ViewMap.ViewMan is ViewManGraphics) {
					return ResourceHelper.LoadBitmap("imgTreeGraphicsView");
				} else if(view.ViewMap.ViewMan is ViewManPlan) {
					return ResourceHelper.LoadBitmap("imgTreePlanView");
				} else if (view.ViewMap.ViewMan is ViewManSection) {
					return ResourceHelper.LoadBitmap("imgTreeSectionView");
				}
			}

			return ResourceHelper.LoadBitmap("imgTree2DView");
		}

		/// <summary>
		/// Finales the creation of this basic object.
		/// </summary>
		/// <param name="sendEvents">If events should be acted.</param>
		public override void FinalizeInsert(bool sendEvents) {
			base.FinalizeInsert(sendEvents);
			DocumentManager dm = Application.DocManager as DocumentManager;
			if(dm != null) {
				dm.FireActiveViewChanged(new ViewEventArgs(View));
			}
		}

		/// <summary>
		/// Handles evenrts after new appliedData object was set
		/// </summary>
		/// <param name="eventArgs">Eventargs.</param>
		protected override void OnAppliedData(AppliedDataEventArgs eventArgs) {
			base.OnAppliedData(eventArgs);
			if(view == null || view.ViewMap == null) {
				return;
			}

			// only react on view properties modifications
			bool onlyViewProps = true;
			if(eventArgs != null && eventArgs.Data != null) {
				// With no event data, such as the call from OnDeserializationFinished, everything
				// is applied; otherwise only View2DProperties changes are applied.
				onlyViewProps = eventArgs.Data is View2DProperties;
			}

			// set the viewmap properties
			View2DProperties viewProps = ViewProps;
			if(onlyViewProps && viewProps != null) {
				// set view name
				ContainerControl ccContainer = view.ViewMap.ViewForm;
				if(ccContainer != null) {
					ccContainer.Text = this.Document.DocumentName + Document.docNameViewNameSeperator + viewProps.ObjectName;
				}
				groupName = viewProps.ObjectName;

				// set scale of the viewman
				ViewMan2D viewMan2D = view.ViewMap.ViewMan as ViewMan2D;
				if(viewMan2D != null) {
					bool objectsModified = false;
					// NearEqual avoids a full redraw caused by floating-point noise in the scale.
					if(!Util.NearEqual(viewProps.Scale, viewMan2D.Scale)) {
						viewMan2D.Scale = viewProps.Scale;
						objectsModified = true;
					}

					// set representation mode on viewman
					ViewMan2D.Representation2D representationFlags = viewMan2D.RepresentationFlags;
					if(viewProps.Exact3DObjects) {
						representationFlags |= ViewMan2D.Representation2D.MeshObjectsExact;
					} else {
						representationFlags &= ~ViewMan2D.Representation2D.MeshObjectsExact;
					}

					if(viewProps.Contour3DObjects) {
						representationFlags |= ViewMan2D.Representation2D.MeshObjectsContour;
					} else {
						representationFlags &= ~ViewMan2D.Representation2D.MeshObjectsContour;
					}

					if(viewProps.SectionHiddenLine) {
						representationFlags |= ViewMan2D.Representation2D.HiddenLineSection;
					} else {
						representationFlags &= ~ViewMan2D.Representation2D.HiddenLineSection;
					}

					if(viewProps.EnhancedHiddenLine) {
						representationFlags |= ViewMan2D.Representation2D.EnhancedHiddenLine;
					} else {
						representationFlags &= ~ViewMan2D.Representation2D.EnhancedHiddenLine;
					}

					// section view settings
					ViewManSection viewManSection = viewMan2D as ViewManSection;
					if(viewManSection != null) {
						// Compares references, then copies values into the view manager's own
						// objects, so they stay distinct and this check stays true after the first
						// copy.
						if(viewManSection.ClipLineProps != viewProps.ClipLineProps) {
							viewManSection.ClipLineProps.CopyValuesFrom(viewProps.ClipLineProps);
							objectsModified = true;
						}
						if(viewManSection.ClipDefaultFillProps != viewProps.ClipFillProps) {
							viewManSection.ClipDefaultFillProps.CopyValuesFrom(viewProps.ClipFillProps);
							objectsModified = true;
						}
						if(viewManSection.ApplyClipFillPropsGenerally != viewProps.ApplyClipFillPropsGenerally) {
							viewManSection.ApplyClipFillPropsGenerally = viewProps.ApplyClipFillPropsGenerally;
							objectsModified = true;
						}
					}

					if(representationFlags != viewMan2D.RepresentationFlags) {
						viewMan2D.RepresentationFlags = representationFlags;
						// Overwrites any scale or clip change noted above: after a flag change, a
						// redraw happens only when the manager is disabled, and an earlier true is
						// lost when it is enabled.
						objectsModified = !viewMan2D.ViewManagerEnabled;
					}

					// All objects are reinserted at most once, after every setting has been
					// applied.
					if(objectsModified) {
						viewMan2D.ReInsertAllObjects();
					}
				}

				DocumentManager dm = Application.DocManager as DocumentManager;
				if(dm != null) {
					dm.FireActiveViewChanged(new ViewEventArgs(View));
				}
			}
		}

		/// <summary>
		/// calculate all values which depend on changes in other objects
		/// </summary>
		/// <param name="eventArgs">Eventargs.</param>
		public override void UpdateModified(BaseObjectEventArgs eventArgs) {
			if(eventArgs.Sender != this) {
				return;
			}

			// view can be set to null via deserialization
			if(view == null || view.ViewMap == null) {
				return;
			}

			// After an undo restores this view object, the view map is pointed back at it and the
			// window title is refreshed.
			if(eventArgs.Description == BaseObjectEventDescription.ObjectUndoInserted) {
				if(!(eventArgs.Data is BView2D)) {
					return;
				}
				view.ViewMap.ViewFoil = this;
				ContainerControl ccContainer = view.ViewMap.ViewForm;
				if(ccContainer != null) {
					// ViewProps is not null-checked here, unlike in OnAppliedData.
					ccContainer.Text = this.Document.DocumentName + Document.docNameViewNameSeperator + ViewProps.ObjectName;
				}
				groupName = ViewProps.ObjectName;
			}
		}
		#region ICyName Members
		/// <summary>
		/// Gets the type name of this object in multiple settings and cases.
		/// </summary>
		/// <param name="nameCase">Which option to return.</param>
		/// <returns>The type name of this object.</returns>
		public override string GetTypeName(CyGUI.Base.TypeNameCase nameCase) {
			switch(nameCase) {
				case CyGUI.Base.TypeNameCase.singularCase:
					return ResourceHelper.GetString("strView2DSingular");
				case CyGUI.Base.TypeNameCase.pluralCase:
					return ResourceHelper.GetString("strView2DPlural");
				case CyGUI.Base.TypeNameCase.genetiveCase:
					return ResourceHelper.GetString("strView2DGenitive");
				default:
					return base.GetTypeName(nameCase);
			}
		}
		#endregion
		#region ICloneable
		/// <summary>
		/// Creates a copy of the view object for undo operations.
		/// </summary>
		/// <returns>Creates a new <see cref="Cad.CyCore.BaseObject"/> that is an exact copy of the current instance</returns>
		public override object CloneUndo() {   // always deep
			BView2D clone = new BView2D(this);
			// Undo copies drop the temporary view property types, so undo cannot bring them back.
			clone.RemoveTemporaryViewProperties();
			return clone;
		}

		/// <summary>
		/// Creates a copy of the instance.
		/// </summary>
		public override object Clone() {
			return new BView2D(this) { objectGuid = Guid.NewGuid() };
		}
		#endregion
		#region ISerializable
		/// <summary>
		/// Performs setting object state.
		/// </summary>
		public override void OnDeserializationFinished() {
			base.OnDeserializationFinished();

			// setup the view
			ViewMan2D viewMan2D = objectDocument.ViewManContainer[viewManGuid] as ViewMan2D;
			if(viewMan2D == null) {
				throw new SerializationException("No viewmanager deserialized!");
			}

			// setup the viewproperties
			View2DProperties viewProps = ViewProps;
			if(viewProps != null) {
				ViewMan2D.Representation2D representationFlags = viewMan2D.RepresentationFlags;
				// On load the view manager's state is the source of truth, and the properties are
				// overwritten from it before the form exists.
				viewProps.Scale = viewMan2D.Scale;
				viewProps.Exact3DObjects = (((int)representationFlags & (int)ViewMan2D.Representation2D.MeshObjectsExact) == (int)ViewMan2D.Representation2D.MeshObjectsExact);
				viewProps.Contour3DObjects = (((int)representationFlags & (int)ViewMan2D.Representation2D.MeshObjectsContour) == (int)ViewMan2D.Representation2D.MeshObjectsContour);
				viewProps.SectionHiddenLine = (((int)representationFlags & (int)ViewMan2D.Representation2D.HiddenLineSection) == (int)ViewMan2D.Representation2D.HiddenLineSection);
				viewProps.EnhancedHiddenLine = (((int)representationFlags & (int)ViewMan2D.Representation2D.EnhancedHiddenLine) == (int)ViewMan2D.Representation2D.EnhancedHiddenLine);

				// section view stuff
				ViewManSection viewManSection = viewMan2D as ViewManSection;
				if(viewManSection != null) {
					viewProps.SectionView = true;
					viewProps.ClipLineProps.CopyValuesFrom(viewManSection.ClipLineProps);
					viewProps.ClipFillProps.CopyValuesFrom(viewManSection.ClipDefaultFillProps);
					viewProps.ApplyClipFillPropsGenerally = viewManSection.ApplyClipFillPropsGenerally;
				}else {
					viewProps.SectionView = false;
				}

				// is this view frozen or not? the representation should only visible if formProps is visible
				if(!formProps.Visible) {
					viewMan2D.Freeze();
				}
			}

			// create a form for this view/viewman combination
			view = Application.MDIParent.RecreateView(Document, viewMan2D, viewGuid, formProps, activeFoilGuid, this);
			// A null argument pushes all properties back onto the new view, including the window
			// title and a possible redraw.
			OnAppliedData(null);
		}

		/// <summary>
		/// Prepares the page dialog.
		/// </summary>
		/// <returns>The page dialog.</returns>
		/// <param name="args">Arguments.</param>
		public override System.Collections.IList PreparePageDialog(CyDialogPageArgs args) {
			System.Collections.IList result = base.PreparePageDialog(args);
			if(args != null) {
				// Page dialog data and defaults events are turned off, so edits arrive only
				// through OnAppliedData.
				args.PageDialog.DataEventHandling = PageEventHandlingType.none;
				args.PageDialog.DefaultsEventHandling = PageEventHandlingType.none;
			}
			return result;
		}

		/// <summary>
		/// Get serializable data.
		/// </summary>
		/// <param name="info">Serializable info.</param>
		/// <param name="context">Streaming context.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			// Runs before the base class writes the property collection, so the temporary types
			// are not saved.
			RemoveTemporaryViewProperties();
			base.GetObjectData(info, context);

			// remember the transformation to be setup when deserialized
			ViewMap2D v2D = view != null ? view.ViewMap as ViewMap2D : null;
			if(v2D != null) {
				// When the map is not 2D, the value from the last load or save is written again.
				persistentCoordTrans = v2D.CurrentCoordTrans;
			}
			info.AddValue("CoordTrans", this.persistentCoordTrans);
		}
		#endregion
	}
}
