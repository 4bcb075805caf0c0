// Stands in for Infragistics.Win.UltraWinToolTip: the image tooltips of the third-party controls.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win
{
	/// <summary>The borderless window a tooltip shows in.</summary>
	internal sealed class ToolTipFormEx : Form
	{
		public ToolTipFormEx(Image image)
		{
			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			TopMost = true;
			ClientSize = image.Size;
			BackgroundImage = image;
		}

		protected override bool ShowWithoutActivation => true;
	}
}

namespace Infragistics.Win.UltraWinToolTip
{
	/// <summary>The tooltip of one control: an enabled flag and the image its appearance holds.</summary>
	public class UltraToolTipInfo
	{
		public DefaultableBoolean Enabled { get; set; }
		public Appearance Appearance { get; } = new Appearance();
		public ToolTipImage ToolTipImage { get; set; }
	}

	/// <summary>
	/// Keeps a tooltip per control and shows a control's tooltip image at the mouse on request.
	/// </summary>
	public class UltraToolTipManager : Component
	{
		private readonly Dictionary<Control, UltraToolTipInfo> infos = new Dictionary<Control, UltraToolTipInfo>();
		private Form shown;

		public UltraToolTipManager(IContainer container)
		{
			container?.Add(this);
		}

		public Control ContainingControl { get; set; }
		public ToolTipDisplayStyle DisplayStyle { get; set; }

		/// <summary>The tooltip of the control, made on first request.</summary>
		public UltraToolTipInfo GetUltraToolTip(Control control)
		{
			if (!infos.TryGetValue(control, out UltraToolTipInfo info))
				infos[control] = info = new UltraToolTipInfo();
			return info;
		}

		/// <summary>Shows the control's tooltip image below the mouse, unless it is disabled or has no image.</summary>
		public void ShowToolTip(Control control)
		{
			HideToolTip();
			UltraToolTipInfo info = GetUltraToolTip(control);
			Image image = info.Appearance.GetImage(null);
			if (info.Enabled == DefaultableBoolean.False || image == null)
				return;
			shown = new ToolTipFormEx(image) { Location = Cursor.Position + new Size(0, 20) };
			shown.Show(ContainingControl?.FindForm());
		}

		/// <summary>Closes the tooltip shown.</summary>
		public void HideToolTip()
		{
			shown?.Dispose();
			shown = null;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				HideToolTip();
			base.Dispose(disposing);
		}
	}
}
