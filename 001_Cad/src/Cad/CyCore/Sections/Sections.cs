using System.Windows.Forms;
using System.Text;

using Cad.CyUtil;
using Cad.CyUtil.Configuration;
using Cad.CyUtil.IO;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyCore.Graphics2D;
using Cad.CyCore.Graphics3D;
using Cad.CyGUI.Drawing;
using Cad.CyCore.Text;
using LL = combit.ListLabel21;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Sections
{
	//********************************************************
	/// <summary>
	/// This class supports widgets that insert sections into a view.
	/// </summary>
	public sealed class Sections
	{
		//==================================================
		/// <summary>
		/// private constructor: prevent externals from creating instances of this class.
		/// </summary>
		//====================================
    private Sections()
    {
    }

    //==================================================
    /// <summary>
    ///   Starts the tool that creates a new straight section.
    /// </summary>
    //====================================
    public static void StartStraightSectionTool(IView startView)
    {
      // Running tools are aborted first, so the new tool is the only active one.
      startView.Document.ToolStack.AbortAllTools();

      // Three points of type ThreePoints: the first two give the section line, the third its depth
      // side. A null cursor makes the tool create its default cursor.
      Cad.CyCore.Tools.Tool tool = new ToolStraightSection(startView.ViewMap, startView.Document, startView.ActiveFoil,
        ResourceHelper.GetString("strUndoSection"), null, Cad.CyCore.Tools.Tool.ExclusiveMode.Exclusive, 3, Cad.CyCore.Tools.ToolRectangle.RectType.ThreePoints);

      startView.Document.ToolStack.Push(tool, true);
    }

    //==================================================
    /// <summary>
    ///   Shows the dialog for the section properties.
    /// </summary>
    /// <param name="owner">The owner of the dialog.</param>
    public static void ShowSectionDialog(IWin32Window owner)
    {
      SectionProperties props = Application.BaseProps.FindBaseProperties(
        typeof(BSection), 0, typeof(SectionProperties)) as SectionProperties;
      // Nothing is shown when no section properties are registered.
      if (props != null)
        props.ShowDialog(owner);
    }

    //==================================================
    /// <summary>
    ///  Aborts all tools of the document of the given view.
    /// </summary>
    /// <param name="startView">The view in which the tool starts</param>
    public static void StartOffsetSectionTool(IView startView)
    {
      startView.Document.ToolStack.AbortAllTools();
    }
  }
}
