using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Cad.CyGUI.Controls
{
	/// <summary>
	/// A drop-down that hosts one control.
	/// </summary>
	public class DropDownControlContainer : ToolStripDropDown
	{
		public DropDownControlContainer(Control control)
		{
			Padding = Padding.Empty;
			ToolStripControlHost host = new ToolStripControlHost(control) { Margin = Padding.Empty, Padding = Padding.Empty, AutoSize = false, Size = control.Size };
			Items.Add(host);
		}
	}

	/// <summary>
	/// A button with a drop-down: as split button its right section opens the drop-down and the
	/// rest clicks; otherwise every click opens it.
	/// </summary>
	public class DropDownSplitButton : Button
	{
		/// <summary>The drop-down shown below the button.</summary>
		protected DropDownControlContainer controlContainer;
		private bool splitButton = true;
		private int splitSectionWidth = 18;

		/// <summary>The drop-down shown below the button.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DropDownControlContainer ControlContainer
		{
			get { return controlContainer; }
			set { controlContainer = value; }
		}

		/// <summary>Whether only the right section opens the drop-down.</summary>
		[DefaultValue(true)]
		public bool SplitButton
		{
			get { return splitButton; }
			set
			{
				splitButton = value;
				Invalidate();
			}
		}

		/// <summary>Width of the right section.</summary>
		[DefaultValue(18)]
		public int SplitSectionWidth
		{
			get { return splitSectionWidth; }
			set
			{
				splitSectionWidth = value;
				Invalidate();
			}
		}

		/// <summary>Shows the drop-down below the button.</summary>
		protected virtual void ShowDropDown()
		{
			controlContainer?.Show(this, new Point(0, Height));
		}

		protected override void OnMouseUp(MouseEventArgs mevent)
		{
			if (mevent.Button == MouseButtons.Left && (!splitButton || mevent.X >= Width - splitSectionWidth))
			{
				ShowDropDown();
				return;
			}
			base.OnMouseUp(mevent);
		}

		protected override void OnClick(EventArgs e)
		{
			Point p = PointToClient(Cursor.Position);
			if (splitButton && p.X < Width - splitSectionWidth)
			{
				base.OnClick(e);
			}
		}

		protected override void OnPaint(PaintEventArgs pevent)
		{
			base.OnPaint(pevent);
			int x = Width - splitSectionWidth / 2 - 4, y = Height / 2 - 2;
			pevent.Graphics.FillPolygon(Enabled ? SystemBrushes.ControlText : SystemBrushes.GrayText, new[] { new Point(x, y), new Point(x + 8, y), new Point(x + 4, y + 4) });
			if (splitButton)
			{
				pevent.Graphics.DrawLine(SystemPens.ControlDark, Width - splitSectionWidth, 4, Width - splitSectionWidth, Height - 5);
			}
		}
	}

	/// <summary>
	/// A split button whose drop-down is a list: picking an entry raises ListSelectionChanged,
	/// Delete removes the selected entry and raises ListItemsChanged.
	/// </summary>
	public class DropDownListButton : DropDownSplitButton
	{
		private readonly ListBox listBox = new ListBox { Size = new Size(180, 120), IntegralHeight = false };

		/// <summary>Raised before the list opens, to fill it.</summary>
		public event EventHandler PopupOpening;
		/// <summary>Raised when the user picked an entry.</summary>
		public event EventHandler ListSelectionChanged;
		/// <summary>Raised when the user removed an entry.</summary>
		public event EventHandler ListItemsChanged;

		public DropDownListButton()
		{
			controlContainer = new DropDownControlContainer(listBox);
			listBox.Click += delegate { Pick(); };
			listBox.KeyDown += OnListKeyDown;
		}

		/// <summary>The list of the drop-down.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ListBox ListBox
		{
			get { return listBox; }
		}

		protected override void ShowDropDown()
		{
			PopupOpening?.Invoke(this, EventArgs.Empty);
			listBox.Width = Math.Max(listBox.Width, Width);
			base.ShowDropDown();
		}

		private void Pick()
		{
			if (listBox.SelectedItem != null)
			{
				controlContainer.Close();
				ListSelectionChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		private void OnListKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				Pick();
			}
			else if (e.KeyCode == Keys.Delete && listBox.SelectedIndex >= 0)
			{
				listBox.Items.RemoveAt(listBox.SelectedIndex);
				ListItemsChanged?.Invoke(this, EventArgs.Empty);
			}
		}
	}
}
