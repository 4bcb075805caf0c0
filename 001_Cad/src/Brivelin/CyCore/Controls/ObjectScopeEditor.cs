namespace Brivelin.CyCore.Controls
{
	#region Using directives

	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	using Infragistics.Win;
	using Infragistics.Win.UltraWinEditors;

	using Brivelin.CyCore.Collections;
	using Brivelin.CyUtil;

	#endregion Using directives

	///-------------------------------------------------------------------------------------------------
	/// <summary> Object scope editor.</summary>
	///-------------------------------------------------------------------------------------------------
	[ToolboxItem(true)]
	public class ObjectScopeEditor : UserControl
	{
		#region Fields

		private Document			document;
		private BFoil				ownerFoil;
		private ObjectScopeType		scopeType;
		/// <summary>An instance of a foil-selection-list.</summary>
		private FoilSelectionList	selectionList;
		private BaseObjectCollList	selection;
		/// <summary>
		/// Set by UpdateEditor while it writes to the child controls. Their change events would
		/// otherwise rebuild the selection from half-updated state.
		/// </summary>
		private bool				locked;
		private FoilSelectionListBox	foilSelectionListBox;
		private UltraOptionSet		optChooseTarget;
		private System.Windows.Forms.Label	lblDescription;

		private const Border3DStyle	borderStyle = Border3DStyle.Etched;

		#endregion Fields

		#region Events

		/// <summary> Event queue for all listeners interested in SelectionChanged events.</summary>
		public event EventHandler SelectionChanged;

		#endregion Events

		#region Constructors

		///---------------------------------------------------------------------------------------------
		/// <summary> Default constructor. Initializes the component.</summary>
		///---------------------------------------------------------------------------------------------
		public ObjectScopeEditor()
		{
			InitializeComponent();
		} // ObjectScopeEditor

		#endregion Constructors

		#region Overwritten methods

		///---------------------------------------------------------------------------------------------
		/// <summary>Raises the paint event.</summary>
		/// <param name = "e"> The paint event information.</param>
		///---------------------------------------------------------------------------------------------
		protected override void OnPaint(PaintEventArgs e)
		{
			// The border is drawn after the base paint so it lies on top, and it spans the whole
			// control size.
			base.OnPaint(e);
			var bounds = new Rectangle(0, 0, Size.Width, Size.Height);
			ControlPaint.DrawBorder3D(e.Graphics, bounds, borderStyle);
		} // OnPaint

		#endregion Overwritten methods

		#region Event handlers

		///---------------------------------------------------------------------------------------------
		/// <summary> Event-handler: Occurs when option changed.</summary>
		/// <param name = "sender"> Source of the event.</param>
		/// <param name = "e"> Event information.</param>
		///---------------------------------------------------------------------------------------------
		private void OnOptionChanged(object sender, EventArgs e)
		{
			if (locked)
			{
				return;
			} // if locked.
			// The option items carry DataValues 0, 1 and 2. Their order must match the
			// ObjectScopeType numbering, because both this cast and UpdateEditor convert directly.
			scopeType = (ObjectScopeType)optChooseTarget.Value;
			// The selection is rebuilt before the controls are synced, so SelectionChanged already
			// carries the new scope.
			FoilSelectionChanged();
			UpdateEditor();
		} // OnOptionChanged

		///---------------------------------------------------------------------------------------------
		/// <summary> Event-handler: Occurs when foil selection changed.</summary>
		/// <param name = "sender"> Source of the event.</param>
		/// <param name = "e"> Event information.</param>
		///---------------------------------------------------------------------------------------------
		private void OnFoilSelectionChanged(object sender, EventArgs e)
		{
			if (locked)
			{
				return;
			} // if locked.
			FoilSelectionChanged();
		} // OnFoilSelectionChanged

		#endregion Event handlers

		#region Public methods

		///---------------------------------------------------------------------------------------------
		/// <summary>Initializes the editor.</summary>
		/// <param name = "document"> The document.</param>
		/// <param name = "ownerFoil"> The owner foil.</param>
		///---------------------------------------------------------------------------------------------
		public void Initialize(Document document, BFoil ownerFoil)
		{
			if (document == null)
			{
				// Only document is checked; ownerFoil is stored as given.
				throw new BaseArgumentNullException("document");
			}
			this.document = document;
			this.ownerFoil = ownerFoil;
			// Starting scope. The Selection setter later replaces it with the list's Tag or a
			// scope inferred from the contents.
			scopeType = ObjectScopeType.OwnerFoil;
			// Initialize must run before Selection is assigned or an option changes, since both
			// use selectionList.
			selectionList = this.document.GetFoilSelectionList(false);
		} // Initialize

		#endregion Public methods

		#region Public properties

		///---------------------------------------------------------------------------------------------
		/// <summary>Gets or sets the selection.</summary>
		/// <value> The selection.</value>
		///---------------------------------------------------------------------------------------------
		[Browsable(false)]
		public BaseObjectCollList Selection
		{
			get => selection;
			set
			{
				// set selection
				selection = value;
				if (value == null)
				{
					return;
				} // if value.

				// The list instance is kept, not copied: FoilSelectionChanged clears and refills
				// this same list, so the caller's list follows every edit.
				SelectionListFromList();
				UpdateEditor();
			} // set
		} // Selection

		#endregion Public properties

		#region Private methods

		///---------------------------------------------------------------------------------------------
		/// <summary> Selection list from list.</summary>
		///---------------------------------------------------------------------------------------------
		private void SelectionListFromList()
		{
			// clear all choices
			selectionList.SetSelected(-1, false);
			// set choices listed in the underlying list.
			foreach(IBaseObject iob in selection)
			{
				// Every item in the selection must be a BFoil, otherwise this cast throws
				// InvalidCastException.
				var foil = (BFoil)iob;
				selectionList.SetSelected(foil, true);
			} // foreach foil.
			// determine the scope type
			if (selection.Tag is ObjectScopeType)
			{
				// A Tag written by FoilSelectionChanged takes precedence over inferring the scope
				// from the contents.
				scopeType = (ObjectScopeType)selection.Tag;
			} // if selection.Tag is ObjectScopeType.
			else
			{
				// Inference order: a single selected foil that is the owner gives OwnerFoil, every
				// foil selected gives AllFoils, and anything else gives ChosenFoils, including
				// none selected. With only one foil in the list, and that foil being the owner,
				// OwnerFoil wins.
				var sel = selectionList.SelectionCount;
				BFoil selectedFoil = null;
				if (sel == 1)
				{
					// look for the selected foil
					for (var i = 0; i < selectionList.Count; i++)
					{
						if (selectionList.IsSelected(i))
						{
							selectedFoil = selectionList.GetFoil(i);
							break;
						} // if selected.
					} // for each item in selection list.
				} // if selection count is 1.

				if (sel == 1 && ownerFoil == selectedFoil)
				{
					scopeType = ObjectScopeType.OwnerFoil;
				} // if selection count is 1 and owner foil.
				else if (selectionList.SelectionCount == selectionList.Count)
				{
					scopeType = ObjectScopeType.AllFoils;
				} // if all items selected.
				else
				{
					scopeType = ObjectScopeType.ChosenFoils;
				} // if chosen foils.
			} // if NOT selection.Tag is ObjectScopeType.
			// The foil list box is only editable for ChosenFoils.
			foilSelectionListBox.Enabled = scopeType == ObjectScopeType.ChosenFoils;
		} // SelectionListFromList

		///---------------------------------------------------------------------------------------------
		/// <summary> Foil selection changed.</summary>
		///---------------------------------------------------------------------------------------------
		private void FoilSelectionChanged()
		{
			// Cleared and tagged first so that SelectionListFromList and ObjectScopeSelector read
			// the scope from the Tag instead of guessing it from the contents.
			selection.Clear();
			selection.Tag = scopeType;
			switch (scopeType)
			{
				case ObjectScopeType.OwnerFoil:
					// Deselects every foil, then marks only the owner foil.
					selectionList.SetSelected(-1, false);
					selectionList.SetSelected(ownerFoil, true);
					selection.Add(ownerFoil);
					break;
				case ObjectScopeType.AllFoils:
					selectionList.SetSelected(-1, true);
					for (var i = 0; i < selectionList.Count; i++)
					{
						selection.Add(selectionList.GetFoil(i));
					} // for each foil.
					break;
				case ObjectScopeType.ChosenFoils:
					// ChosenFoils keeps whatever the list box currently has checked.
					for (var i = 0; i < selectionList.Count; i++)
					{
						if (selectionList.IsSelected(i))
						{
							selection.Add(selectionList.GetFoil(i));
						} // if selected.
					} // for each foil.
					break;
				default:
					break;
			} // switch scopeType.
			foilSelectionListBox.Enabled = scopeType == ObjectScopeType.ChosenFoils;
			SelectionChanged?.Invoke(this, null);
		} // FoilSelectionChanged

		///---------------------------------------------------------------------------------------------
		/// <summary>Updates the editor.</summary>
		///---------------------------------------------------------------------------------------------
		private void UpdateEditor()
		{
			// Assigning these properties raises ValueChanged and FoilSelectionChanged. The lock
			// makes both handlers return early, so the selection is not rebuilt by its own sync.
			locked = true;
			foilSelectionListBox.FoilSelection = selectionList;
			optChooseTarget.Value = (int)scopeType;
			locked = false;
		} // UpdateEditor

		#endregion Private methods

		#region Component designer generated code

		///---------------------------------------------------------------------------------------------
		/// <summary>Required method for Designer support - do not modify
		/// the contents of this method with the code editor.</summary>
		///---------------------------------------------------------------------------------------------
		private void InitializeComponent()
		{
			var valueListItem1 = new ValueListItem();
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(ObjectScopeEditor));
			var valueListItem2 = new ValueListItem();
			var valueListItem3 = new ValueListItem();
			this.optChooseTarget = new UltraOptionSet();
			this.lblDescription = new System.Windows.Forms.Label();
			this.foilSelectionListBox = new FoilSelectionListBox();
			((System.ComponentModel.ISupportInitialize)(this.optChooseTarget)).BeginInit();
			this.SuspendLayout();
			//
			// optChooseTarget
			//
			this.optChooseTarget.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
			valueListItem1.DataValue = 0;
			resources.ApplyResources(valueListItem1, "valueListItem1");
			valueListItem2.DataValue = 1;
			resources.ApplyResources(valueListItem2, "valueListItem2");
			valueListItem3.DataValue = 2;
			resources.ApplyResources(valueListItem3, "valueListItem3");
			this.optChooseTarget.Items.AddRange(new ValueListItem[] { valueListItem1, valueListItem2, valueListItem3 });
			this.optChooseTarget.ItemSpacingVertical = 2;
			resources.ApplyResources(this.optChooseTarget, "optChooseTarget");
			this.optChooseTarget.Name = "optChooseTarget";
			this.optChooseTarget.TextIndentation = 2;
			this.optChooseTarget.ValueChanged += new System.EventHandler(this.OnOptionChanged);
			//
			// lblDescription
			//
			resources.ApplyResources(this.lblDescription, "lblDescription");
			this.lblDescription.Name = "lblDescription";
			//
			// foilSelectionListBox
			//
			this.foilSelectionListBox.CheckOnClick = true;
			this.foilSelectionListBox.FormattingEnabled = true;
			resources.ApplyResources(this.foilSelectionListBox, "foilSelectionListBox");
			this.foilSelectionListBox.Name = "foilSelectionListBox";
			this.foilSelectionListBox.FoilSelectionChanged += new System.EventHandler(this.OnFoilSelectionChanged);
			//
			// ObjectScopeEditor
			//
			this.Controls.Add(this.foilSelectionListBox);
			this.Controls.Add(this.optChooseTarget);
			this.Controls.Add(this.lblDescription);
			this.Name = "ObjectScopeEditor";
			resources.ApplyResources(this, "$this");
			((System.ComponentModel.ISupportInitialize)(this.optChooseTarget)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		} // InitializeComponent

		#endregion Component designer generated code
	} // class ObjectScopeEditor
} // namespace Brivelin.CyCore.Controls
