/*
 * Read-only holder of a control, its label, image and derived keys for one toolbox entry; only
 * Visible can change after construction, and it starts as true.
 */
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;

namespace Cad.CyCore.PlugIn
{
  /// <summary>
  /// ToolboxItem. Intenal use only.
  /// </summary>
  public class ToolboxItemData
  {
    # region Private Members (5)

    // Holds related control
    private readonly Control  _Control;

    // Toolbox key
    private readonly string   _Key;

    // The label text
    private readonly string   _Text;

    // The image selected to display
    private readonly Image    _Image;

    // Image key
    private readonly string   _ImageKey;

    #endregion

    #region Constructors (1)

    public ToolboxItemData(Control control, string tabText, Image tabImage)
    {
      _Control	    = control;
      // The key is the label with "Toolbox" in front, so tab text "Mesh" gives "ToolboxMesh", and
      // items with equal text share one key.
      _Key          = "Toolbox" + tabText;
      _Text         = tabText;
      _Image        = tabImage;
      // Built from the simple name of the assembly calling this constructor, so items created from
      // one assembly share one image key whatever their image.
      _ImageKey     = "img" + Assembly.GetCallingAssembly().GetName().Name;
    }
    #endregion

    #region Properties (6)

    public bool Visible
    {
      get;
      set;
    } = true;

    public Control Control
    {
      get
      {
        return _Control;
      }
    }

    public string Key
    {
      get
      {
        return _Key;
      }
    }

    public string Text
    {
      get
      {
        return _Text;
      }
    }

    public Image Image
    {
      get
      {
        return _Image;
      }
    }

    public string ImageKey
    {
      get
      {
        return _ImageKey;
      }
    }

    #endregion
  }
}
