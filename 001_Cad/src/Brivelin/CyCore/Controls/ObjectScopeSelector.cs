namespace Brivelin.CyCore.Controls
{
	#region Using directives

	using System;
	using System.ComponentModel;
	using System.Windows.Forms;

	using Brivelin.CyCore.Collections;
	using Brivelin.CyGUI.Controls;
	using Brivelin.CyUtil;

	#endregion Using directives

	///-------------------------------------------------------------------------------------------------
	/// <summary> Object scope selector.</summary>
	///-------------------------------------------------------------------------------------------------
	[ToolboxItem(true)]
	public class ObjectScopeSelector : DropDownSplitButton
	{
		#region Fields

		/// <summary>
		/// Needed only to count the foils when the title has no Tag to read.
		/// </summary>
		private Document			document;
		private BFoil				baseFoil;
		private ObjectScopeEditor	edit;
		/// <summary>An instance of an object-coll-list.</summary>
		private readonly BaseObjectCollList	selection = new BaseObjectCollList();

		#endregion Fields

		#region Events

		[Description("Occurs when the user changed the values of the property 'Selection'.")]
		public event EventHandler SelectionChanged;

		#endregion Events

		#region Constructors

		///---------------------------------------------------------------------------------------------
		/// <summary> Default constructor. Initializes the component.</summary>
		///---------------------------------------------------------------------------------------------
		public ObjectScopeSelector()
		{
			InitializeComponent();
		} // ObjectScopeSelector

		#endregion Constructors

		#region Overwritten methods

		///---------------------------------------------------------------------------------------------
		/// <summary> Shows the drop down control.</summary>
		///---------------------------------------------------------------------------------------------
		protected override void ShowDropDown()
		{
			// The editor is built once, using the document and foil known at that moment.
			// Initialize calls made after the first drop-down do not reach it.
			if (controlContainer == null)
			{
				edit = new ObjectScopeEditor();
				// Initialize must have been called before the first drop-down, because the editor
				// throws on a null document.
				edit.Initialize(document, baseFoil);
				edit.KeyDown += edit_KeyDown;
				edit.SelectionChanged += ChosenTypes_Changed;
				ControlContainer = new DropDownControlContainer(edit);
			} // if NOT controlContainer.
			// The editor keeps this reference and refills it, so edits in the drop-down land
			// directly in Selection.
			edit.Selection = selection;
			base.ShowDropDown();
		} // ShowDropDown

		#endregion Overwritten methods

		#region Public methods

		///---------------------------------------------------------------------------------------------
		/// <summary>Initializes the control.</summary>
		/// <param name = "document"> The document.</param>
		/// <param name = "ownerFoil"> The foil.</param>
		///---------------------------------------------------------------------------------------------
		public void Initialize(Document document, BFoil ownerFoil)
		{
			if (document == null)
			{
				throw new BaseArgumentNullException("document");
			}
			this.document = document;
			this.baseFoil = ownerFoil;
		} // Initialize

		#endregion Public methods

		#region Public properties

		///---------------------------------------------------------------------------------------------
		/// <summary> Gets or sets the selected foils.</summary>
		/// <value> The selected foils.</value>
		///---------------------------------------------------------------------------------------------
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public BaseObjectCollList Selection
		{
			get => selection;
			set
			{
				if (value != null && !ReferenceEquals(value, selection))
				{
					selection.Clear();
					selection.AddRange(value);
					// The Tag is copied as well, so an explicitly chosen scope survives the copy.
					selection.Tag = value.Tag;
				} // if value.
				UpdateOptionTitle();
			} // set
		} // Selection

		#endregion Public properties

		#region Private methods

		///---------------------------------------------------------------------------------------------
		/// <summary> Event-handler: called when the value is changing.</summary>
		/// <param name = "obj"> The object.</param>
		/// <param name = "args"> The event args.</param>
		///---------------------------------------------------------------------------------------------
		private void ChosenTypes_Changed(object obj, EventArgs args)
		{
			UpdateOptionTitle();
			// Raised with null event args; the sender is this selector, not the editor.
			SelectionChanged?.Invoke(this, null);
		} // ChosenTypes_Changed

		///---------------------------------------------------------------------------------------------
		/// <summary> Key down.</summary>
		/// <param name = "sender"> Source of the event.</param>
		/// <param name = "e"> Key event information.</param>
		///---------------------------------------------------------------------------------------------
		private void edit_KeyDown(object sender, KeyEventArgs e)
		{
			// destroy the control when pressing 'Escape'
			if (e.KeyCode == Keys.Escape)
			{
				controlContainer.Close();
			} // if(ecape)
		} // edit_KeyDown

		///---------------------------------------------------------------------------------------------
		/// <summary> Updates option title.</summary>
		///---------------------------------------------------------------------------------------------
		private void UpdateOptionTitle()
		{
			if (selection == null)
			{
				Enabled = false;
				Text = string.Empty;
				return;
			} // if !value
			Enabled = true;
			// An explicit scope Tag wins. A value outside the three cases leaves the text
			// unchanged.
			if (selection.Tag is ObjectScopeType)
			{
				switch ((ObjectScopeType)selection.Tag)
				{
					case ObjectScopeType.OwnerFoil:
						Text = ResourceHelper.GetString("strObjectScopeOneFoil");
						break;
					case ObjectScopeType.AllFoils:
						Text = ResourceHelper.GetString("strObjectScopeAllFoils");
						break;
					case ObjectScopeType.ChosenFoils:
						Text = ResourceHelper.GetString("strObjectScopeChosenFoils");
						break;
				} // switch selection.Tag.
			} // if selection.Tag is ObjectScopeType
			else
			{
				// Without a Tag the scope is inferred as in the editor, with OwnerFoil checked
				// before AllFoils. Reading document here needs Initialize to have run.
				if (selection.Count == 1 && baseFoil == selection[0])
				{
					Text = ResourceHelper.GetString("strObjectScopeOneFoil");
				} // if one item in selection and it is the ownerFoil.
				else if (selection.Count == document.GetFoilSelectionListCount(false))
				{
					Text = ResourceHelper.GetString("strObjectScopeAllFoils");
				} // if all items selected.
				else
				{
					Text = ResourceHelper.GetString("strObjectScopeChosenFoils");
				} // if chosen foils.
			} // if NOT selection.Tag is ObjectScopeType
		} // UpdateOptionTitle

		#endregion Private methods

		#region Component designer generated code

		///---------------------------------------------------------------------------------------------
		/// <summary>Required method for Designer support - do not modify
		/// the contents of this method with the code editor.</summary>
		///---------------------------------------------------------------------------------------------
		private void InitializeComponent()
		{
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(ObjectScopeSelector));
			this.SuspendLayout();
			//
			// ObjectScopeSelector
			//
			resources.ApplyResources(this, "$this");
			this.SplitButton = false;
			this.ResumeLayout(false);
		} // InitializeComponent

		#endregion Component designer generated code
	} // ObjectScopeSelector
} // namespace Brivelin.CyCore.Controls
