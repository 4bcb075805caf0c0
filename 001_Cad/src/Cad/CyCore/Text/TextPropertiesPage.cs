namespace Cad.CyCore.Text
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;

	using Cad.CyGUI.Base;
	using Cad.CyGUI.Controls;

	/// <summary>
	/// Provides a dialog page for showing and modifying data within a 'TextProperties' object.
	/// </summary>
	public class TextPropertiesPage : CyUserDialogPage
	{
		public TextPropertiesPage()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Rich text edit control.
		/// </summary>
		private RichTextEdit editor;

		/// <summary>
		/// Needed for a closer cooperation with child-link related objects.
		/// </summary>
		private ChildTextProperties childTextProps;

		/// <summary>
		/// Needed for a closer cooperation with child label related objects.
		/// </summary>
		private ChildTextLabelProperties childTextLabelProps;

		/// <summary>
		/// The components.
		/// </summary>
		private Container components;
		
		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="TextPropertiesPage"/> class
		/// and optionally releases the managed resources.
		/// </summary> 
		/// <param name="disposing">
		/// Indicates that the method was called from the user code and we should try to release
		/// the resources from all referenced objects! If <see langword="false"/> then we were
		/// called from the finalizer and we should only release our own resources.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			// Only components added to the container are disposed here; the editor goes through
			// the base Dispose.
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			} // if

			base.Dispose(disposing);
		}

		/// <summary>
		/// Updates the <see cref="CyUserDialogPage.Data"/> of the dialog page.
		/// </summary>
		/// <param name="updateDialogData">
		/// Update dialog data or controls? If <see langword="true"/>, the 
		/// <see cref="CyUserDialogPage.Data"/> will be updated.
		/// </param>
		/// <returns>
		/// A <see cref="UpdateDialogDataResult"/> indicating the state of the operation.
		/// </returns>
		protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
		{
			// Check this operation is allowed
			if (this.updatingDialogData == true)
			{
				// Stops re-entry when control events fire while the page is writing data or
				// controls.
				return UpdateDialogDataResult.OperationPending;
			} // if

			// Check we have a valid data object
			TextProperties textProps = this.Data as TextProperties;
			if (textProps == null)
			{
				// The page only works on TextProperties data.
				return UpdateDialogDataResult.DataObjectInvalid;
			} // if

			// Start updating dialog-data or controls
			this.updatingDialogData = true;
			UpdateDialogDataResult result;

			// Update dialog data
			if (updateDialogData == true)
			{
				// Store text
				textProps.Text = this.editor.TextBox.Text;
				// Overrides the count that setting Text just worked out with the text box's own
				// line count.
				textProps.LineCount = this.editor.TextBox.Lines.Length;
				// The editor angle is in radians, like TextProperties.Angle.
				textProps.Angle = this.editor.TextAngle;

				// Update controls state based on new settings
				this.UpdateChildLabelControlsState();

				// Result information
				result = UpdateDialogDataResult.DataUpdated;
			}
			else
			{
				// Gives the editor the whole TextData so it can show font, colour and alignment
				// too.
				this.editor.SetText(textProps.Text, textProps.TextData);
				this.editor.TextAngle = textProps.Angle;
				result = UpdateDialogDataResult.ControlsUpdated;
			} // if

			// Stop updating dialog-data or controls
			this.updatingDialogData = false;
			return result;
		}

		/// <summary>
		/// Call when the page is initialized.
		/// </summary>
		/// <param name="sender">
		/// Caller of the method.
		/// </param>
		/// <param name="e">
		/// A <see cref="CyInitDialogEventArgs"/> that contains the event data.
		/// </param>
		protected override void OnInitDialogPage(object sender, CyInitDialogEventArgs e)
		{
			// Get the relevant object
			this.childTextProps = this.GetChildTextProperties();
			if (this.childTextProps != null)
			{
				// These handlers are removed in OnFinishedDialogPage; without that the page would
				// stay referenced by the properties.
				this.childTextProps.AutoPlaceChanged += new EventHandler(this.OnChildAutoPlaceChanged);
				this.childTextProps.AutoTextChanged += new EventHandler(this.OnChildAutoTextChanged);
				// Sets read-only and position state before the base class fills the controls.
				this.UpdateChildControlsState();
			} // if

			// Get the relevant object
			this.childTextLabelProps = this.GetChildTextLabelProperties();
			if (this.childTextLabelProps != null)
			{
				// Removed in OnFinishedDialogPage as well.
				this.childTextLabelProps.FreeItemTextChanged += new EventHandler(this.OnChildLabelFreeItemTextChanged);
				this.UpdateChildLabelControlsState();
			} // if

			// Call the base class
			base.OnInitDialogPage(sender, e);
		}
		
		/// <summary>
		/// Call when the page is finishing.
		/// </summary>
		/// <param name="sender">
		/// Caller of the method.
		/// </param>
		/// <param name="e">
		/// A <see cref="CyFinishDialogEventArgs"/> that contains the event data.
		/// </param>
		protected override void OnFinishingDialogPage(object sender, CyFinishDialogEventArgs e)
		{
			if (e.Result == DialogResult.OK)
			{
				// Pushes pending edits into the data before the dialog closes on OK; other results
				// leave the data unchanged.
				this.OnDialogPageChanged(sender, null);
			} // if

			// Call the base class
			base.OnFinishingDialogPage(sender, e);
		}

		/// <summary>
		/// Call when the page is finished.
		/// </summary>
		/// <param name="sender">
		/// Caller of the method.
		/// </param>
		/// <param name="e">
		/// A <see cref="CyFinishDialogEventArgs"/> that contains the event data.
		/// </param>
		protected override void OnFinishedDialogPage(object sender, CyFinishDialogEventArgs e)
		{
			// Call the base class
			base.OnFinishedDialogPage(sender, e);

			// Remove any embedded event handlers
			if (this.childTextProps != null)
			{
				// Removal works with a new delegate because delegates on the same method and
				// target compare equal.
				this.childTextProps.AutoPlaceChanged -= new EventHandler(this.OnChildAutoPlaceChanged);
				this.childTextProps.AutoTextChanged -= new EventHandler(this.OnChildAutoTextChanged);
			} // if

			// Remove any embedded event handlers
			if (this.childTextLabelProps != null)
			{
				this.childTextLabelProps.FreeItemTextChanged -= new EventHandler(this.OnChildLabelFreeItemTextChanged);
			} // if
		}

		/// <summary>
		/// Call when child autoplace has been changed.
		/// </summary>
		/// <param name="sender">
		/// Caller of the event.
		/// </param>
		/// <param name="e">
		/// The <see cref="EventArgs"/> data of the event.
		/// </param>
		private void OnChildAutoPlaceChanged(object sender, EventArgs e)
		{
			this.UpdateChildControlsState();
		}

		/// <summary>
		/// Call when child autotext has been changed.
		/// </summary>
		/// <param name="sender">
		/// Caller of the event.
		/// </param>
		/// <param name="e">
		/// The <see cref="EventArgs"/> data of the event.
		/// </param>
		private void OnChildAutoTextChanged(object sender, EventArgs e)
		{
			this.UpdateChildControlsState();
		}

		/// <summary>
		/// Call when child free item text has been changed.
		/// </summary>
		/// <param name="sender">
		/// Caller of the event.
		/// </param>
		/// <param name="e">
		/// The <see cref="EventArgs"/> data of the event.
		/// </param>
		private void OnChildLabelFreeItemTextChanged(object sender, EventArgs e)
		{
			this.UpdateChildLabelControlsState();
		}

		/// <summary>
		/// Gets the 'ChildTextProperties' from 'DialogDataObjects' of 'Data'.
		/// </summary>
		/// <returns>
		/// Requested object if successful; otherwise returns <see langword="null"/>.
		/// </returns>
		private ChildTextProperties GetChildTextProperties()
		{
			// Gets the 'Data'
			TextProperties textProps = this.Data as TextProperties;
			if (textProps != null)
			{
				if (textProps.DialogDataObjects != null)
				{
					foreach (object obj in textProps.DialogDataObjects)
					{
						if (obj is ChildTextProperties)
						{
							// Returns the first match only; further objects of this type are
							// ignored.
							return obj as ChildTextProperties;
						} // if
					} // foreach
				} // if
			} // if

			return null;
		}

		/// <summary>
		/// Updates the controls state based on the linked 'ChildTextProperties'.
		/// </summary>
		private void UpdateChildControlsState()
		{
			if (this.childTextProps == null)
			{
				return;
			} // if

			// Modify editor properties
			this.editor.TextBoxReadOnly = this.childTextProps.AutoText;
			// Position controls are off while the child places itself.
			this.editor.TextPositionControlsEnabled = !(this.childTextProps.AutoPlace);

			// Update relevant values
			if (this.childTextProps.AutoText == true)
			{
				TextProperties textProps = this.Data as TextProperties;
				BChildText bct = this.childTextProps.Parent as BChildText;
				if ((bct != null) && (textProps != null))
				{
					// Rebuilds the text into the data first so the editor shows the current
					// automatic text.
					bct.RebuildText();
					this.editor.SetText(textProps.Text, textProps.TextData);
				}
			} // if
		}

		/// <summary>
		/// Gets the 'ChildTextLabelProperties' from 'DialogDataObjects' of 'Data'.
		/// </summary>
		/// <returns>
		/// Requested object if successful; otherwise returns <see langword="null"/>.
		/// </returns>
		private ChildTextLabelProperties GetChildTextLabelProperties()
		{
			// Gets the 'Data'
			TextProperties textProps = this.Data as TextProperties;
			if (textProps != null)
			{
				if (textProps.DialogDataObjects != null)
				{
					foreach (object obj in textProps.DialogDataObjects)
					{
						if (obj is ChildTextLabelProperties)
						{
							// First match only, as for the child text properties.
							return obj as ChildTextLabelProperties;
						} // if
					} // foreach
				} // if
			} // if

			return null;
		}

		/// <summary>
		/// Updates the controls state based on the linked 'ChildTextLabelProperties'.
		/// </summary>
		private void UpdateChildLabelControlsState()
		{
			if (this.childTextLabelProps == null)
			{
				return;
			} // if

			// Modify editor properties
			this.editor.TextBoxReadOnly = !(this.childTextLabelProps.FreeItemText);

			// Update relevant values
			if (this.childTextLabelProps.FreeItemText == true)
			{
				TextProperties textProps = this.Data as TextProperties;
				if (textProps != null)
				{
					// Copies the current text into the label so both stay the same.
					this.childTextLabelProps.ItemText = textProps.Text;
				}
			} // if
		}

		#region Windows Forms Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// Create resources
			ComponentResourceManager resources = new ComponentResourceManager(typeof(TextPropertiesPage));

			// Create controls
			this.editor = new RichTextEdit();

			// Suspend layout
			this.BeginInit();
			this.SuspendLayout();

			// Configure editor
			resources.ApplyResources(this.editor, "editor");
			this.editor.Name = "editor";
			this.editor.TextAngle = (Math.PI / 180.00);
			this.Controls.Add(this.editor);

			// Common configuration
			this.Name = "TextPropertiesPage";
			resources.ApplyResources(this, "$this");

			// Resume layout
			this.EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
