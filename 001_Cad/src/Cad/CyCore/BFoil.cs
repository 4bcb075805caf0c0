/*
 * Builds, copies, serializes and disposes foils, and keeps each child object's link back to its
 * foil. AddBaseObject sets both objectFoil and objectFoilGuid on a child, while RemoveBaseObject
 * clears only objectFoil and leaves the GUID as it was. The foil name and level are held twice: in
 * groupName and the working plane, and optionally in a FoilProperties entry. OnAppliedData copies
 * the properties back after data is applied. CloneUndo keeps the object GUID, while Clone assigns
 * a new one.
 */
namespace Cad.CyCore
{
	using System;
	using System.Collections;
	using System.Xml.Serialization;
	using System.Runtime.Serialization;
	using Cad.CyUtil;
	using Cad.CyUtil.IO;
	using Cad.CyCore.Collections;
	using Cad.CyGUI.Base;
	using Cad.CyGUI;
	using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
	using Cad.CyMath;

	public partial class BFoil : BGroup
	{
		public BFoil(Document doc, string name, WorkingPlane workingPlane)
			: this(doc, name, workingPlane, true)
		{
		} // BFoil(Document, string, WorkingPlane)

		public BFoil(Document doc, string name, WorkingPlane workingPlane, bool selectable)
			: this(doc, name, workingPlane, selectable, false)
		{
		} // BFoil(Document, string, WorkingPlane, bool)

		/// <summary>
		/// With createFoilProperties set, workingPlane must be non-null, because the new
		/// FoilProperties takes its Level from the plane point's z. The shorter constructors pass
		/// false here, so they create no properties.
		/// </summary>
		public BFoil(Document doc, string name, WorkingPlane workingPlane, bool selectable, bool createFoilProperties)
			: base(doc, false)
		{
			groupName = name;
			this.workingPlane = workingPlane;
			isSelectable = selectable;

			if (createFoilProperties)
			{
				FoilProperties fp = new FoilProperties();
				fp.Level = this.workingPlane.PlanePoint.z;
				fp.ObjectName = name;
				objectProps.Add(fp);
			}
		} // BFoil(Document, string, WorkingPlane, bool, bool)

		public BFoil(BFoil source)
			: base(source)
		{
			isSelectable = source.isSelectable;
			isModified = source.isModified;

			// The working plane and the black box chunks are copied rather than shared, so
			// changing the copy leaves the source foil unchanged.
			workingPlane = source.workingPlane != null ? new WorkingPlane(source.workingPlane) : null;

			if (source.blackBox != null)
				blackBox = source.blackBox.Copy();
			else
				blackBox = null;
		} // BFoil(BFoil)

		protected BFoil(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// Only these two values are read here. They match the two values GetObjectData adds.
			isSelectable = (bool)info.GetValue("IsSelectable", typeof(bool));
			workingPlane = (WorkingPlane)info.GetValue("WorkingPlane", typeof(WorkingPlane));
		} // BFoil(SerializationInfo, StreamingContext)

		/// <summary>
		/// Only an explicit dispose releases the black box chunks. The isdisposed flag makes a
		/// repeated call a no-op, and the finally block still calls the base class either way.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (!isdisposed)
				{
					if (disposing && blackBox != null)
					{
						foreach (FileChunk fc in blackBox)
							fc.Dispose();
					}

					isdisposed = true;
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		} // Dispose(Boolean)

		/// <summary>
		/// On an undo change carrying a replacement foil, each child is taken out of its views
		/// before being pointed at the new foil, then inserted again. Only objectFoil is rebound,
		/// not objectFoilGuid.
		/// </summary>
		public override void UpdateModified(BaseObjectEventArgs eventArgs)
		{
			if (eventArgs.Description == BaseObjectEventDescription.ObjectUndoChanged)
			{
				BFoil bfoil = eventArgs.Data as BFoil;

				if (bfoil != null)
				{
					// rebind every child to the new foil object
					foreach (IBaseObject ibo in baseObjectList)
					{
						BaseObject bo = (BaseObject)ibo;

						this.Document.ViewManRemove(bo, false);
						bo.objectFoil = bfoil;
						this.Document.ViewManInsert(bo, false);
					}
				}
			}
		} // UpdateModified(BaseObjectEventArgs)

		/// <summary>
		/// Only the singular, plural and genitive cases have foil-specific strings. Any other case
		/// falls through to the base class.
		/// </summary>
		public override string GetTypeName(TypeNameCase nameCase)
		{
			switch (nameCase)
			{
				case TypeNameCase.Singular:
					return ResourceHelper.GetString("strFoilSingular");

				case TypeNameCase.Plural:
					return ResourceHelper.GetString("strFoilPlural");

				case TypeNameCase.Genitive:
					return ResourceHelper.GetString("strFoilGenitive");
			}

			return base.GetTypeName(nameCase);
		} // GetTypeName(TypeNameCase)

		/// <summary>
		/// The base class applies the data first. After that, a FoilProperties entry, if present,
		/// overrides the group name and the plane's z level.
		/// </summary>
		protected override void OnAppliedData(AppliedDataEventArgs eventArgs)
		{
			base.OnAppliedData(eventArgs);

			FoilProperties fp = FoilProps;
			if (fp != null)
			{
				groupName = fp.ObjectName;
				workingPlane.PlanePoint.z = fp.Level;
			}
		} // OnAppliedData(AppliedDataEventArgs)

		public override object CloneUndo()
		{
			return new BFoil(this);
		} // CloneUndo()

		public override object Clone()
		{
			return new BFoil(this) { objectGuid = Guid.NewGuid() };
		} // Clone()

		/// <summary>
		/// Null args yield null. Otherwise the dialog is told to do no data or defaults event
		/// handling itself.
		/// </summary>
		public override IList PreparePageDialog(CyDialogPageArgs args)
		{
			if (args == null)
				return null;

			IList dialogPages = AddDialogPages(args);
			args.PageDialog.DataEventHandling = PageEventHandlingType.NoHandlingDialog;
			args.PageDialog.DefaultsEventHandling = PageEventHandlingType.NoHandlingDialog;
			return dialogPages;
		} // PreparePageDialog(CyDialogPageArgs)

		public override void AddBaseObject(BaseObject baseObject)
		{
			if (baseObject == null)
				throw new BaseArgumentNullException("baseObject");

			baseObjectList.Add(baseObject);
			baseObject.objectFoil = this;
			baseObject.objectFoilGuid = ObjectGuid;
		} // AddBaseObject(BaseObject)

		public override void RemoveBaseObject(BaseObject baseObject)
		{
			if (baseObject == null)
				throw new BaseArgumentNullException("baseObject");

			baseObjectList.Remove(baseObject);
			baseObject.objectFoil = null;
		} // RemoveBaseObject(BaseObject)

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);

			info.AddValue("IsSelectable", isSelectable);
			info.AddValue("WorkingPlane", workingPlane);
		}
	} // BFoil
} // Cad.CyCore
