// Stands in for Infragistics.Win.UltraWinEditors: the option set, check, text and combo editors of the third-party controls.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Infragistics.Win
{
	/// <summary>The items of an option set; each change rebuilds the owner's buttons.</summary>
	public class ValueListItemsCollection : Collection<ValueListItem>
	{
		private readonly Action changed;

		internal ValueListItemsCollection(Action changed)
		{
			this.changed = changed;
		}

		public void AddRange(ValueListItem[] items)
		{
			foreach (ValueListItem item in items)
				Add(item);
		}

		protected override void InsertItem(int index, ValueListItem item)
		{
			base.InsertItem(index, item);
			changed();
		}

		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);
			changed();
		}

		protected override void ClearItems()
		{
			base.ClearItems();
			changed();
		}
	}
}

namespace Infragistics.Win.UltraWinEditors
{
	/// <summary>
	/// A set of radio buttons, one per item, that keeps the checked index; Value is the checked item's DataValue.
	/// </summary>
	public class UltraOptionSet : Control, ISupportInitialize
	{
		private int checkedIndex = -1;
		private int itemSpacingVertical;
		private int textIndentation;
		private UIElementBorderStyle borderStyle;

		/// <summary>Raised when another item gets checked.</summary>
		public event EventHandler ValueChanged;

		public UltraOptionSet()
		{
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			Items = new ValueListItemsCollection(Rebuild);
		}

		public ValueListItemsCollection Items { get; }

		/// <summary>Solid draws a frame around the items.</summary>
		public UIElementBorderStyle BorderStyle
		{
			get { return borderStyle; }
			set
			{
				borderStyle = value;
				Invalidate();
			}
		}

		/// <summary>Pixels between two items.</summary>
		public int ItemSpacingVertical
		{
			get { return itemSpacingVertical; }
			set
			{
				itemSpacingVertical = value;
				PerformLayout();
			}
		}

		/// <summary>Pixels before each item.</summary>
		public int TextIndentation
		{
			get { return textIndentation; }
			set
			{
				textIndentation = value;
				PerformLayout();
			}
		}

		public Color BackColorInternal
		{
			get { return BackColor; }
			set { BackColor = value; }
		}

		/// <summary>Index of the checked item, -1 for none.</summary>
		public int CheckedIndex
		{
			get { return checkedIndex; }
			set
			{
				if (value == checkedIndex)
					return;
				checkedIndex = value;
				for (int i = 0; i < Controls.Count; i++)
					((RadioButton)Controls[i]).Checked = i == value;
				ValueChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>DataValue of the checked item; setting it checks the first item with an equal DataValue.</summary>
		public object Value
		{
			get { return checkedIndex >= 0 && checkedIndex < Items.Count ? Items[checkedIndex].DataValue : null; }
			set
			{
				int index = -1;
				for (int i = 0; i < Items.Count && index < 0; i++)
				{
					if (Equals(Items[i].DataValue, value))
						index = i;
				}
				CheckedIndex = index;
			}
		}

		public void BeginInit()
		{
			SuspendLayout();
		}

		public void EndInit()
		{
			ResumeLayout();
		}

		private void Rebuild()
		{
			SuspendLayout();
			while (Controls.Count > 0)
				Controls[0].Dispose();
			for (int i = 0; i < Items.Count; i++)
			{
				int index = i;
				RadioButton button = new RadioButton { AutoSize = true, Text = Items[i].ToString(), Checked = i == checkedIndex };
				button.CheckedChanged += (s, e) =>
				{
					if (button.Checked)
						CheckedIndex = index;
				};
				button.Click += (s, e) => OnClick(e);
				Controls.Add(button);
			}
			ResumeLayout();
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			int y = 0;
			foreach (Control c in Controls)
			{
				c.Location = new Point(textIndentation, y);
				y += c.Height + itemSpacingVertical;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (borderStyle == UIElementBorderStyle.Solid)
				e.Graphics.DrawRectangle(SystemPens.ControlDark, 0, 0, Width - 1, Height - 1);
		}
	}

	/// <summary>A check box.</summary>
	public class UltraCheckEditor : CheckBox, ISupportInitialize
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

	/// <summary>A text box; ValueChanged comes with each change of the text.</summary>
	public class UltraTextEditor : TextBox, ISupportInitialize
	{
		public event EventHandler ValueChanged;

		public void BeginInit()
		{
			SuspendLayout();
		}

		public void EndInit()
		{
			ResumeLayout();
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			ValueChanged?.Invoke(this, e);
		}
	}

	/// <summary>
	/// A combo box of ValueListItems, each drawn with its appearance's image from ImageList and its text.
	/// </summary>
	public class UltraComboEditor : ComboBox, ISupportInitialize
	{
		private DropDownStyle dropDownStyle;

		public UltraComboEditor()
		{
			DrawMode = DrawMode.OwnerDrawFixed;
		}

		public ImageList ImageList { get; set; }

		/// <summary>The colour left out when an item's image is drawn.</summary>
		public Color ImageTransparentColor { get; set; }

		/// <summary>DropDownList lets the user only choose, not type.</summary>
		public new DropDownStyle DropDownStyle
		{
			get { return dropDownStyle; }
			set
			{
				dropDownStyle = value;
				base.DropDownStyle = value == Win.DropDownStyle.DropDownList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
			}
		}

		public void BeginInit()
		{
			BeginUpdate();
		}

		public void EndInit()
		{
			EndUpdate();
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			e.DrawBackground();
			if (e.Index < 0)
				return;
			object item = Items[e.Index];
			Image image = (item as ValueListItem)?.Appearance?.GetImage(ImageList);
			int x = e.Bounds.X + 2;
			if (image != null)
			{
				int size = e.Bounds.Height - 2;
				using (ImageAttributes attributes = new ImageAttributes())
				{
					attributes.SetColorKey(ImageTransparentColor, ImageTransparentColor);
					e.Graphics.DrawImage(image, new Rectangle(x, e.Bounds.Y + 1, size, size), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
				}
				x += size + 3;
			}
			TextRenderer.DrawText(e.Graphics, item.ToString(), e.Font, new Point(x, e.Bounds.Y + 1), e.ForeColor);
			e.DrawFocusRectangle();
		}
	}
}
