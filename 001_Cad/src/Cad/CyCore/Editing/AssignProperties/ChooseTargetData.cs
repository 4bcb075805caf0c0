using System;
using Cad.CyUtil;
using Cad.CyCore;
using Cad.CyCore.Collections;
using Cad.CyGUI.Base;

namespace Cad.CyCore.Editing.AssignProperties
{
	/// <summary>
	/// This class holds the extra data which is required for "Assign properties" wizard dialog.
	/// </summary>
	public class ChooseTargetData : CyDialogData, ICyWizardPageProvider
	{
		/// <summary>
		/// Specifies where target objects are searched for.
		/// </summary>
		public enum ChooseTargetType
		{
			/// <summary>
			/// The order matters: ChooseTargetPage casts the option set values 0 to 3 straight to
			/// this enum.
			/// </summary>
			ActiveFoil,
			AllFoils,
			ChosenFoils,
			SelectObjects,
		}

		private ChooseTargetType chooseTargetType = ChooseTargetType.ActiveFoil;
		private FoilSelectionList foilSelection;
		private BaseObjectCollList targetObjects;
		/// <summary>
		/// Null unless the source object implements IChooseTargetOptionsProvider. Being readonly,
		/// it is only ever updated in place by CopyValuesTo.
		/// </summary>
		private readonly CyDialogData optionsData;
		private bool destroyAfterActivate = false;

		#region Constructor

		/// <summary>
		/// Constructs an instance of ChooseTargetData.
		/// </summary>
		/// <param name="sourceObject"><see cref="IBaseObject">Base object</see> which serves as source of property values.</param>
		public ChooseTargetData(IBaseObject sourceObject)
		{
			chooseTargetType = ChooseTargetType.ActiveFoil;
			// Without a document the foil list is empty, so ChosenFoils collects nothing.
			if (sourceObject != null && sourceObject.Document != null)
				foilSelection = sourceObject.Document.GetFoilSelectionList(true);
			else
				foilSelection = new FoilSelectionList();

			targetObjects = new BaseObjectCollList();

			// Query the source object if it creates an special control inheriting CyDialogData.
			IChooseTargetOptionsProvider chooseTargetSourceObject = sourceObject as IChooseTargetOptionsProvider;
			if (chooseTargetSourceObject != null)
				optionsData = chooseTargetSourceObject.CreateOptionsData();
		}

		/// <summary>
		/// Clone constructor.
		/// </summary>
		/// <param name="source"></param>
		public ChooseTargetData(ChooseTargetData source)
			: base(source)
		{
			chooseTargetType = source.chooseTargetType;
			foilSelection = new FoilSelectionList(source.foilSelection);
			targetObjects = source.targetObjects.Clone() as BaseObjectCollList;
			optionsData = source.optionsData != null ? source.optionsData.Clone() as CyDialogData : null;
		}

		#endregion
		#region Properties

		/// <summary>
		/// Gets or sets the scope in which target objects are searched for.
		/// </summary>
		public ChooseTargetType TargetType
		{
			get { return chooseTargetType; }
			set { chooseTargetType = value; }
		}

		/// <summary>
		/// Gets the list of foils which can be chosen.
		/// </summary>
		public FoilSelectionList FoilSelection
		{
			get { return foilSelection; }
		}

		/// <summary>
		/// Gets the object list with target objects.
		/// </summary>
		public BaseObjectCollList TargetObjects
		{
			get { return targetObjects; }
		}

		/// <summary>
		/// Gets the data object for optional control which can be added by source object.
		/// </summary>
		public CyDialogData OptionsData
		{
			get { return optionsData; }
		}

		internal ChooseSourcePropsData ChooseSourcePropsData
		{
			get { return GetChooseSourcePropsData(); }
		}

		/// <summary>
		/// Set when the user leaves through the "Select objects" button. ChooseTargetPage then
		/// skips target collection on finish.
		/// </summary>
		internal bool DestroyAfterActivate
		{
			get { return destroyAfterActivate; }
			set { destroyAfterActivate = value; }
		}
		#endregion
		#region Public Methods

		/// <summary>
		/// Collects target objects in <see cref="TargetType"/>.
		/// </summary>
		public bool CollectTargetObjects()
		{
			// Returns false without a source object. SelectObjects has no case in the switch, so
			// the picked list is kept and only goes through the post-processing below.
			ChooseSourcePropsData sourcePropData = GetChooseSourcePropsData();
			if (sourcePropData == null || sourcePropData.SourceObject == null)
				return false;
			Type sourceType = sourcePropData.SourceObject.GetType();

			switch (chooseTargetType)
			{
				case ChooseTargetType.ActiveFoil:
					{
						targetObjects.Clear();
						// ActiveFoil may be null. CollectChildObjects then adds nothing.
						BFoil foil = Application.ActiveFoil;
						CollectChildObjects(foil, sourceType);
					}
					break;

				case ChooseTargetType.AllFoils:
					{
						targetObjects.Clear();
						Document doc = Application.ActiveDocument;
						if (doc != null)
						{
							foreach (IBaseObject o in doc.DocumentGroup.BaseObjectList)
							{
								BFoil foil = o as BFoil;
								// Foils that are not selectable are skipped, except views, which
								// always count.
								if (foil != null && (foil.IsSelectable || foil is BView))
									CollectChildObjects(foil, sourceType);
							}
						}
					}
					break;

				case ChooseTargetType.ChosenFoils:
					{
						targetObjects.Clear();
						for (int i = 0; i < foilSelection.Count; ++i)
						{
							if (foilSelection.IsSelected(i))
								CollectChildObjects(foilSelection.GetFoil(i), sourceType);
						}
					}
					break;
			}

			// The source is never its own target.
			if (targetObjects.Contains(sourcePropData.SourceObject))
				targetObjects.Remove(sourcePropData.SourceObject);

			BaseObjectCollList removeList = null;
			// Replacements are made in place at index i so the loop indices stay valid. Removals
			// are deferred to removeList because removing now would shift the indices.
			for (int i = 0; i < targetObjects.Count; ++i)
			{
				ICyDialogFellowObject fellow = targetObjects[i] as ICyDialogFellowObject;
				if (fellow != null && fellow.ParentDialogObject != null)
				{
					IBaseObject dialogObject = fellow.ParentDialogObject as IBaseObject;
					if (dialogObject == null)
						continue;

					// The fellow is dropped when its parent dialog object is already a target.
					// Otherwise the parent replaces it, but only if the parent matches the source
					// type.
					if (targetObjects.Contains(dialogObject))
					{
						if (removeList == null)
							removeList = new BaseObjectCollList();
						removeList.Add(fellow as IBaseObject);
					}
					else
					{
						// Get the type of the parent object and check if this type is derived from the source object type.
						Type dialogObjType = dialogObject.GetType();
						if (dialogObjType.Equals(sourceType) || dialogObjType.IsSubclassOf(sourceType))
							targetObjects[i] = dialogObject;
					}
				}

				// Get the type of the object and check if this object is a child object of some object
				// which has object type counterpart.
				IChildObject child = targetObjects[i] as IChildObject;
				// InternalDict maps a child object type to its parent type. A child whose parent
				// has exactly that type is replaced by the parent, or dropped when the parent is
				// already listed. targetObjects[i] is read again, so this also applies to an
				// object that was just replaced above.
				if (child != null && child.Parent != null)
				{
					Type childType = targetObjects[i].GetType();
					if (Application.InternalDict.ContainsKey(childType))
					{
						//get parent type from object type
						Type parentType = Application.InternalDict[childType];
						IBaseObject parent = child.Parent;
						if (parent != null && parent.GetType() == parentType)
						{
							if (targetObjects.Contains(parent))
							{
								if (removeList == null)
									removeList = new BaseObjectCollList();
								removeList.Add(child);
							}
							else
								targetObjects[i] = parent;
						}
					}
				}
			}

			if (removeList != null)
			{
				foreach (IBaseObject o in removeList)
					targetObjects.Remove(o);
			}

			// The provider filters last, after all replacements and removals, using the current
			// options data.
			IChooseTargetOptionsProvider chooseTargetSourceObject = sourcePropData.SourceObject as IChooseTargetOptionsProvider;
			if (chooseTargetSourceObject != null)
				chooseTargetSourceObject.FilterTargetObjects(targetObjects, optionsData);

			return targetObjects.Count > 0;
		}

		/// <summary>
		/// Copies the value of this instance to specified destination.
		/// </summary>
		/// <param name="destination">
		/// An <b>CyDialogData</b> object (or derived from it...) that should receive the values.
		/// Destination must not be null.
		/// </param>
		/// <exception cref="BaseArgumentNullException">BaseArgumentNullException is thrown
		/// when specified destination is <b>null</b>.</exception>
		/// <exception cref="BaseArgumentException">BaseArgumentException is thrown when parameter 'destination'
		/// has not type <b>ChooseTargetData</b>.
		/// (This may be caused by constructing incorrectly copy constructors.)</exception>
		public override void CopyValuesTo(CyDialogData destination)
		{
			if (destination == null)
				throw new BaseArgumentNullException("destination");
			// This has nothing to do if the references are the same.
			else if (destination == this)
				return;

			ChooseTargetData target = destination as ChooseTargetData;
			if (target == null)
				throw new BaseArgumentException("Parameter has not type 'ChooseTargetData'.", "destination");

			target.chooseTargetType = chooseTargetType;
			target.foilSelection = new FoilSelectionList(foilSelection);
			target.targetObjects = targetObjects.Clone() as BaseObjectCollList;

			// optionsData is readonly, so values are copied into the destination's existing
			// instance, and only when both sides have one.
			if (optionsData != null && target.optionsData != null)
				target.optionsData.CopyValuesFrom(optionsData);

			target.destroyAfterActivate = destroyAfterActivate;
		}

		#endregion
		#region ICyWizardPageProvider Members

		/// <summary>
		/// Adds the <see cref="ChooseTargetPage">ChooseTargetPage</see> to the wizard dialog.
		/// </summary>
		/// <param name="args">Arguments for IWizardPage.AddWizardPages.</param>
		/// <returns>True if successful, else false.</returns>
		public bool AddWizardPages(CyWizardPageArgs args)
		{
			if (args == null)
				return false;

			ChooseTargetPage page = new ChooseTargetPage();
			page.SetDataReference(this);
			args.WizardDialog.AddWizardPage(page);

			return true;
		}

		#endregion
		#region ICloneable Members

		public override object Clone()
		{
			return new ChooseTargetData(this);
		}
		#endregion
		#region Private Methods

		/// <summary>
		/// Returns the first ChooseSourcePropsData among the dialog's data objects, or null if
		/// there is none.
		/// </summary>
		private ChooseSourcePropsData GetChooseSourcePropsData()
		{
			if (DialogDataObjects != null)
			{
				foreach (object o in DialogDataObjects)
				{
					if (o is ChooseSourcePropsData)
						return o as ChooseSourcePropsData;
				}
			}
			return null;
		}

		/// <summary>
		/// Helper method which collects target objects.
		/// </summary>
		private void CollectChildObjects(BFoil foil, Type sourceType)
		{
			if (foil != null)
			{
				foreach (IBaseObject bo in foil.BaseObjectList)
				{
					Type objType = bo.GetType();
					// Exact type or subclass only. Interfaces are not matched.
					if (objType.Equals(sourceType) || objType.IsSubclassOf(sourceType))
						targetObjects.Add(bo);
				}
			}
		}
		#endregion

	}
}
