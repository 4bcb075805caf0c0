using System;
using System.Runtime.Serialization;

using Cad.CyCore.Collections;
using Cad.CyGUI.Base;
using Cad.CyMath;
using Cad.CyUtil;

namespace Cad.CyCore {
	/// <summary>
	/// Represents a group of basic objects.
	/// </summary>
	[Serializable]
	public class BGroup : BaseObject {
		/// <summary>
		/// The name of the group.
		/// </summary>
		protected string groupName;

		/// <summary>
		/// The objects contained in the group.
		/// </summary>
		protected Collections.BaseObjectCollList baseObjectList;

		/// <summary>
		/// For deserialization only!
		/// </summary>
		private GuidCollList objRefs;

		/// <summary>
		/// For deserialization only!
		/// </summary>
		private bool serObjRefs = true;

		/// <summary>
		/// Initializes a new instance of the <see cref="Cad.CyCore.BGroup"/> class.
		/// </summary>
		/// <param name="doc">Document object.</param>
		public BGroup(Document doc)
			: base(doc) {
			// Starts empty rather than null so the Name getter never returns null for a group
			// built from a document.
			groupName = String.Empty;
			baseObjectList = new Collections.BaseObjectCollList();
			// Uniqueness is set on every constructor path, so adding an object that is already a
			// member does not create a duplicate entry.
			baseObjectList.IsUnique = true;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Cad.CyCore.BGroup"/> class.
		/// </summary>
		/// <param name="source">Source.</param>
		public BGroup(BGroup source)
			: base(source) {
			groupName = source.groupName;
			serObjRefs = source.serObjRefs;
			// The new list holds the same member objects as the source; the members themselves are
			// not cloned here.
			baseObjectList = new Collections.BaseObjectCollList(source.baseObjectList);
			baseObjectList.IsUnique = true;
		}

		/// <summary>
		/// Internal constructor initializing the serialize flag. Additionally to the
		/// default constructor the serializeObjRefs flag is handled.
		/// </summary>
		/// <param name="doc">Document object.</param>
		/// <param name="ser">Serialize flag for referenced detail object.</param>
		internal BGroup(Document doc, bool ser)
			: base(doc) {
			serObjRefs = ser;
			baseObjectList = new Collections.BaseObjectCollList();
			baseObjectList.IsUnique = true;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Cad.CyCore.BGroup"/> class.
		/// </summary>
		/// <param name="info">Info.</param>
		/// <param name="context">Context.</param>
		protected BGroup(SerializationInfo info, StreamingContext context)
			: base(info, context) {
			groupName = (string)info.GetValue("Name", typeof(string));
			serObjRefs = (bool)info.GetValue("SerializeObjRefs", typeof(bool));
			// Member guids are read only when the writer stored them, because the "Objects" entry
			// exists only when SerializeObjRefs was true.
			if (serObjRefs) {
				objRefs = (GuidCollList)info.GetValue("Objects", typeof(GuidCollList));
			} else {
				objRefs = null;
			}
			// The list stays empty until OnReconstructReferences resolves the guids, since the
			// referenced objects may not exist yet while this one is being read.
			baseObjectList = new Collections.BaseObjectCollList();
			baseObjectList.IsUnique = true;
		}

		/// <summary>
		/// Gets a value indicating whether this instance of CyCore.BaseObject is mutable by a modification type.
		/// </summary>
		/// <returns>True if the object is mutable, false if not.</returns>
		/// <param name="modification">Modification types to check for.</param>
		public override bool IsMutableBy(Modifications modification) {
			// A group can only be copied or deleted; every move, rotate, mirror and transform
			// override below is empty, so geometry edits have no effect on the group itself.
			if (modification == Modifications.Copy || modification == Modifications.Delete) {
				return true;
			}

			return false;
		}

		/// <summary>
		/// calculate all values which depend on changes in other objects
		/// </summary>
		/// <param name="eventArgs">Eventargs.</param>
		public override void UpdateModified(BaseObjectEventArgs eventArgs) {
			// nothing to do
		}

		/// <summary>
		/// Handles evenrts after new appliedData object was set
		/// </summary>
		/// <param name="eventArgs">Eventargs.</param>
		protected override void OnAppliedData(AppliedDataEventArgs eventArgs) {
			base.OnAppliedData(eventArgs);
			// GroupProps can be null when no GroupProperties entry is in the property collection,
			// so name and level are only synced when one exists.
			GroupProperties groupProps = GroupProps;
			if (groupProps != null) {
				groupName = groupProps.ObjectName;
				groupProps.MoveObjectsToLevel();
			}
		}

		/// <summary>
		/// Functionality to move this instance.
		/// </summary>
		/// <param name="translation">The translation vector.</param>
		/// <param name="createUndoEntry">If true an undo entry is created.</param>
		public override void Move(Vector3 translation, bool createUndoEntry) {
		}

		/// <summary>
		/// Functionality to rotate this instance.
		/// </summary>
		/// <param name="center">The rotation center point.</param>
		/// <param name="axis">The axis around which to rotate.</param>
		/// <param name="angle">An angle in radians.</param>
		/// <param name="createUndoEntry">If true an undo entry is created.</param>
		public override void Rotate(Vector3 center, Vector3 axis, double angle, bool createUndoEntry) {
		}

		/// <summary>
		/// Functionality to mirror this instance.
		/// </summary>
		/// <param name="center">A center point.</param>
		/// <param name="axis">The mirror axis.</param>
		/// <param name="createUndoEntry">If true an undo entry is created.</param>
		public override void Mirror(Vector3 center, Vector3 axis, bool createUndoEntry) {
		}

		/// <summary>
		/// Functionality to mirror this instance.
		/// </summary>
		/// <param name="plane">The mirror plane.</param>
		/// <param name="createUndoEntry">If true an undo entry is created.</param>
		public override void Mirror(Plane plane, bool createUndoEntry) {
		}

		/// <summary>
		/// Functionality to transform this instance.
		/// </summary>
		/// <param name="matrix">Transformation matrix.</param>
		/// <param name="createUndoEntry">If true an undo entry is created.</param>
		public override void Transform(Matrix4 matrix, bool createUndoEntry) {
		}


		/// <summary>
		/// Inserts the object in viewmanager as 2D representation.
		/// </summary>
		/// <param name="viewMan">2D viewmanager to be inserted into.</param>
		public override void Insert2DRep(ViewMan2D viewMan) {
			// inform all basic objects to insert their representation
			foreach (IBaseObject poBo in baseObjectList) {
				// Each member is drawn inside its own try block, so one failing member is logged
				// and skipped instead of stopping the rest of the group from being drawn in 2D.
				BaseObject bo = (BaseObject)poBo;
				try {
					if (viewMan.IsObjectVisible(bo)) {
						bo.Insert2DRep(viewMan);
					}
				} catch (Exception exception) {
					Logging.Log(this, exception);
				}
			}
		}

		/// <summary>
		/// Inserts the object in viewmanager as 3D representation.
		/// </summary>
		/// <param name="viewMan">3D viewmanager to be inserted into.</param>
		public override void Insert3DRep(ViewMan3D viewMan) {
			// inform all basic objects to insert their representation
			foreach (IBaseObject poBo in baseObjectList) {
				// Unlike the 2D path there is no per-member catch here, so an exception from one
				// member aborts the remaining 3D inserts.
				BaseObject bo = (BaseObject)poBo;
				if (viewMan.IsObjectVisible(bo)) {
					bo.Insert3DRep(viewMan);
				}
			}
		}

		/// <summary>
		/// Removes all representations for this object.
		/// </summary>
		/// <param name="viewMan">Viewing manager.</param>
		/// <param name="updateOnly">Only update the representation if true.</param>
		public override void RemoveRepresentation(ViewMan viewMan, bool updateOnly) {
			foreach (IBaseObject poBo in baseObjectList) {
				((BaseObject)poBo).RemoveRepresentation(viewMan, updateOnly);
			}
		}
		#region ICloneable Members

		/// <summary>
		/// Creates a copy of the group for undo operations.
		/// </summary>
		/// <returns>
		/// Creates a new Cad.CyCore.BaseObject that is an exact copy of the current instance
		/// </returns>
		public override object CloneUndo() {
			return new BGroup(this);
		}

		/// <summary>
		/// Creates a copy of the instance.
		/// </summary>
		public override object Clone() {
			return new BGroup(this) { objectGuid = Guid.NewGuid() };
		}

		#endregion

		#region ISerializable Members

		/// <summary>
		/// Reconstruct references.
		/// </summary>
		public override void OnReconstructReferences() {
			base.OnReconstructReferences();

			// Guids that no longer resolve to an object are dropped silently, so a reloaded group
			// can have fewer members than were saved.
			if (this.serObjRefs && objRefs != null) {
				foreach (Guid guid in objRefs) {
					IBaseObject io = objectDocument.FindBaseObjectByGuid(guid);
					if (io != null) {
						// AddBaseObject also sets the member's ParentGroup back to this group, restoring
						// the parent link that is not serialized directly.
						AddBaseObject(io as BaseObject);
					}
				}
			}
		}

		/// <summary>
		/// Performs setting object state.
		/// </summary>
		public override void OnDeserializationFinished() {
			base.OnDeserializationFinished();
			GroupProperties groupProps = GroupProps;
			if(groupProps != null) {
				// With no foil the level is initialized at height 0; otherwise it uses the z of
				// the foil's working plane point.
				groupProps.InitializeLevel(Foil != null ? Foil.WorkingPlane.PlanePoint.z : 0);
			}
		}

		/// <summary>
		/// Called when [get object data].
		/// </summary>
		/// <param name="info">The info.</param>
		/// <param name="context">The context.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			base.GetObjectData(info, context);
			info.AddValue("Name", this.groupName);
			info.AddValue("SerializeObjRefs", this.serObjRefs);

			// the new serialize magic begins here
			if (this.serObjRefs) {
				// objRefs is rebuilt from the live member list on every save, so stale guids from
				// an earlier load or save are never written.
				if (this.objRefs == null) {
					this.objRefs = new GuidCollList();
				} else {
					this.objRefs.Clear();
				}

				if (this.baseObjectList != null) {
					foreach (IBaseObject basicObject in baseObjectList) {
						this.objRefs.Add(basicObject.ObjectGuid);
					}
				}
				info.AddValue("Objects", this.objRefs);
			}
		}

		/// <summary>
		/// On deserialization.
		/// </summary>
		/// <param name="sender">The sender.</param>
		public override void OnDeserialization(object sender) {
			base.OnDeserialization(sender);
		}
		#endregion

		#region Property
		/// <summary>
		/// Gets or sets the name of the group.
		/// </summary>
		/// <value>The name of the group.</value>
		public virtual String Name {
			get { return groupName; }
			// A null assignment is ignored, which keeps the name non-null.
			set { if (value != null) { groupName = value; } }
		}

		/// <summary>
		/// The basic object list  for this detailed object.
		/// </summary>
		/// <value>The basic object list.</value>
		public virtual BaseObjectCollList BaseObjectList {
			get { return baseObjectList; }
		}

		/// <summary>
		/// Get the object properties representing this BGroup.
		/// </summary>
		/// <value>The group properties.</value>
		public GroupProperties GroupProps {
			get {
				return this.objectProps.GetTypedObject(typeof(GroupProperties)) as GroupProperties;
			}
		}
		#endregion

		/// <summary>
		/// Addds a BasicObject in the object list as descendant of the BasicObjects
		/// and sets the parent Object of the BasicObject to this object.
		/// </summary>
		/// <param name="baseObject">BasicObject to add.</param>
		public virtual void AddBaseObject(BaseObject baseObject) {
			if (baseObject == null) {
				throw new BaseArgumentNullException("baseObject");
			}

			baseObjectList.Add(baseObject);
			// Sets the member's parent link to this group; RemoveBaseObject does not reset it.
			baseObject.ParentGroup = this;
		}

		/// <summary>
		/// Removes a BasicObject in the object list as descendant of the BasicObjects.
		/// </summary>
		/// <param name="baseObject">BasicObject.</param>
		public virtual void RemoveBaseObject(BaseObject baseObject) {
			if (baseObject == null) {
				throw new BaseArgumentNullException("baseObject");
			}

			// Only the list entry is removed; the member's ParentGroup still points at this group
			// afterwards.
			baseObjectList.Remove(baseObject);
		}
	}
}
