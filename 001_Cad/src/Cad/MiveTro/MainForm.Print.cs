using System;
using System.Windows.Forms;
using Cad.CyCore;
using Cad.CyCore.Resources;
using Cad.CyUtil;
using Application = Cad.CyCore.Application;

namespace Cad.MiveTro
{
	public partial class MainForm
	{
		/// <summary>
		/// Page setup and Print of the active view, before the File menu's settings: Print asks for
		/// the printer, then the view prints itself (its page setup, then preview or print area).
		/// </summary>
		partial void AddPrintCommands(ToolStripMenuItem file)
		{
			ToolStripItem pageSetup = new ToolStripMenuItem(Strings.strPageSetupTitle + "...", null, (s, e) => RunPrintCommand(() => printDocument.ShowPageSetup(Application.ActiveViewMap is ViewMap2D)));
			ToolStripItem print = new ToolStripMenuItem(ResourceHelper.GetString("strPrint") + "...", null, (s, e) => RunPrintCommand(PrintActiveView));
			int at = 0;
			while (at < file.DropDownItems.Count && !(file.DropDownItems[at] is ToolStripSeparator))
				at++;
			file.DropDownItems.Insert(at, print);
			file.DropDownItems.Insert(at, pageSetup);
			file.DropDownItems.Insert(at, new ToolStripSeparator());
			documentItems.Add(pageSetup);
			documentItems.Add(print);
		}

		private void PrintActiveView()
		{
			IViewMap map = Application.ActiveViewMap;
			if (map != null && printDocument.ShowPrintDialog())
				map.Print();
		}

		/// <summary>What a print command fails with (no printer installed, say) goes to the log and the status bar, as a tool's does.</summary>
		private void RunPrintCommand(Action command)
		{
			try
			{
				command();
			}
			catch (Exception ex)
			{
				Logging.Log(this, "RunPrintCommand", ex, LoggingType.Error);
				StatusText = ex.Message;
			}
		}
	}
}
