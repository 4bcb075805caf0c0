/*
 * Shows folders as rows of a details list, each row's Tag holding its PathListItem, so
 * PathListItems hands the items back in row order. Callers fill it with ClearListView and
 * AddPathItem; the Add button appends a user-defined folder picked in a folder dialog, and the
 * Remove button deletes the selected rows except those whose item is read-only, which AddPathItem
 * also greys out.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Cad.CyUtil.IO;

namespace Cad.CyGUI.Controls
{
	/// <summary>
	/// A list of folders (name and path) that the user can add to and remove from; folders that
	/// are read-only stay in place.
	/// </summary>
	public class FolderListBox : UserControl
	{
		/// <summary>
		/// HideSelection is off so the selected rows stay highlighted while the Remove button has
		/// the focus.
		/// </summary>
		private readonly ListView list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false };
		private readonly ColumnHeader nameHeader = new ColumnHeader { Width = 120 };
		private readonly ColumnHeader pathHeader = new ColumnHeader { Width = 260 };

		public FolderListBox()
		{
			// The name column comes first so it matches sub-item 0 (name) and sub-item 1 (path) of
			// the rows built in AddPathItem.
			list.Columns.AddRange(new[] { nameHeader, pathHeader });
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Right, Width = 90, FlowDirection = FlowDirection.TopDown };
			Button add = new Button { Text = ResourceHelper.GetString("strAdd"), Width = 84 };
			Button remove = new Button { Text = ResourceHelper.GetString("strRemove"), Width = 84 };
			add.Click += OnAdd;
			remove.Click += OnRemove;
			buttons.Controls.AddRange(new Control[] { add, remove });
			// The filled list is added before the right-docked panel, so the panel docks first and
			// the list takes the remaining space.
			Controls.Add(list);
			Controls.Add(buttons);
		}

		/// <summary>Caption of the name column.</summary>
		public string ClmNameHeader
		{
			get { return nameHeader.Text; }
			set { nameHeader.Text = value; }
		}

		/// <summary>Caption of the path column.</summary>
		public string ClmPathHeader
		{
			get { return pathHeader.Text; }
			set { pathHeader.Text = value; }
		}

		/// <summary>The folders in their order.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IEnumerable<PathListItem> PathListItems
		{
			get
			{
				foreach (ListViewItem item in list.Items)
				{
					// Relies on every row having been built by AddPathItem; a row with another
					// kind of Tag fails this cast.
					yield return (PathListItem)item.Tag;
				}
			}
		}

		public void ClearListView()
		{
			list.Items.Clear();
		}

		/// <summary>Adds a folder at the end.</summary>
		public void AddPathItem(PathListItem item)
		{
			// A null UserName shows as an empty cell; the item goes in Tag so PathListItems and
			// OnRemove can read it back.
			ListViewItem row = new ListViewItem(new[] { item.UserName ?? string.Empty, item.Path }) { Tag = item };
			if (item.IsReadOnly)
			{
				row.ForeColor = System.Drawing.SystemColors.GrayText;
			}
			list.Items.Add(row);
		}

		private void OnAdd(object sender, EventArgs e)
		{
			using (FolderBrowserDialog dialog = new FolderBrowserDialog())
			{
				if (dialog.ShowDialog(FindForm()) == DialogResult.OK)
				{
					// The trailing separator is trimmed so GetFileName returns the last folder
					// name, e.g. C:\Data\Sub\ gives "Sub".
					string name = System.IO.Path.GetFileName(dialog.SelectedPath.TrimEnd(System.IO.Path.DirectorySeparatorChar));
					AddPathItem(new PathListItem(dialog.SelectedPath, PathFlags.None, name, PathLocation.UserDefined));
				}
			}
		}

		private void OnRemove(object sender, EventArgs e)
		{
			// The selection is copied first because removing rows changes SelectedItems while it
			// is being walked.
			foreach (ListViewItem row in list.SelectedItems.Cast<ListViewItem>().ToList())
			{
				// In a mixed selection only the editable rows go.
				if (!((PathListItem)row.Tag).IsReadOnly)
				{
					list.Items.Remove(row);
				}
			}
		}
	}
}
