namespace Cad.CyCore.Controls
{

  #region Using directives.

  using System;
  using System.ComponentModel;
  using System.Diagnostics.CodeAnalysis;
  using System.Drawing;
  using System.Windows.Forms;
  using Cad.CyCore.Collections;
  using Cad.CyGUI.Controls;
  using Cad.CyUtil;
  using Infragistics.Win.UltraWinEditors;
  using Cad.CyGUI;

  #endregion

  /// <summary>
  /// This class implements a GUI-editor for choosing <see cref="Foil">Foils</see> and
  /// then determine <see cref="BaseObject">BaseObjects of those Foils</see>.
  /// </summary>
  [ToolboxItem(true)]
  public class ObjectScopeEditor : UserControl
  {
    /// <summary>
    /// Occurs whenever the user changes the value by interacting with the UI.
    /// </summary>
    ///
    /// <example>
    /// <para>This sample shows how to call the <b>SelectionChanged</b> method
    /// when it is raised by the <see cref="ObjectScopeSelector">ObjectScopeSelector</see> control.</para>
    /// <para>To set up the event handler for an instance of the <b>ObjectScopeSelector</b> class.</para>
    /// <code lang="CSHARP">
    /// objectScopeSelector1.SelectionChanged += 
    ///   new System.EventHandler(this.ObjectScopeSelector_SelectionChanged);
    /// </code>
    /// <para>This is an example of an event handler. In this event
    /// handler, the Selection values are handled.</para>
    /// <code lang="CSHARP">
    /// private void ObjectScopeSelector_SelectionChanged(object sender, System.EventArgs e)
    /// {
    ///   BaseObjectCollList list = objectScopeSelector1.Selection;
    /// }
    /// </code>
    /// </example>
    public event EventHandler SelectionChanged;

    /// <summary>
    /// Paints the background of the editorcontrol, specifying a special 3D border at the sides.
    /// This special border is used by the dropdowndialog for consistent look and feel.
    /// </summary>
    /// <param name="e">A PaintEventArgs that contains the event data.</param>
    protected override void OnPaint(PaintEventArgs e)
    {
      // The base painting runs first, so the etched border is drawn over the outer edge of the
      // full client size.
      base.OnPaint(e);

      Rectangle rect = new Rectangle(0, 0, Size.Width, Size.Height);
      const Border3DStyle border3DStyle = Border3DStyle.Etched;
      ControlPaint.DrawBorder3D(e.Graphics, rect, border3DStyle);
    }

    /// <summary>
    /// Gets or sets the current selection of objects.
    /// </summary>
    [Browsable(false)]
    public BaseObjectCollList Selection
    {
      get { return selection; }
      set
      {
        // The caller's list is kept by reference, not copied. InternalSetBaseObjects clears and
        // refills that same instance. A null value is stored but skips the refresh.
        selection = value;
        if (value == null)
          return;

        // InternalSetSelectionState must run before UpdateDisplayControls, because the latter pushes
        // initialScopeType and selectedFoils into the controls.
        InternalSetSelectionState();
        UpdateDisplayControls();
      }
    }

    /// <summary>
    /// Initializes the dialog.
    /// </summary>
    /// <param name="document">The associated document.</param>
    /// <param name="ownerFoil">The owner foil.</param>
    public void Initialize(Document document, BFoil ownerFoil)
    {
      // ownerFoil is not checked and may be null.
      if (document == null)
      {
        throw new BaseArgumentNullException("document");
      }

      doc = document;
      this.ownerFoil = ownerFoil;

      // OwnerFoil is the default scope until a selection says otherwise.
      initialScopeType = ObjectScopeType.OwnerFoil;

      // Initialize must be called before Selection is set, because InternalSetSelectionState reads
      // selectedFoils.
      selectedFoils = doc.GetFoilSelectionList(false);
    }

    /// <summary>
    /// Used to update ObjectScopeType and static label fields and
    /// to update the internal list of selected Foils.
    /// </summary>
    /// <param name="sender">The source of the call.</param>
    /// <param name="e">Further event information.</param>
    private void OptChooseTargetValueChanged(object sender, EventArgs e)
    {
      // Value changes made by UpdateDisplayControls are skipped here, so refreshing the controls
      // does not rebuild the selection or raise SelectionChanged.
      if (ignoreChangeEvent)
      {
        return;
      }

      // The option items carry the data values 0, 1 and 2, which are cast straight to
      // ObjectScopeType. The item order must therefore follow the enum's numeric values.
      initialScopeType = (ObjectScopeType)optChooseTarget.Value;
      InternalSetBaseObjects();
      UpdateDisplayControls();
    }

    /// <summary>
    /// Used to update the internal list of selected Foils.
    /// </summary>
    /// <param name="sender">The source of the call.</param>
    /// <param name="e">Further event information.</param>
    private void FoilSelectionListBoxFoilSelectionChanged(object sender, EventArgs e)
    {
      if (ignoreChangeEvent)
      {
        return;
      }

      // The selection is rebuilt for any scope, although only ChosenFoils reads the check boxes.
      InternalSetBaseObjects();
    }

    /// <summary>
    /// Marks the Foils of the current selection and determines the scope type.
    /// </summary>
    private void InternalSetSelectionState()
    {
      // Clear display.
      selectedFoils.SetSelected(-1, false);

      // Every item is cast to BFoil, so an entry that is not a foil throws an
      // InvalidCastException.
      foreach (IBaseObject item in selection)
      {
        BFoil foil = (BFoil)item;
        selectedFoils.SetSelected(foil, true);
      }

      // First see whether there is an initial type known.
      if (selection.Tag is ObjectScopeType)
      {
        // A scope stored in Tag by InternalSetBaseObjects takes precedence over deducing it from
        // the contents.
        initialScopeType = (ObjectScopeType)selection.Tag;
      }
      else
      {
        // Determine the type by using the contained baseobjects.
        int selCount = selectedFoils.SelectionCount;
        BFoil selectedFoil = null;
        // Only a single selected entry can stand for the owner foil.
        if (selCount == 1)
        {
          // Find only selected entry.
          for (int i = 0; i < selectedFoils.Count; i++)
          {
            if (selectedFoils.IsSelected(i))
            {
              selectedFoil = selectedFoils.GetFoil(i);
              break;
            }
          }
        }

        // The deduction works like this. For a document with 3 foils: only the owner selected
        // gives OwnerFoil, all 3 selected gives AllFoils, and 2 selected gives ChosenFoils. With
        // no foils at all, 0 equals 0 and AllFoils results.
        if (selCount == 1 && ownerFoil == selectedFoil)
        {
          initialScopeType = ObjectScopeType.OwnerFoil;
        }
        else if (selectedFoils.SelectionCount == selectedFoils.Count)
        {
          initialScopeType = ObjectScopeType.AllFoils;
        }
        else
        {
          initialScopeType = ObjectScopeType.ChosenFoils;
        }
      }
      // The foil list can only be edited when the scope is ChosenFoils.
      foilSelectionListBox.Enabled = initialScopeType == ObjectScopeType.ChosenFoils;
    }

    /// <summary>
    /// Fills the selection with the Foils determined by the current scope type.
    /// </summary>
    private void InternalSetBaseObjects()
    {
      // This clears the list passed to Selection, which is the caller's instance. The scope is
      // stored in Tag so that the selector's text and a later InternalSetSelectionState use it
      // instead of guessing from the count.
      selection.Clear();

      // Store what the user has specified.
      selection.Tag = initialScopeType;

      switch (initialScopeType)
      {
        case ObjectScopeType.OwnerFoil:
          // Under OwnerFoil the check boxes are reset to show only the owner foil.
          selectedFoils.SetSelected(-1, false);
          selectedFoils.SetSelected(ownerFoil, true);
          selection.Add(ownerFoil);
          break;
        case ObjectScopeType.AllFoils:
          // Under AllFoils every entry is marked, and every foil is added in list order.
          selectedFoils.SetSelected(-1, true);
          for (int i = 0; i < selectedFoils.Count; i++)
          {
            selection.Add(selectedFoils.GetFoil(i));
          }
          break;
        case ObjectScopeType.ChosenFoils:
          // Under ChosenFoils the user's check boxes are left as they are, and only the checked
          // foils are copied.
          for (int i = 0; i < selectedFoils.Count; i++)
          {
            if (selectedFoils.IsSelected(i))
            {
              selection.Add(selectedFoils.GetFoil(i));
            }
          }
          break;
      }

      // This is set again because the scope may have changed. The event below fires on every
      // rebuild, with null as EventArgs.
      foilSelectionListBox.Enabled = initialScopeType == ObjectScopeType.ChosenFoils;

      // Notify that the selection was changed.
      if (SelectionChanged != null)
        SelectionChanged(this, null);
    }

    /// <summary>
    /// Updates the display control's values.
    /// </summary>
    private void UpdateDisplayControls()
    {
      // Update the gui controls.
      ignoreChangeEvent = true;
      // Used to show a nice list of all available Foils.
      foilSelectionListBox.FoilSelection = selectedFoils;

      // Assigning Value raises ValueChanged, which ignoreChangeEvent suppresses until it is reset.
      optChooseTarget.Value = (int)initialScopeType;

      ignoreChangeEvent = false;
    }

    /// <summary>
    /// Initializes the control and from designer generated code (localizable).
    /// </summary>
    [SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "System.Windows.Forms.Control.set_Text(System.String)")]
    private void InitializeComponent()
    {
      Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ObjectScopeEditor));
      Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
      Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
      this.optChooseTarget = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
      this.lblDescription = new System.Windows.Forms.Label();
      this.foilSelectionListBox = new FoilSelectionListBox();
      ((System.ComponentModel.ISupportInitialize)(this.optChooseTarget)).BeginInit();
      this.SuspendLayout();
      // 
      // optChooseTarget
      // 
      this.optChooseTarget.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
      valueListItem1.DataValue = ((object)(0));
      resources.ApplyResources(valueListItem1, "valueListItem1");
      valueListItem2.DataValue = ((object)(1));
      resources.ApplyResources(valueListItem2, "valueListItem2");
      valueListItem3.DataValue = ((object)(2));
      resources.ApplyResources(valueListItem3, "valueListItem3");
      this.optChooseTarget.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem1,
            valueListItem2,
            valueListItem3});
      this.optChooseTarget.ItemSpacingVertical = 2;
      resources.ApplyResources(this.optChooseTarget, "optChooseTarget");
      this.optChooseTarget.Name = "optChooseTarget";
      this.optChooseTarget.TextIndentation = 2;
      this.optChooseTarget.ValueChanged += new System.EventHandler(this.OptChooseTargetValueChanged);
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
      this.foilSelectionListBox.FoilSelectionChanged += new System.EventHandler(this.FoilSelectionListBoxFoilSelectionChanged);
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

    }

    /// <summary>
    /// The border style of the child control, that represents the drop down box.
    /// </summary>
    private const Border3DStyle ContainerBorderStyle = Border3DStyle.Etched;

    /// <summary>
    /// The label we use to show the static description of the control.
    /// </summary>
    private Label lblDescription;

    /// <summary>
    /// The option set used to choose the scope type.
    /// </summary>
    private UltraOptionSet optChooseTarget;

    /// <summary>
    /// The associated document.
    /// </summary>
    private Document doc;

    /// <summary>
    /// The foil, the AddIns's strategie created this object.
    /// </summary>
    private BFoil ownerFoil;

    /// <summary>
    /// The choosen scope type.
    /// </summary>
    private ObjectScopeType initialScopeType;

    /// <summary>
    /// The selected Foils.
    /// </summary>
    private FoilSelectionList selectedFoils;

    /// <summary>
    /// Collects all the BaseObjects the user selected.
    /// </summary>
    private BaseObjectCollList selection;

    /// <summary>
    /// Indicates whether to ignore the events used to set contained control's values.
    /// </summary>
    private bool ignoreChangeEvent;

    /// <summary>
    /// Control used to display a list of all Foils in the associated document.
    /// </summary>
    private FoilSelectionListBox foilSelectionListBox;

    #region Public constructor.

    /// <summary>
    /// Initializes a new instance of the <b>ObjectScopeEditor</b> class with default
    /// settings.
    /// </summary>
    public ObjectScopeEditor()
    {
      InitializeComponent();
    }

    #endregion
  }
}
