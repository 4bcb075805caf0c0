using System;
using System.Drawing;

namespace Cad.CyUtil.Drawing
{
	/// <summary>Draws plain lines on a Graphics with one solid pen, colours given as GDI COLORREF.</summary>
	public sealed class GdiDrawing : IDisposable
	{
		private readonly Graphics graphics;
		private readonly Pen pen;
		private readonly SolidBrush brush;

		public GdiDrawing(Graphics graphics, int penWidth, int penColorRGB)
		{
			if (graphics == null)
				throw new ArgumentNullException("graphics");
			this.graphics = graphics;
			Color c = Color.FromArgb(penColorRGB & 0xFF, (penColorRGB >> 8) & 0xFF, (penColorRGB >> 16) & 0xFF);
			pen = new Pen(c, Math.Max(1, penWidth));
			brush = new SolidBrush(c);
		}

		/// <summary>A COLORREF: red in the low byte, blue in the third.</summary>
		public static int RGB(int r, int g, int b)
		{
			return (r & 0xFF) | ((g & 0xFF) << 8) | ((b & 0xFF) << 16);
		}

		/// <summary>A line as GDI's LineTo draws it, the end point left out: a one-pixel step gives one dot.</summary>
		public void DrawLine(int x1, int y1, int x2, int y2)
		{
			if (Math.Abs(x2 - x1) <= 1 && Math.Abs(y2 - y1) <= 1)
				graphics.FillRectangle(brush, x1, y1, pen.Width, pen.Width);
			else
				graphics.DrawLine(pen, x1, y1, x2, y2);
		}

		public void Dispose()
		{
			pen.Dispose();
			brush.Dispose();
		}
	}
}
