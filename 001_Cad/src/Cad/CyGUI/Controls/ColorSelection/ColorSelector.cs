/*
 * A colour swatch the user can click: the click opens the standard colour dialog with the current
 * colour, and accepting a colour sets Color, which repaints and raises ColorChanged only when the
 * value differs.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Cad.CyGUI.Controls.ColorSelection
{
	/// <summary>
	/// A colour swatch; clicking it lets the user pick another colour.
	/// </summary>
	[DefaultEvent("ColorChanged")]
	public class ColorSelector : Control
	{
		private Color color = Color.Black;

		/// <summary>Raised when the colour changes.</summary>
		public event EventHandler ColorChanged;

		public ColorSelector()
		{
			// UserPaint with double buffering lets OnPaint draw the whole swatch without flicker,
			// and ResizeRedraw repaints it after every resize.
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
			Size = new Size(60, 21);
			Cursor = Cursors.Hand;
		}

		/// <summary>The chosen colour.</summary>
		public Color Color
		{
			get { return color; }
			set
			{
				if (color != value)
				{
					color = value;
					Invalidate();
					ColorChanged?.Invoke(this, EventArgs.Empty);
				}
			}
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			using (ColorDialog dialog = new ColorDialog { Color = color, FullOpen = true })
			{
				if (dialog.ShowDialog(FindForm()) == DialogResult.OK)
				{
					Color = dialog.Color;
				}
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Width - 1 and Height - 1 keep the right and bottom border edges inside the client
			// area.
			Rectangle r = new Rectangle(0, 0, Width - 1, Height - 1);
			// A disabled swatch is filled at alpha 128, so it shows half-transparent over the
			// background.
			using (Brush b = new SolidBrush(Enabled ? color : Color.FromArgb(128, color)))
			{
				e.Graphics.FillRectangle(b, r);
			}
			e.Graphics.DrawRectangle(Enabled ? SystemPens.ControlDarkDark : SystemPens.ControlDark, r);
		}
	}
}
