using System;
using System.Windows.Forms;
using Cad.CyCore;
using Cad.CyCore.Licensing;
using Cad.CyCore.Resources;
using Cad.CyCore.Update;
using Application = Cad.CyCore.Application;

namespace Cad.MiveTro
{
	/// <summary>
	/// The main window's common commands: the two halves of the settings, the update, add-on,
	/// plug-in and news searches, the licence request; and a title that follows the document's
	/// modified state.
	/// </summary>
	public partial class MainForm
	{
		partial void AddCommonCommands(ToolStripMenuItem file)
		{
			// Both halves of the settings, before Exit.
			int exit = file.DropDownItems.Count - 1;
			file.DropDownItems.Insert(exit, new ToolStripMenuItem(ResourceHelper.GetString("strCommonSettingsDialogTitle") + "...", null, (s, e) => ShowSettings(true)));
			file.DropDownItems.Insert(exit + 1, new ToolStripMenuItem(ResourceHelper.GetString("strAppSettingsDialogTitle") + "...", null, (s, e) => ShowSettings(false)));

			ToolStripMenuItem help = AddMenu("&Help");
			help.DropDownItems.Add(ResourceHelper.GetString("menuSearchUpdates"), null, (s, e) => Updater.SearchAndShowUpdates());
			help.DropDownItems.Add(ResourceHelper.GetString("menuSearchPlugIns"), null, (s, e) => Updater.SearchAndShowPlugIns());
			help.DropDownItems.Add(ResourceHelper.GetString("menuSearchAddOns"), null, (s, e) => Updater.SearchAndShowAddOns());
			help.DropDownItems.Add(ResourceHelper.GetString("menuUpdateStatus"), null, (s, e) => Updater.ShowUpdateStatus());
			help.DropDownItems.Add(ResourceHelper.GetString("menuNews"), null, (s, e) => Updater.ShowNews(false));
			help.DropDownItems.Add(new ToolStripSeparator());
			help.DropDownItems.Add(ResourceHelper.GetString("menuLicenseRequest"), null, (s, e) => new UserInfoDialog().ShowDialog(this));

			// The undo manager marks the document modified after it tells the main window, so the
			// title's "*" is brought in line once the change is done.
			System.Windows.Forms.Application.Idle += OnIdleUpdateTitle;
			Disposed += (s, e) => System.Windows.Forms.Application.Idle -= OnIdleUpdateTitle;
		}

		/// <summary>One half of the settings: the common ones (unit, grid, snap, input, ...) or the program's (paths, messages, updates).</summary>
		private void ShowSettings(bool common)
		{
			Application.Settings.ShowCommon = common;
			try
			{
				Application.Settings.ShowDialog(this);
			}
			finally
			{
				// Other callers show the program's half.
				Application.Settings.ShowCommon = false;
			}
		}

		private void OnIdleUpdateTitle(object sender, EventArgs e)
		{
			Document doc = Application.ActiveDocument;
			if (doc != null && Text.EndsWith(" *") != doc.IsModified)
				UpdateTitleBar();
		}
	}
}
