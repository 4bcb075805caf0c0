using System;

using System.Runtime.Serialization;
using Cad.CyCore.Collections;
using Cad.CyUtil;
using Cad.CyUtil.IO;
using Cad.CyUtil.Serialization;
using Cad.CyCore.Serialization;

namespace Cad.CyCore 
{
	/// <summary>
	/// Defines current visibility of different bases and types
	/// </summary>
	[Serializable]
	public class Visibility : ICloneable, ISerializable, IDeserializationCallback 
	{
		/// <summary>
		/// Foils hidden from view. After loading it stays empty until OnDeserializationFinished
		/// resolves the saved GUIDs against the document.
		/// </summary>
		private readonly BaseObjectCollList excludedFoils;
		private readonly BaseObjectCollList excludedObjects;
		/// <summary>
		/// Object types hidden everywhere. An object whose exact runtime type is listed here is not
		/// visible.
		/// </summary>
		private readonly TypeList excludedTypes; 
		private readonly VisibilitySubTypeList excludedSubTypes;
		/// <summary>
		/// GUID snapshots of excludedFoils and excludedObjectsGuids, used only for saving and loading. They stay null in
		/// instances built by the other constructors until GetObjectData first runs.
		/// </summary>
		private GuidCollList excludedFoilsGuids;
		private GuidCollList excludedObjectsGuids;

		/// <summary>
		/// constructor
		/// </summary>
		public Visibility() 
		{
			excludedFoils = new BaseObjectCollList();
			excludedFoils.IsUnique = true;

			excludedTypes = new TypeList();
			excludedTypes.IsUnique = true;

			excludedObjects = new BaseObjectCollList();
			excludedObjects.IsUnique = true;

			excludedSubTypes = new VisibilitySubTypeList(1);
		}
		/// <summary>
		/// copy constructor
		/// </summary>
		/// <param name="source">Update source</param>
		/// <exception cref="BaseArgumentNullException">, when source == null</exception>
		public Visibility(Visibility source) 
        {
			if (source == null)
				throw new BaseArgumentNullException("source");

			// Each list is cloned rather than shared. The GUID snapshots are not copied because
			// GetObjectData rebuilds them on every save.
			excludedFoils = (BaseObjectCollList) source.excludedFoils.Clone();
			excludedTypes = (TypeList) source.excludedTypes.Clone();
			excludedObjects = (BaseObjectCollList) source.excludedObjects.Clone();
			excludedSubTypes = (VisibilitySubTypeList) source.excludedSubTypes.Clone();
		}

        /// <summary>
        /// Serialization constructor
        /// </summary>
        protected Visibility(SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // Only GUIDs can be read here. The live foil list is filled later by
            // OnDeserializationFinished, once a document can resolve them.
            excludedFoils = new BaseObjectCollList();
            excludedFoils.IsUnique = true;
            excludedFoilsGuids = (GuidCollList)info.GetValue("ExcludedFoilsGuids", typeof(GuidCollList));

            try
            {
                // If ExcludedTypes is missing or unreadable, an empty list is used, so every type
                // loads as visible.
                excludedTypes = (TypeList)info.GetValue("ExcludedTypes", typeof(TypeList));
            }
            catch (Exception e)
            {
                Logging.Log(this, "Visibility(SerializationInfo info, StreamingContext context)", e);     // do not break for some older versions
                excludedTypes = new TypeList();
            }

            excludedObjects = new BaseObjectCollList();
            excludedObjectsGuids = (GuidCollList)info.GetValue("ExcludedObjectsGuids", typeof(GuidCollList));

            try
            {
                // ExcludedSubTypes is the fourth entry and is written only for non-Compatible_1x
                // saves. A stream with three members never has it.
                if (info.MemberCount >= 4)
                    excludedSubTypes = (VisibilitySubTypeList)info.GetValue("ExcludedSubTypes", typeof(VisibilitySubTypeList));
            }
            catch (Exception e)
            {
                Logging.Log(this, "Visibility(SerializationInfo info, StreamingContext context)", e);
            }

            if (excludedSubTypes == null)
                excludedSubTypes = new VisibilitySubTypeList(1);      // if for some reason not available
        }

        /// <summary>
		/// A list of foils that are temporary excluded from visibility.
		/// </summary>
		public BaseObjectCollList ExcludedFoils 
        {
			get { return this.excludedFoils;}
		}
        /// <summary>
        /// A list of base object types that are not visible.
        /// </summary>
        public TypeList ExcludedBaseObjectTypes
        {
            get { return this.excludedTypes; }
        }

        /// <summary>
        /// A list of sub types that are not visible.
        /// </summary>
        public VisibilitySubTypeList ExcludedSubTypes
        {
            get { return this.excludedSubTypes; }
        }		
		#region IQuery Members
		/// <summary>
		/// Returns true, if the passed <see cref="Foil"/> is visible
		/// </summary>
		/// <param name="foil">The foil that would be checked</param>
		/// <returns>Foil will be visible, <c>true</c>; otherwise <c>false</c></returns>
		public bool IsFoilVisible(BFoil foil) 
        {
			// A null foil counts as not visible.
			if(foil == null) 
            {
                return false;
			}
			return !this.excludedFoils.Contains(foil);
		}
       
        /// <summary>
        /// Determines if <see cref="BaseObject"/> is visible
        /// </summary>
        /// <param name="baseObject">The checked object</param>
        /// <returns>True if <see cref="BaseObject"/> and its enveloping <see cref="Foil"/> and its type are visible.</returns>
        public bool IsObjectVisible(BaseObject baseObject)
        {
            // A foil is judged only by the foil list, never by the type list.
            if(baseObject is BFoil)
                return IsFoilVisible((BFoil) baseObject);

            BFoil foil = baseObject.Foil;
		    // Objects without a foil, or inside a BView, skip the foil check, so only the type
		    // list decides for them.
		    if(foil != null && !(foil is BView) && !IsFoilVisible(foil))
                return false;

            Type t = baseObject.GetType();
            return !this.excludedTypes.Contains(t);
		}

        /// <summary>
        /// Determines if <see cref="BaseObject"/> subtype is visible.
        /// </summary>
        /// <param name="baseObject"></param>
        /// <param name="subTypeIndex"></param>
        /// <returns></returns>
        public bool IsObjectSubTypeVisible(BaseObject baseObject, int subTypeIndex)
        {
            Type t = baseObject.GetType();
            // The first entry for the exact type decides, and a true flag means hidden. With no
            // entry, or an index outside the flag array, the subtype is visible.
            foreach (VisibilitySubType vst in excludedSubTypes)
                if ((vst.BaseObjectType == t) && (subTypeIndex >= 0) && (subTypeIndex < vst.Flags.Length))
                    return !vst.Flags[subTypeIndex];

            return true;
        }
		#endregion

        /// <summary>
        /// Will set all <see cref="Type"/> that are registered at application as invisible.
        /// </summary>
		public void SetNoTypesVisible() 
        {
			this.excludedTypes.Clear();
			// The cleared list is refilled with every registered type, which hides them all.
			Application.Categories.FillTypeList(this.excludedTypes);
		}
		/// <summary>
		/// Will set all <see cref="Type"/> in this visibility set as visible that are visible
		/// in application.
		/// </summary>
		public void SetAllTypesVisible() 
        {
			this.excludedTypes.Clear();
		}
		/// <summary>
		/// Sets all toplevel <see cref="Foil"/> in registered <see cref="Document"/> as invisible.
		/// </summary>
        /// <param name="doc">Document to register</param>
        /// <exception cref="BaseArgumentNullException">, when doc is NULL</exception>
		public void SetNoFoilsVisible(Document doc) 
        {
            if (doc == null)
                throw new BaseArgumentNullException("doc");

			this.excludedFoils.Clear();
			
			// Only BFoil instances among the selectable foils are hidden. Other objects are
			// ignored.
			foreach(BaseObject bo in doc.GetSelectableFoils())
				if(bo is BFoil)
					this.excludedFoils.Add((BFoil) bo);
		}
		/// <summary>
		/// Sets all toplevel <see cref="Foil"/> in registered <see cref="Document"/> as visible.
		/// </summary>
		public void SetAllFoilsVisible() 
        {
			this.excludedFoils.Clear();
		}
		/// <summary>
		/// Will set <see cref="Type"/> as visible only.
		/// </summary>
		/// <param name="baseObjectType"><see cref="Type"/>, which should be set as visible. </param>
		public void SetBaseObjectTypeVisible(Type baseObjectType) 
        {
			if(baseObjectType == null) 
            {
				return;
			}
			int index = this.excludedTypes.IndexOf(baseObjectType);
			if(index >= 0)
				this.excludedTypes.RemoveAt(index);
		}
		/// <summary>
		/// Will set <see cref="Type"/> as invisble only.
		/// </summary>
		/// <param name="baseObjectType">Passed <see cref="Type"/>, which should be invisible.</param>
		public void SetBaseObjectTypeInvisible(Type baseObjectType) 
        {
			if(baseObjectType == null) 
				return;

			// Adding only when absent keeps each type listed once, so the single RemoveAt in
			// SetBaseObjectTypeVisible is enough to show it again.
			if(excludedTypes.IndexOf(baseObjectType) < 0)
				excludedTypes.Add(baseObjectType);
		}
		/// <summary>
		/// Will set passed <see cref="Foil"/> as visible.
		/// </summary>
		/// <param name="foil">The foil, which shoud be set as visible.</param>
		public void SetFoilVisible(BFoil foil) 
        {
			if(foil == null) 
				return;
			
			int index = this.excludedFoils.IndexOf(foil);
			if(index >= 0)
				this.excludedFoils.RemoveAt(index);
		}
		/// <summary>
		///  Will set passed <see cref="Foil"/> as invisible.
		/// </summary>
		/// <param name="foil">The foil, which should be set as invisible.</param>
		public void SetFoilInvisible(BFoil foil) 
        {
			if(foil == null) 
				return;
			
			if(this.excludedFoils.IndexOf(foil) < 0)
				excludedFoils.Add(foil);
		}
		#region ICloneable Members
		/// <summary>
		/// Will clone current visibility filter
		/// </summary>
		/// <returns>Clone of this visibility filter</returns>
		public object Clone() {
			return new Visibility(this);
		}
		#endregion

		#region ISerializable Members
		/// <summary>
		/// for serialization
		/// </summary>
		public virtual void GetObjectData(SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
			#region Prepare serialization data
			// The snapshot is rebuilt from the current list on every save, so GUIDs left over from
			// loading are never written again.
			if(excludedFoilsGuids == null)
				excludedFoilsGuids = new GuidCollList(excludedFoils.Count);
			excludedFoilsGuids.Clear();

			foreach(BaseObject bo in this.excludedFoils) 
			{
				BFoil foil = (BFoil) bo;
				if(foil != null)
					excludedFoilsGuids.Add(foil.ObjectGuid);
			}

			if(excludedObjectsGuids == null)
				excludedObjectsGuids = new GuidCollList(excludedObjects.Count);
			excludedObjectsGuids.Clear();

			foreach(BaseObject bo in this.excludedObjects)
                if (bo != null)
					excludedObjectsGuids.Add(bo.ObjectGuid);
			#endregion

			// These key names must match those read in the serialization constructor.
			info.AddValue("ExcludedFoilsGuids", excludedFoilsGuids);
			info.AddValue("ExcludedTypes", excludedTypes);
            info.AddValue("ExcludedObjectsGuids", excludedObjectsGuids);

            // Add only if not older Compatible version
            bool compatible = false;
            
            // try to get CompatibleToVersion from Context
            SerializationContext c = context.Context as SerializationContext;
            if (c != null)
            {
                DocumentWriter writer = c.CurrentWriter as DocumentWriter;

                if (writer != null)
                {
                    // Compatible_1x set to true leaves out ExcludedSubTypes, so the stream holds
                    // three entries. The constructor relies on that count.
                    object o = writer.WriterOptions["Compatible_1x"];
                    if (o != null)
                        compatible = (bool) o;
                }
            }

            if (!compatible)
                info.AddValue("ExcludedSubTypes", excludedSubTypes);                              
		}

		/// <summary>
		/// Call this method on serialization finished
		/// </summary>
		/// <param name="document">The document wherein this instance was located at serialization time.</param>
        /// <exception cref="BaseArgumentNullException">, when document is NULL</exception>
		public virtual void OnDeserializationFinished(Document document) 
        {
            if (document == null)
                throw new BaseArgumentNullException("document", "Unable to reconstruct references without document");

			// excludedFoilsGuids is null when this instance was not loaded from a stream. In that case the current
			// foil list is kept.
			if(excludedFoilsGuids != null) 
            {
				excludedFoils.Clear();
				foreach(Guid g in excludedFoilsGuids) 
                {
					// GUIDs not found in the document are dropped without notice.
					BaseObject bo = document.FindBaseObjectByGuid(g) as BaseObject;
					if(bo != null && bo is BFoil)
						excludedFoils.Add(bo);
				}
			}

			if(excludedObjectsGuids != null) 
            {
				excludedObjects.Clear();
				foreach(Guid g in excludedObjectsGuids) 
                {
					BaseObject bo = document.FindBaseObjectByGuid(g) as BaseObject;
					// Only BFoil instances are restored into excludedObjects. Other objects named in excludedObjectsGuids are
					// dropped.
					if(bo != null && bo is BFoil)
						excludedObjects.Add(bo);
				}
			}
		}
        /// <summary>
        /// Called on deserialization end
        /// </summary>
        /// <param name="sender"></param>
        public void OnDeserialization(object sender)
        {
            if (this.excludedTypes != null)
                this.excludedTypes.IsUnique = true; // Make sure list is checked for uniqueness at each update, even if read from file
            // The serialization constructor creates excludedObjects without setting IsUnique, so it is set
            // here.
            if(this.excludedObjects != null)
                this.excludedObjects.IsUnique = true;
        }
        #endregion
	}
}
