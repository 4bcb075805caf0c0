/*
 * Registers the main window's view and 3D commands as push buttons, each placed through
 * Application.RibbonTabAddTool on the strip of its ribbon tab. AddViewTool wraps every handler so
 * that it runs only when the click comes with a view that has a document. It also records each key
 * in documentTools, and 3D-only keys in view3DTools, so UpdateDocumentUI can enable a tool by the
 * kind of the active view map. Commands that need mouse input create a tool object on each click
 * and push it on the document's tool stack through Push. The others open a dialog or act on the
 * view map at once.
 */
using System;
using Cad.CyCore;
using Cad.CyCore.Graphics3D;
using Cad.CyCore.Resources;
using Cad.CyCore.Sections;
using Cad.CyCore.Settings;
using Cad.CyCore.PlugIn;
using Cad.CyCore.Tools;
using Cad.MiveTro.PlugIn;
using Application = Cad.CyCore.Application;

namespace Cad.MiveTro
{
	/// <summary>
	/// The view part of the main window: zoom, new views, 3D navigation, view points, render,
	/// materials, shadow simulation and sections, each a tool on the view or 3D strip.
	/// </summary>
	public partial class MainForm
	{
		partial void InitializeViewTools()
		{
			// The group keys are handed on as strings, so the enum values are turned into their
			// names once here and reused below.
			string zoom = ViewRibbonGroups.ViewZoom.ToString(), common3D = ThreeDRibbonGroups.Common3D.ToString();
			// The last two arguments are only2D and only3D; rectangle zoom sets neither, so it is
			// enabled in 2D and 3D views alike.
			AddViewTool("ViewRectZoom", ResourceHelper.GetString("strToolRectZoom"), OnRectZoom, ApplicationRibbonTabs.RibbonView, zoom, false, false);
			// Only2D is true here, so a new graphics view can be made only while a 2D view map is
			// active.
			AddViewTool("ViewNewGraphicsView", Strings.strCreateGraphicsView, (v, g) => Application.DocManager.NewGraphicsView(v, g), ApplicationRibbonTabs.RibbonView, ViewRibbonGroups.ViewNew.ToString(), true, false);
			AddViewTool("ViewNewPerspectiveView", Strings.strCreatePerspectiveView, (v, g) => Application.DocManager.NewPerspectiveView(v, g), ApplicationRibbonTabs.RibbonView, ViewRibbonGroups.ViewNew.ToString(), false, false);
			AddViewTool("ViewNew3DFullscreenView", ResourceHelper.GetString("strCreate3DFullscreenView"), (v, g) => Application.DocManager.New3DFullscreenView(), ApplicationRibbonTabs.RibbonView, ViewRibbonGroups.ViewNew.ToString(), false, false);
			// Both adjust tools cast the view map to ViewMap3D in OnAdjustView, so they are
			// registered only3D and stay disabled unless a 3D view is active.
			AddViewTool("ViewAdjustSide", Strings.strViewAdjustmentSide, (v, g) => OnAdjustView(v, false), ApplicationRibbonTabs.Ribbon3D, common3D, false, true);
			AddViewTool("ViewAdjustTop", Strings.srtViewAdjustmentTop, (v, g) => OnAdjustView(v, true), ApplicationRibbonTabs.Ribbon3D, common3D, false, true);
			// The placing tool is built at click time, taking the view's active foil of that
			// moment; the exclusive mode is passed on to the tool.
			AddViewTool("ViewToolPOV", Strings.strPlacingPOV, (v, g) => Push(v, d => new ToolPOV(d, v.ActiveFoil, Strings.strPlacingPOV, null, Tool.ExclusiveMode.Exclusive)), ApplicationRibbonTabs.Ribbon3D, common3D, false, false);
			// The handler casts to ViewMap3D, which is why this entry is marked only3D.
			AddViewTool("ViewSaveViewPoint", ResourceHelper.GetString("strSaveViewPoint"), (v, g) => ((ViewMap3D)v.ViewMap).ExtractViewPoint().ShowDialog(this), ApplicationRibbonTabs.Ribbon3D, common3D, false, true);
			AddViewTool("ViewViewPoints", Strings.strViewPointTitle, (v, g) => new ViewPointsHandler(v.Document).ShowDialog(this), ApplicationRibbonTabs.Ribbon3D, common3D, false, false);
			AddViewTool("ViewRectRender", ResourceHelper.GetString("strToolRectRender"), (v, g) => Push(v, d => new ToolRectRender(d, v.ActiveFoil)), ApplicationRibbonTabs.Ribbon3D, common3D, false, true);
			AddViewTool("ViewRaytrace", Strings.strRenderPictures, (v, g) => ((ViewMap3D)v.ViewMap).Raytrace(), ApplicationRibbonTabs.Ribbon3D, common3D, false, true);
			AddViewTool("ViewSavePicture", Strings.strTitleSavePictureDlg, (v, g) => new RenderHandler(v.Document).ShowDialog(this), ApplicationRibbonTabs.Ribbon3D, common3D, false, true);
			AddViewTool("ViewSaveBitmap", Strings.strTitleSaveBitmapDlg, (v, g) => new SaveBitmapHandler(v).ShowDialog(this), ApplicationRibbonTabs.RibbonView, ViewRibbonGroups.ViewCommon.ToString(), true, false);
			AddViewTool("ViewVisuSettings", Strings.strVisuSettingsDialogTitle, (v, g) => Application.VisuSettings.ShowDialog(this), ApplicationRibbonTabs.Ribbon3D, common3D, false, false);
			AddViewTool("ViewEditMaterial", Strings.strEditMaterial, (v, g) => Push(v, d => new ToolEditMaterial(d, v.ActiveFoil, Strings.strUndoMaterial, null, Tool.ExclusiveMode.Exclusive)), ApplicationRibbonTabs.Ribbon3D, common3D, false, true);
			// The same tool class serves materials and textures: its last argument selects
			// textures, and the undo caption is chosen to match.
			AddViewTool("ViewReplaceMaterial", Strings.strReplaceMaterial, (v, g) => Push(v, d => new ToolReplaceMaterial(d, v.ActiveFoil, Strings.strUndoMaterial, null, Tool.ExclusiveMode.Exclusive, false)), ApplicationRibbonTabs.Ribbon3D, common3D, false, true);
			AddViewTool("ViewReplaceTexture", Strings.strReplaceTexture, (v, g) => Push(v, d => new ToolReplaceMaterial(d, v.ActiveFoil, Strings.strUndoTexture, null, Tool.ExclusiveMode.Exclusive, true)), ApplicationRibbonTabs.Ribbon3D, common3D, false, true);
			// OnShadowSimulation may push nothing, in which case the click has no effect.
			AddViewTool("ViewShadowSimulation", Strings.strStatusShadowSim, OnShadowSimulation, ApplicationRibbonTabs.Ribbon3D, common3D, false, true);
			AddViewTool("ViewStraightSection", Strings.strSectionViewCreate, (v, g) => Sections.StartStraightSectionTool(v), ApplicationRibbonTabs.RibbonView, ViewRibbonGroups.ViewCommon.ToString(), true, false);
			AddViewTool("ViewSectionDialog", ResourceHelper.GetString("strSectionSettings"), (v, g) => Sections.ShowSectionDialog(this), ApplicationRibbonTabs.RibbonView, ViewRibbonGroups.ViewCommon.ToString(), false, false);
		}

		/// <summary>Puts one tool on the strip of its ribbon tab; it works in a view of a document, of the kind given.</summary>
		private void AddViewTool(string guidName, string name, ToolClickEventHandler handler, ApplicationRibbonTabs ribbon, string group, bool only2D, bool only3D)
		{
			// PushTool stores this wrapper as the click handler. A click with no active view, or
			// with a view that has no document, does nothing, so the handlers above can use
			// v.Document without checking it.
			ToolsData tool = PushTool(guidName, name, (v, g) =>
			{
				if (v != null && v.Document != null)
					handler(v, g);
			});
			// This is set before the tool is registered, so the data handed on already carries the
			// 2D-only flag.
			tool.SupportView2DOnly = only2D;
			Application.RibbonTabAddTool(null, -1, null, tool, ribbon, group);
			// The key is added here directly, which keeps the tool disabled while no document is
			// active; UpdateDocumentUI checks view3DTools only for keys in this set.
			documentTools.Add(tool.ToolID.ToString());
			if (only3D)
				view3DTools.Add(tool.ToolID.ToString());
		}

		/// <summary>Pushes the tool that make gives on the tool stack of the view's document.</summary>
		private static void Push(IView view, Func<Document, Tool> make)
		{
			// The tool is built from the view's document at click time and pushed on that
			// document's stack; every caller here passes true as the second argument.
			view.Document.ToolStack.Push(make(view.Document), true);
		}

		private static void OnRectZoom(IView view, Guid toolID)
		{
			// The lambda captures view, so the zoom tool takes the active foil of the view that
			// was clicked.
			Push(view, d => new ToolRectZoom(d, view.ActiveFoil));
		}

		/// <summary>Turns the 3D view about its camera's target: in height and side (top), or side only.</summary>
		private static void OnAdjustView(IView view, bool showTopView)
		{
			// The cast throws for a 2D view map; the two callers are registered only3D.
			ViewMap3D map = (ViewMap3D)view.ViewMap;
			// The camera's current target and position are passed unchanged, so the view turns
			// about the present target from the present eye point.
			map.AdjustView(showTopView, map.Camera.Target, map.Camera.Position);
		}

		private static void OnShadowSimulation(IView view, Guid toolID)
		{
			// If the tool reports no valid data it is never pushed, and the click leaves the
			// document as it was.
			ShadowSimTool tool = new ShadowSimTool(view.Document, view, view.ActiveFoil);
			if (tool.HasValidData)
				view.Document.ToolStack.Push(tool, true);
		}
	}
}
