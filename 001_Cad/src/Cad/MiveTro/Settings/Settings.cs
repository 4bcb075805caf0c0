/*
 * Builds a view-visibility dialog for one view manager and writes the user's choices back to it.
 * ViewVisibilitySettings takes a snapshot of the manager's excluded foils, object types and sub
 * types and puts it into two dialog data objects, ViewVisibleCategories and ViewVisibleFoils. Each
 * data object adds its own page. The pages read their data into a category tree or a checked list
 * box, and write the checked state back when asked. FinalizeUpdate then compares the edited data
 * with the snapshot, rewrites only the lists that differ, and calls AdjustVisibility once if
 * anything changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using Cad.MiveTro.Collections;
using Cad.CyCore.Controls;
using Cad.CyGUI.Base;
using Cad.CyUtil;
using Cad.CyCore;
using Application = Cad.CyCore.Application;
using Cad.CyCore.Collections;
using Cad.CyCore.Resources;

namespace Cad.MiveTro.Settings
{
	/// <summary>
	/// Holds the two visibility data objects. The foil arrays and selectableFoils share one index
	/// order, and FinalizeUpdate relies on that order.
	/// </summary>
	public class ViewVisibilitySettings : CyDialogObject
	{
		#region + Constructor
		public ViewVisibilitySettings(ViewMan viewMan)
		{
			#region check arguments

			if (viewMan == null) { throw new BaseArgumentNullException("viewMan"); }
			this.viewMan = viewMan;

			Visibility viewVisibilities = viewMan.ViewVisibilities;
			// Checked before any work, so a manager without a visibility record fails here rather
			// than inside the loops below.
			if (viewVisibilities == null) { throw new BaseNullReferenceException("ViewVisibilities"); }

			#endregion
			#region initialize foils

			// selectableFoils fixes the order of the foils. foilNames and foilVisible are sized to
			// it and filled in the same order.
			selectableFoils = viewMan.GetSelectableFoils();
			foilNames = new string[selectableFoils.Count];
			foilVisible = new bool[selectableFoils.Count];

			int foilIndex = 0;
			foreach (IBaseObject bo in selectableFoils)
			{
				BFoil foil = bo as BFoil;
				// Entries that are not BFoil keep the array defaults, a null name and false. They
				// still advance foilIndex, so positions stay aligned with selectableFoils.
				if (foil != null)
				{
					foilNames[foilIndex] = foil.NameExtended;
					// A foil counts as visible when it is not listed in ExcludedFoils.
					foilVisible[foilIndex] = !viewVisibilities.ExcludedFoils.Contains(foil);
				}

				foilIndex += 1;
			}

			#endregion
			#region initialize categories

			// Stays null when viewMan is neither ViewMan2D nor ViewMan3D. The type goes to the
			// base constructor of both data objects.
			Type viewBaseObjectType = null;
			if (viewMan is ViewMan2D) { viewBaseObjectType = typeof(BView2D); }
			if (viewMan is ViewMan3D) { viewBaseObjectType = typeof(BView3D); }

			// The constructor clones both lists, so dialog edits do not touch the manager's lists
			// before FinalizeUpdate.
			visibleCategories = new ViewVisibleCategories(
				viewBaseObjectType,
				viewVisibilities.ExcludedBaseObjectTypes,
				viewVisibilities.ExcludedSubTypes);

			#endregion
			#region initialize foils visibility values

			// The clones keep foilNames and foilVisible as the unedited snapshot. The page writes
			// into visibleFoils.FoilVisible, and FinalizeUpdate compares the two arrays; sharing
			// one array would make that comparison always equal.
			visibleFoils = new ViewVisibleFoils(
				viewBaseObjectType,
				(string[])foilNames.Clone(),
				(bool[])foilVisible.Clone());

			#endregion

			dataObjects.Add(visibleCategories);
			dataObjects.Add(visibleFoils);
		}
		#endregion

		#region + Properties

		public ViewVisibleCategories VisibleCategories { get { return visibleCategories; } }
		public ViewVisibleFoils VisibleFoils { get { return visibleFoils; } }

		#endregion

		#region + PreparePageDialog

		/// <summary>
		/// Sets the dialog title and has data and defaults events handled after the child pages,
		/// then leaves page building to the base class.
		/// </summary>
		public override IList PreparePageDialog(CyDialogPageArgs args)
		{
			((Control)args.PageDialog).Text = ResourceHelper.GetString("strViewVisibilitySettingsDialog");
			args.PageDialog.DataEventHandling = PageEventHandlingType.AfterChildPages;
			args.PageDialog.DefaultsEventHandling = PageEventHandlingType.AfterChildPages;

			return base.PreparePageDialog(args);
		}

		#endregion
		#region + FinalizeUpdate

		/// <summary>
		/// Runs base.FinalizeUpdate first. Then it checks foils, types and sub types in turn,
		/// rewriting each manager list only when it differs from the edited data.
		/// </summary>
		public override void FinalizeUpdate(bool initializeResult)
		{
			base.FinalizeUpdate(initializeResult);

			// foils

			bool updateFoils = false;

			// Stops at the first differing flag. Example: snapshot {true, false} and edited {true,
			// true} differ at index 1, so updateFoils becomes true.
			for (int i = 0; i < foilVisible.Length; i += 1)
			{
				if (foilVisible[i] != visibleFoils.FoilVisible[i])
				{
					updateFoils = true;
					break;
				}
			}

			if (updateFoils == true)
			{
				Visibility viewVisibilities = viewMan.ViewVisibilities;
				int foilIndex = 0;

				// Walks selectableFoils in the same order as FoilVisible. In the example, foil 1
				// is now visible and is removed from ExcludedFoils, while foil 0 is left as it is.
				// The Contains checks keep the list free of duplicates.
				foreach (IBaseObject bo in selectableFoils)
				{
					BaseObject foil = bo as BaseObject;
					if (visibleFoils.FoilVisible[foilIndex] == true)
					{
						if (viewVisibilities.ExcludedFoils.Contains(foil))
						{
							viewVisibilities.ExcludedFoils.Remove(foil);
						}
					}
					else
					{
						if (viewVisibilities.ExcludedFoils.Contains(foil) == false)
						{
							viewVisibilities.ExcludedFoils.Add(foil);
						}
					}

					foilIndex += 1;
				}
			}

			// categories

			bool updateTypes = false;
			// This is the manager's live list; visibleCategories.ExcludedTypes is the edited
			// clone.
			TypeList excludedTypes = viewMan.ViewVisibilities.ExcludedBaseObjectTypes;

			if (excludedTypes.Count != visibleCategories.ExcludedTypes.Count)
			{
				updateTypes = true;
			}
			else
			{
				// Compared position by position, so the same types in another order also count as
				// a change.
				for (int i = 0; i < visibleCategories.ExcludedTypes.Count; i++)
				{
					if (excludedTypes[i] != visibleCategories.ExcludedTypes[i])
					{
						updateTypes = true;
						break;
					}
				}
			}

			if (updateTypes == true)
			{
				// Rebuilt from scratch rather than merged.
				excludedTypes.Clear();

				foreach (System.Type type in visibleCategories.ExcludedTypes)
				{
					excludedTypes.Add(type);
				}
			}

			// sub types

			VisibilitySubTypeList excludedSubTypes = viewMan.ViewVisibilities.ExcludedSubTypes;
			// HasEqualFlagsSet decides whether the sub type exclusions changed. If they did, the
			// list is cleared and refilled with the edited entries themselves.
			bool updateSubTypes = !excludedSubTypes.HasEqualFlagsSet(visibleCategories.ExcludedSubTypes);

			if (updateSubTypes == true)
			{
				excludedSubTypes.Clear();

				foreach (VisibilitySubType type in visibleCategories.ExcludedSubTypes)
				{
					excludedSubTypes.Add(type);
				}
			}

			// AdjustVisibility runs at most once, and only when at least one of the three lists
			// was rewritten.
			if (updateFoils || updateTypes || updateSubTypes)
			{
				viewMan.AdjustVisibility();
			}
		}

		#endregion

		#region + Fields

		private readonly ViewMan viewMan;
		/// <summary>
		/// Same order as foilNames, foilVisible and the arrays of visibleFoils.
		/// </summary>
		private readonly BaseObjectCollList selectableFoils;

		private readonly ViewVisibleFoils visibleFoils;
		private readonly ViewVisibleCategories visibleCategories;

		// working space

		private readonly string[] foilNames;
		/// <summary>
		/// Snapshot of visibility before editing; its elements are written only in the constructor.
		/// </summary>
		private readonly bool[] foilVisible;

		#endregion
	}

	// *****************************************************************************************************************
	#region

	#region + ViewVisibleCategories

	public class ViewVisibleCategories : BaseProperties, ICyDialogPageProvider
	{
		#region + Constructor
		/// <summary>
		/// Clones both lists, so edits made through ExcludedTypes and ExcludedSubTypes stay local.
		/// categories starts empty, which makes the Categories getter fall back to
		/// Application.Categories.
		/// </summary>
		public ViewVisibleCategories(Type baseObjectType, TypeList excludedTypes, VisibilitySubTypeList excludedSubTypes)
			: base(baseObjectType, 0)
		{
			if (excludedTypes == null) { throw new BaseArgumentNullException("excludedTypes"); }
			if (excludedSubTypes == null) { throw new BaseArgumentNullException("excludedSubTypes"); }

			this.excludedTypes = (TypeList)excludedTypes.Clone();
			this.excludedSubTypes = (VisibilitySubTypeList)excludedSubTypes.Clone();
			this.categories = new Categories();
		}

		/// <summary>
		/// Copy constructor: the lists are cloned, but the categories object is shared with source.
		/// </summary>
		public ViewVisibleCategories(ViewVisibleCategories source)
			: base(source)
		{
			this.excludedTypes = (TypeList)source.excludedTypes.Clone();
			this.excludedSubTypes = (VisibilitySubTypeList)source.excludedSubTypes.Clone();
			this.categories = source.categories;
		}

		public TypeList ExcludedTypes { get { return excludedTypes; } }
		public VisibilitySubTypeList ExcludedSubTypes { get { return excludedSubTypes; } }

		#endregion

		#region + Fields

		private readonly TypeList excludedTypes;
		private readonly VisibilitySubTypeList excludedSubTypes;
		private Categories categories;

		#endregion

		#region + Categories

		/// <summary>
		/// Returns the application-wide categories when the own set has no base object categories.
		/// The setter stores any value as given.
		/// </summary>
		public Categories Categories
		{
			get
			{
				if (categories.BaseObjectCategories.Count == 0)
				{
					return Application.Categories;
				}
				else
				{
					return categories;
				}
			}
			set { categories = value; }
		}

		#endregion

		#region + CopyValuesTo

		/// <summary>
		/// Copies into an existing destination in place. Types are copied as a range, and each sub
		/// type is copied with new VisibilitySubType(type), so the destination gets separate
		/// entries. categories is shared by reference, and a destination of another type is
		/// ignored.
		/// </summary>
		public override void CopyValuesTo(CyDialogData destination)
		{
			ViewVisibleCategories vc = destination as ViewVisibleCategories;

			if (vc != null)
			{
				vc.excludedTypes.Clear();
				vc.excludedTypes.AddRange(this.excludedTypes);

				vc.excludedSubTypes.Clear();

				foreach (VisibilitySubType type in this.excludedSubTypes)
				{
					vc.excludedSubTypes.Add(new VisibilitySubType(type));
				}

				vc.categories = this.categories;
			}
		}

		#endregion
		#region + AddDialogPages

		/// <summary>
		/// Creates the categories page bound to this object and attaches it under the parent node
		/// if there is one, otherwise at the container's top level. Returns false only for null
		/// args.
		/// </summary>
		public bool AddDialogPages(CyDialogPageArgs args)
		{
			if (args == null) { return false; }

			ViewVisibleCategoriesPage page = new ViewVisibleCategoriesPage();
			page.SetDataReference(this);

			page.ListImage = ResourceHelper.LoadBitmap("imgVisibleCategories32");
			page.TreeImage = null;

			if (args.ParentPageNode != null)
			{
				args.ParentPageNode.PageNodes.Add(page);
			}
			else
			{
				args.PageContainer.PageNodes.Add(page);
			}

			return true;
		}

		#endregion
		#region + Clone

		/// <summary>
		/// Goes through the copy constructor, so the lists are cloned and the categories are
		/// shared.
		/// </summary>
		public override object Clone()
		{
			return new ViewVisibleCategories(this);
		}

		#endregion
	}

	#endregion
	#region + ViewVisibleCategoriesPage

	/// <summary>
	/// Shows the categories as a tree in which checked means visible, while the data object stores
	/// exclusions. Both directions convert between the two meanings.
	/// </summary>
	public class ViewVisibleCategoriesPage : CyUserDialogPage
	{
		public ViewVisibleCategoriesPage()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Working lists for the tree: every type or sub type of the category set, minus the
		/// excluded ones.
		/// </summary>
		private TypeList checkedTypes;
		private VisibilitySubTypeList checkedSubTypes;
		private GroupBox grpVisibleCategories;
		private CategoriesTree treeVisibleCategories;
		private System.ComponentModel.IContainer components;
		private Button btnSelectNothing;
		private Button btnInvertSelection;
		private Button btnSelectAll;

		/// <summary>
		/// Set in OnInitDialogPage. UpdateDialogData needs it to rebuild the full type list before
		/// removing the checked types.
		/// </summary>
		private Categories categories = null;

		#region + Dispose

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) { components.Dispose(); }
			base.Dispose(disposing);
		}

		#endregion

		#region + OnInitDialogPage

		protected override void OnInitDialogPage(object sender, CyInitDialogEventArgs e)
		{
			// This local holds the data object and hides the field of the same name;
			// this.categories is the category set.
			ViewVisibleCategories categories = Data as ViewVisibleCategories;

			if (categories != null)
			{
				#region + view review

				// If the data object's category set has entries, it becomes both the working set
				// and the tree's supported categories. Otherwise the application-wide set is used
				// and the tree's setting is left unchanged.
				if (categories.Categories.BaseObjectCategories.Count > 0)
				{
					this.categories = categories.Categories;
					this.treeVisibleCategories.SupportedCategories = this.categories;
				}
				else
				{
					this.categories = Application.Categories;
				}

				#endregion
			}

			// Starts from every type and sub type the set knows; the exclusions are taken out
			// below.
			this.checkedTypes = this.categories.CreateTypeList();
			this.checkedSubTypes = this.categories.CreateSubTypeList();

			// BeginTreeUpdate and EndTreeUpdate bracket the changes, and the finally block ends
			// the update even if a step throws.
			treeVisibleCategories.BeginTreeUpdate();

			try
			{
				// from basic types

				foreach (Type type in categories.ExcludedTypes)
				{
					checkedTypes.Remove(type);
				}

				treeVisibleCategories.CheckedTypes = checkedTypes;

				// from subtypes

				foreach (VisibilitySubType subType in categories.ExcludedSubTypes)
				{
					// Copies the flags of each excluded sub type onto the matching entry, then
					// applies SelectionInvert, because the tree shows checked as visible. Sub
					// types with no matching entry are skipped.
					VisibilitySubType st = checkedSubTypes.GetVisibilitySubType(subType.BaseObjectType);
					if (st != null)
					{
						st.CopyFlagValuesFrom(subType);
						st.SelectionInvert();
					}
				}

				treeVisibleCategories.CheckedSubTypes = checkedSubTypes;
			}
			finally
			{
				treeVisibleCategories.EndTreeUpdate();
			}

			base.OnInitDialogPage(sender, e);
		}

		#endregion

		#region + UpdateDialogData

		protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
		{
			// updatingDialogData guards against re-entry; a nested call returns None.
			if (updatingDialogData == true) { return UpdateDialogDataResult.None; }

			ViewVisibleCategories categories = Data as ViewVisibleCategories;
			if (categories == null) { return UpdateDialogDataResult.TypeMissmatch; }

			updatingDialogData = true;
			UpdateDialogDataResult result;

			// Reading leaves the tree as OnInitDialogPage filled it and only reports Read.
			if (updateDialogData == false)
			{
				result = UpdateDialogDataResult.Read;
			}
			else
			{
				// Writing rebuilds the exclusions as everything in the category set minus the
				// checked types. Example: set {A, B, C} with checked {A, C} gives ExcludedTypes
				// {B}.
				categories.ExcludedTypes.Clear();
				this.categories.FillTypeList(categories.ExcludedTypes);

				foreach (Type type in treeVisibleCategories.CheckedTypes)
				{
					categories.ExcludedTypes.Remove(type);
				}

				categories.ExcludedSubTypes.Clear();

				foreach (VisibilitySubType subType in treeVisibleCategories.CheckedSubTypes)
				{
					// Fully checked sub types add nothing. Any sub type with unchecked flags gets
					// a new entry with the same flag count, whose copied flags are inverted before
					// it is stored.
					if (subType.HasUncheckedFlags == true)
					{
						VisibilitySubType st = new VisibilitySubType(subType.BaseObjectType, subType.Flags.Length);
						st.CopyFlagValuesFrom(subType);
						st.SelectionInvert();

						categories.ExcludedSubTypes.Add(st);
					}
				}

				result = UpdateDialogDataResult.Updated;
			}
			updatingDialogData = false;

			return result;
		}

		#endregion

		#region + InitializeComponent

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewVisibleCategoriesPage));
			grpVisibleCategories = new System.Windows.Forms.GroupBox();
			btnSelectNothing = new System.Windows.Forms.Button();
			btnInvertSelection = new System.Windows.Forms.Button();
			btnSelectAll = new System.Windows.Forms.Button();
			treeVisibleCategories = new CategoriesTree();
			grpVisibleCategories.SuspendLayout();
			((ISupportInitialize)(this)).BeginInit();
			SuspendLayout();
			// 
			// grpVisibleCategories
			// 
			resources.ApplyResources(grpVisibleCategories, "grpVisibleCategories");
			grpVisibleCategories.Controls.Add(btnSelectNothing);
			grpVisibleCategories.Controls.Add(btnInvertSelection);
			grpVisibleCategories.Controls.Add(btnSelectAll);
			grpVisibleCategories.Controls.Add(treeVisibleCategories);
			grpVisibleCategories.Name = "grpVisibleCategories";
			grpVisibleCategories.TabStop = false;
			// 
			// btnSelectNothing
			// 
			resources.ApplyResources(btnSelectNothing, "btnSelectNothing");
			btnSelectNothing.Name = "btnSelectNothing";
			btnSelectNothing.Click += new System.EventHandler(btnSelectNothing_Click);
			// 
			// btnInvertSelection
			// 
			resources.ApplyResources(btnInvertSelection, "btnInvertSelection");
			btnInvertSelection.Name = "btnInvertSelection";
			btnInvertSelection.Click += new System.EventHandler(btnInvertSelection_Click);
			// 
			// btnSelectAll
			// 
			resources.ApplyResources(btnSelectAll, "btnSelectAll");
			btnSelectAll.Name = "btnSelectAll";
			btnSelectAll.Click += new System.EventHandler(btnSelectAll_Click);
			// 
			// treeVisibleCategories
			// 
			resources.ApplyResources(treeVisibleCategories, "treeVisibleCategories");
			treeVisibleCategories.ExtendedCheckBoxes = true;
			treeVisibleCategories.Name = "treeVisibleCategories";
			treeVisibleCategories.ShowVisibilitySubTypes = true;
			// 
			// ViewVisibleCategoriesPage
			// 
			Controls.Add(grpVisibleCategories);
			Name = "ViewVisibleCategoriesPage";
			resources.ApplyResources(this, "$this");
			grpVisibleCategories.ResumeLayout(false);
			((ISupportInitialize)(this)).EndInit();
			ResumeLayout(false);
		}

		#endregion

		/// <summary>
		/// The three selection buttons act directly on the tree.
		/// </summary>
		private void btnSelectAll_Click(object sender, System.EventArgs e)
		{
			treeVisibleCategories.SelectAll();
		}

		private void btnSelectNothing_Click(object sender, System.EventArgs e)
		{
			treeVisibleCategories.SelectNone();
		}

		private void btnInvertSelection_Click(object sender, System.EventArgs e)
		{
			treeVisibleCategories.SelectionInvert();
		}
	}

	#endregion

	#region + ViewVisibleFoils

	public class ViewVisibleFoils : BaseProperties, ICyDialogPageProvider
	{
		private readonly string[] indexedFoilNames;
		private readonly bool[] indexedFoilVisible;

		#region + Constructor

		/// <summary>
		/// Stores both arrays as given, without copying. They must be non-null and of equal length,
		/// so index i pairs a name with its visibility.
		/// </summary>
		public ViewVisibleFoils(Type baseObjectType, string[] indexedFoilName, bool[] indexedFoilVisible)
			: base(baseObjectType, 0)
		{
			if (indexedFoilName == null) { throw new BaseArgumentNullException(); }
			if (indexedFoilVisible == null) { throw new BaseArgumentNullException(); }
			if (indexedFoilName.Length != indexedFoilVisible.Length) { throw new BaseInvalidOperationException("indexedFoilName <--> indexedFoilVisible; array length missmatch"); }

			this.indexedFoilNames = indexedFoilName;
			this.indexedFoilVisible = indexedFoilVisible;
		}

		/// <summary>
		/// Names are shared with source, while the visibility flags are copied into a new array, so
		/// a clone can be edited on its own.
		/// </summary>
		public ViewVisibleFoils(ViewVisibleFoils source)
			: base(source)
		{
			this.indexedFoilNames = source.indexedFoilNames;

			this.indexedFoilVisible = new bool[source.indexedFoilVisible.Length];
			source.indexedFoilVisible.CopyTo(this.indexedFoilVisible, 0);
		}

		#endregion

		#region + Properties

		public string[] FoilNames { get { return indexedFoilNames; } }
		public bool[] FoilVisible { get { return indexedFoilVisible; } }

		#endregion

		#region + CopyValuesTo

		public override void CopyValuesTo(CyDialogData destination)
		{
			ViewVisibleFoils vf = destination as ViewVisibleFoils;
			if (vf != null)
			{
				// Copies the flags into the destination's existing array from index 0;
				// Array.CopyTo throws if that array is shorter than this one.
				this.indexedFoilVisible.CopyTo(vf.indexedFoilVisible, 0);
			}
		}

		#endregion
		#region + AddDialogPages

		/// <summary>
		/// Same page attachment as the categories provider, but with the foils page.
		/// </summary>
		public bool AddDialogPages(CyDialogPageArgs args)
		{
			if (args == null) { return false; }

			ViewVisibleFoilsPage page = new ViewVisibleFoilsPage();
			page.SetDataReference(this);

			page.ListImage = ResourceHelper.LoadBitmap("imgVisibleFoils32");
			page.TreeImage = null;

			if (args.ParentPageNode != null)
			{
				args.ParentPageNode.PageNodes.Add(page);
			}
			else
			{
				args.PageContainer.PageNodes.Add(page);
			}

			return true;
		}

		#endregion
		#region + Clone

		public override object Clone()
		{
			return new ViewVisibleFoils(this);
		}

		#endregion
	}

	#endregion
	#region + ViewVisibleFoilsPage

	public class ViewVisibleFoilsPage : CyUserDialogPage
	{
		private System.ComponentModel.IContainer components;
		private Infragistics.Win.Misc.UltraGroupBox grpVisibleFoils;
		private Infragistics.Win.Misc.UltraButton btnSelectNothing;
		private Infragistics.Win.Misc.UltraButton btnInvertSelection;
		private CheckedListBox lbVisibleFoils;
		private Infragistics.Win.Misc.UltraButton btnSelectAll;
		/// <summary>
		/// Set while code changes check states, so lbVisibleFoils_ItemCheck ignores those changes
		/// and does not raise a page change for each item.
		/// </summary>
		private bool updatingItemCheck;

		#region + Constructor

		public ViewVisibleFoilsPage()
		{
			InitializeComponent();
		}

		#endregion

		#region + Components

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) { components.Dispose(); }
			base.Dispose(disposing);
		}

		#endregion
		#region + UpdateDialog

		protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
		{
			if (updatingDialogData == true) { return UpdateDialogDataResult.None; }

			ViewVisibleFoils viewVisibility = Data as ViewVisibleFoils;
			if (viewVisibility == null) { return UpdateDialogDataResult.TypeMissmatch; }

			updatingDialogData = true;
			UpdateDialogDataResult result;

			// Read direction: adds one list item per foil with its visibility as the check state,
			// so item i stays paired with FoilVisible[i].
			if (updateDialogData == false)
			{
				updatingItemCheck = true;

				for (int i = 0; i < viewVisibility.FoilNames.Length; i++)
				{
					lbVisibleFoils.Items.Add(viewVisibility.FoilNames[i], viewVisibility.FoilVisible[i]);
				}

				updatingItemCheck = false;
				result = UpdateDialogDataResult.Updated;
			}
			else
			{
				// Write direction copies each item's check state back by index.
				for (int i = 0; i < lbVisibleFoils.Items.Count; i++)
				{
					viewVisibility.FoilVisible[i] = lbVisibleFoils.GetItemChecked(i);
				}

				result = UpdateDialogDataResult.Read;
			}

			updatingDialogData = false;
			return result;
		}

		#endregion

		#region + Initialize Components

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewVisibleFoilsPage));
			grpVisibleFoils = new Infragistics.Win.Misc.UltraGroupBox();
			lbVisibleFoils = new CheckedListBox();
			btnSelectNothing = new Infragistics.Win.Misc.UltraButton();
			btnInvertSelection = new Infragistics.Win.Misc.UltraButton();
			btnSelectAll = new Infragistics.Win.Misc.UltraButton();
			((ISupportInitialize)(grpVisibleFoils)).BeginInit();
			grpVisibleFoils.SuspendLayout();
			((ISupportInitialize)(this)).BeginInit();
			SuspendLayout();
			// 
			// grpVisibleFoils
			// 
			grpVisibleFoils.Controls.Add(lbVisibleFoils);
			grpVisibleFoils.Controls.Add(btnSelectNothing);
			grpVisibleFoils.Controls.Add(btnInvertSelection);
			grpVisibleFoils.Controls.Add(btnSelectAll);
			resources.ApplyResources(grpVisibleFoils, "grpVisibleFoils");
			grpVisibleFoils.Name = "grpVisibleFoils";
			// 
			// lbVisibleFoils
			// 
			lbVisibleFoils.CheckOnClick = true;
			resources.ApplyResources(lbVisibleFoils, "lbVisibleFoils");
			lbVisibleFoils.Name = "lbVisibleFoils";
			lbVisibleFoils.ItemCheck += new ItemCheckEventHandler(lbVisibleFoils_ItemCheck);
			// 
			// btnSelectNothing
			// 
			btnSelectNothing.ButtonStyle = Infragistics.Win.UIElementButtonStyle.FlatBorderless;
			resources.ApplyResources(btnSelectNothing, "btnSelectNothing");
			btnSelectNothing.Name = "btnSelectNothing";
			btnSelectNothing.Click += new System.EventHandler(btnSelectNothing_Click);
			// 
			// btnInvertSelection
			// 
			btnInvertSelection.ButtonStyle = Infragistics.Win.UIElementButtonStyle.FlatBorderless;
			resources.ApplyResources(btnInvertSelection, "btnInvertSelection");
			btnInvertSelection.Name = "btnInvertSelection";
			btnInvertSelection.Click += new System.EventHandler(btnInvertSelection_Click);
			// 
			// btnSelectAll
			// 
			btnSelectAll.ButtonStyle = Infragistics.Win.UIElementButtonStyle.FlatBorderless;
			resources.ApplyResources(btnSelectAll, "btnSelectAll");
			btnSelectAll.Name = "btnSelectAll";
			btnSelectAll.Click += new System.EventHandler(btnSelectAll_Click);
			// 
			// ViewVisibleFoilsPage
			// 
			Controls.Add(grpVisibleFoils);
			Name = "ViewVisibleFoilsPage";
			resources.ApplyResources(this, "$this");
			((ISupportInitialize)(grpVisibleFoils)).EndInit();
			grpVisibleFoils.ResumeLayout(false);
			((ISupportInitialize)(this)).EndInit();
			ResumeLayout(false);
		}

		#endregion

		/// <summary>
		/// Checks every item with the guard set, then raises a single page-changed notification.
		/// </summary>
		private void btnSelectAll_Click(object sender, EventArgs e)
		{
			updatingItemCheck = true;

			for (int i = 0; i < lbVisibleFoils.Items.Count; i++)
			{
				lbVisibleFoils.SetItemChecked(i, true);
			}
			updatingItemCheck = false;
			OnDialogPageChanged(this, null);
		}

		private void btnSelectNothing_Click(object sender, EventArgs e)
		{
			updatingItemCheck = true;
			for (int i = 0; i < lbVisibleFoils.Items.Count; i++)
			{
				lbVisibleFoils.SetItemChecked(i, false);
			}
			updatingItemCheck = false;
			OnDialogPageChanged(this, null);
		}

		/// <summary>
		/// Flips each item's state. Example: {true, false, true} becomes {false, true, false},
		/// followed by one notification.
		/// </summary>
		private void btnInvertSelection_Click(object sender, EventArgs e)
		{
			updatingItemCheck = true;
			for (int i = 0; i < lbVisibleFoils.Items.Count; i++)
			{
				if (lbVisibleFoils.GetItemChecked(i) == true)
				{
					lbVisibleFoils.SetItemChecked(i, false);
				}
				else
				{
					lbVisibleFoils.SetItemChecked(i, true);
				}
			}
			updatingItemCheck = false;
			OnDialogPageChanged(this, null);
		}

		/// <summary>
		/// Handles user clicks by applying e.NewValue with the guard set, then notifying the dialog
		/// once. The guard also stops the nested ItemCheck raised by SetItemChecked from recursing.
		/// </summary>
		private void lbVisibleFoils_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			if (updatingItemCheck == true) { return; }

			updatingItemCheck = true;
			lbVisibleFoils.SetItemChecked(e.Index, (e.NewValue == CheckState.Checked));
			updatingItemCheck = false;
			OnDialogPageChanged(this, null);
		}
	}

	#endregion
}
#endregion
