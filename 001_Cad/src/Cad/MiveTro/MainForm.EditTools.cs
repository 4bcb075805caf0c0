using System.Windows.Forms;
using Cad.CyCore;
using Cad.CyCore.PlugIn;
using Cad.CyCore.Resources;
using Cad.CyMath;
using Cad.MiveTro.PlugIn;
using Application = Cad.CyCore.Application;

namespace Cad.MiveTro
{
	/// <summary>
	/// The editing tools on the selection (rotate, mirror, group, ungroup), placed as the core
	/// wizards are, and the Delete key that the view's context menu names.
	/// </summary>
	public partial class MainForm
	{
		partial void InitializeEditTools()
		{
			AddEditTool("RotateSelection", ResourceHelper.GetString("strRotateSelection"), false,
				(view, id) => view?.Document.RotateSelection(view, Util.AxisType.AxisZ, false));
			AddEditTool("RotateSelectionInViewPlane", ResourceHelper.GetString("strRotateSelectionInViewPlane"), true,
				(view, id) => view?.Document.RotateSelectionInViewPlane(view, false));
			AddEditTool("MirrorSelection", Strings.strMirrorSelection, true,
				(view, id) => view?.Document.MirrorSelection(view, true, false));
			AddEditTool("GroupSelectedObjects", Strings.strGroupObjects, false,
				(view, id) => view?.Document.GroupSelectedObjects(view));
			AddEditTool("UngroupSelectedObjects", Strings.strUngroupObjects, false,
				(view, id) => view?.Document.UngroupSelectedObjects(view));

			// The view dispatches a registered key before its own; Delete deletes the selection, as the context menu's entry does.
			ViewMapGeo.RegisteredShortcuts[Keys.Delete] = new ToolsData(ResourceHelper.GetGuid("DeleteSelectedObjects"))
			{
				ToolName = Strings.strDelete,
				ToolClickHandler = (view, id) => view?.Document.DeleteSelectedObjects()
			};
		}

		/// <summary>A push button on the editing toolbar and the Edit ribbon tab, as the core wizards stand.</summary>
		private static void AddEditTool(string guidName, string name, bool view2DOnly, ToolClickEventHandler handler)
		{
			ToolsData tool = PushTool(guidName, name, handler);
			tool.SupportView2DOnly = view2DOnly;
			Application.ModificationToolbarAddTool(Strings.strEditingToolbar, -1, null, tool);
			Application.RibbonTabAddExistingTool(tool.ToolID.ToString(), ApplicationRibbonTabs.RibbonEdit.ToString(), EditRibbonGroups.EditCommon.ToString());
		}
	}
}
