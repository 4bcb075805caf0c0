/*
 * Shows a print document in a resizable dialog that has a print preview control next to a
 * printing-sequence group holding a label and a picture. The constructor builds the controls first
 * and then sets the localized title. The preview starts at a fixed zoom of 0.1 and switches to
 * auto zoom once the form loads. The Document property casts the control's document back to this
 * namespace's PrintDocument type.
 */
using System;
using System.ComponentModel;
using System.Diagnostics; // Debug
using Cad.CyCore;
using Cad.CyGUI.Base;
using Cad.CyUtil;

using Cad.CyMath;
using Cad.CyMath.Geo2D;

using Windows = System.Windows.Forms;

using Cad.CyCore.Resources;

namespace Cad.CyCore.Printing
{
	public class CustomPrintPreviewDialog : CyDialog
	{
		private Windows.PrintPreviewControl printPreviewControl;
		private Windows.Label lblSequenceInfo;
		private Windows.PictureBox pictureBox1;
		private Windows.GroupBox grpPrintingSeq;
		private Windows.GroupBox grpPreview;

        /// <summary>
        /// Checked for null in Dispose before it is disposed, and only when disposing is true.
        /// </summary>
        private System.ComponentModel.Container Components = null;

		public CustomPrintPreviewDialog()
			:base(DialogCreateFlags.Resizable | DialogCreateFlags.MaximizeButton)
		{
			InitializeComponent();

			this.Text = ResourceHelper.GetString("strPrintPreview");
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (Components != null)
                {
                    Components.Dispose();
                }
            }
            base.Dispose(disposing);
        }


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomPrintPreviewDialog));
			this.printPreviewControl = new Windows.PrintPreviewControl();
			this.lblSequenceInfo = new Windows.Label();
			this.pictureBox1 = new Windows.PictureBox();
			this.grpPrintingSeq = new Windows.GroupBox();
			this.grpPreview = new Windows.GroupBox();

			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.grpPrintingSeq.SuspendLayout();
			this.grpPreview.SuspendLayout();
			this.SuspendLayout();

			// 
			// printPreviewControl
			// 
			resources.ApplyResources(this.printPreviewControl, "printPreviewControl");
			this.printPreviewControl.AutoZoom = false;
			this.printPreviewControl.Name = "printPreviewControl";
			this.printPreviewControl.Zoom = 0.1;

			// 
			// lblSequenceInfo
			// 
			resources.ApplyResources(this.lblSequenceInfo, "lblSequenceInfo");
			this.lblSequenceInfo.Name = "lblSequenceInfo";
			// 
			// pictureBox1
			// 
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			
			// 
			// grpPrintingSeq
			// 
			resources.ApplyResources(this.grpPrintingSeq, "grpPrintingSeq");
			this.grpPrintingSeq.Controls.Add(this.pictureBox1);
			this.grpPrintingSeq.Controls.Add(this.lblSequenceInfo);
			this.grpPrintingSeq.Name = "grpPrintingSeq";
			this.grpPrintingSeq.TabStop = false;

			// 
			// grpPreview
			// 
			this.grpPreview.Controls.Add(this.printPreviewControl);
			resources.ApplyResources(this.grpPreview, "grpPreview");
			this.grpPreview.Name = "grpPreview";
			this.grpPreview.TabStop = false;
			// 
			// CustomPrintPreviewDialog
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.grpPreview);			
			this.Controls.Add(this.grpPrintingSeq);
			this.FormBorderStyle = Windows.FormBorderStyle.Sizable;
			this.Name = "CustomPrintPreviewDialog";
			this.Load += new EventHandler(this.CustomPrintPreviewDialogLoad);
			this.Controls.SetChildIndex(this.grpPrintingSeq, 0);
			this.Controls.SetChildIndex(this.grpPreview, 0);
			
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.grpPrintingSeq.ResumeLayout(false);
			this.grpPreview.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		/// <summary>
		/// Holding Shift halves the zoom and otherwise it doubles, so 0.1 becomes 0.05 or 0.2.
		/// </summary>
		private void OnLargerClick(object sender, EventArgs e) {
			if((Windows.Control.ModifierKeys & Windows.Keys.Shift) == Windows.Keys.None) {
				printPreviewControl.Zoom *= 2.0;
			} else {
				printPreviewControl.Zoom /= 2.0;
			}
		}

		private void CustomPrintPreviewDialogLoad(object sender, EventArgs e)
		{
			printPreviewControl.AutoZoom = true;
		}


		/////////////////////////////////////////////////////////////////////////////
		// Properties
		/////////////////////////////////////////////////////////////////////////////

		public PrintDocument Document
		{
			get
			{
				return (PrintDocument)printPreviewControl.Document;
			}
			set
			{
				printPreviewControl.Document = value;
			}
		}
	}
}
