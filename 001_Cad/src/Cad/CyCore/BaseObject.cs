/*
 * Abstract base for document objects. It holds an identity Guid, a property collection, foil and
 * group links, a transform, flags and a drawing priority. Objects reference each other by Guid: a
 * referencing object records the target's Guid in referencedGuids and subscribes to the target's
 * private modified event. Targets are told about this through OnBaseObjectNotification, and a
 * listener drops a Guid when its target fires ObjectDeleted. Deserialization restores only Guids;
 * OnReconstructReferences must run later, once the document can resolve them. Dialog editing runs
 * copies of the properties through a page dialog, bracketed by InitializeUpdate and
 * FinalizeUpdate, which detach the view representation and open and close an undo entry.
 */
namespace Cad.CyCore
{
	using System;
	using Cad.CyCore.Resources;
	using Cad.MiveTro;


	/// <summary>
	/// Subclasses must supply UpdateModified, IsMutableBy, Insert2DRep, Insert3DRep, CloneUndo and
	/// Clone; everything else has a default that can be overridden.
	/// </summary>
	[Serializable]
	[Cad.CyUtil.Attributes.ClassVersion(4)]
	public abstract class BaseObject :
		Cad.CyCore.IBaseObject,
		ICloneable,
		IComparable,
		IDisposable,
		System.Runtime.Serialization.ISerializable,
		System.Runtime.Serialization.IDeserializationCallback,
		Cad.CyGUI.Base.ICyDialogObject,
		Cad.CyGUI.Base.ICyDialogService,
		ICustom2DRepProvider
	{
		/// <summary>
		/// Called right after this object has raised its own modified event: with ObjectDeleted
		/// from Delete, with ObjectChanged from FinalizeUpdate, and with document or undo
		/// descriptions from OnDocumentBaseObjectModified.
		/// </summary>
		public abstract void UpdateModified(
			BaseObjectEventArgs eventArgs);
		public abstract bool IsMutableBy(Cad.CyCore.Modifications modification);
		public abstract void Insert2DRep(ViewMan2D viewMan);
		public abstract void Insert3DRep(ViewMan3D viewMan);
		public abstract object CloneUndo();
		public abstract object Clone();
		public delegate void BaseObjectEventHandler(BaseObjectEventArgs eventArg);
		/// <summary>
		/// Private, so outside code subscribes through DelegateAddToEvent. Other BaseObject
		/// instances can still attach to it directly, which is how references are wired in
		/// AddReferenceTo, AttachReferences and PrepareForPasting.
		/// </summary>
		private event BaseObjectEventHandler BaseObjectModified;

		public delegate void CursorRequestEventHandler(
			BaseObject sender, CursorRequestEventArgs eventArgs);
		/// <summary>
		/// Static, so a single subscriber list serves every instance; FireCursorRequest passes the
		/// raising object as sender.
		/// </summary>
		public static event CursorRequestEventHandler CursorRequest;


		/// <summary>
		/// Identity used for lookups in the document, for reference lists and by CompareTo. The
		/// copy constructor keeps it, so a copy made that way shares identity with its source.
		/// </summary>
		protected System.Guid objectGuid;
		protected Cad.CyCore.Collections.BasePropertiesCollList objectProps;
		protected Document objectDocument;
		protected Cad.CyCore.BGroup objectGroup;
		/// <summary>
		/// In this class objectFoil is only read, or cleared by PrepareForCopying; the copy
		/// constructor leaves it null and stores the source foil in OldFoil instead.
		/// </summary>
		protected internal Cad.CyCore.BFoil objectFoil;
		protected internal System.Guid objectFoilGuid;
		protected bool objectSelected;
		protected bool objectHighlighted;
		protected bool objectViewSpecific;
		protected bool objectFoilSpecific;
		/// <summary>
		/// Class version of the stored data. ObjectVersion's setter only ever raises it.
		/// </summary>
		int classVersion;
		protected int drawingPriority;
		/// <summary>
		/// Guids of the objects this one listens to. Both regular constructors set IsUnique so that
		/// a target is recorded once; AddReferenceTo logs a NotSupportedException instead of
		/// rethrowing it.
		/// </summary>
		readonly Cad.CyCore.Collections.GuidCollList referencedGuids;
		protected Cad.CyGUI.Base.CyDialogFellowObjectList fellowObjects;
		/// <summary>
		/// Used only as a serialization bridge: GetObjectData fills it from fellowObjects, and
		/// OnReconstructReferences rebuilds fellowObjects from it.
		/// </summary>
		Cad.CyCore.Collections.GuidCollList fellowObjectGuids;
		/// <summary>
		/// True from InitializeUpdate until the finally block of FinalizeUpdate.
		/// </summary>
		protected bool updatingObject;
		protected Cad.CyMath.Transform3D transformation;
		/// <summary>
		/// The lowest bit switches ViewManUpdateFlags to WaitCursor.
		/// </summary>
		protected uint objectFlags;
		bool disposed;
		object tag;
		bool dataApplied;
		/// <summary>
		/// False for newly built objects. Deserialized objects get true unless the stream holds an
		/// "oldTextMeasure" entry.
		/// </summary>
		bool oldTextMeasure;

		const int currentClassVersion = 4;
		/// <summary>
		/// Files whose stored version is below this never read "IsViewSpecific" on the fallback
		/// path of the deserialization constructor.
		/// </summary>
		const int minimumViewSpecificVersion = 1;
		/// <summary>
		/// Combined flag masks; IsMutableBy implementations and mutation tools can test several
		/// flags in a single value.
		/// </summary>
		public const Cad.CyCore.Modifications modificationsMove =
			Cad.CyCore.Modifications.MoveX |
			Cad.CyCore.Modifications.MoveY | Cad.CyCore.Modifications.MoveZ;
		public const Cad.CyCore.Modifications modificationsRotate =
			Cad.CyCore.Modifications.RotateX |
			Cad.CyCore.Modifications.RotateY | Cad.CyCore.Modifications.RotateZ;
		public const Cad.CyCore.Modifications modificationsMirror =
			Cad.CyCore.Modifications.MirrorByAxis |
			Cad.CyCore.Modifications.MirrorByPlane;
		public const Cad.CyCore.Modifications modificationsAll =
			Cad.CyCore.Modifications.Delete | Cad.CyCore.Modifications.Copy |
			Cad.CyCore.Modifications.MoveX | Cad.CyCore.Modifications.MoveY | Cad.CyCore.Modifications.MoveZ |
			Cad.CyCore.Modifications.RotateX | Cad.CyCore.Modifications.RotateY | Cad.CyCore.Modifications.RotateZ |
			Cad.CyCore.Modifications.MirrorByAxis | Cad.CyCore.Modifications.MirrorByPlane |
			Cad.CyCore.Modifications.Transform | Cad.CyCore.Modifications.ChangeDrawingPriority |
			Cad.CyCore.Modifications.AssignProperties | Cad.CyCore.Modifications.CopyOnce;


		/// <summary>
		/// A new object gets a fresh Guid, an empty unique reference list, a mid-range drawing
		/// priority of 10 (the setter clamps to 0..20) and an identity transform. Group, foil,
		/// selection and fellows start unset, so HasFellowObjects is false.
		/// </summary>
		protected BaseObject(Document document)
		{
			objectGuid = System.Guid.NewGuid();
			objectProps = new Cad.CyCore.Collections.BasePropertiesCollList(this, 1);
			objectDocument = document;
			referencedGuids = new Cad.CyCore.Collections.GuidCollList();
			referencedGuids.IsUnique = true;
			objectViewSpecific = false;
			classVersion = currentClassVersion;
			drawingPriority = 10;
			fellowObjects = null;
			transformation = new Cad.CyMath.Transform3D();
		}


		/// <summary>
		/// Copies keep the source's Guid and clone properties, fellow list and transform. The Guid
		/// list is copied into a new unique list. Selection, highlight, group, foil and dataApplied
		/// are not carried over. Tag is the same reference as the source's.
		/// </summary>
		protected BaseObject(BaseObject source)
		{
			objectGuid = source.ObjectGuid;
			objectProps = source.objectProps.Copy();
			// Hands the copied property list this new owner through PV, the same call
			// OnDeserialization makes after loading.
			objectProps.PV(this);
			objectDocument = source.objectDocument;
			referencedGuids = new Cad.CyCore.Collections.GuidCollList(source.referencedGuids);
			referencedGuids.IsUnique = true;
			objectViewSpecific = source.objectViewSpecific;
			classVersion = source.classVersion;
			drawingPriority = source.drawingPriority;
			// The copy starts with the source's subscriber list. Because delegates are immutable,
			// later subscriptions on either object do not reach the other, but events raised by
			// the copy still reach the source's current listeners.
			BaseObjectModified = source.BaseObjectModified;
			if (source.fellowObjects != null)
			{
				fellowObjects = (Cad.CyGUI.Base.CyDialogFellowObjectList)source.fellowObjects.Clone();
			}
			else
			{
				fellowObjects = null;
			}
			transformation = (Cad.CyMath.Transform3D)source.transformation.Clone();
			objectFlags = source.objectFlags;
			tag = source.tag;
			oldTextMeasure = source.oldTextMeasure;
			objectFoilSpecific = source.objectFoilSpecific;
			// The copy has no objectFoil yet; the source foil is kept in OldFoil.
			OldFoil = source.objectFoil;
		}


		/// <summary>
		/// Required entries are read with GetValue, which throws SerializationException when a key
		/// is missing. The document is not set here and no subscriptions are made;
		/// OnReconstructReferences completes the wiring later.
		/// </summary>
		protected BaseObject(
			System.Runtime.Serialization.SerializationInfo info,
			System.Runtime.Serialization.StreamingContext context)
		{
			objectGuid = (System.Guid)info.GetValue("ObjectGuid", typeof(System.Guid));
			objectProps = (Cad.CyCore.Collections.BasePropertiesCollList)
				info.GetValue("ObjectProps", typeof(Cad.CyCore.Collections.BasePropertiesCollList));
			referencedGuids = (Cad.CyCore.Collections.GuidCollList)
				info.GetValue("ReferencedGuids", typeof(Cad.CyCore.Collections.GuidCollList));
			classVersion = (int)info.GetValue("ObjectVersion", typeof(int));
			drawingPriority = (int)info.GetValue("DrawingPriority", typeof(int));
			fellowObjectGuids = (Cad.CyCore.Collections.GuidCollList)
				info.GetValue("FellowObjectGuids", typeof(Cad.CyCore.Collections.GuidCollList));
			transformation = (Cad.CyMath.Transform3D)
				info.GetValue("Transform", typeof(Cad.CyMath.Transform3D));
			objectFlags = (uint)info.GetValue("ObjectFlags", typeof(uint));

			// When the loader's version check passes, "IsViewSpecific" is read directly. Otherwise
			// the entry is first searched for, because GetValue would throw on a missing key.
			if (Cad.CyCore.Serialization.DocumentLoader.CheckFileVersion(context, 0, 2))
			{
				objectViewSpecific = (bool)info.GetValue("IsViewSpecific", typeof(bool));
			}
			else
			{
				try
				{
					bool found = false;
					System.Runtime.Serialization.SerializationInfoEnumerator enumerator = info.GetEnumerator();

					while (enumerator.MoveNext())
					{
						if (string.Compare(enumerator.Name, "IsViewSpecific") == 0)
						{
							found = true;
							break;
						}
					}

					// Both conditions are needed. For example, a stream with classVersion 0 that
					// still contains the key yields false.
					if (classVersion >= minimumViewSpecificVersion && found)
					{
						objectViewSpecific = (bool)info.GetValue("IsViewSpecific", typeof(bool));
					}
					else
					{
						objectViewSpecific = false;
					}
				}
				catch
				{
					objectViewSpecific = false;
				}
			}

			// This default applies to streams without an "oldTextMeasure" entry; the loop below
			// overwrites it when the entry is present.
			oldTextMeasure = true;

			System.Runtime.Serialization.SerializationInfoEnumerator nav =
				info.GetEnumerator();

			// A single pass over all entries handles the two optional keys, "DrawCustom" and
			// "oldTextMeasure".
			while (nav.MoveNext())
			{
				if (System.String.CompareOrdinal(nav.Name, "DrawCustom") == 0)
				{
					DrawCustom = (bool)nav.Value;
					if (DrawCustom == true)
					{
						// The custom values are read in sequence, and the empty catch stops at the
						// first missing or badly typed entry. For example, if "CustomFillColor" is
						// absent, the hatch and fill styles keep their defaults too, while
						// DrawCustom stays true.
						try
						{
							CustomDrawColor = (System.Drawing.Color)
								info.GetValue("CustomDrawColor", typeof(System.Drawing.Color));
							CustomFillColor = (System.Drawing.Color)
								info.GetValue("CustomFillColor", typeof(System.Drawing.Color));
							CustomHatchStyle = (System.Drawing.Drawing2D.HatchStyle)
								info.GetInt32("CustomHatchStyle");
							CustomFillStyle = (Cad.CyGUI.Drawing.FillStyle)
								info.GetValue("CustomSolidFillStyle", typeof(Cad.CyGUI.Drawing.FillStyle));
						}
						catch
						{ }
					}
				}
				if (nav.Name == "oldTextMeasure")
				{
					oldTextMeasure = info.GetBoolean("oldTextMeasure");
				}
			}
		}


		/// <summary>
		/// A second call does nothing. Owned properties are disposed only when disposing is true;
		/// the flag is set in both cases.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposed == false)
			{
				if (disposing)
				{
					foreach (BaseProperties bp in
						objectProps)
					{
						bp.Dispose();
					}
				}

				disposed = true;
			}
		}


		public void Dispose()
		{
			Dispose(true);
		}


		public bool DataApplied
		{
			get
			{
				return dataApplied;
			}
		}


		public System.Guid ObjectGuid
		{
			get
			{
				return objectGuid;
			}
		}


		public Cad.CyCore.Collections.BasePropertiesCollList Properties
		{
			get
			{
				return objectProps;
			}
		}


		public virtual Document Document
		{
			set
			{
				objectDocument = value;
			}
			get
			{
				return objectDocument;
			}
		}


		/// <summary>
		/// Walks up the parent chain and returns the outermost group, or null when the object has
		/// no parent group. For example, with this in A and A in B, where B has no parent, the
		/// result is B. ParentGroup gives the immediate parent.
		/// </summary>
		public virtual Cad.CyCore.BGroup Group
		{
			get
			{
				Cad.CyCore.BGroup grp = objectGroup;

				while (grp != null)
				{
					if (grp.objectGroup == null)
						return grp;

					grp = grp.objectGroup;
				}

				return null;
			}
		}


		public virtual Cad.CyCore.BFoil Foil
		{
			get
			{
				return objectFoil;
			}
		}


		/// <summary>
		/// Set by the copy constructor to the source's foil.
		/// </summary>
		public Cad.CyCore.BFoil OldFoil
		{
			set;
			get;
		}


		public System.Guid FoilGuid
		{
			get
			{
				return objectFoilGuid;
			}
		}


		/// <summary>
		/// Only stores the flag; Select and Deselect also notify a view.
		/// </summary>
		public virtual bool IsSelected
		{
			set
			{
				objectSelected = value;
			}
			get
			{
				return objectSelected;
			}
		}


		public virtual bool IsHighlighted
		{
			set
			{
				objectHighlighted = value;
			}
			get
			{
				return objectHighlighted;
			}
		}


		public virtual bool IgnoreOtherFoils
		{
			get
			{
				return false;
			}
		}


		public virtual bool IsViewSpecific
		{
			set
			{
				objectViewSpecific = value;
			}
			get
			{
				return objectViewSpecific;
			}
		}


		/// <summary>
		/// Clamps to 0..20, so 25 is stored as 20 and -3 as 0. The deserialization constructor
		/// writes the field directly, without clamping.
		/// </summary>
		public int DrawingPriority
		{
			set
			{
				if (value < 0)
				{
					drawingPriority = 0;
				}
				else if (value > 20)
				{
					drawingPriority = 20;
				}
				else
				{
					drawingPriority = value;
				}
			}
			get
			{
				return drawingPriority;
			}
		}


		/// <summary>
		/// Returns a read-only wrapper; the list changes only through AddReferenceTo,
		/// RemoveReferenceTo, ChangeReferencedGuids and the copy and paste preparation.
		/// </summary>
		public Cad.CyCore.Collections.GuidCollList ReferencedGuids
		{
			get
			{
				return Cad.CyCore.Collections.GuidCollList.ReadOnly(referencedGuids);
			}
		}


		/// <summary>
		/// Returns the live instance. Changing it directly bypasses undo and leaves anchor points
		/// and measure lines untouched, unlike Move, Rotate and Transform.
		/// </summary>
		public Cad.CyMath.Transform3D Transformation
		{
			get
			{
				return transformation;
			}
		}


		/// <summary>
		/// Passed to DisableAllViewMans by ShowDialog and InitializeUpdate while views are paused.
		/// </summary>
		public ViewManEnableToggleFlags ViewManUpdateFlags
		{
			get
			{
				if ((objectFlags & 0x00000001) == 0x00000001)
				{
					return ViewManEnableToggleFlags.WaitCursor;
				}
				else
				{
					return ViewMan.DefaultViewManUpdateFlags;
				}
			}
		}


		public virtual bool ShowFillPropsInSectionView
		{
			get
			{
				return false;
			}
		}


		public virtual string ItemDescription
		{
			get
			{
				return GetTypeName(Cad.CyGUI.Base.TypeNameCase.Singular);
			}
		}


		public object Tag
		{
			set
			{
				tag = value;
			}
			get
			{
				return tag;
			}
		}


		/// <summary>
		/// The immediate parent group, as opposed to the outermost one returned by Group.
		/// </summary>
		internal Cad.CyCore.BGroup ParentGroup
		{
			set
			{
				objectGroup = value;
			}
			get
			{
				return objectGroup;
			}
		}


		/// <summary>
		/// The getter asks the serialization utility for the version registered for the calling
		/// method's class (frame 1 of the stack trace), so a derived class gets its own number. On
		/// failure it logs and uses the runtime type. A negative answer falls back to the stored
		/// classVersion.
		/// </summary>
		protected int ObjectVersion
		{
			get
			{
				int cv;

				try
				{
					cv = Cad.CyUtil.Serialization.Util.GetCurrentClassVersion(
						new System.Diagnostics.StackTrace().GetFrame(1).GetMethod().ReflectedType.FullName);
				}
				catch (Exception exp)
				{
					Cad.CyUtil.Logging.Log(this, exp);
					cv = Cad.CyUtil.Serialization.Util.GetCurrentClassVersion(
						this.GetType().FullName);
				}

				if (cv < 0)
				{
					return classVersion;
				}
				else
				{
					return cv;
				}
			}
			set
			{
				// Only raises the version. For example, from 2, setting 4 gives 4, and a later
				// setting of 1 leaves it at 4.
				classVersion = Cad.CyMath.Util.Max(classVersion, value);
			}
		}


		/// <summary>
		/// Adds this object at most once, so several callers can collect into the same list without
		/// duplicates.
		/// </summary>
		public virtual void GetUndoRedoObjects(
			Cad.CyCore.Collections.BaseObjectCollList undoRedoObjects)
		{
			// BGroups in foils or directly at document must handle group content as undo/redo
			// objects by themselves, because groups are undoable
			if (!undoRedoObjects.Contains(this))
			{
				undoRedoObjects.Add(this);
			}
		}


		/// <summary>
		/// Pale means the object's foil is neither the map's active foil nor its view foil. A null
		/// map is never pale. An object without a foil is pale whenever both foils are set.
		/// </summary>
		public virtual bool IsPale(IViewMap viewMap)
		{
			if (viewMap == null)
			{
				return false;
			}

			BFoil foil = Foil;

			if (!(Object.ReferenceEquals(foil, viewMap.ActiveFoil)) &&
				!(Object.ReferenceEquals(foil, viewMap.ViewFoil)))
			{
				return true;
			}

			return false;
		}


		/// <summary>
		/// Without a document, nothing happens. With a foil, the object joins that foil and its
		/// views. Without a foil, only a BFoil is accepted, and it joins the document group. A
		/// NotSupportedException is logged instead of thrown, and the finally block still selects
		/// the object when its container is selected.
		/// </summary>
		public virtual void InsertToFoil(
			Document doc, BFoil foil)
		{
			if (doc == null)
			{
				return;
			}

			if (foil != null)
			{
				try
				{
					foil.AddBaseObject(this);
					doc.ViewManInsert(this, false);
				}
				catch (NotSupportedException exp)
				{
					Cad.CyUtil.Logging.Log(null, "Document.BaseListInsert", exp.Message, Cad.CyUtil.LoggingType.Error);
				}
				finally
				{
					if (foil.IsSelected)
					{
						Document.SelectObject(this, false);
					}
				}
			}
			else
			{
				BFoil objFoil = this as BFoil;

				if (objFoil == null)
				{
					throw new Cad.CyUtil.BaseInvalidOperationException(
						"Foil object expected for insertion into Document.docGroup");
				}

				try
				{
					doc.DocumentGroup.AddBaseObject(objFoil);
					doc.ViewManInsert(objFoil, false);
				}
				catch (NotSupportedException exp)
				{
					Cad.CyUtil.Logging.Log(null, "Document.BaseListInsert", exp.Message, Cad.CyUtil.LoggingType.Error);
				}
				finally
				{
					if (doc.DocumentGroup.IsSelected)
					{
						objFoil.Document.SelectObject(this, false);
					}
				}
			}
		}


		/// <summary>
		/// A null document throws. An object in a foil is removed from it. A foil itself must be a
		/// BFoil: selectable foils are first reported to every view as removed, then it leaves the
		/// document group. In all cases its views are removed last.
		/// </summary>
		public virtual void RemoveFromFoil(Document doc)
		{
			if (doc == null)
			{
				throw new Cad.CyUtil.BaseArgumentNullException("doc");
			}

			if (Foil != null)
			{
				Foil.RemoveBaseObject(this);
			}
			else
			{
				BFoil objFoil = this as BFoil;

				if (objFoil == null)
				{
					throw new Cad.CyUtil.BaseInvalidOperationException(
						"Trying to remove a base object that has no parent foil.");
				}

				if (objFoil.IsSelectable == true)
				{
					foreach (ViewMan singleView in doc.ViewManContainer)
					{
						singleView.VisibilityFoilRemoved(objFoil);
					}
				}

				doc.DocumentGroup.RemoveBaseObject(objFoil);
			}

			doc.ViewManRemove(this, false);
		}


		/// <summary>
		/// An undo element is added only when the caller has already opened a Deleted entry;
		/// otherwise nothing is recorded. Listeners get ObjectDeleted before UpdateModified, and
		/// referencing objects drop this Guid in their OnBaseObjectNotification.
		/// </summary>
		public virtual void Delete(bool createUndoEntry)
		{
			IsSelected = false;

			if (createUndoEntry && objectDocument != null)
			{
				Cad.CyCore.UndoRedo.UndoManager docUndo = objectDocument.DocUndoManager;

				if (docUndo.CurrentEntry != null &&
					docUndo.CurrentEntry.TheType == Cad.CyCore.UndoRedo.UndoManager.UndoType.Deleted)
				{
					objectDocument.DocUndoManager.AddElement(this);
				}
			}

			FireBaseObjectModifiedEvent(
				BaseObjectEventDescription.ObjectDeleted, null);
			UpdateModified(
				new BaseObjectEventArgs(
				this, BaseObjectEventDescription.ObjectDeleted, null));
		}


		public virtual Type GetSelectableType()
		{
			return GetType();
		}


		/// <summary>
		/// The base ignores the modification kind and always uses the transform's origin.
		/// </summary>
		public virtual Cad.CyMath.Vector3 GetMutationOrigin(Cad.CyCore.Modifications modification)
		{
			return transformation.Matrix.Origin;
		}


		/// <summary>
		/// The base returns null for the constraint, the mutation parent and both tool overloads;
		/// derived types override them to supply their own.
		/// </summary>
		public virtual Cad.CyCore.Tools.ToolConstraint GetMutationConstraint(
			Cad.CyCore.Tools.Tool tool, Cad.CyCore.Modifications modification)
		{
			return null;
		}


		public virtual BaseObject GetMutationParent(Cad.CyCore.Modifications modification)
		{
			return null;
		}


		public virtual Cad.CyCore.Cursors.Cursor GetMutationCursor(
			Cad.CyCore.Modifications modification, Cad.CyCore.Tools.Tool tool, Cad.CyMath.Vector3 refPoint)
		{
			return new Cad.CyCore.Cursors.CursorBaseObject(tool, this, refPoint);
		}


		public virtual Cad.CyCore.Tools.Tool GetMutationTool(Cad.CyCore.Modifications modification)
		{
			return null;
		}


		public virtual Cad.CyCore.Tools.Tool GetMutationTool(
			Cad.CyCore.Modifications modification, Cad.CyCore.Tools.ToolMove.ToolMoveFlags flags)
		{
			return null;
		}


		public virtual void ModifyMutationOptions(
			Cad.CyCore.Modifications modification, object options)
		{
		}


		public virtual void BeforeMaterialReplaced(
			ref Cad.CyVisu.Public.IMaterial oldMaterial, Cad.CyMath.Vector3 hitPosition)
		{
		}


		public virtual void BeforeTextureReplaced(
			ref Cad.CyVisu.Public.IMaterial oldMaterial, Cad.CyMath.Vector3 hitPosition)
		{
		}


		/// <summary>
		/// Null handlers are ignored. Adding the same handler twice subscribes it twice, so it then
		/// runs twice per event.
		/// </summary>
		public void DelegateAddToEvent(BaseObjectEventHandler eventHandler)
		{
			if (eventHandler != null)
			{
				BaseObjectModified += eventHandler;
			}
		}


		public void DelegateRemoveFromEvent(BaseObjectEventHandler eventHandler)
		{
			if (eventHandler != null)
			{
				BaseObjectModified -= eventHandler;
			}
		}


		/// <summary>
		/// Runs the OnAppliedData hook from outside; in the base this only sets DataApplied.
		/// </summary>
		public void FireAppliedData(AppliedDataEventArgs eventArgs)
		{
			OnAppliedData(eventArgs);
		}


		/// <summary>
		/// When undo is requested, the element is recorded before the transform changes. This needs
		/// a Document, and the same holds for Rotate, Transform and Reshape. Anchor points and
		/// measure intersection lines are moved by the same translation so they stay aligned with
		/// the object.
		/// </summary>
		public virtual void Move(Cad.CyMath.Vector3 translation, bool createUndoEntry)
		{
			if (createUndoEntry)
			{
				Document.DocUndoManager.AddElement(this);
			}

			transformation.Move(translation);

			IAnchorPointsProvider aPProvider = this as IAnchorPointsProvider;

			if (aPProvider != null && aPProvider.AnchorPoints != null)
			{
				foreach (Cad.CyMath.Vector3 v in aPProvider.AnchorPoints)
				{
					v.Translate(translation);
				}
			}

			IMeasureIntersectionLinesProvider mil = this as IMeasureIntersectionLinesProvider;

			if (mil != null && mil.MeasureIntersectionLines != null)
			{
				foreach (Cad.CyMath.Geo3D.Line3 line in mil.MeasureIntersectionLines)
				{
					line.Translate(translation);
				}
			}
		}


		/// <summary>
		/// Same order as Move: record undo, rotate the transform, then rotate anchor points and
		/// measure lines about the same center, axis and angle.
		/// </summary>
		public virtual void Rotate(Cad.CyMath.Vector3 center, Cad.CyMath.Vector3 axis,
			double angle, bool createUndoEntry)
		{
			if (createUndoEntry)
			{
				Document.DocUndoManager.AddElement(this);
			}

			transformation.Rotate(center, axis, angle);

			IAnchorPointsProvider aPProvider = this as IAnchorPointsProvider;

			if (aPProvider != null && aPProvider.AnchorPoints != null)
			{
				foreach (Cad.CyMath.Vector3 v in aPProvider.AnchorPoints)
				{
					v.Rotate(center, axis, angle);
				}
			}

			IMeasureIntersectionLinesProvider mil = this as IMeasureIntersectionLinesProvider;

			if (mil != null && mil.MeasureIntersectionLines != null)
			{
				foreach (Cad.CyMath.Geo3D.Line3 line in mil.MeasureIntersectionLines)
				{
					line.Rotate(center, axis, angle);
				}
			}
		}


		/// <summary>
		/// Types implementing ICustomMirrorable are skipped here entirely. Everything else is
		/// mirrored through Transform with a mirror matrix, which also takes care of undo, anchors
		/// and lines.
		/// </summary>
		public virtual void Mirror(Cad.CyMath.Vector3 center, Cad.CyMath.Vector3 axis,
			bool createUndoEntry)
		{
			if (!(this is Cad.CyCore.ICustomMirrorable))
			{
				Cad.CyMath.Matrix4 mat = new Cad.CyMath.Matrix4();
				mat.InitMirrored(center, axis);
				Transform(mat, createUndoEntry);
			}
		}


		/// <summary>
		/// Unlike the axis overload, this one has no ICustomMirrorable check.
		/// </summary>
		public virtual void Mirror(Cad.CyMath.Plane plane, bool createUndoEntry)
		{
			Cad.CyMath.Matrix4 mat = new Cad.CyMath.Matrix4();
			mat.InitMirrored(plane);
			Transform(mat, createUndoEntry);
		}


		/// <summary>
		/// The general case behind both Mirror overloads: record undo, apply the matrix to the
		/// transform, then to anchor points and measure lines.
		/// </summary>
		public virtual void Transform(Cad.CyMath.Matrix4 matrix, bool createUndoEntry)
		{
			if (createUndoEntry)
			{
				Document.DocUndoManager.AddElement(this);
			}

			transformation.Transform(matrix);

			IAnchorPointsProvider aPProvider = this as IAnchorPointsProvider;

			if (aPProvider != null && aPProvider.AnchorPoints != null)
			{
				foreach (Cad.CyMath.Vector3 v in aPProvider.AnchorPoints)
				{
					v.Transform(matrix);
				}
			}

			IMeasureIntersectionLinesProvider mil = this as IMeasureIntersectionLinesProvider;

			if (mil != null && mil.MeasureIntersectionLines != null)
			{
				foreach (Cad.CyMath.Geo3D.Line3 line in mil.MeasureIntersectionLines)
				{
					line.Transform(matrix);
				}
			}
		}


		/// <summary>
		/// The base only records undo; derived types change the geometry described by reshapeData.
		/// </summary>
		public virtual void Reshape(
			BaseObjectEventDataReshaped reshapeData, bool createUndoEntry)
		{
			if (createUndoEntry)
			{
				Document.DocUndoManager.AddElement(this);
			}
		}


		public virtual void RemoveRepresentation(ViewMan viewMan, bool updateOnly)
		{
			viewMan.RemoveBaseObject(this, updateOnly);
		}


		public virtual void UpdateRepresentation(ViewMan viewMan)
		{
		}


		public virtual void ChangeDrawingPriority(ViewMan viewMan, int priority)
		{
			viewMan.ChangeBaseObjectDrawingPriority(this, priority);
		}


		/// <summary>
		/// Returns the convex hull of the object's 2D lines in that view. A missing view or an
		/// empty line set yields null. If the hull fails, the error is logged and the lines'
		/// bounding box is returned as a polygon.
		/// </summary>
		public virtual Cad.CyMath.Geo2D.Poly2 GetPoly2D(ViewMan2D viewMan)
		{
			if (viewMan == null)
			{
				return null;
			}

			Cad.CyMath.Collections.Line2List l2d = viewMan.Get2DLines(this);

			if (l2d == null || l2d.Count == 0)
			{
				return null;
			}
			else
			{
				try
				{
					return Cad.CyMath.Geo2D.Poly2.ConvexHull(l2d);
				}
				catch (Exception exp)
				{
					Cad.CyUtil.Logging.Log(this, "GetPoly2D", exp.ToString(), Cad.CyUtil.LoggingType.Error);
					return new Cad.CyMath.Geo2D.Poly2(l2d.GetBBox());
				}
			}
		}


		/// <summary>
		/// Text parts are joined with HTML line breaks. A hint to activate the foil is appended
		/// only when the active map is 3D and its active foil differs from the object's foil.
		/// </summary>
		public virtual Cad.CyUtil.ObjectToolTipInfo GetToolTipInfo()
		{
			Cad.CyUtil.ObjectToolTipInfo tTip = new Cad.CyUtil.ObjectToolTipInfo();
			System.Text.StringBuilder foilInfo = new System.Text.StringBuilder(GetToolTipInfoObjectText());
			foilInfo.Append(",<br/>");
			foilInfo.Append(objectFoil != null ? objectFoil.NameExtended :
				"Error - base object without foil reference!");
			IViewMap viewMap = Application.ActiveViewMap;

			if (viewMap is ViewMap3D &&
				!System.Object.ReferenceEquals(viewMap.ActiveFoil, objectFoil))
			{
				foilInfo.Append(",<br/>");
				foilInfo.Append(ResourceHelper.GetString("strHintActivateFoilIn3D"));
			}

			tTip.ToolTipText = foilInfo.ToString();
			return tTip;
		}


		public virtual string GetToolTipInfoObjectText()
		{
			return GetTypeName(Cad.CyGUI.Base.TypeNameCase.Singular);
		}


		/// <summary>
		/// Setzt das BaseObject in den Zustand "ausgewählt".
		/// </summary>
		/// <param name="viewMan"></param>
		public virtual void Select(ViewMan viewMan)
		{
			// The flag is set before the view is told, so the view sees the object as selected.
			IsSelected = true;
			viewMan.SelectObject(this);
		}


		/// <summary>
		/// Setzt das BaseObject zurück in den Zustand "nicht mehr ausgewählt".
		/// </summary>
		/// <param name="viewMan"></param>
		public virtual void Deselect(ViewMan viewMan)
		{
			IsSelected = false;
			viewMan.DeselectObject(this);
		}


		/// <summary>
		/// Trennt das derzeitige BaseObject von einem von ihm referenzierten BaseObject. Nach
		/// dieser Operation ist es nicht mehr über Änderungen am referenzierten BaseObject
		/// informiert.
		/// </summary>
		/// <param name="baseObject"></param>
		public virtual void DetachReferenceTo(BaseObject baseObject)
		{
			// Unsubscribes without removing the Guid, so ReAttachReferences can subscribe again
			// later. The target is told with ObjectReferenceDetached; in the base handler, a
			// target that is a groupable group child then removes this object's Guid from its own
			// list.
			baseObject.BaseObjectModified -= OnBaseObjectNotification;
			BaseObjectEventArgs notificationArgs = new BaseObjectEventArgs(this,
				BaseObjectEventDescription.ObjectReferenceDetached, null);
			baseObject.OnBaseObjectNotification(notificationArgs);
		}


		/// <summary>
		/// Trennt dieses BaseObject von allen ihm bekannten BaseObjects.
		/// </summary>
		public virtual void DetachReferences()
		{
			// Guids that the document cannot resolve are skipped and remain recorded.
			foreach (System.Guid guid in referencedGuids)
			{
				BaseObject bObj = Document.FindBaseObjectByGuid(guid) as BaseObject;

				if (bObj != null)
				{
					DetachReferenceTo(bObj);
				}
			}
		}


		/// <summary>
		/// Bestätigt die Verbindung zwischen dem derzeitigen BaseObject zu einem von ihm
		/// referenzierten BaseObject, welches getrennt wurde. Nach einem Aufruf dieser Methode
		/// steht das Objekt für Änderungen nachwievor in direktem Bezug zu dem referenzierten
		/// Objekt.
		/// </summary>
		/// <param name="baseObject"></param>
		public virtual void ReAttachReferenceTo(BaseObject baseObject)
		{
			// Subscribes again without checking, so calling it twice for the same target
			// subscribes twice.
			baseObject.BaseObjectModified += OnBaseObjectNotification;
			BaseObjectEventArgs notificationArgs = new BaseObjectEventArgs(this,
				BaseObjectEventDescription.ObjectReferenceReAttached, null);
			baseObject.OnBaseObjectNotification(notificationArgs);
		}


		/// <summary>
		/// Bestätigt die Verbindung zwischen dem derzeitigen BaseObject zu allen von ihm
		/// referenzierten BaseObjects.
		/// </summary>
		public virtual void ReAttachReferences()
		{
			// Goes through AttachReferences, which does nothing while the object has no document.
			if (referencedGuids.Count > 0)
			{
				AttachReferences();
			}
		}


		/// <summary>
		/// Ersetzt eine Referenz auf ein BaseObject mit einer Referenz auf ein anderes.
		/// </summary>
		public virtual void ExChangeReference(
			BaseObject removingObject, BaseObject insertingObject)
		{
			// Both arguments are removed first, so AddReferenceTo never meets a Guid already in
			// the unique list. For example, references {A, B} and ExChangeReference(A, B): B is
			// removed, A is removed, B is added, giving {B}. AddReferenceTo throws if
			// insertingObject is this object.
			if (removingObject == null)
			{
				throw new Cad.CyUtil.BaseArgumentNullException("removingObject");
			}

			if (insertingObject == null)
			{
				throw new Cad.CyUtil.BaseArgumentNullException("insertingObject");
			}

			if (HasReferenceTo(insertingObject))
			{
				RemoveReferenceTo(insertingObject);
			}

			if (HasReferenceTo(removingObject))
			{
				RemoveReferenceTo(removingObject);
			}

			AddReferenceTo(insertingObject);
		}


		/// <summary>
		/// Ersetzt alle Referenzen auf ein bestimmtes BaseObject mit einer Referenz auf ein
		/// anderes. Jedes BaseObject hat z.B. einen eigenen Guid, welches bei unterschiedlichen
		/// Kopien unterschiedlich ist. Mit dieser Methode werden alle Referenzen, auf BaseObjects,
		/// auf die neuen Copy-Objects geändert.
		/// </summary>
		public virtual void ChangeReferencedGuids(
			Cad.CyCore.Collections.GuidCollList oldGuids, Cad.CyCore.Collections.GuidCollList newGuids)
		{
			// The two lists are parallel. Mismatched lengths or a null list change nothing. For
			// example, old [g1, g2], new [h1, h2] and referenced [g2, x] give [h2, x]. Guids not
			// in the old list stay as they are.
			if (oldGuids == null || newGuids == null ||
				oldGuids.Count != newGuids.Count)
			{
				return;
			}
			for (int i = 0; i < referencedGuids.Count; i++)
			{
				System.Guid guid = referencedGuids[i];

				if (oldGuids.Contains(guid))
				{
					int index = oldGuids.IndexOf(guid);
					referencedGuids[i] = newGuids[index];
				}
			}
		}


		/// <summary>
		/// Diese Methode wird vor jeden Kopieren dieses BaseObjects aufgerufen.
		/// </summary>
		public virtual bool PrepareForCopying(bool notifyDereferencedObjects,
			Cad.CyCore.Collections.BaseObjectCollList origs, Cad.CyCore.Collections.BaseObjectCollList copies)
		{
			// origs and copies are parallel lists. Each referenced object found in the document
			// loses this object's handler and is optionally told ObjectReferenceRemoved. Then the
			// Guid list is rewritten to hold only the copies of targets that were copied along.
			// For example, references [A, C], origs [A, B] and copies [A2, B2] give [A2's Guid].
			// objectDocument must be set whenever references exist.
			Cad.CyCore.Collections.GuidCollList copiedTargetGuids = new Cad.CyCore.Collections.GuidCollList();

			foreach (System.Guid guid in referencedGuids)
			{
				BaseObject bObj = objectDocument.FindBaseObjectByGuid(guid) as BaseObject;

				if (bObj != null)
				{
					bObj.BaseObjectModified -= OnBaseObjectNotification;

					if (notifyDereferencedObjects)
					{
						BaseObjectEventArgs notificationArgs = new BaseObjectEventArgs(this,
							BaseObjectEventDescription.ObjectReferenceRemoved, null);
						bObj.OnBaseObjectNotification(notificationArgs);
					}

					int index = origs.IndexOf(bObj);

					if (index >= 0)
					{
						copiedTargetGuids.Add(copies[index].ObjectGuid);
					}
				}
			}

			// The object is cut loose from document, foil and all listeners, so it can be pasted
			// elsewhere.
			objectDocument = null;
			objectFoil = null;
			BaseObjectModified = null;
			referencedGuids.Clear();

			if (copiedTargetGuids.Count > 0)
			{
				referencedGuids.AddRange(copiedTargetGuids);
			}

			return true;
		}


		/// <summary>
		/// Diese Funktion wird beim Einfügen des Objektes aufgerufen. Die Referenzen auf andere
		/// BaseObjects werden korrigiert bzw. neu hergestellt.
		/// </summary>
		public virtual bool PrepareForPasting(
			Document document, BFoil foil,
			Cad.CyCore.Collections.BaseObjectCollList copyObjects, Cad.CyCore.Collections.BaseObjectCollList pasteObjects)
		{
			// copyObjects and pasteObjects are parallel. A Guid matching a copied object is
			// replaced by the Guid of the pasted object at the same index and subscribed to. A
			// Guid that already names a pasted object is just subscribed to. Guid.Empty entries
			// and unmatched Guids are kept but not subscribed. The foil argument is only checked
			// for null.
			if (document == null)
			{
				throw new Cad.CyUtil.BaseArgumentNullException("document");
			}
			if (foil == null)
			{
				throw new Cad.CyUtil.BaseArgumentNullException("foil");
			}

			objectDocument = document;

			for (int i = 0; i < referencedGuids.Count; i++)
			{
				System.Guid guid = referencedGuids[i];

				if (guid != System.Guid.Empty)
				{
					bool bFound = false;

					for (int j = 0; j < copyObjects.Count; j++)
					{
						if (guid == copyObjects[j].ObjectGuid)
						{
							// Set before the null check, so a match in copyObjects skips the
							// second search even when the pasted entry is not a BaseObject.
							bFound = true;

							BaseObject pastedObject = pasteObjects[j] as BaseObject;

							if (pastedObject != null)
							{
								referencedGuids[i] = pastedObject.ObjectGuid;
								pastedObject.BaseObjectModified += OnBaseObjectNotification;
								BaseObjectEventArgs notificationArgs = new BaseObjectEventArgs(
									this, BaseObjectEventDescription.ObjectReferenceReAttached, null);
								pastedObject.OnBaseObjectNotification(notificationArgs);
								break;
							}
						}
					}

					if (!bFound)
					{
						for (int j = 0; j < pasteObjects.Count; j++)
						{
							if (guid == pasteObjects[j].ObjectGuid)
							{
								BaseObject pastedObject = pasteObjects[j] as BaseObject;

								if (pastedObject != null)
								{
									pastedObject.BaseObjectModified += OnBaseObjectNotification;
									BaseObjectEventArgs notificationArgs = new BaseObjectEventArgs(
										this, BaseObjectEventDescription.ObjectReferenceReAttached, null);
									pastedObject.OnBaseObjectNotification(notificationArgs);
									break;
								}
							}
						}
					}
				}
			}

			return true;
		}


		/// <summary>
		/// Wird nach dem "Einfüge"-Vorgang am BaseObject aufgerufen udn stellt die Verbindung zu
		/// den anderen BaseObjects (im Zielfoil) her.
		/// </summary>
		public virtual void OnPastedObject(CopyObjectsEventArgs eventArgs)
		{
		}


		/// <summary>
		/// Wird auf jedes BaseObject beim Kopieren aufgerufen, wenn sich das BaseObject im
		/// Zielfoil befindet.
		/// </summary>
		public virtual void OnFoilChangedObject(Cad.CyCore.BFoil sourceFoil, Cad.CyCore.BFoil destinationFoil)
		{
		}


		/// <summary>
		/// Rekonstruiert die auf andere Objekte verweisenden Attribute nach einer Deserialisierung
		/// z.B. Laden einer Datei.
		/// </summary>
		public virtual void OnReconstructReferences()
		{
			if (referencedGuids.Count > 0)
			{
				AttachReferences();
			}

			if (fellowObjectGuids != null && fellowObjectGuids.Count > 0)
			{
				fellowObjects = new Cad.CyGUI.Base.CyDialogFellowObjectList(this, fellowObjectGuids.Count);

				foreach (System.Guid guid in fellowObjectGuids)
				{
					Cad.CyGUI.Base.ICyDialogFellowObject fo =
						objectDocument.FindBaseObjectByGuid(guid) as Cad.CyGUI.Base.ICyDialogFellowObject;

					if (fo != null)
					{
						fellowObjects.Add(fo);
					}
				}
			}
			else
			{
				fellowObjects = null;
			}

			foreach (BaseProperties bp in objectProps)
			{
				bp.OnReconstructReferences();
			}
		}


		/// <summary>
		/// Forwards the end of deserialization to each owned property, in list order.
		/// </summary>
		public virtual void OnDeserializationFinished()
		{
			foreach (BaseProperties bp in objectProps)
			{
				bp.OnDeserializationFinished();
			}
		}


		/// <summary>
		/// Diese Methode wird aufgerufen bevor das Objekt in das Document eingefügt wird.
		/// </summary>
		public virtual void InitializeInsert(bool sendEvents)
		{
		}


		/// <summary>
		/// The parameterless lifecycle overloads here and below always pass sendEvents as true; the
		/// virtual overloads are empty in the base.
		/// </summary>
		public void InitializeInsert()
		{
			InitializeInsert(true);
		}


		/// <summary>
		/// Diese Methode wird aufgerufen nachdem das Objekt in das Document eingefügt wurde.
		/// </summary>
		public virtual void FinalizeInsert(bool sendEvents)
		{
		}


		public void FinalizeInsert()
		{
			FinalizeInsert(true);
		}


		/// <summary>
		/// Diese Methode wird aufgerufen bevor das Objekt aus dem Document entfernt wird.
		/// </summary>
		public virtual void InitializeRemove(bool sendEvents)
		{
		}


		public void InitializeRemove()
		{
			InitializeRemove(true);
		}


		/// <summary>
		/// Diese Methode wird aufgerufen nachdem das Objekt aus dem Document entfernt wurde.
		/// </summary>
		public virtual void FinalizeRemove(bool sendEvents, Cad.CyCore.BFoil foil)
		{
		}


		public void FinalizeRemove(Cad.CyCore.BFoil foil)
		{
			FinalizeRemove(true, foil);
		}


		public virtual void InitializeTransform()
		{
		}


		public virtual void FinalizeTransform()
		{
		}


		public virtual void InitializeReshape()
		{
		}


		public virtual void FinalizeReshape()
		{
		}

		#region implicit Interfaces for Object-Lists
		#region IComparable
		/// <summary>
		/// Objects are ordered by Guid, so a copy made by the copy constructor compares equal to
		/// its source. Null or any non-BaseObject throws.
		/// </summary>
		public virtual int CompareTo(object obj)
		{
			BaseObject baseObject = obj as BaseObject;

			if (baseObject != null)
			{
				return ObjectGuid.CompareTo(baseObject.ObjectGuid);
			}

			throw new Cad.CyUtil.BaseArgumentException("object is not a BaseObject");
		}
		#endregion
		#endregion

		#region Interface: ISerializable
		/// <summary>
		/// Writes the entries that the deserialization constructor reads. Before writing,
		/// ObjectVersion raises classVersion to at least 4, so saved data never records a lower
		/// version. The "ShowFillPropsInSectionView" entry is written but not read back by this
		/// class.
		/// </summary>
		public virtual void GetObjectData(
			System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			info.AddValue("DrawCustom", DrawCustom);
			ObjectVersion = currentClassVersion;
			info.AddValue("ObjectGuid", objectGuid);
			info.AddValue("ObjectProps", objectProps);
			info.AddValue("ReferencedGuids", referencedGuids);
			info.AddValue("ObjectVersion", classVersion);
			info.AddValue("DrawingPriority", drawingPriority);

			// Let's rebuild the FellowObjects GuidContainer
			if (fellowObjectGuids == null)
			{
				fellowObjectGuids = new Cad.CyCore.Collections.GuidCollList();
			}
			else
			{
				fellowObjectGuids.Clear();
			}

			if (fellowObjects != null)
			{
				foreach (Cad.CyGUI.Base.ICyDialogFellowObject fo in fellowObjects)
				{
					BaseObject bO = fo as BaseObject;

					if (bO != null)
					{
						fellowObjectGuids.Add(bO.ObjectGuid);
					}
				}
			}

			info.AddValue("FellowObjectGuids", fellowObjectGuids);

			// Filling the major attributes of the BaseObject instance
			info.AddValue("Transform", transformation);
			info.AddValue("ObjectFlags", objectFlags);
			info.AddValue("IsViewSpecific", objectViewSpecific);
			info.AddValue("ShowFillPropsInSectionView", ShowFillPropsInSectionView);
			info.AddValue("oldTextMeasure", oldTextMeasure);

			// The custom drawing entries are written only when DrawCustom is set, which matches
			// the conditional read in the deserialization constructor.
			if (DrawCustom == true)
			{
				info.AddValue("CustomDrawColor", CustomDrawColor);
				info.AddValue("CustomFillColor", CustomFillColor);
				info.AddValue("CustomHatchStyle", CustomHatchStyle);
				info.AddValue("CustomSolidFillStyle", CustomFillStyle);
			}
		}


		/// <summary>
		/// Runs after the whole object graph is deserialized and repeats the PV call that the copy
		/// constructor makes.
		/// </summary>
		public virtual void OnDeserialization(Object sender)
		{
			objectProps.PV(this);
		}
		#endregion

		#region Implementation: ICyDialogInformation
		public virtual Type DialogType
		{
			get
			{
				return null;
			}
		}


		public virtual string DialogTitle
		{
			get
			{
				return GetTypeName(Cad.CyGUI.Base.TypeNameCase.Singular);
			}
		}
		#endregion

		#region Implementation: ICyDialogService
		/// <summary>
		/// Uses the main window and Default flags directly; the help-button check is done only by
		/// the owner overload below.
		/// </summary>
		public System.Windows.Forms.DialogResult ShowDialog()
		{
			return ShowDialog(Application.MDIWindow, Cad.CyGUI.Base.DialogCreateFlags.Default);
		}


		public System.Windows.Forms.DialogResult ShowDialog(System.Windows.Forms.IWin32Window owner)
		{
			Cad.CyGUI.Base.DialogCreateFlags dialogCreateFlags = Cad.CyGUI.Base.DialogCreateFlags.Default;

			foreach (BaseProperties bp in Properties)
			{
				if (bp is Cad.CyGUI.Base.ICyDialogHtmlHelpProvider)
				{
					dialogCreateFlags += (int)Cad.CyGUI.Base.DialogCreateFlags.ShowHelpButton;
					// The break makes sure the help-button bit is added only once, however many
					// properties provide help.
					break;
				}
			}

			return ShowDialog(owner, dialogCreateFlags);
		}


		/// <summary>
		/// The object shown is this one when it has fellows. A fellow with a parent shows the
		/// parent with the parent's fellows; if the parent has none, fellowObjs stays null and a
		/// plain dialog is shown for the parent. A tree dialog is used for fellows, otherwise the
		/// first property's preferred type, defaulting to a list. Views are paused during the modal
		/// dialog, which needs a document.
		/// </summary>
		public System.Windows.Forms.DialogResult ShowDialog(
			System.Windows.Forms.IWin32Window owner, Cad.CyGUI.Base.DialogCreateFlags createFlags)
		{
			BaseObject dialogObject;
			Cad.CyGUI.Base.ICyDialogFellowObject fellow = this as Cad.CyGUI.Base.ICyDialogFellowObject;
			Cad.CyGUI.Base.CyDialogFellowObjectList fellowObjs = null;

			if (HasFellowObjects)
			{
				dialogObject = this;
				fellowObjs = fellowObjects;
			}
			else if (fellow != null)
			{
				dialogObject = fellow.ParentDialogObject as BaseObject;

				if (dialogObject != null)
				{
					fellowObjs = dialogObject.FellowObjects;
				}
				else
				{
					dialogObject = this;
				}
			}
			else
			{
				dialogObject = this;
			}

			Cad.CyGUI.Base.CyPageDialog dlg;

			if (fellowObjs != null)
			{
				dlg = new Cad.CyGUI.Base.CyTreeDialog(createFlags);
			}
			else if (objectProps.Count > 0)
			{
				// Let's get out the prefered page dialog type.
				// Let's assume each object prefers a specific type, so
				// let's take the sample of the first object we one of BaseProperties types
				if (objectProps[0].PreferedPageDialog ==
					Cad.CyGUI.Base.PageDialogType.List)
				{
					dlg = new Cad.CyGUI.Base.CyListDialog(createFlags);
				}
				else if (objectProps[0].PreferedPageDialog ==
					Cad.CyGUI.Base.PageDialogType.Tree)
				{
					dlg = new Cad.CyGUI.Base.CyTreeDialog(createFlags);
				}
				else
				{
					dlg = new Cad.CyGUI.Base.CyListDialog(createFlags);
				}
			}
			else
			{
				dlg = new Cad.CyGUI.Base.CyListDialog(createFlags);
			}

			bool enableViewMansAfter = objectDocument.DisableAllViewMans(ViewManUpdateFlags);

			try
			{
				if (fellowObjs != null)
				{
					return dlg.ShowDialog(owner, dialogObject, fellowObjs);
				}
				else
				{
					return dlg.ShowDialog(owner, dialogObject);
				}
			}
			finally
			{
				// Views are re-enabled only if this call disabled them, so views that were already
				// off stay off.
				if (enableViewMansAfter)
				{
					objectDocument.EnableAllViewMans(true);
				}
			}
		}
		#endregion

		#region Implementation: ICyDialogTypeNameProvider
		/// <summary>
		/// Unknown cases fall back to the singular resource string.
		/// </summary>
		public virtual string GetTypeName(Cad.CyGUI.Base.TypeNameCase nameCase)
		{
			switch (nameCase)
			{
				case Cad.CyGUI.Base.TypeNameCase.Singular:
					return ResourceHelper.GetString("strBaseObjectSingular");
				case Cad.CyGUI.Base.TypeNameCase.Plural:
					return ResourceHelper.GetString("strBaseObjectPlural");
				case Cad.CyGUI.Base.TypeNameCase.Genitive:
					return ResourceHelper.GetString("strBaseObjectGenitive");
				default:
					return ResourceHelper.GetString("strBaseObjectSingular");
			}
		}
		#endregion

		#region Implementation: ICyDialogObject
		/// <summary>
		/// Invalid arguments are logged at debug level and yield null instead of pages.
		/// </summary>
		public virtual System.Collections.IList PreparePageDialog(Cad.CyGUI.Base.CyDialogPageArgs args)
		{
			if (args == null || args.PageDialog == null)
			{
				Cad.CyUtil.Logging.Log(this, "PreparePageDialog", "Invalid arguments!", Cad.CyUtil.LoggingType.Debug);
				return null;
			}

			return AddDialogPages(args);
		}


		/// <summary>
		/// The static Adding event fires before the data items add their pages and the Added event
		/// fires after, both with the same args instance. Only items that provide pages contribute.
		/// The data copies are returned to the caller.
		/// </summary>
		public virtual System.Collections.IList AddDialogPages(Cad.CyGUI.Base.CyDialogPageArgs args)
		{
			System.Collections.IList dataObject = GetDataFromObject(args.DeepCopyDataObjects);
			Cad.CyGUI.Base.AddDialogPagesEventArgs daArgs = new Cad.CyGUI.Base.AddDialogPagesEventArgs(args);
			FireAddingDialogPages(daArgs);

			foreach (Cad.CyGUI.Base.CyDialogData dialogData in dataObject)
			{
				Cad.CyGUI.Base.ICyDialogPageProvider pageInfo = dialogData as Cad.CyGUI.Base.ICyDialogPageProvider;

				if (pageInfo != null)
				{
					pageInfo.AddDialogPages(args);
				}
			}

			FireAddedDialogPages(daArgs);
			return dataObject;
		}


		/// <summary>
		/// Returns a collection with data values (objects). The values MUST NOT be 
		/// the same instances of the original ones. So we first create copies.
		/// </summary>
		public virtual System.Collections.IList GetDataFromObject(bool deepCopyDataObjects)
		{
			// A true flag uses Copy; otherwise the list is copied with Clone.
			if (deepCopyDataObjects)
			{
				return objectProps.Copy();
			}
			else
			{
				return (Cad.CyCore.Collections.BasePropertiesCollList)objectProps.Clone();
			}
		}


		/// <summary>
		/// Items map by position onto the properties, so the count must match exactly; for example,
		/// two items for three properties are rejected. OnApplyingData can cancel. A rejected or
		/// cancelled call leaves DataApplied false, and success runs OnAppliedData, which sets it
		/// to true.
		/// </summary>
		public virtual bool ApplyDataToObject(System.Collections.IList dataObjects, Cad.CyGUI.Base.CyDialogChangeEventArgs eventArgs)
		{
			if (dataObjects == null || dataObjects.Count != objectProps.Count)
			{
				dataApplied = false;
				return false;
			}

			ApplyingDataCancelEventArgs daArgs = new ApplyingDataCancelEventArgs(dataObjects, eventArgs);
			OnApplyingData(daArgs);

			if (daArgs.Cancel)
			{
				dataApplied = false;
				return false;
			}

			for (int i = 0; i < dataObjects.Count; i++)
			{
				// An item that is not CyDialogData reaches CopyValuesFrom as null.
				objectProps[i].CopyValuesFrom(dataObjects[i] as Cad.CyGUI.Base.CyDialogData);
			}

			OnAppliedData(new AppliedDataEventArgs(dataObjects, eventArgs));
			return true;
		}


		/// <summary>
		/// DataIndex selects the single property to update; an index at or past the count is
		/// rejected, as are null data.
		/// </summary>
		public virtual bool ApplyDataToObject(Cad.CyGUI.Base.CyDialogData data, Cad.CyGUI.Base.CyDialogChangeEventArgs eventArgs)
		{
			if (data == null || data.DataIndex >= objectProps.Count)
			{
				dataApplied = false;
				return false;
			}

			ApplyingDataCancelEventArgs daArgs = new ApplyingDataCancelEventArgs(data, eventArgs);
			OnApplyingData(daArgs);

			if (daArgs.Cancel)
			{
				dataApplied = false;
				return false;
			}

			objectProps[data.DataIndex].CopyValuesFrom(data);
			OnAppliedData(new AppliedDataEventArgs(data, eventArgs));
			return true;
		}
		#endregion

		#region Implementation: ICyDialogService
		/// <summary>
		/// Returns whether views were disabled; the caller must pass this value to FinalizeUpdate.
		/// Without a document it returns false and nothing changes. Only an object the document can
		/// find is removed from its views and gets an undo entry. Exceptions are logged, and
		/// updatingObject stays true until FinalizeUpdate.
		/// </summary>
		public virtual bool InitializeUpdate()
		{
			if (objectDocument == null)
			{
				return false;
			}

			// Set before any work, so DataApplied reads true during the update even if nothing is
			// applied later.
			dataApplied = true;
			bool viewManEnablerLoopExitingBool = false;

			try
			{
				updatingObject = true;

				if (objectDocument.FindBaseObjectByGuid(objectGuid) != null)
				{
					viewManEnablerLoopExitingBool = Document.DisableAllViewMans(ViewManUpdateFlags);
					objectDocument.ViewManRemove(this, false);
					InitializeUpdateUndo();
				}
			}
			catch (Exception exp)
			{
				Cad.CyUtil.Logging.Log(this, exp);
			}

			return viewManEnablerLoopExitingBool;
		}


		/// <summary>
		/// If the object is still in the document and an undo entry is open, the entry is closed
		/// before ObjectChanged is raised and UpdateModified runs. The representation is then
		/// reinserted. ObjectFinalizedUpdate is always raised, and the finally block re-enables
		/// views when InitializeUpdate disabled them and clears updatingObject.
		/// </summary>
		public virtual void FinalizeUpdate(bool initializeResult)
		{
			if (objectDocument == null)
			{
				return;
			}

			try
			{
				if (objectDocument.FindBaseObjectByGuid(ObjectGuid) is BaseObject)
				{
					if (objectDocument.DocUndoManager != null &&
						objectDocument.DocUndoManager.CurrentEntry != null)
					{
						FinalizeUpdateUndo();
						FireBaseObjectModifiedEvent(
							BaseObjectEventDescription.ObjectChanged, null);
						UpdateModified(
							new BaseObjectEventArgs(
							this, BaseObjectEventDescription.ObjectChanged, null));
					}

					objectDocument.ViewManInsert(this, false);
				}

				FireBaseObjectModifiedEvent(
					BaseObjectEventDescription.ObjectFinalizedUpdate, null);
			}
			catch (Exception exp)
			{
				Cad.CyUtil.Logging.Log(this, exp);
			}
			finally
			{
				if (initializeResult)
				{
					objectDocument.EnableAllViewMans(true);
				}

				updatingObject = false;
			}
		}
		#endregion

		#region Implementation: ICyDialogObject.InvertorSupport 
		public virtual bool HasFellowObjects
		{
			get
			{
				return fellowObjects != null && fellowObjects.Count > 0;
			}
		}


		public virtual Cad.CyGUI.Base.CyDialogFellowObjectList FellowObjects
		{
			get
			{
				if (fellowObjects == null)
				{
					return null;
				}

				// Callers get a read-only wrapper, or null when no fellow list exists at all.
				return Cad.CyGUI.Base.CyDialogFellowObjectList.ReadOnly(fellowObjects);
			}
		}
		#endregion


		public bool OldTextMeasure
		{
			set
			{
				oldTextMeasure = value;
			}
			get
			{
				return oldTextMeasure;
			}
		}


		/// <summary>
		/// In this class only the copy constructor assigns the field.
		/// </summary>
		public bool IsFoilSpecific
		{
			get
			{
				return objectFoilSpecific;
			}
		}


		/// <summary>
		/// Static, so one pair of subscriber lists serves every instance; handlers tell objects
		/// apart by the sender.
		/// </summary>
		public static event Cad.CyGUI.Base.AddDialogPagesEventHandler AddingDialogPages;
		public static event Cad.CyGUI.Base.AddDialogPagesEventHandler AddedDialogPages;


		void FireAddingDialogPages(Cad.CyGUI.Base.AddDialogPagesEventArgs eventArgs)
		{
			if (AddingDialogPages != null)
			{
				AddingDialogPages(this, eventArgs);
			}
		}


		void FireAddedDialogPages(Cad.CyGUI.Base.AddDialogPagesEventArgs eventArgs)
		{
			if (AddedDialogPages != null)
			{
				AddedDialogPages(this, eventArgs);
			}
		}


		#region implicit Callbacks
		/// <summary>
		/// Reacts only to Changed entries and only when this object has fellows that are not
		/// themselves on the undo stack. The original and cloned stacks are walked in step, and any
		/// fellow found on the first is replaced by its clone. For example, stack [F1, X], clones
		/// [F1c, Xc] and fellows [F1] give [F1c]. The walk stops at the end of the shorter stack.
		/// </summary>
		protected internal virtual void OnDocumentUndoRedo(
			Document sender, Cad.CyCore.UndoRedo.UndoRedoData undoRedoData)
		{
			// invoked by Document
			// me must update my references, because during undo/redo my related stack objects
			// and the objects itself were replaced by cloned objects
			if (undoRedoData == null || undoRedoData.UndoRedoEntry == null ||
				undoRedoData.UndoRedoEntry.TheType !=
				Cad.CyCore.UndoRedo.UndoManager.UndoType.Changed)
			{
				return;
			}

			if (fellowObjects == null || fellowObjects.Count == 0)
			{
				return;
			}

			if (undoRedoData.UndoRedoEntry.ObjStack.Contains(this))
			{
				return;
			}

			System.Collections.IEnumerator etr = undoRedoData.UndoRedoEntry.ObjStack.GetEnumerator();
			System.Collections.IEnumerator etrClone =
				undoRedoData.UndoRedoEntry.ClonedObjStack.GetEnumerator();

			while (etr.MoveNext() && etrClone.MoveNext())
			{
				Cad.CyGUI.Base.ICyDialogFellowObject fellowObj = etr.Current as Cad.CyGUI.Base.ICyDialogFellowObject;
				Cad.CyGUI.Base.ICyDialogFellowObject fellowObjClone = etrClone.Current as Cad.CyGUI.Base.ICyDialogFellowObject;

				if (fellowObj != null && fellowObjClone != null)
				{
					int idx = fellowObjects.IndexOf(fellowObj);

					if (idx >= 0)
					{
						fellowObjects[idx] = fellowObjClone;
					}
				}
			}
		}


		/// <summary>
		/// Only events about this object itself are forwarded, and only the five document and undo
		/// descriptions. Each is passed first to listeners, then to UpdateModified, with data and
		/// reactive flag unchanged.
		/// </summary>
		protected internal virtual void OnDocumentBaseObjectModified(
			Document sender, BaseObjectEventArgs eventArgs)
		{
			// invoked by Document
			// Only called on BaseObjects at non styled Documents (e.g. Primitives)
			if (this is Cad.CyCore.Groups.IGroupableBaseObject &&
				Document == null &&
				((Cad.CyCore.Groups.IGroupableBaseObject)this).ParentGroupObject != null)
			{
				// IGroupableBaseObject is always in a non styled document
				// If this object is in a group, let's return
				// because the group and not the object will be notified
				return;
			}

			if (eventArgs == null)
			{
				return;
			}

			if (!Object.ReferenceEquals(eventArgs.Sender, this))
			{
				return;
			}

			if (eventArgs.Description == BaseObjectEventDescription.ObjectDocInserted ||
				eventArgs.Description == BaseObjectEventDescription.ObjectDocRemoved ||
				eventArgs.Description == BaseObjectEventDescription.ObjectUndoInserted ||
				eventArgs.Description == BaseObjectEventDescription.ObjectUndoRemoved ||
				eventArgs.Description == BaseObjectEventDescription.ObjectUndoChanged)
			{
				FireBaseObjectModifiedEvent(
					eventArgs.Description, eventArgs.Data, eventArgs.Reactive);
				UpdateModified(
					new BaseObjectEventArgs(
					this, eventArgs.Description, eventArgs.Data, eventArgs.Reactive));
			}
		}


		/// <summary>
		/// This handler serves both as the subscriber to targets' events and as the entry point
		/// that referrers call directly with themselves as sender. The base reacts to a deleted
		/// sender, or to a detached sender while this object is a group child, by dropping the
		/// sender's Guid. All other descriptions are ignored.
		/// </summary>
		protected virtual void OnBaseObjectNotification(
			BaseObjectEventArgs eventArgs)
		{
			// invoked by other BaseObject
			if (eventArgs == null)
			{
				return;
			}

			// IGroupableBaseObject requires special treatment, because is it both a 
			// group member AND a BaseObject
			// I am directly at document -> Notifications are relevant
			// I am child of a group -> Notifications are NOT relevant
			//    ICyGroupableBaseObject.OnBaseObjectNotification handles this
			Cad.CyCore.Groups.IGroupableBaseObject thisGroupable = this as Cad.CyCore.Groups.IGroupableBaseObject;
			bool thisGroupChild = thisGroupable != null && thisGroupable.ParentGroupObject != null;

			if (eventArgs.Description == BaseObjectEventDescription.ObjectDeleted ||
				(eventArgs.Description == BaseObjectEventDescription.ObjectReferenceDetached &&
				thisGroupChild))
			{
				BaseObject bObj = eventArgs.Sender;

				if (bObj != null)
				{
					System.Guid sGuid = bObj.ObjectGuid;
					int index = referencedGuids.IndexOf(sGuid);

					if (index >= 0)
					{
						referencedGuids.Remove(sGuid);
					}
				}
			}
		}


		/// <summary>
		/// Events raised this way are never reactive; nothing happens when there are no
		/// subscribers.
		/// </summary>
		protected void FireBaseObjectModifiedEvent(
			BaseObjectEventDescription eventDescription, object eventData)
		{
			FireBaseObjectModifiedEvent(eventDescription, eventData, false);
		}


		protected void FireBaseObjectModifiedEvent(
			BaseObjectEventDescription eventDescription, object eventData, bool reactive)
		{
			if (BaseObjectModified != null)
			{
				BaseObjectEventArgs oe = new BaseObjectEventArgs(this, eventDescription, eventData, reactive);
				BaseObjectModified(oe);
			}
		}


		/// <summary>
		/// Passes the given args on unchanged, so their Sender need not be this object.
		/// </summary>
		internal void FireBaseObjectModifiedEvent(BaseObjectEventArgs eventArgs)
		{
			if (BaseObjectModified != null)
			{
				BaseObjectModified(eventArgs);
			}
		}
		#endregion

		#region private utilities
		/// <summary>
		/// Stellt über den baseObject-Parameter eine Referenz zu einem anderen BaseObject her.
		/// Verbunden ist dann das Ereignis "BaseObjectModified".
		/// </summary>
		/// <param name="baseObject"></param>
		protected void AddReferenceTo(BaseObject baseObject)
		{
			if (baseObject == null)
			{
				throw new Cad.CyUtil.BaseArgumentNullException("baseObject",
					"The given reference of the BaseObject to which to listen is null!");
			}

			if (Object.ReferenceEquals(baseObject, this))
			{
				throw new
					Cad.CyUtil.BaseInvalidOperationException("The given reference of the BaseObject to which to listen refers to this object! Self referencing is not supported!");
			}

			Document objDocSource = baseObject.Document;
			Document objDocTarget = Document;
			System.Guid guid = baseObject.ObjectGuid;

			try
			{
				referencedGuids.Add(guid);

				baseObject.BaseObjectModified += OnBaseObjectNotification;
				BaseObjectEventArgs notificationArgs = new BaseObjectEventArgs(
					this, BaseObjectEventDescription.ObjectReferenceAdded, null);
				baseObject.OnBaseObjectNotification(notificationArgs);
			}
			catch (NotSupportedException n)
			{
				string msg = n.Message + System.Environment.NewLine +
					"Attempt to repeatedly add to certain BaseObjects-Notifications!";
				Cad.CyUtil.Logging.Log(this, "AddReferenceTo", msg, Cad.CyUtil.LoggingType.Error);
			}
			catch (Exception e)
			{
				throw new
					Cad.CyUtil.BaseException("Unknown error during 'AddReferenceTo'.", e);
			}
		}


		/// <summary>
		/// Löscht angehängte Referenzen
		/// </summary>
		/// <param name="baseObject"></param>
		protected void RemoveReferenceTo(BaseObject baseObject, bool react = true)
		{
			if (baseObject == null)
			{
				throw new Cad.CyUtil.BaseArgumentNullException("baseObject",
					"The given reference of the BaseObject to which to listen is null!");
			}

			System.Guid guid = baseObject.ObjectGuid;

			if (referencedGuids.IndexOf(guid) != -1)
			{
				if (react)
				{
					baseObject.BaseObjectModified -= OnBaseObjectNotification;
				}
				referencedGuids.Remove(guid);
				if (!react)
				{
					return;
				}
				BaseObjectEventArgs notificationArgs = new BaseObjectEventArgs(
					this, BaseObjectEventDescription.ObjectReferenceRemoved, null);
				baseObject.OnBaseObjectNotification(notificationArgs);
			}
		}


		/// <summary>
		/// Infomiert das Hauptfenster über Änderungen am Cursorverhalten.
		/// </summary>
		protected void FireCursorRequest(CursorRequestEventArgs eventArgs)
		{
			if (CursorRequest != null)
			{
				CursorRequest(this, eventArgs);
			}
		}


		/// <summary>
		/// baseObject must not be null, because its Guid is read directly.
		/// </summary>
		protected bool HasReferenceTo(BaseObject baseObject)
		{
			return referencedGuids.Contains(baseObject.ObjectGuid);
		}


		#region BaseObject.ICyDataonDialog utilities
		/// <summary>
		/// Overrides set Cancel on the args to make ApplyDataToObject reject the data.
		/// </summary>
		protected virtual void OnApplyingData(ApplyingDataCancelEventArgs cancelEventArgs)
		{
		}


		/// <summary>
		/// An override that does not call the base leaves DataApplied unchanged.
		/// </summary>
		protected virtual void OnAppliedData(AppliedDataEventArgs eventArgs)
		{
			dataApplied = true;
		}


		/// <summary>
		/// A fellow object joins an entry that is already open instead of opening its own;
		/// otherwise a new Changed entry named after the type is opened. The object is always added
		/// as an element.
		/// </summary>
		protected virtual void InitializeUpdateUndo()
		{
			if (objectDocument == null || objectDocument.DocUndoManager == null)
			{
				return;
			}

			if (objectDocument.DocUndoManager.CurrentEntry == null ||
				!(this is Cad.CyGUI.Base.ICyDialogFellowObject))
			{
				objectDocument.DocUndoManager.OpenEntry(
					Cad.CyCore.UndoRedo.UndoManager.UndoType.Changed, GetTypeName(Cad.CyGUI.Base.TypeNameCase.Singular));
			}

			objectDocument.DocUndoManager.AddElement(this);
		}


		/// <summary>
		/// Mirrors InitializeUpdateUndo: a fellow never closes the entry, and any other object
		/// closes it when one is open.
		/// </summary>
		protected virtual void FinalizeUpdateUndo()
		{
			if (objectDocument == null || objectDocument.DocUndoManager == null)
			{
				return;
			}

			if (objectDocument.DocUndoManager.CurrentEntry != null &&
				!(this is Cad.CyGUI.Base.ICyDialogFellowObject))
			{
				objectDocument.DocUndoManager.CloseEntry();
			}
		}
		#endregion


		/// <summary>
		/// Subscribes to every target the document can resolve and tells each one
		/// ObjectReferenceReAttached. Unresolved Guids stay recorded, and without a document
		/// nothing happens.
		/// </summary>
		void AttachReferences()
		{
			if (objectDocument == null)
			{
				return;
			}

			foreach (System.Guid guid in referencedGuids)
			{
				BaseObject bObj = objectDocument.FindBaseObjectByGuid(guid) as BaseObject;

				if (bObj != null)
				{
					bObj.BaseObjectModified += OnBaseObjectNotification;
					BaseObjectEventArgs notificationArgs = new BaseObjectEventArgs(
						this, BaseObjectEventDescription.ObjectReferenceReAttached, null);
					bObj.OnBaseObjectNotification(notificationArgs);
				}
			}
		}
		#endregion

		#region CustomProperties
		/// <summary>
		/// Überschrieben um in abgeleiteten Klassen bestimmte Modifications zu ignorierens
		/// Erster Einsatzort: BGroups, die "move" aus move/rotate entfernen, wenn sie nur
		/// 2D-Repraesentationen haben
		/// </summary>
		/// <param name="modFlag"></param>
		/// <returns></returns>
		public virtual bool IgnoreMutableFlagForMutateToolButtons(Modifications modFlag)
		{
			// The base never ignores a flag; derived types return true for flags their mutate-tool
			// buttons should not offer.
			return false;
		}
		#endregion

		#region Implementation: ICustom2DRepProvider
		/// <summary>
		/// These custom drawing values are saved and loaded only while DrawCustom is set;
		/// AllowDrawCustom is not serialized here.
		/// </summary>
		public System.Drawing.Color CustomDrawColor
		{
			set;
			get;
		}


		public System.Drawing.Drawing2D.HatchStyle CustomHatchStyle
		{
			set;
			get;
		}


		public bool DrawCustom
		{
			set;
			get;
		}


		public virtual bool AllowDrawCustom
		{
			set;
			get;
		}


		public Cad.CyGUI.Drawing.FillStyle CustomFillStyle
		{
			set;
			get;
		}


		public System.Drawing.Color CustomFillColor
		{
			set;
			get;
		}


		public virtual System.Collections.Generic.List<Cad.CyCore.Hatchures.HatchFillProperties> OrigFillProps
		{
			get
			{
				// Each access builds a new list holding just the default fill, so callers may
				// change it freely.
				return new System.Collections.Generic.List<Cad.CyCore.Hatchures.HatchFillProperties>()
				{
					Cad.CyCore.Hatchures.HatchFillProperties.Default
				};
			}
		}


		public virtual Cad.CyGUI.Drawing.LineProperties OrigLineProps
		{
			get
			{
				return Cad.CyGUI.Drawing.LineProperties.Default;
			}
		}


		/// <summary>
		/// With DrawCustom off, both references are left untouched. Otherwise each non-null
		/// argument is replaced by a new instance built from it and carrying the custom values, so
		/// the caller's original objects are not changed. Null arguments stay null.
		/// </summary>
		protected void CreateCustomDrawProps(
			ref Cad.CyGUI.Drawing.LineProperties lineProps,
			ref Cad.CyCore.Hatchures.HatchFillProperties fillProps)
		{
			if (!DrawCustom)
			{
				return;
			}

			if (fillProps != null)
			{
				fillProps = new Cad.CyCore.Hatchures.HatchFillProperties(fillProps);
				fillProps.FillStyle = CustomFillStyle;
				fillProps.FillColor = CustomFillColor;
				fillProps.HatchStyle = CustomHatchStyle;
			}

			if (lineProps != null)
			{
				lineProps = new Cad.CyGUI.Drawing.LineProperties(lineProps);
				lineProps.LineColor = CustomDrawColor;
			}
		}
		#endregion
	}
}
