/*
 * Describes one grid column (bound property name, header text and read-only flag), and
 * InitDataGrid turns a list of these into text box columns on a DataGridView, in list order.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Brivelin.CyCore.Export
{
	public class ColumnInfo
	{
		#region structors

		public ColumnInfo(string displayMember, string headerText, bool readOnly = false) {
			this.displayMember = displayMember;
			this.headerText = headerText;
			this.readOnly = readOnly;
		}

		#endregion structors

		#region properties

		public bool ReadOnly {
			get { return this.readOnly; }
		}

		public string HeaderText {
			get { return this.headerText; }
		}

		public string DisplayMember {
			get { return this.displayMember; }
		}

		#endregion properties

		#region fields

		private readonly string displayMember;

		private readonly string headerText;

		private readonly bool readOnly;

		#endregion fields

		/// <summary>
		/// Existing columns are kept, so a second call appends another set. Automatic generation is
		/// off, so only these columns appear, and Programmatic sort mode means header clicks do not
		/// sort on their own.
		/// </summary>
		public static void InitDataGrid(List<ColumnInfo> infoList, DataGridView grid) {
			grid.AutoGenerateColumns = false;
			grid.Dock = DockStyle.Fill;
			foreach (ColumnInfo colInfo in infoList) {
				DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
				column.DataPropertyName = colInfo.DisplayMember;
				column.SortMode = DataGridViewColumnSortMode.Programmatic;
				column.HeaderText = colInfo.HeaderText;
				column.ReadOnly = colInfo.ReadOnly;
				grid.Columns.Add(column);
			}
		}
	}
}
