using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Cad.CyUtil;

namespace Cad.CyGUI.Controls.ComboListView
{
	/// <summary>
	/// A two-column list whose second column is a combo box per row (its ComboBox is the Tag of
	/// the row's second sub-item).
	/// </summary>
	public class ComboListViewControl : ListView
	{
		public ComboListViewControl()
		{
			View = View.Details;
			FullRowSelect = true;
			HeaderStyle = ColumnHeaderStyle.Nonclickable;
			Columns.Add(string.Empty, 120);
			Columns.Add(string.Empty, 160);
		}

		/// <summary>Style of the rows' combo boxes.</summary>
		[DefaultValue(ComboBoxStyle.DropDownList)]
		public ComboBoxStyle DropDownStyle { get; set; } = ComboBoxStyle.DropDownList;

		/// <summary>Adds a row named name whose combo box offers options with selected chosen.</summary>
		public ListViewItem AddItem(string name, string selected, List<string> options, bool readOnly)
		{
			ListViewItem item = Items.Add(name);
			ComboBox combo = new ComboBox { DropDownStyle = DropDownStyle, Enabled = !readOnly };
			combo.Items.AddRange(options.ToArray());
			combo.SelectedIndex = options.IndexOf(selected);
			item.SubItems.Add(selected).Tag = combo;
			Controls.Add(combo);
			PlaceCombos();
			return item;
		}

		/// <summary>Widens the columns to their contents.</summary>
		public void AutoResizeHeader()
		{
			AutoResizeColumn(0, ColumnHeaderAutoResizeStyle.ColumnContent);
			Columns[1].Width = Math.Max(Columns[1].Width, ClientSize.Width - Columns[0].Width);
			PlaceCombos();
		}

		private void PlaceCombos()
		{
			foreach (ListViewItem item in Items)
			{
				if (item.SubItems.Count > 1 && item.SubItems[1].Tag is ComboBox combo)
				{
					Rectangle r = item.SubItems[1].Bounds;
					combo.SetBounds(r.X, r.Y, Columns[1].Width, r.Height);
				}
			}
		}

		protected override void OnColumnWidthChanged(ColumnWidthChangedEventArgs e)
		{
			base.OnColumnWidthChanged(e);
			PlaceCombos();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			PlaceCombos();
		}
	}

	/// <summary>
	/// A drop-down list of the fractional precisions of imperial lengths ("1/2" to "1/64").
	/// </summary>
	public class FractionalPrecisionComboBox : ComboBox, ISupportInitialize
	{
		public FractionalPrecisionComboBox()
		{
			DropDownStyle = ComboBoxStyle.DropDownList;
			foreach (FractionalPrecision p in Enum.GetValues(typeof(FractionalPrecision)))
			{
				Items.Add(p);
			}
		}

		/// <summary>The chosen precision.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public FractionalPrecision SelectedPrecision
		{
			get { return SelectedItem is FractionalPrecision p ? p : FractionalPrecision.Max; }
			set { SelectedItem = value; }
		}

		protected override void OnFormat(ListControlConvertEventArgs e)
		{
			e.Value = "1/" + (int)(FractionalPrecision)e.ListItem;
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			e.DrawBackground();
			if (e.Index >= 0)
			{
				TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), e.Font, e.Bounds, e.ForeColor, TextFormatFlags.VerticalCenter);
			}
			e.DrawFocusRectangle();
		}

		/// <summary>Part of the designer's initialization; the control has nothing to defer.</summary>
		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
	}
}
