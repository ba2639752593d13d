/*
 * Turns double and string arrays into comma-separated text with rows joined by '|', parses that
 * text back, and moves two-dimensional arrays to and from DataTables. Numbers are written with the
 * round-trip "R" format in the invariant culture and parsed in the invariant culture. Text written
 * by ArrayToString therefore reads back to the same values whatever the machine's locale.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;

namespace Welvarix.ToolBase.OpenLogic.Extensions
{
    /// <summary>
    /// Flat text forms of arrays for settings and XML: rows are separated by '|', columns by ','.
    /// </summary>
    public static class ConvertHelper
    {
        public static string ArrayToString(double[,] array)
        {
            string[] rows = new string[array.GetLength(0)];
            for (int i = 0; i < rows.Length; i++)
            {
                // Each row is copied out as a one-dimensional array and written in the
                // single-array comma format, so a 2x3 array yields "a,b,c|d,e,f".
                rows[i] = ArrayToString(Enumerable.Range(0, array.GetLength(1)).Select(j => array[i, j]).ToArray());
            }
            return string.Join("|", rows);
        }

        public static string ArrayToString(double[] array)
        {
            return string.Join(",", array.Select(v => v.ToString("R", CultureInfo.InvariantCulture)));
        }

        public static string ArrayToString(string[] array)
        {
            return string.Join(",", array);
        }

        public static double[,] StringToArray(string text)
        {
            if (string.IsNullOrEmpty(text))
                return new double[0, 0];
            // An empty segment, as in "1,2||3", becomes a row with no values.
            double[][] rows = text.Split('|').Select(StringToDoubleArray).ToArray();
            // The width is that of the longest row, so shorter rows keep zeros at their ends:
            // "1,2|3" gives [[1,2],[3,0]].
            double[,] array = new double[rows.Length, rows.Max(r => r.Length)];
            for (int i = 0; i < rows.Length; i++)
            {
                for (int j = 0; j < rows[i].Length; j++)
                {
                    array[i, j] = rows[i][j];
                }
            }
            return array;
        }

        public static double[] StringToDoubleArray(string text)
        {
            return StringToStringArray(text).Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
        }

        public static string[] StringToStringArray(string text)
        {
            return string.IsNullOrEmpty(text) ? new string[0] : text.Split(',');
        }

        /// <summary>
        /// A table with the columns "1".."n" and a row per array row.
        /// </summary>
        public static DataTable ArrayToTable(double[,] array)
        {
            DataTable table = new DataTable();
            for (int j = 1; j <= array.GetLength(1); j++)
            {
                // The columns are added without a type, so they are string columns and each value
                // is stored as text; TableToArray parses such text back.
                table.Columns.Add(j.ToString());
            }
            for (int i = 0; i < array.GetLength(0); i++)
            {
                DataRow row = table.Rows.Add();
                for (int j = 0; j < array.GetLength(1); j++)
                {
                    row[j] = array[i, j];
                }
            }
            return table;
        }

        /// <summary>
        /// Text cells are read in the table's locale; one that does not parse gives 0.
        /// </summary>
        public static double[,] TableToArray(DataTable table)
        {
            if (table == null)
                return new double[0, 0];
            double[,] array = new double[table.Rows.Count, table.Columns.Count];
            for (int i = 0; i < table.Rows.Count; i++)
            {
                for (int j = 0; j < table.Columns.Count; j++)
                {
                    object cell = table.Rows[i][j];
                    if (cell is double)
                        array[i, j] = (double)cell;
                    else
                        double.TryParse(Convert.ToString(cell, table.Locale), NumberStyles.Float, table.Locale, out array[i, j]);
                }
            }
            return array;
        }
    }
}
