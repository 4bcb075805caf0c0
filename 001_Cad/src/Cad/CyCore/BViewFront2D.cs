/*
 * A 2D front view that holds front-view-representable objects and passes them to its view map for
 * display. Saving stores only their GUIDs. After loading, OnDeserializationFinished looks each
 * GUID up in the Document, keeps the matches that implement IFrontViewRepresentable, and inserts
 * the list into the FrontViewMap2D. The copy constructor adds the source's objects themselves, so
 * CloneUndo and Clone show the same objects.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using Cad.CyCore.Collections;
using Cad.CyCore.V2D;
using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
using Cad.CyGUI.Base;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyUtil.Collections;
using Cad.CyVisu;

namespace Cad.CyCore
{
	[Serializable]
	public class BViewFront2D : BView2D, ICustomTaskProvider
	{
		#region fields (serialization)
		/// <summary>
		/// Filled only by GetObjectData or the serialization constructor; views built by the public
		/// constructors leave it null until saved.
		/// </summary>
		private List<Guid> referencedDisplayObjectsGuids;

		#endregion fields

		private readonly BaseList<IFrontViewRepresentable> displayObjects = new BaseList<IFrontViewRepresentable>();

		public BaseList<IFrontViewRepresentable> DisplayObjectsList
		{
			get { return displayObjects; }
		}

		#region constructors
		public BViewFront2D(IView view, Document doc, string name, WorkingPlane workingPlane) : base(view, doc, name, workingPlane) { }
		public BViewFront2D(BViewFront2D source)
			: base(source) 
		{
			foreach (IFrontViewRepresentable displayObject in source.displayObjects)
				displayObjects.Add(displayObject);
		}

		#endregion

		#region constructors (serialization)
		protected BViewFront2D(SerializationInfo info, StreamingContext context) : base(info, context) 
		{
			// Only the GUIDs are read here; OnDeserializationFinished resolves them to objects
			// through the Document.
			referencedDisplayObjectsGuids = (List<Guid>)info.GetValue("referencedDisplayObjects", typeof(List<Guid>));
		}

		#endregion

		#region cloning/duplicating
		public override object CloneUndo()
		{
			return new BViewFront2D(this);
		}

		public override object Clone()
		{
			return new BViewFront2D(this){objectGuid = Guid.NewGuid()};
		}
		#endregion cloning/duplicating

		#region serialization

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			referencedDisplayObjectsGuids = new List<Guid>();
			// Each display object must also be a BaseObject, otherwise this cast throws.
			foreach(IFrontViewRepresentable ffViewDisplayObject in DisplayObjectsList)
				referencedDisplayObjectsGuids.Add(((BaseObject)ffViewDisplayObject).ObjectGuid);
			info.AddValue ("referencedDisplayObjects", referencedDisplayObjectsGuids);
			base.GetObjectData (info, context);
		}

		public override void OnDeserializationFinished()
		{
			base.OnDeserializationFinished();
			// A GUID whose object is not found, or no longer implements the interface, is skipped
			// without error, so the list can shrink on load.
			foreach (Guid objGuid in referencedDisplayObjectsGuids)
			{
				BaseObject obj = Document.FindBaseObjectByGuid(objGuid) as BaseObject;
				if (obj is IFrontViewRepresentable) 
					displayObjects.Add((IFrontViewRepresentable)obj);
			}
			InsertDisplayList();
		}

		#endregion

		public override string GetTypeName(TypeNameCase nameCase)
		{
			switch (nameCase)
			{
				case TypeNameCase.GuardRTNameForwaredTree: 
					return ResourceHelper.GetString("strConstruction");
				default: 
					return base.GetTypeName(nameCase);
			}
		}

		public override System.Collections.IList PreparePageDialog(CyDialogPageArgs args)
		{
			System.Collections.IList list = base.PreparePageDialog(args);
			if (list != null && args.PageDialog != null)
			{
				((System.Windows.Forms.Control)args.PageDialog).Text = ResourceHelper.GetString("strFrontView");
			}
			return list;
		}

		#region IBaseObject Members

		public override Image CreateTreeImage()
		{
			return ResourceHelper.LoadBitmap("imgExport16");
		}
		#endregion

		protected override void OnAppliedData(AppliedDataEventArgs eventArgs)
		{
			base.OnAppliedData(eventArgs);
		}

		#region ICustomTaskProvider Members

		public bool AddCustomTasks(CustomTaskList customTasks)
		{
			return false;
		}

		#endregion

		/// <summary>
		/// Passes the whole list, with false as the second argument; the cast requires the view's
		/// map to be a FrontViewMap2D.
		/// </summary>
		public void InsertDisplayList()
		{
			((FrontViewMap2D)view.ViewMap).Insert(displayObjects, false);
		}
	}  // class BViewFront2D
}
