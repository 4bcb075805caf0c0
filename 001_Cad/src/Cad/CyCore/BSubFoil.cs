/*
 * A foil that stores its membership as a list of object GUIDs and rebuilds that membership when
 * loading. GetObjectData collects the GUID of each object in BaseObjectList. After loading,
 * OnDeserializationFinished walks the objects listed by Foil and re-adds those whose GUID was
 * stored.
 */
using System;
using System.Runtime.Serialization;
using Cad.CyGUI;
using Cad.CyGUI.Base;
using Cad.CyUtil.Collections;

namespace Cad.CyCore
{
	/// <summary>
	/// class BSubFoil
	/// </summary>
	[Serializable]
	public class BSubFoil : BFoil
	{
		#region members (serialization)
		private BaseList<Guid> objectGuids;
		#endregion

		#region constructors 
		public BSubFoil(Document doc, string name, WorkingPlane workingPlane) : base(doc,name,workingPlane) {}
		public BSubFoil(Document doc, string name, WorkingPlane workingPlane, bool selectable) : base(doc, name, workingPlane, selectable) {}
		public BSubFoil(Document doc, string name, WorkingPlane workingPlane, bool selectable, bool createFoilProperties) : base(doc, name, workingPlane, selectable, createFoilProperties) {}
		public BSubFoil(BFoil source) : base(source) {}
		#endregion

		#region constructors (serialization)
		protected BSubFoil(SerializationInfo info, StreamingContext context) : base(info, context) 
		{
			try 
			{
				// The empty catch leaves objectGuids null if the entry is missing or unreadable,
				// and then OnDeserializationFinished adds nothing.
				objectGuids = (BaseList<Guid>)info.GetValue("objectGuids", typeof(BaseList<Guid>));
			} catch {}
		}
		#endregion

		#region ICloneable Members (IBaseObject)
		public override object Clone()
		{
			// Copies through the source constructor, then assigns a new GUID so the clone's
			// identity differs from this foil's.
			return new BSubFoil(this) {objectGuid = Guid.NewGuid()};
		}
		#endregion

		#region ISerializable Members (IBaseObject)
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			// Rebuilt on every save so the stored GUIDs match the current object list.
			objectGuids = new BaseList<Guid>();
			foreach (IBaseObject baseObj in BaseObjectList)
			{
				objectGuids.Add(baseObj.ObjectGuid);
			}
			info.AddValue("objectGuids", objectGuids);
		}

		public override void OnDeserializationFinished()
		{
			for(int i = 0; i < this.Foil.BaseObjectList.Count; i++)
			{
				BaseObject bObj = this.Foil.BaseObjectList[i] as BaseObject;
				if(bObj != null && objectGuids != null && objectGuids.Contains(bObj.ObjectGuid))
					this.AddBaseObject(bObj);
			}
		}
		#endregion
	}  // class BSubFoil
}
