/*
 * Provides a small double-buffered control that paints a rectangle filled with the brush of its
 * HatchFillProperties, or a diagonal gradient when no hatch properties are set. Clicking it opens
 * the hatch fill dialog on the same data object, raises the properties-changed event after OK, and
 * repaints.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Brivelin.CyGUI.Drawing;
using Brivelin.CyCore.Hatchures;

namespace Brivelin.CyCore.Graphics2D
{
	public class FillPropertiesPreview : PropertiesPreview
	{
		#region Public Properties

		public HatchFillProperties FillProperties
		{
			get
			{
				return data as HatchFillProperties;
			}
			set
			{
				// Compares references, so assigning the same instance again does not repaint.
				if (value != (HatchFillProperties)data)
				{
					data = value;
					this.Invalidate ();
				}
			}
		}
		#endregion Public Properties

		#region Construction / Destruction

		/// <summary>
		/// Initializes a new instance of the FillPropertiesPreview class.
		/// </summary>
		public FillPropertiesPreview()
		{
			// These styles let the control paint itself without flicker and repaint whenever it is
			// resized.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			Click += new EventHandler (OnClick);
		}
		#endregion Construction / Destruction

		#region Overrides of Control

		/// <summary>
		/// Paints the fill preview.
		/// </summary>
		/// <param name="e">
		/// A PaintEventArgs that contains the event data.
		/// </param>
		protected override void OnPaint(PaintEventArgs e)
		{
			HatchFillProperties fillProperties=data as HatchFillProperties;
			if (fillProperties==null)
			{
				using (LinearGradientBrush gradBrush=new LinearGradientBrush(e.ClipRectangle, System.Drawing.Color.AliceBlue, System.Drawing.Color.YellowGreen, LinearGradientMode.ForwardDiagonal))
				{
					e.Graphics.FillRectangle(gradBrush, e.ClipRectangle);
				}
			}
				else
				{
					// The brush is sized to the clip rectangle, and when the properties report it
					// as transformable it is fitted to that rectangle before filling; a null brush
					// leaves the area unpainted.
					using (Brush brush = fillProperties.CreateBrush (e.ClipRectangle))
					{
						if (brush!=null)
						{
							if (fillProperties.IsTransformableBrush(brush))
								fillProperties.TransformBrush (brush, e.ClipRectangle);
							e.Graphics.FillRectangle (brush,e.ClipRectangle);
						}
					}
				}
			
			base.OnPaint(e);
		}
		#endregion Overrides of Control

		#region EventHandler

		private void OnClick(object sender, EventArgs e)
		{
			AutoSize=true;
			HatchFillPropertiesDialog properties=new HatchFillPropertiesDialog ();
			// The dialog gets the current data; after OK the same object is passed in the event,
			// and the control repaints whether or not the dialog was confirmed.
			if (properties.ShowDialog(this, data)==DialogResult.OK)
			{
				OnPropertiesChanged (new PropertiesPreviewEventArgs (data));
			}
			this.Invalidate ();
		}
		#endregion EventHandler

	}
}
