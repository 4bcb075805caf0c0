/*
 * A serializable 3D view object that keeps its view, display, snap, sun-and-moon, raytrace and
 * walkthrough settings in the inherited property list and pushes them onto the 3D view map. On
 * save, the camera is read from the live view map and written as position, target, up, ortho flag
 * and field of view. On load, those values wait in read-only fields until
 * OnDeserializationFinished has recreated the window, and are then applied once as a viewpoint.
 * OnAppliedData is the shared path that copies settings to the window title and the view map, both
 * after a property change and, when called with null, right after loading.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Cad.CyCore.Graphics3D;
using Cad.CyCore.Serialization;
using Cad.CyCore.Settings;
using Cad.CyCore.Views;
using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
using Cad.CyGUI.Base;
using Cad.CyMath;
using Cad.CyUtil;
using SystemImage=System.Drawing;
using Cad.MiveTro;

namespace Cad.CyCore
{
	[Serializable]
	public class BView3D : Cad.CyCore.BView
	{
		/// <summary>
		/// Camera values read during deserialization; no view exists while the constructor runs, so
		/// they are held here until OnDeserializationFinished hands them to the view map.
		/// </summary>
		readonly Vector3 pos;
		readonly Vector3 target;
		readonly Vector3 up;
		readonly bool ortho;
		readonly double foV;
		/// <summary>
		/// True only when all five camera values were read without error; it gates the viewpoint
		/// restore and is cleared after the restore so the restore happens at most once.
		/// </summary>
		bool camPosLoaded=false;

		/// <summary>
		/// Creates a new 3D window
		/// </summary>
		/// <param name="view">View of this 3d window</param>
		/// <param name="doc">Document this window belongs to</param>
		/// <param name="name">Name of the window</param>
		/// <param name="workingPlane">WorkingPlane property</param>
		/// <param name="propsList"></param>
		public BView3D(IView  view, Document  doc, string  name, WorkingPlane  workingPlane, IList  propsList):base(view,doc,name,workingPlane)
		{
			// Only entries whose base object type is exactly BView3D with subtype 0 are taken;
			// anything that is not a BaseProperties, including null, fails the cast and is
			// skipped, and each match is cloned so this view does not share the list's instances.
			Type bView3DType=typeof(Cad.CyCore.BView3D);
			foreach(object prop in propsList)
			{
				BaseProperties bprop=prop as BaseProperties;
				if(bprop!=null && bprop.BaseObjectType==bView3DType && bprop.BaseObjectSubType==0)
				{
					this.objectProps.Add((BaseProperties)bprop.Clone());
				}
			}
		}

		/// <summary>
		/// Creates a Clone
		/// </summary>
		/// <param name="source">The Clone source</param>
		public BView3D(BView3D source):base(source)
		{
		}

		///<summary>Initializes a new instance of the CyCore.BView3D class.</summary>
		///<param name="info">Serialization information</param>
		///<param name="context">Streaming context</param>
		///<remarks>Called during deserialization</remarks>
		protected BView3D(SerializationInfo info, StreamingContext context):base(info,context)
		{
			// The camera fields are readonly, so they can only be filled here, before any view map
			// exists to receive them.
			camPosLoaded=false;
			try
			{
				// When DocumentLoader.CheckFileVersion rejects the stream for 0, 5, the camera
				// fields keep their defaults and camPosLoaded stays false, so no viewpoint is
				// restored later.
				if (!DocumentLoader.CheckFileVersion(context, 0, 5))
					return;
				this.foV = (double)info.GetValue("FieldOfView", typeof(double));
				this.ortho = (bool)info.GetValue("Ortho", typeof(bool));
				this.pos = (Vector3)info.GetValue("Position", typeof(Vector3));
				this.target = (Vector3)info.GetValue("Target", typeof(Vector3));
				this.up = (Vector3)info.GetValue("Up", typeof(Vector3));
				camPosLoaded=true;

			}
			catch
			{
				// A missing key or failed cast lands here; fields read before the failure keep
				// their values but are never applied because the flag is false.
				camPosLoaded=false;
			}
		}

		/// <summary>
		/// access to the properties
		/// </summary>
		public Cad.CyCore.Views.View3DProperties ViewProps
		{
			// Returns null when the list holds no View3DProperties; unlike RaytraceProps and
			// WalkthroughProps, this getter creates nothing.
			get { return this.objectProps.GetTypedObject(typeof(Cad.CyCore.Views.View3DProperties)) as Cad.CyCore.Views.View3DProperties; }
		}

		public Cad.CyCore.Settings.ViewSettings VisuProps
		{
			get { return this.objectProps.GetTypedObject(typeof(Cad.CyCore.Settings.ViewSettings)) as Cad.CyCore.Settings.ViewSettings; }
		}

		public Cad.CyCore.Graphics3D.SunAndMoonData SunAndMoonProps
		{
			get { return this.objectProps.GetTypedObject(typeof(SunAndMoonData)) as Cad.CyCore.Graphics3D.SunAndMoonData; }
		}

		public Cad.CyCore.Settings.Snap3dSettings SnapProps
		{
			get { return this.objectProps.GetTypedObject(typeof(Cad.CyCore.Settings.Snap3dSettings)) as Cad.CyCore.Settings.Snap3dSettings; }
		}

		public Cad.CyCore.Settings.RaytraceSettings RaytraceProps
		{
			get
			{
				// Created on first access and added to objectProps, so every later call returns
				// the same instance and a plain read can change the property list.
				RaytraceSettings rayProps=this.objectProps.GetTypedObject(typeof(Cad.CyCore.Settings.RaytraceSettings)) as Cad.CyCore.Settings.RaytraceSettings;
				if(rayProps==null)
				{
					rayProps=new RaytraceSettings();
					this.objectProps.Add(rayProps);
				}
				return rayProps;
			}
		}

		public Cad.CyCore.Settings.WalkthroughSettings WalkthroughProps
		{
			get
			{
				// Same lazy creation as RaytraceProps: a default WalkthroughSettings is added on
				// first access.
				WalkthroughSettings walkProps=this.objectProps.GetTypedObject(typeof(Cad.CyCore.Settings.WalkthroughSettings)) as Cad.CyCore.Settings.WalkthroughSettings;
				if(walkProps==null)
				{
					walkProps=new WalkthroughSettings();
					this.objectProps.Add(walkProps);
				}
				return walkProps;
			}
		}

		public override string ViewName
		{
			get
			{
				// Without View3DProperties the name is the empty string.
				View3DProperties props = this.ViewProps;
				if (props != null)
					return props.ObjectName;
				else
					return "";
			}
			set
			{
				// Null is ignored, and the setter does nothing when no View3DProperties exists.
				if (value != null)
				{
					View3DProperties vp = this.ViewProps;
					if (vp != null)
						vp.ObjectName = value;
				}
			}
		}

		public override SystemImage.Image CreateTreeImage()
		{
			return ResourceHelper.LoadBitmap("imgTree3DView");
		}

		public override void FinalizeInsert(bool  sendEvents)
		{
			// After insertion the active-view-changed event is raised with this view so listeners
			// see the new window.
			base.FinalizeInsert (sendEvents);
			DocumentManager dm=Application.DocManager as DocumentManager;
			if(dm!=null)
				dm.FireActiveViewChanged(new ViewEventArgs(this.View));
		}

		/// <summary>
		/// applies Data to the view if not NULL, applies all properties to view otherwise
		/// </summary>
		/// <param name="eventArgs"></param>
		protected override void OnAppliedData(AppliedDataEventArgs  eventArgs)
		{
			base.OnAppliedData(eventArgs);
			// Without a view or a view map there is nothing to apply the settings to.
			if(this.view==null || this.view.ViewMap==null)
				return;

			// With null args or null Data all four groups are applied; otherwise only the group
			// whose type matches Data, e.g. Data of type Snap3dSettings sets only bSnap3dProps.
			// Raytrace and walkthrough settings are not applied here.
			bool bViewProps=true, bViewSettings=true, bSnap3dProps=true, bSunAndMoon=true;
			if(eventArgs!=null && eventArgs.Data!=null)
			{
				bViewProps=eventArgs.Data is View3DProperties;
				bViewSettings=eventArgs.Data is ViewSettings;
				bSnap3dProps=eventArgs.Data is Snap3dSettings;
				bSunAndMoon=eventArgs.Data is Cad.CyCore.Graphics3D.SunAndMoonData;
			}

			View3DProperties props=this.ViewProps;
			if(bViewProps && props!=null)
			{
				// The title becomes document name, separator, view name; groupName follows the
				// same name, and the active-view event lets listeners pick up the renamed view.
				Form form = (Form)this.view.ViewMap.ViewForm;
				if (form != null)
					form.Text = this.Document.DocumentName + Document.docNameViewNameSeperator + props.ObjectName;
				this.groupName = props.ObjectName;
				DocumentManager dm=Application.DocManager as DocumentManager;
				if(dm!=null)
					dm.FireActiveViewChanged(new ViewEventArgs(this.View));
			}

			ViewSettings settings=this.VisuProps;
			if(bViewSettings && settings!=null)
			{
				// Settings reach the view map only when it is a ViewMap3D; any other map type is
				// left untouched, and the same holds for snap and sun-and-moon data below.
				ViewMap3D viewMap=this.view.ViewMap as ViewMap3D;
				if(viewMap!=null)
				{
					settings.ApplyToViewMap(viewMap);
				}
			}

			Snap3dSettings snap=this.SnapProps;
			if(bSnap3dProps && snap!=null)
			{
				ViewMap3D viewMap=this.view.ViewMap as Cad.MiveTro.ViewMap3D;
				if(viewMap!=null)
				{
					snap.ApplyToViewMap(viewMap);
				}
			}

			Cad.CyCore.Graphics3D.SunAndMoonData sunAndMoonData=this.SunAndMoonProps;
			if(bSunAndMoon && sunAndMoonData!=null)
			{
				ViewMap3D viewMap=this.view.ViewMap as Cad.MiveTro.ViewMap3D;
				if(viewMap!=null)
				{
					sunAndMoonData.ApplyToViewMap(viewMap);
				}
			}
		}

		public override void UpdateModified(BaseObjectEventArgs eventArgs)
		{
			// Only events sent by this object are handled.
			if(eventArgs.Sender!=this)
				return;

			if(this.view==null || this.view.ViewMap==null)
				return;

			// When a BView3D is re-inserted by undo, this object is attached again as the view
			// map's foil and the title and group name are restored from the view properties; other
			// descriptions are ignored.
			if(eventArgs.Description == BaseObjectEventDescription.ObjectUndoInserted)
			{
				if(!(eventArgs.Data is Cad.CyCore.BView3D))
					return;
				this.view.ViewMap.ViewFoil=this;
				ContainerControl form=this.view.ViewMap.ViewForm;
				if(form!=null)
					form.Text=this.Document.DocumentName+Cad.CyCore.Document.docNameViewNameSeperator+this.ViewProps.ObjectName;
				this.groupName=this.ViewProps.ObjectName;
			}
		}

		/// <summary>
		/// Gets the type name
		/// </summary>
		/// <param name="nameCase">The ninctionality of the type name.</param>
		/// <returns>The type name</returns>
		public override String GetTypeName(TypeNameCase nameCase)
		{
			// Singular, plural and genitive come from resources; any other case falls back to the
			// base class.
			switch (nameCase)
			{
				case TypeNameCase.Singular:
					return ResourceHelper.GetString ("strView3DSingular");
				case TypeNameCase.Plural:
					return ResourceHelper.GetString ("strView3DPlural");
				case TypeNameCase.Genitive:
					return ResourceHelper.GetString ("strView3DGenitive");
				default:
					return base.GetTypeName (nameCase);
			}
		}

		public override Object CloneUndo()
		{
			// The undo copy keeps the object guid from the copy constructor and has temporary view
			// properties stripped so the snapshot does not carry them.
			BView3D clone = new BView3D(this);
			clone.RemoveTemporaryViewProperties();
			return clone;
		}

		public override object Clone()
		{
			BView3D clone = new BView3D(this);
			// Unlike CloneUndo, a plain clone gets a fresh guid so it is a distinct object in the
			// document.
			clone.objectGuid=Guid.NewGuid();
			return clone;
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Temporary properties are removed from this live object itself before the base writes
			// the property list.
			this.RemoveTemporaryViewProperties();
			base.GetObjectData(info,context);
			// Camera keys are written only for a ViewMap3D; without them the deserializing
			// constructor falls into its catch and no viewpoint is restored.
			ViewMap3D viewMap=this.view.ViewMap as ViewMap3D;
			if(viewMap!=null)
			{
				Cad.CyCore.Graphics3D.BViewPoint camPos=viewMap.ExtractViewPoint();
				info.AddValue("Position", camPos.Position);
				info.AddValue("Target", camPos.Target);
				info.AddValue("Up", camPos.Up);
				info.AddValue("Ortho", camPos.Ortho);
				info.AddValue("FieldOfView", camPos.FieldOfView);
			}
		}

		public override void OnDeserializationFinished()
		{
			base.OnDeserializationFinished();

			// The view manager is looked up by guid in the document's container; a missing one
			// aborts loading with a SerializationException.
			ViewMan3D vm=this.objectDocument.ViewManContainer[this.viewManGuid] as ViewMan3D;
			if(vm==null)
				throw new SerializationException("No viewmanager deserialized!");
			// The window is recreated from the stored form properties and active foil guid and
			// replaces this.view.
			this.view=Cad.CyCore.Application.MDIParent.RecreateView(this.Document,vm,this.viewGuid,this.formProps,this.activeFoilGuid,this);

			// Null applies every settings group to the recreated window.
			this.OnAppliedData(null);

			if(this.camPosLoaded)
			{
				ViewMap3D viewMap=this.view.ViewMap as ViewMap3D;
				if(viewMap!=null)
				{
					// The stored camera is packed into a BViewPoint for this document and set on
					// the view map, then the flag is cleared so it is not applied again.
					Cad.CyCore.Graphics3D.BViewPoint camPos=new Cad.CyCore.Graphics3D.BViewPoint(this.objectDocument);
					camPos.FieldOfView=this.foV;
					camPos.Ortho=this.ortho;
					camPos.Position=this.pos;
					camPos.Target=this.target;
					camPos.Up=this.up;
					viewMap.SetViewpoint(camPos);
					camPosLoaded=false;
				}
			}
		}

		public override System.Collections.IList PreparePageDialog(CyDialogPageArgs  args)
		{
			IList list = base.PreparePageDialog (args);
			if(args!=null)
			{
				// Both data and defaults event handling of the page dialog are set to OwnerOnly;
				// with null args the base list is returned unchanged.
				args.PageDialog.DataEventHandling = PageEventHandlingType.OwnerOnly;
				args.PageDialog.DefaultsEventHandling = PageEventHandlingType.OwnerOnly;
			}
			return list;
		}
	}
}
