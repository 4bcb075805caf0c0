using System;
using System.Collections.Generic;
using System.Resources;
using Brivelin.CyCore.Collections;
using Brivelin.CyGUI.Base;
using Brivelin.CyUtil;

namespace Brivelin.CyCore.Editing.Wizards
{
	/// <summary>
	/// Wizard dialog data for choosing an object sequence.
	/// </summary>
	public class ChooseScopeData : CyDialogData, ICyWizardPageProvider
	{
		#region Construction / Destruction

		/// <summary>
		/// Creates and initializes a new instance of <see cref="ChooseScopeData"/>.
		/// </summary>
		/// <param name="doc">The parent <see cref="Document"/>.</param>
		public ChooseScopeData(Document doc)
		{
			// The scope starts at the active foil. Without a document, the foil selection is an
			// empty list.
			document = doc;
			scopeType = ChooseScopeType.ActiveFoil;
			if (doc != null)
			{
				foilSelection = doc.GetFoilSelectionList(true);
			}
			else
			{
				foilSelection = new FoilSelectionList();
			}
			resultingObjects = new BaseObjectCollList();
		}

		/// <summary>
		/// Creates and initializes a new instance of <see cref="ChooseScopeData "/>.
		/// </summary>
		/// <param name="source">The source <see cref="ChooseScopeData "/> to copy from.</param>
		public ChooseScopeData(ChooseScopeData source) : base(source)
		{
			// The document is shared, while the foil selection and the result list are copied.
			document = source.document;
			scopeType = source.scopeType;
			foilSelection = new FoilSelectionList(source.foilSelection);
			resultingObjects = source.resultingObjects.Clone() as BaseObjectCollList;
		}
		#endregion Construction / Destruction

		#region Public Properties
		/// <summary>
		/// Gets the parent <see cref="Document"/>.
		/// </summary>
		public Document Document
		{
			get { return document; }
		}

		/// <summary>
		/// Enumerates the different <see cref="ChooseScopeType"/>.
		/// </summary>
		public enum ChooseScopeType
		{
			/// <summary>
			/// The active foil is considered.
			/// </summary>
			ActiveFoil,
			/// <summary>
			/// All foils are considered.
			/// </summary>
			AllFoils,
			/// <summary>
			/// Only chosen foils are considered.
			/// </summary>
			ChosenFoils
		}

		/// <summary>
		/// Gets or sets the <see cref="ChooseScopeType"/> considered.
		/// </summary>
		public ChooseScopeType ScopeType
		{
			get { return scopeType; }
			set { scopeType = value; }
		}

		/// <summary>
		/// Gets the <see cref="FoilSelectionList"/> for the <see cref="ChooseScopeType.ChosenFoils"/>.
		/// </summary>
		public FoilSelectionList FoilSelection
		{
			get { return foilSelection; }
		}

		/// <summary>
		/// Gets the resulting <see cref="IBaseObject"/>s of the selected <see cref="ChooseScopeType"/>.
		/// </summary>
		public BaseObjectCollList ResultingObjects
		{
			get { return resultingObjects; }
		}
		#endregion Public Properties

		#region Public Methods

		/// <summary>
		/// Collects the resulting objects and stores them into the data.
		/// </summary>
		/// <returns><b>true</b> if succeded, otherwise <b>false</b>.</returns>
		public bool CollectResultingObjects()
		{
			// The result is cleared first, so a false return always leaves an empty result.
			resultingObjects.Clear();
			// The object types come from the first ChooseTypeData among the dialog data objects.
			// Without one, nothing is collected.
			ChooseTypeData typeData = GetChooseTypeData();
			if (typeData == null)
				return false;

			ObjectTypeFilter typeFilter = new ObjectTypeFilter(typeData.ObjectTypes);
			switch (scopeType)
			{
				case ChooseScopeType.AllFoils:
				{
					resultingObjects.Clear();
					if (document != null)
					{
						foreach (IBaseObject obj in document.DocumentGroup.BaseObjectList)
						{
							// The cast requires every top-level item to be a BaseObject. Items
							// that are not foils are skipped.
							BFoil foil = (BaseObject)obj as BFoil;
							if (foil != null)
							{
								// Views are included even when they are not selectable. Other
								// foils must be selectable.
								if (foil.IsSelectable || foil is BView)
								{
									FillObjects(foil, typeFilter, resultingObjects);
								}
							}
						}
					}
					break;
				}

				case ChooseScopeType.ChosenFoils:
				{
					resultingObjects.Clear();
					for (int i = 0; i < foilSelection.Count; i++)
					{
						if (foilSelection.IsSelected(i))
						{
							FillObjects(foilSelection.GetFoil(i), typeFilter, resultingObjects);
						}
					}
					break;
				}

				case ChooseScopeType.ActiveFoil:
				// Unknown scope values fall back to the active foil.
				default:
				{
					resultingObjects.Clear();
					FillObjects(Application.ActiveFoil, typeFilter, resultingObjects);
					break;
				}
			}

			// filter the depenedents
			BaseObjectCollList depending = null;
			// Dependent fellow objects are folded into their parents. A fellow whose parent is
			// already in the result is dropped. A fellow whose parent is absent is replaced by
			// that parent. Example: [C1, C2], both children of P with P absent, becomes [P, C2]
			// and then [P].
			for (int i = 0; i < resultingObjects.Count; i++)
			{
				ICyDialogFellowObject fellow = resultingObjects[i] as ICyDialogFellowObject;
				if (fellow != null && fellow.ParentDialogObject != null)
				{
					IBaseObject parentObject = fellow.ParentDialogObject as IBaseObject;
					if (parentObject != null)
					{
						if (resultingObjects.Contains(parentObject))
						{
							if (depending == null)
								depending = new BaseObjectCollList();

							depending.Add(fellow as IBaseObject);
						}
						else
						{
							resultingObjects[i] = parentObject;
						}
					}
				}
			}
			// Removal waits until after the loop so the indices stay valid while it runs.
			if (depending != null)
			{
				foreach (IBaseObject obj in depending)
				{
					resultingObjects.Remove(obj);
				}
			}

			return (resultingObjects.Count > 0);
		}

		/// <summary>
		/// A null filter accepts every object on the foil.
		/// </summary>
		private static void FillObjects(BFoil foil, ObjectTypeFilter typeFilter, BaseObjectCollList collection)
		{
			foreach (IBaseObject obj in foil.BaseObjectList)
			{
				BaseObject curObject = (BaseObject)obj;
				if (typeFilter != null)
				{
					if (typeFilter.Matches(curObject))
					{
						collection.Add(curObject);
					}
				}
				else
				{
					collection.Add(curObject);
				}
			}
		}
		#endregion Public Methods

		#region ICopyable Members

		/// <summary>
		/// Copies the values of this instance to another ChooseScopeData.
		/// </summary>
		/// <param name="destination">The ChooseScopeData to copy the values to.</param>
		/// <exception cref="BaseArgumentNullException">Thrown if the <paramref name="destination"/> is a null reference.</exception>
		/// <exception cref="BaseArgumentException">Thrown if the <paramref name="destination"/> is not of type ChooseScopeData.</exception>
		public override void CopyValuesTo(CyDialogData destination)
		{
			if (destination == null)
				throw new BaseArgumentNullException("destination");

			if (destination == this)
				return;

			ChooseScopeData cbDest = destination as ChooseScopeData;
			if (!(destination is ChooseScopeData))
				throw new BaseArgumentException("Parameter has not type 'ChooseScopeData'.", "destination");

			// This follows the same rules as the copy constructor: the document is shared and both
			// lists are copied.
			cbDest.document = document;
			cbDest.scopeType = scopeType;
			cbDest.foilSelection = new FoilSelectionList(foilSelection);
			cbDest.resultingObjects = resultingObjects.Clone() as BaseObjectCollList;
		}
		#endregion ICopyable Members

		#region IWizardPageProvider Members

        /// <inheritdoc cref="ICyWizardPageProvider.AddWizardPages"/>
        public bool AddWizardPages(CyWizardPageArgs args)
        {
            // A null args adds no page and reports false.
            if (args == null)
                return false;

            ChooseScopePage page = new ChooseScopePage();
            page.SetDataReference(this);
            args.WizardDialog.AddWizardPage(page);
            return true;
        }
        #endregion IWizardPageProvider Members

		#region ICloneable
		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns>A new object that is a copy of this instance.</returns>
		public override object Clone()
		{
			return new ChooseScopeData(this);
		}
		#endregion ICloneable

		#region Private Methods

		private ChooseTypeData GetChooseTypeData()
		{
			if (DialogDataObjects != null)
			{
				foreach (object obj in DialogDataObjects)
				{
					if (obj is ChooseTypeData)
					{
						return obj as ChooseTypeData;
					}
				}
			}
			return null;
		}
		#endregion Private Methods

		#region Fields

		private Document document;
		private ChooseScopeType scopeType;
		private FoilSelectionList foilSelection;
		private BaseObjectCollList resultingObjects;
		#endregion Fields
	}
}
