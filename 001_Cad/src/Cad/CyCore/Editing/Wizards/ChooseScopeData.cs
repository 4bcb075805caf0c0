using System;
using System.ComponentModel.Design.Serialization;
using Cad.CyCore.Collections;
using Cad.CyGUI.Base;
using Cad.CyUtil;

namespace Cad.CyCore.Editing.Wizards
{
	/// <summary>
	/// Defines the wizard data for scope selection.
	/// </summary>
	public class ChooseScopeData : CyDialogData, ICyWizardPageProvider
	{
		#region Data fields

		private Document document;

		private ChooseScopeType chooseScopeType;

		private FoilSelectionList foils;

		private BaseObjectCollList resultingObjects;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="T:ChooseScopeData"/> class.
		/// </summary>
		public ChooseScopeData(Document doc)
		{
			// doc may be null. In that case the foil selection is empty and AllFoils collects
			// nothing.
			this.document = doc;

			this.chooseScopeType = ChooseScopeData.ChooseScopeType.ActiveFoil;
			if (doc != null)
				this.foils = doc.GetFoilSelectionList(true);
			else
				this.foils = new FoilSelectionList();

			this.resultingObjects = new BaseObjectCollList();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:ChooseScopeData"/> class.
		/// </summary>
		/// <param name="source">Source data.</param>
		public ChooseScopeData(ChooseScopeData source)
			: base(source)
		{
			// The foil selection and the results are copied so that edits to the copy do not reach
			// the source. The document is shared.
			this.document = source.document;
			this.chooseScopeType = source.chooseScopeType;
			this.foils = new FoilSelectionList(source.foils);
			this.resultingObjects = source.resultingObjects.Clone() as BaseObjectCollList;
		}

		#region Public properties

		/// <summary>
		/// Provides the document.
		/// </summary>
		public Document Document
		{
			get { return this.document; }
		}

		/// <summary>
		/// Provides access to the <see cref="T:ChooseScopeType"/> value.
		/// </summary>
		public ChooseScopeType ScopeType
		{
			get { return this.chooseScopeType; }
			set { this.chooseScopeType = value; }
		}

		/// <summary>
		/// Provides a list containing the selection states.
		/// </summary>
		public FoilSelectionList FoilSelection
		{
			get { return this.foils; }
		}

		/// <summary>
		/// Provides a list containing the resulting objects.
		/// </summary>
		public BaseObjectCollList ResultingObjects
		{
			get { return this.resultingObjects; }
		}

		#endregion

		/// <summary>
		/// Builds up the <see cref="T:ResultingObjects"/> list.
		/// </summary>
		/// <returns>Indicates success.</returns>
		public Boolean CollectResultingObjects()
		{
			// The list is cleared first, so a missing type selection returns false with no stale
			// results.
			this.resultingObjects.Clear();
			// A ChooseTypeData must be among DialogDataObjects; otherwise nothing is collected.
			ChooseTypeData typeData = this.FindChooseTypeData();
			if (typeData == null)
				return false;

			ObjectTypeFilter filter = new ObjectTypeFilter(typeData.ObjectTypes);

			switch (this.chooseScopeType)
			{
				// Any unknown scope value falls back to the active foil.
				case ChooseScopeData.ChooseScopeType.ActiveFoil:
				default:
					#region ActiveFoil

					this.resultingObjects.Clear();
					// The active foil is taken from Application, not from this document.
					AddBaseObjectsFromFoil(Application.ActiveFoil, filter, this.resultingObjects);

					#endregion

					break;
				case ChooseScopeData.ChooseScopeType.AllFoils:
					#region AllFoils

					this.resultingObjects.Clear();
					if (this.document == null)
						break;
					foreach (IBaseObject baseObject in this.document.DocumentGroup.BaseObjectList)
					{
						BaseObject obj = baseObject as BaseObject;
						if (obj != null)
						{
							BFoil foil = obj as BFoil;
							if (foil != null)
							{
								// Only selectable foils are used here, except that views are
								// included whether or not they are selectable.
								if ((foil.IsSelectable) || (foil is BView))
								{
									AddBaseObjectsFromFoil(foil, filter, this.resultingObjects);
								}
							}
						}
					}

					#endregion

					break;
				case ChooseScopeData.ChooseScopeType.ChosenFoils:
					#region ChosenObj

					this.resultingObjects.Clear();
					// The indices follow the order of the foil selection list.
					for (Int32 i = 0; i < this.foils.Count; i++)
					{
						if (this.foils.IsSelected(i))
						{
							AddBaseObjectsFromFoil(this.foils.GetFoil(i), filter, this.resultingObjects);
						}
					}

					#endregion

					break;
			}

            // remove issued items of type view, that are related to selected shapes
			BaseObjectCollList viewsToRemove = null;
			// An object whose dialog parent is also in the results is dropped. Otherwise it is
			// replaced by that parent. For example, [shape S, view of S] becomes [S], and [view of
			// T] alone becomes [T]. Removal waits until after the loop so that the indices stay
			// valid.
			for (Int32 i = 0; i < this.resultingObjects.Count; i++)
			{
				ICyDialogFellowObject fellowObject = this.resultingObjects[i] as ICyDialogFellowObject;
				if ((fellowObject != null) && 
					(fellowObject.ParentDialogObject != null))
				{
					IBaseObject parentBaseObject = fellowObject.ParentDialogObject as IBaseObject;
					if (parentBaseObject != null)
					{
						if (this.resultingObjects.Contains(parentBaseObject))
						{
							if (viewsToRemove == null)
								viewsToRemove = new BaseObjectCollList();
							viewsToRemove.Add(fellowObject as IBaseObject);
						}
						else
						{
							this.resultingObjects[i] = parentBaseObject;
						}
					}
				}
			}

			if (viewsToRemove != null)
			{
				foreach (IBaseObject baseObject in viewsToRemove)
				{
					this.resultingObjects.Remove(baseObject);
				}
			}

			// Returns false when nothing matched, which the scope page reports as a warning.
			return (this.resultingObjects.Count > 0);
		}

        /// <summary>
        /// Copies the values to the specified destination object.
        /// </summary>
        /// <param name="destination">The destination object of type <see cref="T:CyDialogData"/>.</param>
        public override void CopyValuesTo(CyDialogData destination)
        {
            // Copying onto itself is a no-op. The destination gets its own copies of the foil
            // selection and the results.
            if (destination == null)
                throw new BaseArgumentNullException("destination");
            else if (destination == this)
                return;

            ChooseScopeData implDestination = destination as ChooseScopeData;
            if (implDestination == null)
                throw new BaseArgumentException("Parameter has not type 'ChooseScopeData'.", "destination");

            implDestination.document = this.document;
            implDestination.chooseScopeType = this.chooseScopeType;
            implDestination.foils = new FoilSelectionList(this.foils);
            implDestination.resultingObjects = this.resultingObjects.Clone() as BaseObjectCollList;
        }

		#region ICyWizardPageProvider Members

		/// <summary>
		/// Adds all needed wizard pages to a specified wizard dialog.
		/// </summary>
		/// <param name="args">Event argument that contain the wizard dialog.</param>
		/// <returns>Indicates success.</returns>
		public Boolean AddWizardPages(CyWizardPageArgs args)
		{
			// With null args, no page is added and the method returns false.
			if (args == null)
				return false;
			ChooseScopePage page = new ChooseScopePage();
			page.SetDataReference(this);
			args.WizardDialog.AddWizardPage(page);
			return true;
		}

		#endregion

		/// <summary>
		/// Create a copy of this instance.
		/// </summary>
		/// <returns>The copy.</returns>
		public override object Clone()
		{
			return new ChooseScopeData(this);
		}

		#region private methods

		private ChooseTypeData FindChooseTypeData()
		{
			if (base.DialogDataObjects != null)
			{
				foreach (Object o in base.DialogDataObjects)
				{
					// The first ChooseTypeData found is used.
					if (o is ChooseTypeData)
						return o as ChooseTypeData;
				}
			}
			return null;
		}

		/// <summary>
		/// A null filter adds every object of the foil.
		/// </summary>
		private static void AddBaseObjectsFromFoil(BFoil foil, ObjectTypeFilter filter, BaseObjectCollList resultList)
		{
			foreach (IBaseObject baseObject in foil.BaseObjectList)
			{
				BaseObject obj = baseObject as BaseObject;
				if (filter != null)
				{
					if (filter.Matches(obj))
					{
						resultList.Add(obj);
					}
				}
				else
				{
					resultList.Add(obj);
				}
			}
		}

		#endregion

		#region Nested enum

		/// <summary>
		/// The type of the observed scope or foil.
		/// </summary>
		public enum ChooseScopeType : int
		{
			/// <summary>
			/// All elements of the current foil.
			/// </summary>
            ActiveFoil = 0,
			/// <summary>
			/// All elements of all foils.
			/// </summary>
            AllFoils = 1,
			/// <summary>
			/// All elements of all chosen foils.
			/// </summary>
			ChosenFoils = 2,
		}

		#endregion
	}
}
