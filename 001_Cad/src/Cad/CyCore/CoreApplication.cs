using System;
using Cad.CyUtil;
using Cad.CyUtil.Configuration;
using Cad.CyCore;

namespace Cad.CyCore
{
	/// <summary>
	/// A bit set; None is 0, so test it by equality, not with HasFlag.
	/// </summary>
	[Flags]
	public enum CustomViewManFlags
	{
		None = 0x00000000,
		/// <summary>Besagt, dass die View eine BaseObject-View bedient.</summary>
		BaseObjectView = 0x00000001,
	}

	/// <summary>
	/// None marks the absence of a tab. The other values name the application's ribbon tabs.
	/// </summary>
	public enum ApplicationRibbonTabs
	{
		None,
		RibbonFile,
		RibbonBuilding,
		RibbonLayout,
		Ribbon3D,
		RibbonConstruction,
		RibbonTerrain,
		RibbonEdit,
		RibbonView,
		RibbonHelp,
		RibbonWizards,
	}

	/// <summary>
	/// The toolbar areas into which actions can be placed. PlugIn and SimplePlugIn hold toolbars
	/// added by extensions.
	/// </summary>
	public enum ApplicationToolbars
	{
		/// <summary>Die Aktionen, mit denen die MainWindview Liste geöffnet werden kann</summary>
		MainMenubar,
		/// <summary>Die Standard-Toolbar auf der linken Seite oben</summary>
		Standard,
		/// <summary>Ansichtsbezogene Buttons (aktuell 7 Ansichtsbuttons</summary>
		What,
		/// <summary>Ortsbezogene Buttons (Navigationsbuttons)</summary>
		How,
		/// <summary>MDI-Windows Buttons: Überlappend, nebeneinander etc.</summary>
		Window,
		/// <summary>Eine Toolbar für ein Plugin</summary>
		PlugIn,
		/// <summary>Ansichtsbezogene Buttons für 3dAnsicht: z.B. Student Mode on/of oder Perspektive on/of</summary>
		View3D,
		/// <summary>Toolbar für Modifikationstools: z.B. Mirror, Rotate, Copy, LongCopy, SelectChWall etc.</summary>
		Modification,
		/// <summary>MenuBar der Plugins</summary>
		PlugInMenubar,
		/// <summary>Ansichtsbezogene Buttons in MDI-Ansicht >> wird da ersetzt</summary>
		Taskbar,
		/// <summary>Eine Toolbar für ein SimplePlugin</summary>
		SimplePlugIn
	}
}
