/*
 * Settings page that binds a page setup model to a paper size list, an orientation list and four
 * margin editors. On init it fills the paper list from the model's paper sizes and sets the margin
 * editors to length units. UpdateDialogData then copies values either from the model into the
 * controls or back into the model. A flag guards that copy so change events raised while it runs
 * do not re-enter. Any user change to these controls raises the page-changed notification.
 */
using System;
using System.Diagnostics; // Debug
using System.Drawing.Printing;

using Windows = System.Windows.Forms;

using Cad.CyGUI.Base;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyUtil;

using Cad.CyCore.Settings;

namespace Cad.CyCore.Printing
{
	public partial class PageSetupSettingsPage : Cad.CyGUI.Base.CyUserDialogPage
	{
        public PageSetupSettingsPage()
        {
            InitializeComponent();
        }


		protected override void OnInitDialogPage(object sender, CyInitDialogEventArgs e)
		{
            PageSetupSettings pageSetup = this.Data as PageSetupSettings;
            if (pageSetup != null)
            {
                foreach (PaperSize ps in pageSetup.PaperSizes)
                {
                    cboPaperSize.Items.Add(PageSetupSettings.GetFormattedPaperSizeName(ps));
                }
            }

            // Each margin editor is given the length base unit as its preferred unit.
            numMarginLeft.SetPreferredUnitDescription((byte)BaseUnits.Length);
            numMarginRight.SetPreferredUnitDescription((byte)BaseUnits.Length);
            numMarginTop.SetPreferredUnitDescription((byte)BaseUnits.Length);
            numMarginBottom.SetPreferredUnitDescription((byte)BaseUnits.Length);

            base.OnInitDialogPage(sender, e);            
		}

        protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
        {
            // A change event raised while values are being copied lands here and returns Ok
            // without touching either side.
            if (this.updatingDialogData == true)
            {
                return UpdateDialogDataResult.Ok;
            }

            PageSetupSettings pageSetup = this.Data as PageSetupSettings;
            if (pageSetup == null)
            {
                return UpdateDialogDataResult.Failed;
            }

            this.updatingDialogData = true;            
            try
            {
                if (updateDialogData == false)
                {
                    // Initialize dialog controls from data model
                    cboPaperSize.SelectedIndex = pageSetup.PaperSizeIndex;
                   
                    // Index 1 stands for landscape and index 0 for portrait, while the save branch
                    // reads any nonzero index as landscape.
                    cboOrientation.SelectedIndex = (pageSetup.Landscape == true) ? 1 : 0;

                    numMarginLeft.Value = pageSetup.MarginLeft;
                    numMarginRight.Value = pageSetup.MarginRight;
                    numMarginTop.Value = pageSetup.MarginTop;
                    numMarginBottom.Value = pageSetup.MarginBottom;

                    // Valid reports that the controls were loaded, while the save branch returns
                    // Update.
                    return UpdateDialogDataResult.Valid;
                }
                else
                {
                    // Set attribute variables from dialog controls
                    pageSetup.PaperSizeIndex = cboPaperSize.SelectedIndex;

                    pageSetup.Landscape = cboOrientation.SelectedIndex != 0;

                    pageSetup.MarginLeft = numMarginLeft.Value;
                    pageSetup.MarginRight = numMarginRight.Value;
                    pageSetup.MarginTop = numMarginTop.Value;
                    pageSetup.MarginBottom = numMarginBottom.Value;

                    return UpdateDialogDataResult.Update;
                }
            }
            finally
            {
                // Cleared in finally so that an exception during copying cannot leave the page
                // ignoring all later updates.
                this.updatingDialogData = false;
            }
        }

        private void OnPageSetupChanged(object sender, EventArgs e)
        {
            this.OnDialogPageChanged(sender, e);
        }
	}
}
