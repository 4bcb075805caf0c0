namespace Cad.CyCore.Controls
{

  #region Using directives.

  using System.ComponentModel;
  using System.Diagnostics.CodeAnalysis;
  using Cad.CyGUI.Controls;
  using Cad.CyVisu.Public;
  using Cad.CyCore.Resources;

  #endregion

  /// <summary>
  /// This component class lets the user select displaymodes, which are translated
  /// to and from the Cad.CyVisu.Public.DisplayMode enum.
  /// </summary>
  public class DisplayModeComboBox : ImageComboBox, ISupportInitialize
  {
    #region ISupportInitialize Members

    /// <summary>
    /// Calling this function which is implementing the <b>ISupportInitalize</b> interface 
    /// indicates that the initialization of the controls starts.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    public void BeginInit()
    {
    }

    /// <summary>
    /// Calling this function which is implementing the <b>ISupportInitalize</b> interface 
    /// indicates that the initialization of the controls ends.
    /// </summary>
    public void EndInit()
    {
      // Items exist only after EndInit. Setting SelectedMode before that finds no match and leaves
      // the index at -1.
      InitializeControls();
    }

    #endregion

    /// <summary>
    /// Gets or sets the selected display mode.
    /// </summary>
    public DisplayMode SelectedMode
    {
      get
      {
        // The two fallbacks differ: nothing selected gives Shaded, while a selected item that is
        // not an ImageComboBoxItem gives Shaded_EdgeLines.
        if (SelectedIndex >= 0)
        {
          ImageComboBoxItem item = SelectedItem as ImageComboBoxItem;
          if (item != null)
          {
            // Tag must hold a DisplayMode, otherwise the unboxing cast throws.
            return (DisplayMode)item.Tag;
          }
          else
          {
            return DisplayMode.Shaded_EdgeLines;
          }
        }
        else
        {
          return DisplayMode.Shaded;
        }
      }
      set
      {
        foreach (object entry in Items)
        {
          ImageComboBoxItem item = entry as ImageComboBoxItem;
          // The Tag of every ImageComboBoxItem is unboxed here, so a Tag that is not a DisplayMode
          // throws an InvalidCastException.
          if ((item != null) && (value == (DisplayMode)item.Tag))
          {
            SelectedItem = item;
            return;
          }
        }
        // A mode without an item clears the selection, and the getter then reports Shaded.
        SelectedIndex = -1;
      }
    }

    /// <summary>
    /// Initializes the combo box with items related to the selectable
    /// Cad.CyVisu.Public.DisplayMode values.
    /// </summary>
    private void InitializeControls()
    {
      // Clearing first keeps a repeated EndInit from duplicating the items.
      Items.Clear();

      ImageComboBoxItem item;

      item = new ImageComboBoxItem(ResourceHelper.GetString("strDisplayModeGouraudTextured"), ResourceHelper.LoadBitmap("imgDisplayModeGouraudTextured"));
      item.Tag = DisplayMode.Shaded;
      Items.Add(item);

      item = new ImageComboBoxItem(ResourceHelper.GetString("strDisplayModeWire"), ResourceHelper.LoadBitmap("imgDisplayModeWire"));
      item.Tag = DisplayMode.Wireframe;
      Items.Add(item);

      item = new ImageComboBoxItem(ResourceHelper.GetString("strDisplayModeHiddenLine"), ResourceHelper.LoadBitmap("imgDisplayModeHiddenLine"));
      item.Tag = DisplayMode.Shaded_EdgeLinesHidden;
      Items.Add(item);

      item = new ImageComboBoxItem(ResourceHelper.GetString("strDisplayModeInklined"), ResourceHelper.LoadBitmap("imgDisplayModeInklined"));
      item.Tag = DisplayMode.Shaded_EdgeLinesInked;
      Items.Add(item);

      item = new ImageComboBoxItem(ResourceHelper.GetString("strDisplayModeFullFeatured"), ResourceHelper.LoadBitmap("imgDisplayModeFullFeatured"));
      item.Tag = DisplayMode.Shaded_EdgeLines;
      Items.Add(item);
    }
  }
}
