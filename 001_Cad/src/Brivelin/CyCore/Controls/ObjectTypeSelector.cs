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
	/// <summary>Drop-down button for choosing object types.</summary>
	///-------------------------------------------------------------------------------------------------
	[ToolboxItem(true)]
	public class ObjectTypeSelector : DropDownSplitButton
	{
		#region Fields

		/// <summary>
		/// Created on the first drop-down and reused on every later one.
		/// </summary>
		private ObjectTypeEditor	edit;
		private Categories			categories;
		/// <summary>
		/// Never replaced: the Selection setter copies into this instance, so a list passed in by a
		/// caller is not kept and later changes to it do not reach this control.
		/// </summary>
		private readonly TypeList	selection = new TypeList();

		#endregion Fields

		#region Events

		[Description("Occurs when the user changed the values of the property 'Selection'.")]
		public event EventHandler SelectionChanged;

		#endregion Events

		#region Constructors

		///---------------------------------------------------------------------------------------------
		/// <summary> Default constructor. Initializes the component.</summary>
		///---------------------------------------------------------------------------------------------
		public ObjectTypeSelector()
		{
			InitializeComponent();
		} // ObjectTypeSelector

		#endregion Constructors

		#region Overwritten methods

		///---------------------------------------------------------------------------------------------
		/// <summary> Shows the drop down control.</summary>
		///---------------------------------------------------------------------------------------------
		protected override void ShowDropDown()
		{
			// The editor is built only on the first opening, so SupportedCategories must be set
			// before then; a later assignment does not reach the existing editor.
			if (controlContainer == null)
			{
				edit = new ObjectTypeEditor();
				edit.SupportedCategories = this.categories;
				edit.KeyDown += edit_KeyDown;
				edit.SelectionChanged += ChosenTypes_Changed;
				ControlContainer = new DropDownControlContainer(edit);
			}
			// Pushed on every opening so the editor shows changes made through Selection or
			// ExcludedTypes since it was last open.
			this.edit.Selection = selection;
			base.ShowDropDown();
		} //ShowDropDown

		#endregion Overwritten methods

		#region Public properties

		///---------------------------------------------------------------------------------------------
		/// <summary> The selected type list.</summary>
		///---------------------------------------------------------------------------------------------
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TypeList Selection
		{
			get => selection;
			set
			{
				// A null value keeps the current selection but still refreshes the title.
				if (value != null)
				{
					selection.Clear();
					selection.AddRange(value);
				}
				UpdateOptionTitle();
			}
		} // Selection

		///---------------------------------------------------------------------------------------------
		/// <summary> Sets the supported categories.
		/// The supported categories affects the list of objects that can ce chosen.</summary>
		///
		/// <value> The supported categories.</value>
		///---------------------------------------------------------------------------------------------
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Categories SupportedCategories
		{
			set => categories = value;
		} // SupportedCategories

		///---------------------------------------------------------------------------------------------
		/// <summary> Sets the excluded types.</summary>
		/// <value> The excluded type list.</value>
		///---------------------------------------------------------------------------------------------
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TypeList ExcludedTypes
		{
			// The selection becomes the complement: all supported types minus the excluded ones.
			// Example: supported A, B, C with B excluded gives A, C.
			set
			{
				selection.Clear();
				// Falls back to the application-wide categories when none were supplied.
				// GetExcludedTypes and UpdateOptionTitle use the same fallback, so the complement
				// and the "all" count stay in step.
				if (categories != null)
				{
					categories.FillTypeList(selection);
				} // if categories.
				else
				{
					Application.Categories.FillTypeList(selection);
				} // if NOT categories.
				// A null value leaves every supported type selected.
				if (value == null)
				{
					return;
				} // if value.
				foreach (var type in value)
				{
					selection.Remove(type);
				} // foreach type.
					UpdateOptionTitle();
			} // set
		} // ExcludedTypes

		#endregion Public properties

		#region Public methods

		///---------------------------------------------------------------------------------------------
		/// <summary>Gets excluded types.</summary>
		/// <param name = "exludedTypes"> The exluded types.</param>
		///---------------------------------------------------------------------------------------------
		public void GetExcludedTypes(TypeList exludedTypes)
		{
			// The list passed in must not be null, and whatever it held before is discarded.
			exludedTypes.Clear();
			if (categories != null)
			{
				categories.FillTypeList(exludedTypes);
			} // if categories.
			else
			{
				Application.Categories.FillTypeList(exludedTypes);
			} // if NOT categories.
			// Inverse of the ExcludedTypes setter: supported types minus the current selection.
			foreach (var type in selection)
			{
				exludedTypes.Remove(type);
			} // foreach type.
		} // GetExcludedTypes

		#endregion Public methods

		#region Private methods

		///---------------------------------------------------------------------------------------------
		/// <summary> Event-handler: called when the value is changing.</summary>
		/// <param name = "obj"> The object.</param>
		/// <param name = "args"> The event args.</param>
		///---------------------------------------------------------------------------------------------
		private void ChosenTypes_Changed(object obj, EventArgs args)
		{
			UpdateOptionTitle();
			// Raised with null event args, not EventArgs.Empty, and with this selector as sender
			// rather than the editor.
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
				// Only the container closes; the editor is kept for the next drop-down.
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
			// "All" is decided by count alone, so the selection is expected to hold only supported
			// types, without duplicates.
			var typeCount = categories != null ? categories.GetTypeCount() : Application.Categories.GetTypeCount();
			if (selection.Count == 0)
			{
				Text = ResourceHelper.GetString("strObjectTypesNone");
			} // if count zero.
			else if (selection.Count == typeCount)
			{
				Text = ResourceHelper.GetString("strObjectTypesAll");
			} // if all chosen.
			else
			{
				Text = ResourceHelper.GetString("strObjectTypesChosen");
			} // if NOT all chosen.
		} // UpdateOptionTitle

		#endregion Private methods

		#region Component designer generated code

		///---------------------------------------------------------------------------------------------
		/// <summary>Required method for Designer support - do not modify
		/// the contents of this method with the code editor.</summary>
		///---------------------------------------------------------------------------------------------
		private void InitializeComponent()
		{
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(ObjectTypeSelector));
			this.SuspendLayout();
			//
			// ObjectTypeSelector
			//
			resources.ApplyResources(this, "$this");
			this.SplitButton = false;
			this.ResumeLayout(false);
		} // InitializeComponent

		#endregion Component designer generated code
	} // class ObjectTypeSelector
} // namespace Brivelin.CyCore.Controls
