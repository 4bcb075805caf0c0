using System.Collections.Generic;
using System.Windows.Forms;

namespace Cad.CyCore.Export
{
    /// <summary>
    /// Hilfsklasse um die Spalten des DataGridView einfach zu initialsieren.
    /// </summary>
    public class ColumnInfo
    {
        private readonly string displayMember;
        private readonly string headerText;
        private readonly bool readOnly;
        /// <summary>
        /// Initializes a new instance of the ColumnInfo class.
        /// </summary>
        /// <param name="displayMember">Datenbankspalte</param>
        /// <param name="headerText">Ueberschrift der Spalte</param>
        /// <param name="readOnly">ReadOnly</param>
        public ColumnInfo(string displayMember, string headerText, bool readOnly = false)
        {
            this.displayMember = displayMember;
            this.headerText = headerText;
            this.readOnly = readOnly;
        }

        /// <summary>
        /// Zeilen nicht editierbar
        /// </summary>
        public bool ReadOnly
        {
            get { return readOnly; }
        }
        /// <summary>
        /// Ueberschrift der Spalte
        /// </summary>
        public string HeaderText
        {
            get { return headerText; }
        }
        /// <summary>
        /// Datenbankspalte
        /// </summary>
        public string DisplayMember
        {
            get { return displayMember; }
        }
        /// <summary>
        /// Initialisiert das DataGrid
        /// </summary>
        /// <param name="infoList">Eine Liste mit Spaltenbeschreibungen</param>
        /// <param name="grid">Das Datagridview</param>
        public static void InitDataGrid(List<ColumnInfo> infoList, DataGridView grid)
        {
            // Turned off before columns are added, so binding a data source does not also add a
            // column for every property.
            grid.AutoGenerateColumns = false;
            grid.Dock = DockStyle.Fill;

            // Columns are appended and existing ones are kept, so calling this twice on one grid
            // duplicates them.
            foreach (var info in infoList)
            {
                var column = new DataGridViewTextBoxColumn();
                // Must name a public property of the bound items; otherwise the column stays
                // empty.
                column.DataPropertyName = info.DisplayMember;
                // With Programmatic, clicking a header does not sort; the owning code has to sort
                // in response.
                column.SortMode = DataGridViewColumnSortMode.Programmatic;
                column.HeaderText = info.HeaderText;
                column.ReadOnly = info.ReadOnly;
                grid.Columns.Add(column);
            }
        }
    }
}
