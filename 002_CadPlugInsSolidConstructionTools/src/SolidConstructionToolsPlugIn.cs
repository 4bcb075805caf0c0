/*
 * Registers the swept solid with the host as a properties object and a base object type, then adds
 * one push-button tool in its own category on the construction ribbon tab. Clicking that button
 * pushes a new SolidToolFree onto the document's tool stack, working on the active foil of the
 * clicked view. The click handler is attached inside Initialize, so the tool does nothing until
 * the host has called it. Dispose frees the image list created there.
 */
namespace Cad.PlugIns.SolidConstruction.Tools
{
	using System;
	using System.Windows.Forms;
	using Cad.CyAEC.Elements;
	using Cad.CyAEC.Elements.PathConstruction;
	using Cad.CyCore;
	using Cad.CyCore.PlugIn;
	using Cad.CyCore.Resources;
	using Cad.CySolid.Csg;
	using Cad.DalraVel;
	using Cad.MiveTro.PlugIn;

	/// <summary>
	/// The plug-in the host loads: registers the swept solid and the tool that draws it.
	/// </summary>
	public class SolidConstructionToolsPlugIn : IPlugIn
	{
		private static readonly Guid CategoryID = new Guid("5b0d6f0e-3c1e-4a57-9d0a-2f6c1b7e4a10");
		private static readonly Guid SolidToolFreeID = new Guid("5b0d6f0e-3c1e-4a57-9d0a-2f6c1b7e4a11");
		private ImageList images;

		public string Name
		{
			get { return "Solid construction tools"; }
		}

		public string Description
		{
			get { return "Draws solids swept along a free 3D path."; }
		}

		public string Version
		{
			get { return GetType().Assembly.GetName().Version.ToString(); }
		}

		public void Initialize(IPlugInHost host)
		{
			// The registered defaults use a 0.3 by 0.3 profile centred on the path, because this
			// constructor calls CreateFace(true).
			host.RegisterBasePropertiesObject(new PathConstructionProperties(typeof(BaseSolidConstructionPath), 0));
			// The object type and the button both take their name from GetToolName for SWEEP,
			// which is "Sweep solid".
			host.RegisterBaseObjectType(Strings.strCatGraphics3D, typeof(BaseSolidConstructionPath), SolidConstruction.GetToolName(PrimitiveType.SWEEP));

			// The image list stays empty here. It is kept in a field so Dispose can free it.
			images = new ImageList();
			ToolsData tool = DalraVelHost.SetBasicToolsData(SolidToolFreeID, SolidConstruction.GetToolName(PrimitiveType.SWEEP), -1, ToolsData.TypeOfTool.PushButton);
			tool.ToolClickHandler = OnSolidToolFree;
			CategoryToolsData category = new CategoryToolsData(CategoryID)
			{
				CategoryPlugIn = this,
				CategoryName = Name,
				CategoryAndToolsImageList = images,
				CategoryTools = new ToolsDataList()
			};
			category.CategoryTools.Add(tool);
			host.CategoryAddTools(category, ApplicationRibbonTabs.RibbonConstruction, null);
		}

		/// <summary>
		/// Starts a free sweep on the active foil of the view clicked in.
		/// </summary>
		private static void OnSolidToolFree(IView activeView, Guid parentToolID)
		{
			// With no view or no view map, no tool is started.
			IViewMap viewMap = activeView?.ViewMap;
			if (viewMap == null)
				return;
			Document doc = viewMap.ViewMan.ViewManDoc;
			doc.ToolStack.Push(new SolidToolFree(doc, viewMap.ActiveFoil, false, false), true);
		}

		public void Dispose()
		{
			images?.Dispose();
		}
	}
}
