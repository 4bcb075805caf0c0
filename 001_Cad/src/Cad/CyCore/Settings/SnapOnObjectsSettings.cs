/*
 * Holds the snap-on-objects options (an on/off switch, a snap radius, a search radius and the set
 * of object types to snap to), loads and saves them as indexed configuration options, and supplies
 * the settings dialog page. The list of categories offered for selection is built once into a
 * static field, shared by every instance, the first time ReadDefaults runs, so SnapableCategories
 * returns null before that. The page reads and writes this object through the reference set in
 * AddDialogPages, and the copy constructor, Clone and CopyValuesTo all go through the private
 * CopyTo.
 */
using System;
using System.Drawing;
using Cad.CyUtil;
using Cad.CyUtil.Configuration;
using Cad.CyUtil.Serialization;
using Cad.CyGUI.Base;
using Cad.CyCore.Collections;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Settings
{

	public class SnapOnObjectsSettings : CyDialogData, ICyDialogPageProvider, ICyDialogDefaultsProvider
	{
		public enum SnapableObjectType:int
		{
			Object = 0,
			Column = 1,
			Door = 2,
			Label = 3,
			Roof = 4,
			Wall = 5,
			Window = 6,
		}//enum SnapableObjectType

		private bool enabled;
		/// <summary>
		/// Kept within minSnapRadius..maxSnapRadius when set through SnapRadius.
		/// </summary>
		private int snapRadius;
		/// <summary>
		/// Kept within minSearchRadius..maxSearchRadius when set through SearchRadius.
		/// </summary>
		private int searchRadius;
		/// <summary>
		/// Set to unique in both constructors, so a type added twice is listed once.
		/// </summary>
		private TypeList snapableObjects;
		private static Categories snapableCategories;

		private const int minSnapRadius = 1;
		private const int maxSnapRadius = 100;
		private const int minSearchRadius = 10;
		private const int maxSearchRadius = 500;

		public SnapOnObjectsSettings()
		{			
			enabled = false;
			snapRadius = 20;
			searchRadius = 300;
			
			this.snapableObjects = new TypeList();
			this.snapableObjects.IsUnique = true;			
		}//end ctor

		/// <summary>
		/// Builds a filtered copy of every application category holding only the types that
		/// implement ISnapable; a category with no such type is still added, empty. The subtype
		/// loop runs once per snapable type, and the ContainsKey check keeps the same subtype from
		/// being added twice.
		/// </summary>
		private void InitSnapableCategories()
		{
			snapableCategories = new Categories();
			
			foreach(BaseObjectCategory category in Cad.CyCore.Application.Categories.BaseObjectCategories)
			{
				BaseObjectCategory snapableCat = new BaseObjectCategory(category.Parent, category.Name, category.Visible, (category.Children != null), (category.BaseObjectSubTypes != null));
				
				for(int i = 0; i < category.BaseObjectTypes.Count; i++)
				{
					TypeStringPair typeStringPair = category.BaseObjectTypes[i];

					// The true argument makes the interface name match ignore case.
					Type iSnap = typeStringPair.Key.GetInterface("ISnapable", true);

					if(iSnap != null)
					{
						snapableCat.BaseObjectTypes.Add(typeStringPair.Key, typeStringPair.Value);
						
						if(category.BaseObjectSubTypes != null)
						{
							//This code block  adds the subtype's iSnap types that are not within the types already in the list. 
							foreach(System.Collections.Generic.KeyValuePair<Type, string[]> subType in category.BaseObjectSubTypes)
							{
								if(subType.Key.GetInterface("ISnapable", true) != null && !snapableCat.BaseObjectSubTypes.ContainsKey(subType.Key))														
									snapableCat.BaseObjectSubTypes.Add(subType.Key, subType.Value);
							}//end foreach
						}//end if						
					}							
				}//end for(int i = 0; i < category.BaseObjectTypes.Count; i++)
				
				snapableCategories.BaseObjectCategories.Add(snapableCat);
			}//end foreach(BaseObjectCategory category in Application.Categories.BaseObjectCategories)			
		}//end InitSnapableCategories

		/// <summary>
		/// The list has to exist before CopyTo, which fills it from the source.
		/// </summary>
		public SnapOnObjectsSettings(SnapOnObjectsSettings source) : base(source)
		{
			this.snapableObjects = new TypeList();
			this.snapableObjects.IsUnique = true;
			source.CopyTo(this);
		}//end copy ctor

		#region ICyDialogProvider methods

		/// <summary>
		/// Returns false when there are no arguments; otherwise the page is created pre-initialized
		/// and hung under the parent node if one is given, else at the top of the page container.
		/// </summary>
		public bool AddDialogPages(CyDialogPageArgs args)
		{
			if(args == null)
				return false;
			
			SnapOnObjectsSettingsPage page = new SnapOnObjectsSettingsPage(true);
			page.SetDataReference(this);
			page.ListImage = (System.Drawing.Image)ResourceHelper.LoadBitmap("imgMagnet32");
			page.TreeImage = null;
			
			if(args.ParentPageNode != null)
				args.ParentPageNode.PageNodes.Add(page);
			else
				args.PageContainer.PageNodes.Add(page);			
			
			return true;
		}//end AddDialogPages

		#endregion


		#region CyDialogData overrides

		public override void CopyValuesTo(CyDialogData destination)
		{
			if(destination == null)
				throw new BaseArgumentNullException("destination");

			// Copying onto itself would clear the list it is about to read from.
			if(destination == this)
				return;

			SnapOnObjectsSettings copy = destination as SnapOnObjectsSettings;
			

			// A destination of another type is left unchanged, without an error.
			if(copy == null)
				return;

			CopyTo(copy);
		}//end CopyValuesTo
		#endregion


		#region public properties

		public bool Enabled
		{
			get{return this.enabled;}
			set{enabled = value;}
		}//end Enabled prop

		public int SnapRadius
		{
			get{return snapRadius;}
			// Out-of-range values are clamped, not rejected: 0 becomes 1 and 250 becomes 100.
			set
			{
				snapRadius = value;
					
				if(snapRadius < minSnapRadius)
					snapRadius = minSnapRadius;
					
				if(snapRadius > maxSnapRadius)
					snapRadius = maxSnapRadius;
			}//end set
		}//end SnapRadius prop

		public int SearchRadius
		{
			get{return searchRadius;}
			// Clamped like SnapRadius: 5 becomes 10 and 800 becomes 500.
			set
			{
				searchRadius = value;
					
				if(searchRadius < minSearchRadius)
					searchRadius = minSearchRadius;
					
				if(searchRadius >maxSearchRadius)
					searchRadius = maxSearchRadius;
			}//end set
		}//end SearchRadius prop

		public TypeList SnapableObjects
		{
			get{return this.snapableObjects;}
		}//end SnapableObjects

		public Categories SnapableCategories
		{
			get{return snapableCategories;}
		}//end Categories prop

		#endregion

		#region ICyDialogDefaultsProvider methods

		public bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			if(snapableCategories == null)
				InitSnapableCategories();
			
			CyConfigCategory category = eventArgs.ConfigCategory;

			// Without a configuration category the list is filled from the snapable categories,
			// and only if it is still empty, so types already chosen survive; false tells the
			// caller nothing was read.
			if(category == null)
			{
				if(snapableObjects.Count == 0)
					snapableCategories.FillTypeList(snapableObjects);

				return false;
			}//end if

			enabled = category.GetValue<bool>("Enabled", false);
			searchRadius = category.GetValue<int>("SearchRadius", 50);
			snapRadius = category.GetValue<int>("SnapRadius", 5);			
			
			int i = 0;	
			string configOptionKeyName = string.Format("SnapableObjects{0}{1}", CyConfig.DefaultTypeSubTypeSeparator, i);
			
			CyConfigOption option = category.Options[configOptionKeyName];
			
			// The current list is replaced only when at least the first indexed entry exists, so a
			// configuration without entries keeps it.
			if(option != null && option.Value != null)
				snapableObjects.Clear();

			// Reads keys with index 0, 1, 2 and so on and stops at the first missing one; a type
			// name that no longer resolves is skipped without ending the loop.
			while(option != null && option.Value != null)
			{
				Type type = Type.GetType((string)option.Value);

				if(type != null)
					snapableObjects.Add(type);

				++i;
				configOptionKeyName = string.Format("SnapableObjects{0}{1}", CyConfig.DefaultTypeSubTypeSeparator, i);
				option = category.Options[configOptionKeyName];
			}//end while

			return true;
		}//end ReadDefaults

		public bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			CyConfigCategory category = eventArgs.ConfigCategory;

			if(category == null)
				return false;

			// Clearing first drops indexed entries left over from a longer list saved earlier.
			category.Options.Clear();
			
			category.SetValue("Enabled", enabled);
			category.SetValue("SearchRadius", searchRadius);
			category.SetValue("SnapRadius", snapRadius);

			int i = 0;

			foreach(Type type in snapableObjects)
			{
				string configOptionKeyName = string.Format("SnapableObjects{0}{1}", CyConfig.DefaultTypeSubTypeSeparator, i);
				CyConfigOption option = category.Options[configOptionKeyName, true];
				
				// The index moves on only when an option was created, so the saved keys stay
				// contiguous, as the reading loop in ReadDefaults needs.
				if(option != null)
				{
					option.Value = Cad.CyUtil.Serialization.Util.GetSmartTypeDescription(type);
					++i;
				}//end if				
			}//end foreach

			return category.Configuration.PersistChanges();
		}//end WriteDefaults

		#endregion

		
		#region Clonable implementation

		public override object Clone()
		{
			return new SnapOnObjectsSettings(this);
		}//end Clone

		#endregion

		#region private members

		private void CopyTo(SnapOnObjectsSettings destination)
		{
			destination.enabled = this.enabled;
			destination.snapRadius = this.snapRadius;			
			destination.searchRadius = this.searchRadius;

			// Existing contents are replaced, not merged.
			if(destination.snapableObjects == null)			
				destination.snapableObjects = new TypeList();
			else
				destination.snapableObjects.Clear();

			foreach(Type type in this.snapableObjects)
				destination.snapableObjects.Add(type);
		}//end CopyTo

		#endregion


	}//end class SnapOnObjectsSettings
}//end namespace 
