using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace Cad.CyGUI.Controls
{
	/// <summary>
	/// A link that opens its address in the browser.
	/// </summary>
	public class CyLinkLabel : LinkLabel
	{
		private string link = string.Empty;

		/// <summary>Sets the address and shows text (the address when text is empty).</summary>
		public void SetValues(string link, string text)
		{
			SetLink(link);
			Text = string.IsNullOrEmpty(text) ? this.link : text;
		}

		/// <summary>Sets the address; an empty one disables the link.</summary>
		public void SetLink(string link)
		{
			this.link = link ?? string.Empty;
			LinkArea = new LinkArea(0, this.link.Length > 0 ? Text.Length : 0);
		}

		protected override void OnLinkClicked(LinkLabelLinkClickedEventArgs e)
		{
			base.OnLinkClicked(e);
			if (link.Length > 0)
			{
				Process.Start(link);
				LinkVisited = true;
			}
		}
	}

	/// <summary>
	/// A label for a file path that shortens the middle of a path too long to fit.
	/// </summary>
	public class PathLabel : Label
	{
		public PathLabel()
		{
			AutoSize = false;
			AutoEllipsis = false;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.Clear(BackColor);
			TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, Enabled ? ForeColor : SystemColors.GrayText,
				TextFormatFlags.PathEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
		}
	}
}
