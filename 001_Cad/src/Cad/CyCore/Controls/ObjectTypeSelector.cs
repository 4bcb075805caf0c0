namespace Cad.CyCore.Controls
{

  #region Using directives.

  using System;
  using System.Diagnostics.CodeAnalysis;
  using System.Windows.Forms;
  using Application = Cad.CyCore.Application;
  using System.ComponentModel;
  using Cad.CyCore.Collections;
  using Cad.CyGUI.Controls;
  using Cad.CyCore.Resources;

  #endregion

  /// <summary>
  /// This class implements a GUI-editor for choosing <see cref="BaseObject">BaseObjects</see> by type.
  /// </summary>
  [ToolboxItem(true)]
  public class ObjectTypeSelector : DropDownSplitButton
  {
    #region Public methods.

    /// <summary>
    /// Occurs when the user changed the values of the property 'Selection'.
    /// </summary>
    [Description("Occurs when the user changed the values of the property 'Selection'.")]
    public event EventHandler SelectionChanged;

    /// <summary>
    /// Overridden ShowDropDown method which initiates the custom editor control if
    /// it has not already been created.
    /// </summary>
    protected override void ShowDropDown()
    {
      // The editor and its container are built once, on the first drop-down, and reused
      // afterwards. SupportedCategories is handed to the editor only here, so a value set after
      // the first opening does not reach it.
      if (controlContainer == null)
      {
        editorControl = new ObjectTypeEditor();
        editorControl.SupportedCategories = supportedCategories;
        editorControl.KeyDown += EditorControl_KeyDown;
        editorControl.SelectionChanged += EditorControl_SelectionChanged;

        ControlContainer = new DropDownControlContainer(editorControl);
      }

      // The current selection is handed over on every opening, so the editor also shows changes
      // made through Selection or ExcludedTypes while the drop-down was closed.
      editorControl.Selection = selectedTypes;

      base.ShowDropDown();
    }

    /// <summary>
    /// Gets or sets the currently selected <see cref="BaseObject">BaseObjects</see> by
    /// only specifying their type.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
    public TypeList Selection
    {
      // Returns the internal list instance itself, not a copy.
      get { return selectedTypes; }
      set
      {
        // A null value keeps the current types and only refreshes the text. Otherwise the contents
        // are copied into the readonly list, so later changes to the caller's list do not affect
        // this control.
        if (value != null)
        {
          selectedTypes.Clear();
          selectedTypes.AddRange(value);
        }

        UpdateDisplayText();
      }
    }

    /// <summary>
    /// Determines the allowed BaseObject types the user can select from.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Categories SupportedCategories
    {
      set { supportedCategories = value; }
    }

    /// <summary>
    /// Determines the BaseObject types to <b>ExcludeTypes</b> from the possible
    /// types to choose.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
    public TypeList ExcludedTypes
    {
      set
      {
        // The selection is built as a complement of the given types. For example, with supported
        // types {A, B, C} and excluded {B}, the selection becomes {A, C}.
        selectedTypes.Clear();

        // Fill list with all supported types.
        if (supportedCategories != null)
        {
          supportedCategories.FillTypeList(selectedTypes);
        }
        else
        {
          // Without explicit categories the application-wide ones are used. GetExcludedTypes and
          // UpdateDisplayText use the same fallback, so all three work from one set of types.
          Application.Categories.FillTypeList(selectedTypes);
        }

        // With a null value every supported type stays selected.
        if (value == null)
        {
          return;
        }

        // Now remove those types, we don't want to show.
        foreach (Type type in value)
        {
          selectedTypes.Remove(type);
        }

        UpdateDisplayText();
      }
    }

    /// <summary>
    /// Fills the specified list with all supported types that are currently not selected.
    /// </summary>
    /// <param name="exludedTypes">The list to receive the excluded types.</param>
    public void GetExcludedTypes(TypeList exludedTypes)
    {
      // The caller's list is cleared first. A null argument throws a NullReferenceException.
      exludedTypes.Clear();

      // Fill list with all supported types.
      if (supportedCategories != null)
      {
        supportedCategories.FillTypeList(exludedTypes);
      }
      else
      {
        Application.Categories.FillTypeList(exludedTypes);
      }

      // Now remove those types, which are selected.
      foreach (Type type in selectedTypes)
      {
        // This is the inverse of the ExcludedTypes setter: supported types minus the selected
        // ones.
        exludedTypes.Remove(type);
      }
    }

    #endregion

    #region Private functions.

    /// <summary>
    /// Updates the current selection by using the Selection-Property
    /// of the child control. 
    /// </summary>
    /// <param name="sender">The sender which caused the event.</param>
    /// <param name="e">The arguments with additional information about the event.</param>
    private void EditorControl_SelectionChanged(object sender, EventArgs e)
    {
      // The text is refreshed before the event is raised, so handlers reading Text see the new
      // state. Handlers receive null as EventArgs.
      UpdateDisplayText();

      // Notify the Users that the selection changed.
      if (SelectionChanged != null)
        SelectionChanged(this, null);
    }

    /// <summary>
    /// Used to close the drop down container when ESCAPE we pressed.
    /// </summary>
    /// <param name="sender">The source of the call.</param>
    /// <param name="e">Further event information.</param>
    private void EditorControl_KeyDown(object sender, KeyEventArgs e)
    {
      // Only Escape closes the drop-down. Other keys are left to the editor.
      if (e.KeyCode == Keys.Escape)
      {
        ((ToolStripDropDown)controlContainer).Close();
      }
    }

    /// <summary>
    /// Updates the displayed text that indicates which types the user selected.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
    private void UpdateDisplayText()
    {
      if (selectedTypes == null)
      {
        Enabled = false;
        Text = string.Empty;
        return;
      }

      Enabled = true;

      // "All" is decided by count alone: the number selected is compared with the number of
      // supported types. For example, 5 supported and 5 selected shows the "all" text; 4 shows
      // "chosen".
      if (selectedTypes.Count == 0)
      {
        Text = ResourceHelper.GetString("strObjectTypesNone");
      }
      else if (selectedTypes.Count == (supportedCategories != null ? supportedCategories : Application.Categories).GetTypeCount())
      {
        Text = ResourceHelper.GetString("strObjectTypesAll");
      }
      else
      {
        Text = ResourceHelper.GetString("strObjectTypesChosen");
      }
    }

    /// <summary>
    /// Initializes the control and from designer generated code (localizable).
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ObjectTypeSelector));
      this.SuspendLayout();
      // 
      // ObjectTypeSelector
      // 
      resources.ApplyResources(this, "$this");
      this.SplitButton = false;
      this.ResumeLayout(false);
    }

    #endregion

    #region Private constructor and Fields.

    /// <summary>
    /// Initializes a new instance of the <b>ObjectTypeSelector</b> class with default
    /// settings.
    /// </summary>
    public ObjectTypeSelector()
    {
      InitializeComponent();
    }

    /// <summary>
    /// The custom editor control to display when the DropDown is shown.
    /// </summary>
    private ObjectTypeEditor editorControl;

    /// <summary>
    /// Specifies the supported categories by the editor control.
    /// </summary>
    private Categories supportedCategories;

    /// <summary>
    /// The last selected types.
    /// </summary>
    private readonly TypeList selectedTypes = new TypeList();

    #endregion
  }
}
