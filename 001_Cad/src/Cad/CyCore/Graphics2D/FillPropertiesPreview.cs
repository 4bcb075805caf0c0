/*
 * A preview control that paints a hatch fill over its clip area, using the brush created by the
 * fill properties it holds. When it holds no fill properties, it paints an
 * AliceBlue-to-YellowGreen gradient instead. Clicking the control opens a FillPropertiesDialog on
 * the same data. When that dialog ends with OK, the control raises a properties-changed event and
 * repaints.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using Cad.CyCore;
using Cad.CyCore.Hatchures;
using Cad.CyCore.V2D;
using Cad.CyGUI;
using Cad.CyGUI.Base;
using Cad.CyGUI.Drawing;

namespace Cad.CyCore.Graphics2D
{
	public class FillPropertiesPreview : PropertiesPreview
	{
		#region Constructor
		public FillPropertiesPreview()
		{
			// User painting with double buffering, redrawn on resize, so the preview is repainted
			// whole without flicker.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			this.Click += new EventHandler(FillPropertiesPreview_Click);
		}
		#endregion
		#region Methods
		protected override void OnPaint(PaintEventArgs e)
		{
			HatchFillProperties hprops = data as HatchFillProperties;
			if (hprops == null)
			{
				using (LinearGradientBrush brush = new LinearGradientBrush(e.ClipRectangle,
					Color.AliceBlue, Color.YellowGreen, LinearGradientMode.ForwardDiagonal))
				{
					
					e.Graphics.FillRectangle(brush, e.ClipRectangle);
				}
			}
			else
			{
				using (Brush drawingBrush = hprops.CreateBrush(e.ClipRectangle))
				{
					if (drawingBrush != null)
					{
                    
						// Brushes that can be transformed are fitted to the clip rectangle before
						// filling.
						if (hprops.IsTransformableBrush(drawingBrush))
							hprops.TransformBrush(drawingBrush, e.ClipRectangle);

						e.Graphics.FillRectangle(drawingBrush, e.ClipRectangle);
					}

				}
			}
			base.OnPaint(e);
		}
		#endregion
		#region Properties
		public HatchFillProperties FillProperties
		{
			get
			{
				if (data is HatchFillProperties)
					return (HatchFillProperties) data;
				else
					return null;
			}
			set
			{
				// Compares references, so the control repaints only when a different object is
				// assigned.
				if (value != (HatchFillProperties) data)
				{
					data = value;
					this.Invalidate();
				}
			}
		}
		#endregion
		#region EventHandler
		private void FillPropertiesPreview_Click(object sender, EventArgs e)
		{
			this.AutoSize = true;
			FillPropertiesDialog dlg = new FillPropertiesDialog();
			if (((CyDialog)dlg).ShowDialog(this, this.data) == DialogResult.OK)
			{
				// The event carries the data object that was passed to the dialog.
				this.OnPropertiesChanged(new PropertiesPreviewEventArgs(data));
			}
			this.Invalidate();
		}
		#endregion
	}
}
