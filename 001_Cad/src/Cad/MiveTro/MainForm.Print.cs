using System;
using System.Drawing;
using System.Drawing.Printing;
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
			printDocument.PrintController = new CancellablePrintController(printDocument.PrintController);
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

		/// <summary>
		/// Hands a print job on to the controller it wraps, but for the end of a job whose page was
		/// cancelled under Mono: Windows stops at such a page and has the controller abort the job (its
		/// end comes cancelled), Mono's ends the job all the same and so sends a blank page.
		/// </summary>
		private sealed class CancellablePrintController : PrintController
		{
			private readonly PrintController standard;
			private Graphics cancelledPage;

			public CancellablePrintController(PrintController standard)
			{
				this.standard = standard;
			}

			public override void OnStartPrint(PrintDocument document, PrintEventArgs e)
			{
				cancelledPage = null;
				standard.OnStartPrint(document, e);
			}

			public override Graphics OnStartPage(PrintDocument document, PrintPageEventArgs e)
			{
				return standard.OnStartPage(document, e);
			}

			public override void OnEndPage(PrintDocument document, PrintPageEventArgs e)
			{
				standard.OnEndPage(document, e);
				if (e.Cancel)
					cancelledPage = e.Graphics;
			}

			public override void OnEndPrint(PrintDocument document, PrintEventArgs e)
			{
				if (cancelledPage == null || e.Cancel)
					standard.OnEndPrint(document, e);
				else
					cancelledPage.Dispose(); // the job's page, which Mono's end of the job would send
			}
		}
	}
}
