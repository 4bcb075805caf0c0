namespace Cad.CyCore.Controls
{

  #region Using directives.

  using System;
  using System.Diagnostics.CodeAnalysis;
  using System.Windows.Forms;
  using System.ComponentModel;
  using Cad.CyCore.Collections;
  using Cad.CyGUI;
  using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
  using Cad.CyGUI.Controls;
  using Cad.CyUtil;

  #endregion

  /// <summary>
  /// This class implements a GUI-editor for choosing <see cref="Foil">Foils</see> and
  /// then determine <see cref="BaseObject">BaseObjects of those Foils</see>.
  /// </summary>
  [ToolboxItem(true)]
  public class ObjectScopeSelector : DropDownSplitButton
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
      // Initialize must be called before the first drop-down, because document and owner foil are
      // passed to the editor only here. Later Initialize calls do not reach an editor that already
      // exists.
      if (controlContainer == null)
      {
        editorControl = new ObjectScopeEditor();
        editorControl.Initialize(AssociatedDocument, OwnerFoil);
        editorControl.KeyDown += EditorControl_KeyDown;
        editorControl.SelectionChanged += EditorControl_SelectionChanged;

        ControlContainer = new DropDownControlContainer(editorControl);
      }

      // The editor stores this same list instance and rebuilds it in place, so choices made in the
      // drop-down land directly in selectedObjects.
      editorControl.Selection = selectedObjects;

      base.ShowDropDown();
    }

    /// <summary>
    /// Initializes the selector control by using the associated document. Calling this function is
    /// necessary after the control has been constructed (in order to initialize the data known at
    /// construction time). 
    /// </summary>
    /// <param name="document">The document the BaseObject belongs to.</param>
    /// <param name="ownerFoil">The foil, the AddIns's strategie created this object.</param>
    public void Initialize(Document document, BFoil ownerFoil)
    {
      // ownerFoil is not checked and may be null.
      if (document == null)
      {
        throw new BaseArgumentNullException("document");
      }

      AssociatedDocument = document;
      OwnerFoil = ownerFoil;
    }

    /// <summary>
    /// Gets or sets the currently selected <see cref="BaseObject">BaseObjects</see> by
    /// specifying the <see cref="BFoil">BFoils</see> they belong to. 
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
    public BaseObjectCollList Selection
    {
      // Returns the internal list instance itself, not a copy.
      get { return selectedObjects; }
      set
      {
        // A null value keeps the current contents and only refreshes the text.
        if (value != null && !ReferenceEquals(value, selectedObjects))
        {
          selectedObjects.Clear();
          selectedObjects.AddRange(value);
          // The Tag is copied along with the objects, so the scope the user picked survives.
          // Without it, the text would be deduced from the count.
          selectedObjects.Tag = value.Tag;
        }

        UpdateDisplayText();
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
      // The editor has already rebuilt selectedObjects in place, so the text reflects the new
      // selection.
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
    /// Updates the displayed text that indicates which scope the user selected.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
    private void UpdateDisplayText()
    {
      if (selectedObjects == null)
      {
        Enabled = false;
        Text = string.Empty;
        return;
      }

      Enabled = true;

      // A scope stored in Tag decides the text. Otherwise the scope is deduced from the contents.
      if (selectedObjects.Tag is ObjectScopeType)
      {
        switch ((ObjectScopeType)selectedObjects.Tag)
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
        }
      }
      else
      {
        // One object that is the owner foil shows the one-foil text. The comparison is by
        // reference.
        if (selectedObjects.Count == 1 && OwnerFoil == selectedObjects[0])
        {
          Text = ResourceHelper.GetString("strObjectScopeOneFoil");
        }
        else if (selectedObjects.Count == AssociatedDocument.GetFoilSelectionListCount(false))
        {
          // This branch compares against the document's foil count. It needs Initialize to have
          // been called, otherwise AssociatedDocument is null and the comparison above throws. For
          // example, 3 of 3 foils shows "all foils"; 2 of 3 shows "chosen foils".
          Text = ResourceHelper.GetString("strObjectScopeAllFoils");
        }
        else
        {
          Text = ResourceHelper.GetString("strObjectScopeChosenFoils");
        }
      }
    }

    /// <summary>
    /// Initializes the control and from designer generated code (localizable).
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ObjectScopeSelector));
      this.SuspendLayout();
      // 
      // ObjectScopeSelector
      // 
      resources.ApplyResources(this, "$this");
      this.SplitButton = false;
      this.ResumeLayout(false);
    }

    /// <summary>
    /// The custom editor control to display when the DropDown is shown.
    /// </summary>
    private ObjectScopeEditor editorControl;

    #endregion

    #region Private constructor and Fields.

    /// <summary>
    /// Initializes a new instance of the <b>ObjectScopeSelector</b> class with default
    /// settings.
    /// </summary>
    public ObjectScopeSelector()
    {
      InitializeComponent();
    }

    /// <summary>
    /// The associated document.
    /// </summary>
    private Document AssociatedDocument;

    /// <summary>
    /// The foil, the AddIns's strategie created this object.
    /// </summary>
    private BFoil OwnerFoil;

    /// <summary>
    /// The set of last selected objects.
    /// </summary>
    private readonly BaseObjectCollList selectedObjects = new BaseObjectCollList();

    #endregion
  }
}
