// Stands in for Infragistics.Win.Misc: group boxes, buttons and the popup container of the third-party controls.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
	/// <summary>Look of a group box.</summary>
	public enum GroupBoxViewStyle
	{
		Default,
		Office2007
	}

	/// <summary>What the header of an expandable group box shows to expand it.</summary>
	public enum GroupBoxExpansionIndicator
	{
		Default,
		CheckBox
	}

	/// <summary>Which part of a drop-down button opens the popup.</summary>
	public enum SplitButtonDisplayStyle
	{
		Default,
		DropDownButtonOnly
	}

	/// <summary>A group box that groups controls.</summary>
	public class UltraGroupBox : GroupBox, ISupportInitialize
	{
		public void BeginInit()
		{
			SuspendLayout();
		}

		public void EndInit()
		{
			ResumeLayout();
		}
	}

	/// <summary>The panel inside an expandable group box that holds its controls.</summary>
	public class UltraExpandableGroupBoxPanel : Panel
	{
		public UltraExpandableGroupBoxPanel()
		{
			Dock = DockStyle.Fill;
		}
	}

	/// <summary>
	/// A group box whose header check box expands it to ExpandedSize or collapses it to the header.
	/// </summary>
	public class UltraExpandableGroupBox : UltraGroupBox
	{
		private readonly CheckBox indicator = new CheckBox { AutoSize = true, Checked = true, Location = new Point(6, 0) };
		private Size expandedSize;
		private Appearance headerAppearance;
		private bool expanded = true;

		public event EventHandler ExpandedStateChanged;

		public UltraExpandableGroupBox()
		{
			indicator.CheckedChanged += (s, e) => Expanded = indicator.Checked;
			Controls.Add(indicator);
		}

		public GroupBoxExpansionIndicator ExpansionIndicator { get; set; }
		public GroupBoxViewStyle ViewStyle { get; set; }

		/// <summary>Size the box takes when expanded.</summary>
		public Size ExpandedSize
		{
			get { return expandedSize; }
			set
			{
				expandedSize = value;
				if (expanded)
					Size = value;
			}
		}

		/// <summary>The header's look; its font data sets the header font.</summary>
		public Appearance HeaderAppearance
		{
			get { return headerAppearance; }
			set
			{
				headerAppearance = value;
				indicator.Font = value.FontData.Apply(Font);
			}
		}

		/// <summary>The header text, shown beside the check box.</summary>
		public override string Text
		{
			get { return indicator.Text; }
			set { indicator.Text = value; }
		}

		/// <summary>Shows the contents at ExpandedSize, or only the header.</summary>
		public bool Expanded
		{
			get { return expanded; }
			set
			{
				if (value == expanded)
					return;
				expanded = value;
				indicator.Checked = value;
				foreach (Control c in Controls)
				{
					if (c != indicator)
						c.Visible = value;
				}
				Height = value ? expandedSize.Height : indicator.Bottom + 4;
				ExpandedStateChanged?.Invoke(this, EventArgs.Empty);
			}
		}
	}

	/// <summary>A push button.</summary>
	public class UltraButton : Button
	{
		private UIElementButtonStyle buttonStyle;

		/// <summary>FlatBorderless draws the button flat without border.</summary>
		public UIElementButtonStyle ButtonStyle
		{
			get { return buttonStyle; }
			set
			{
				buttonStyle = value;
				FlatStyle = value == UIElementButtonStyle.FlatBorderless ? FlatStyle.Flat : FlatStyle.Standard;
				FlatAppearance.BorderSize = value == UIElementButtonStyle.FlatBorderless ? 0 : 1;
			}
		}
	}

	/// <summary>
	/// A button with a drop-down arrow: the arrow (or the whole button with DropDownButtonOnly) opens
	/// PopupItem, the rest clicks.
	/// </summary>
	public class UltraDropDownButton : Button
	{
		private const int ArrowWidth = 16;
		private Appearance appearance;

		public UltraPopupControlContainer PopupItem { get; set; }
		public SplitButtonDisplayStyle Style { get; set; }

		/// <summary>False cuts long text with an ellipsis instead of wrapping it.</summary>
		public bool WrapText
		{
			get { return !AutoEllipsis; }
			set { AutoEllipsis = !value; }
		}

		/// <summary>The look; its image (an index or key into ImageList, or an image) shows on the button.</summary>
		public Appearance Appearance
		{
			get { return appearance; }
			set
			{
				appearance = value;
				switch (value?.Image)
				{
					case int i: ImageIndex = i; break;
					case string k: ImageKey = k; break;
					default: Image = value?.Image as Image; break;
				}
				ImageAlign = ContentAlignment.MiddleLeft;
			}
		}

		protected override void OnClick(EventArgs e)
		{
			if (PopupItem != null && (Style == SplitButtonDisplayStyle.DropDownButtonOnly || PointToClient(Cursor.Position).X >= Width - ArrowWidth))
				PopupItem.Show(this);
			else
				base.OnClick(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			int x = Width - ArrowWidth / 2, y = Height / 2;
			e.Graphics.FillPolygon(Enabled ? SystemBrushes.ControlText : SystemBrushes.GrayText, new[] { new Point(x - 4, y - 2), new Point(x + 4, y - 2), new Point(x, y + 2) });
		}
	}

	/// <summary>
	/// Shows a control as a popup under a drop-down button; Opening may cancel or set the control.
	/// </summary>
	public class UltraPopupControlContainer : Component
	{
		private ToolStripDropDown dropDown;
		private Control hosted;

		public event CancelEventHandler Opening;
		public event EventHandler Closed;

		public UltraPopupControlContainer(IContainer container)
		{
			container?.Add(this);
		}

		/// <summary>The control shown in the popup.</summary>
		public Control PopupControl { get; set; }

		/// <summary>Opens the popup below the owner, unless Opening cancels it or there is no control.</summary>
		public void Show(Control owner)
		{
			CancelEventArgs e = new CancelEventArgs();
			Opening?.Invoke(this, e);
			if (e.Cancel || PopupControl == null)
				return;
			if (hosted != PopupControl)
			{
				hosted = PopupControl;
				dropDown = new ToolStripDropDown { Padding = Padding.Empty };
				dropDown.Items.Add(new ToolStripControlHost(hosted) { Margin = Padding.Empty, Padding = Padding.Empty, AutoSize = false });
				dropDown.Closed += (s, a) => Closed?.Invoke(this, EventArgs.Empty);
			}
			dropDown.Items[0].Size = hosted.Size;
			dropDown.Show(owner, new Point(0, owner.Height));
		}

		/// <summary>Closes the popup if it is open.</summary>
		public void Close()
		{
			dropDown?.Close();
		}
	}
}
