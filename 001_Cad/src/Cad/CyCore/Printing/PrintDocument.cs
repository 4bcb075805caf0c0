/*
 * Prints one view at a time. PrintView hooks the view's page handler onto PrintPage, sets the
 * printing flag, widens the device-coordinate range for geometric views and prints. Its finally
 * block unhooks the handler, invalidates the view and clears it. PrintViewArea sets a print area
 * for a single PrintView call, and the view's handler can read it through PrintArea. The print
 * dialog and the page setup dialog are also shown from here, and page setup choices are saved as
 * dialog defaults.
 */
using System;
using System.Diagnostics; // Debug
using Cad.CyCore;
using Cad.CyCore.Settings;
using Cad.CyCore.Tools;
using Cad.CyGUI.Base;
using Cad.CyMath.Geo2D;
using Cad.CyUtil;
using Windows = System.Windows.Forms;

namespace Cad.CyCore.Printing
{
	public class PrintDocument : System.Drawing.Printing.PrintDocument
	{
		private IViewMap printingViewMap;
		private bool isPrinting;
		private BBox2 printArea;

		/// <summary>
		/// Margins start at zero until ShowPageSetup applies the user's margins.
		/// </summary>
		public PrintDocument()
		{
			// Init default settings for page margins
			this.DefaultPageSettings.Margins = new System.Drawing.Printing.Margins(0, 0, 0, 0);
		}


        public void PrintView(IViewMap viewMap)
		{
			if (viewMap == null)
            {
                throw new BaseArgumentNullException("viewMap");
            }

			ViewMapGeo viewMapGeo = viewMap as ViewMapGeo;

			try
			{
				printingViewMap = viewMap;
				// Removed in finally using the same view, otherwise a later print would call this
				// view's handler again.
				this.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(printingViewMap.OnPrintPage);
				isPrinting = true;

				if (viewMapGeo != null)
				{
					// Paired with ResetMinMaxDC() in finally; both run only for ViewMapGeo views.
					viewMapGeo.SetMinMaxDC(-250000, 250000);
				}

				this.Print();
			}
			catch (Exception x)
			{
				// Print failures are logged here and not rethrown.
				Logging.Log(this, x.Message + x.StackTrace);
			}
			finally
			{
				this.PrintPage -= new System.Drawing.Printing.PrintPageEventHandler(printingViewMap.OnPrintPage);
				isPrinting = false;

				printingViewMap.UpdateView(ViewUpdateReason.InvalidateView, printingViewMap);
				printingViewMap = null;

				if (viewMapGeo != null)
				{
					viewMapGeo.ResetMinMaxDC();
				}
			}
		}


		public void PrintViewArea(IViewMap viewMap, BBox2 printArea)
		{
            if (viewMap == null)
            {
                throw new BaseArgumentNullException("viewMap");
            }

            if (printArea == null)
			{
				throw new BaseArgumentNullException("printArea");
			}

			try
			{
				this.printArea = printArea;

				PrintView(viewMap);
			}
			catch (Exception x)
			{
				Logging.Log(this, x.Message + x.StackTrace);
			}
			finally
			{
				// Cleared afterwards so that a later plain PrintView call sees no print area.
				this.printArea = null;
			}
		}


		public bool ShowPrintDialog()
		{
			Windows.PrintDialog PrintDialog = new Windows.PrintDialog();
			PrintDialog.Document = this;
			return PrintDialog.ShowDialog() == Windows.DialogResult.OK;
		}


		public bool ShowPageSetup(bool allowMargins)
		{
			PageSetupSettings pageSetupSettings = new PageSetupSettings(this);
			// Stored defaults are read first, and if that fails they are read again with the
			// single-argument event args.
			if(!pageSetupSettings.ReadDefaults(new CyDialogDefaultsEventArgs(pageSetupSettings, false)))
			{
				pageSetupSettings.ReadDefaults(new CyDialogDefaultsEventArgs(pageSetupSettings));
			}

			bool res = pageSetupSettings.ShowDialog(Application.MDIWindow) == Windows.DialogResult.OK;
			// Ok
			if(res)
			{
				this.DefaultPageSettings.PaperSize = pageSetupSettings.PaperSize;
				this.DefaultPageSettings.Landscape = pageSetupSettings.Landscape;
				this.DefaultPageSettings.Margins = pageSetupSettings.Margins;

				// Paper size, orientation and margins are copied to the printer's default page
				// settings as well and are then written back as defaults.
				this.PrinterSettings.DefaultPageSettings.PaperSize = pageSetupSettings.PaperSize;
				this.PrinterSettings.DefaultPageSettings.Landscape = pageSetupSettings.Landscape;
				this.PrinterSettings.DefaultPageSettings.Margins = pageSetupSettings.Margins;
				pageSetupSettings.WriteDefaults(new CyDialogDefaultsEventArgs(pageSetupSettings, true));
			}
			return res;
		}


		/////////////////////////////////////////////////////////////////////////////
		// Properties
		/////////////////////////////////////////////////////////////////////////////

		public bool IsPrinting
		{
			get
			{
				return isPrinting;
			}
		}

		public BBox2 PrintArea
		{
			get
			{
				return printArea;
			}
		}
	}
}
