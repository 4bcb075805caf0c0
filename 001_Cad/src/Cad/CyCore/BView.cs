using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

using Cad.CyCore.Settings;
using Cad.CyCore.Views;
using Cad.CyGUI.Base;
using Cad.CyMath;
using Cad.CyUtil.Attributes;
using Cad.MiveTro.Settings;

namespace Cad.CyCore {
	/// <summary>
	/// Represents a view-object inside a document.
	/// </summary>
	[Serializable]
	public abstract class BView : BFoil {
		/// <summary>
		/// The view carrying this object.
		/// </summary>
		protected IView view;

		/// <summary>
		/// Represents the unique guid of the view for serialization.
		/// </summary>
		protected Guid viewGuid;

		/// <summary>
		/// The unique guid of the viewman for serialization.
		/// </summary>
		protected Guid viewManGuid;

		/// <summary>
		/// The unique guid of the the active foil for serialization.
		/// </summary>
		protected Guid activeFoilGuid;

		/// <summary>
		/// View form properties .
		/// </summary>
		protected CyFormProps formProps;

		/// <summary>
		/// Name of this special current view containing container
		/// </summary>
		public abstract String ViewName { get; set; }

		/// <summary>
		/// CreateTreeImage generates a image , which will be used to as tree image.
		/// </summary>
		/// <returns>The tree image.</returns>
		public abstract System.Drawing.Image CreateTreeImage();

		/// <summary>
		/// Initializes a new instance of the <see cref="Cad.CyCore.BView"/> class.
		/// </summary>
		/// <param name="view">Respective view instance.</param>
		/// <param name="doc">Document object.</param>
		/// <param name="name">Name of the view.</param>
		/// <param name="workingPlane">Working plane of the foil.</param>
		public BView(IView view, Document doc, String name, WorkingPlane workingPlane)
			: base(doc, name, workingPlane, false) {
			this.view = view;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Cad.CyCore.BView"/> class.
		/// </summary>
		/// <param name="source">Source.</param>
		public BView(BView source)
			: base(source) {
			this.view = source.view;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Cad.CyCore.BView"/> class.
		/// </summary>
		protected BView(SerializationInfo info, StreamingContext context)
			: base(info, context) {
			// All four values are read unconditionally, so a stream missing any of these entries
			// fails to load.
			viewGuid = (Guid)info.GetValue("ViewGuid", typeof(Guid));
			viewManGuid = (Guid)info.GetValue("ViewManGuid", typeof(Guid));
			activeFoilGuid = (Guid)info.GetValue("ActiveFoilGuid", typeof(Guid));
			// formProps is only the stored state; the live view is not attached until a derived
			// class recreates it after loading.
			formProps = (CyFormProps)info.GetValue("FormProps", typeof(CyFormProps));
		}

		/// <summary>
		/// Called when [get object data].
		/// </summary>
		/// <param name="info">The info.</param>
		/// <param name="context">The context.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			base.GetObjectData(info, context);

			// view must be set when saving; a view object without a view throws here.
			info.AddValue("ViewGuid", this.view.ViewGuid);
			info.AddValue("ViewManGuid", this.view.ViewMap.ViewMan.ViewManGuid);
			// Guid.Empty marks "no active foil".
			info.AddValue("ActiveFoilGuid", this.view.ViewMap.ActiveFoil != null ? this.view.ViewMap.ActiveFoil.ObjectGuid : Guid.Empty);
			info.AddValue("FormProps", this.view.FormProps.FormProps);
		}

		#region Properties
		/// <summary>
		/// Gets the view.
		/// </summary>
		/// <value>The view.</value>
		public IView View {
			get { return view; }
		}

		/// <summary>
		/// Gets the is valid.
		/// </summary>
		/// <value>The is valid.</value>
		public virtual bool IsValid {
			get { return this.view != null; }
		}
		#endregion

		/// <summary>
		/// Determines whether this instance is visible in the specified viewMan.
		/// </summary>
		/// <returns><c>true</c> if this instance is visible in the specified viewMan; otherwise, <c>false</c>.</returns>
		/// <param name="viewMan">View man.</param>
		public virtual bool IsVisibleIn(ViewMan viewMan) {
			if(viewMan == null) {
				return false;
			}

			// The view counts as visible only if the view manager contains this view's own map.
			return this.View != null && viewMan.Contains(this.View.ViewMap);
		}

		/// <summary>
		/// This will be called when a view has been created. If there is no view instance
		/// then this one will just use the newly created one.
		/// </summary>
		/// <param name="newView">The created instance.</param>
		public virtual void OnCustomViewCreation(IView newView) {
			// An existing view is never replaced, so only the first created view is attached.
			if (view == null && newView != null) {
				this.view = newView;
			}
		}
		
		/// <summary>
		/// Is used to clean up old styled properties .
		/// </summary>
		protected void RemoveTemporaryViewProperties() {
			// remove old styled data from property collection that should not have been enabled
			ViewVisibleCategories visCats = objectProps.GetTypedObject(typeof(ViewVisibleCategories)) as ViewVisibleCategories;
			if(visCats != null) {
				// Both property types are removed before saving and in undo clones, so they never
				// reach the file or the undo history.
				objectProps.Remove(visCats);
			}
			ViewVisibleFoils visFoils = objectProps.GetTypedObject(typeof(ViewVisibleFoils)) as ViewVisibleFoils;
			if(visFoils != null) {
				objectProps.Remove(visFoils);
			}
		}
	}
}
