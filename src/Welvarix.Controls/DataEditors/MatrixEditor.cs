/*
 * A DataGrid over one DataTable that Fill rebuilds on every assignment, with columns named 1, 2
 * and so on. MatrixArray writes and reads doubles, while Value writes and reads the text form.
 * Both getters commit the pending row edit first, so a cell still being typed is included.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;

namespace Welvarix.Controls
{
    /// <summary>
    /// Table editor for the array values of DataEditors. MatrixArray and Value read the same table; Value is the
    /// text form "1,2|3,4" (rows split by '|', cells by ',').
    /// </summary>
    public class MatrixEditor : DataGrid
    {
        private DataTable table;

        public MatrixEditor()
        {
            CanUserSortColumns = false;
            // Starts as one string cell, so the grid is never bound to nothing.
            Fill(typeof(string), 1, 1, (i, j) => null);
        }

        public bool IsAllowAddRow
        {
            get { return CanUserAddRows; }
            set { CanUserAddRows = value; }
        }

        public double[,] MatrixArray
        {
            get
            {
                CommitEdit(DataGridEditingUnit.Row, true);
                var result = new double[table.Rows.Count, table.Columns.Count];
                for (int i = 0; i < table.Rows.Count; i++)
                    for (int j = 0; j < table.Columns.Count; j++)
                        result[i, j] = Convert.ToDouble(table.Rows[i][j], CultureInfo.InvariantCulture);
                return result;
            }
            set { Fill(typeof(double), value.GetLength(0), value.GetLength(1), (i, j) => value[i, j]); }
        }

        public object Value
        {
            get
            {
                CommitEdit(DataGridEditingUnit.Row, true);
                return string.Join("|", table.Rows.Cast<DataRow>().Select(row =>
                    string.Join(",", row.ItemArray.Select(cell => Convert.ToString(cell, CultureInfo.InvariantCulture)))));
            }
            set
            {
                // Example: "1,2|3" gives the rows {1,2} and {3}, the width is 2, and the short row
                // is padded with "", making a 2×2 table. A null value becomes "", which gives one
                // empty cell.
                var cells = Convert.ToString(value).Split('|').Select(row => row.Split(',')).ToArray();
                Fill(typeof(string), cells.Length, cells.Max(row => row.Length), (i, j) => j < cells[i].Length ? cells[i][j].Trim() : string.Empty);
            }
        }

        private void Fill(Type cellType, int rows, int columns, Func<int, int, object> cell)
        {
            table = new DataTable();
            for (int j = 0; j < columns; j++)
                table.Columns.Add(new DataColumn((j + 1).ToString(), cellType) { DefaultValue = cellType == typeof(double) ? (object)0d : string.Empty });
            for (int i = 0; i < rows; i++)
                table.Rows.Add(Enumerable.Range(0, columns).Select(j => cell(i, j)).ToArray());
            ItemsSource = table.DefaultView;
        }
    }
}
