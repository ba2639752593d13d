/*
 * Holds the input and output values of a series of calculation runs and converts them to and from
 * a result DataTable. ToDataTable lays the name arrays out as rows and each run as a numbered
 * column, and From reads such a table back by its IsInput flag. CombineToTatable uses the pair to
 * append these runs after a previous table's runs when both share the same input and output names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Welvarix.ToolBase.OpenLogic.Extensions
{
    /// <summary>
    /// The runs of one calculation: item 0 of each list holds the names (string[]), every further
    /// item the values of one run (double[]).
    /// </summary>
    public class CalculationEntity
    {
        public CalculationEntity()
        {
            DesignValues = new List<object>();
            ResultValues = new List<object>();
        }

        public List<object> DesignValues { get; set; }

        public List<object> ResultValues { get; set; }

        public string[] GetInputNames()
        {
            return DesignValues.Count > 0 ? (string[])DesignValues[0] : null;
        }

        public string[] GetOutputNames()
        {
            return ResultValues.Count > 0 ? (string[])ResultValues[0] : null;
        }

        /// <summary>
        /// A row per run, a column per input.
        /// </summary>
        public double[,] GetDesVariable()
        {
            return ToArray(DesignValues);
        }

        public double[,] GetResVariable()
        {
            return ToArray(ResultValues);
        }

        /// <summary>
        /// The result table: columns Name, IsInput and "1".."n" (one per run); a row per input,
        /// then a row per output.
        /// </summary>
        public DataTable ToDataTable()
        {
            DataTable table = new DataTable("CalculationResult");
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("IsInput", typeof(bool));
            // Runs are counted from the design values only: with names and three runs the list has
            // four items, giving columns "1".."3", and an empty list gives no run columns.
            int runs = Math.Max(DesignValues.Count - 1, 0);
            for (int k = 1; k <= runs; k++)
            {
                table.Columns.Add(k.ToString(), typeof(double));
            }
            AddRows(table, DesignValues, true, runs);
            AddRows(table, ResultValues, false, runs);
            return table;
        }

        /// <summary>
        /// The runs of the previous table followed by these; a previous table with other names
        /// is dropped.
        /// </summary>
        public DataTable CombineToTatable(DataTable previous)
        {
            CalculationEntity combined = From(previous);
            // Names are compared in order, with a missing name list treated as empty, so a
            // reordered name list also counts as different.
            if (combined == null
                || !(combined.GetInputNames() ?? new string[0]).SequenceEqual(GetInputNames() ?? new string[0])
                || !(combined.GetOutputNames() ?? new string[0]).SequenceEqual(GetOutputNames() ?? new string[0]))
                return ToDataTable();
            // Skip(1) leaves out this entity's name arrays, so only its runs follow the previous
            // ones.
            combined.DesignValues.AddRange(DesignValues.Skip(1));
            combined.ResultValues.AddRange(ResultValues.Skip(1));
            return combined.ToDataTable();
        }

        public static CalculationEntity From(DataTable table)
        {
            if (table == null)
                return null;
            CalculationEntity entity = new CalculationEntity();
            // Column 0 holds the name and column 1 IsInput, and the columns from 2 on are runs, so
            // a table with five columns gives three runs.
            DataRow[] inputs = table.Rows.Cast<DataRow>().Where(r => Convert.ToBoolean(r[1])).ToArray();
            DataRow[] outputs = table.Rows.Cast<DataRow>().Where(r => !Convert.ToBoolean(r[1])).ToArray();
            FillValues(entity.DesignValues, inputs, table.Columns.Count - 2);
            FillValues(entity.ResultValues, outputs, table.Columns.Count - 2);
            return entity;
        }

        static void FillValues(List<object> values, DataRow[] rows, int runs)
        {
            // The first item holds the names; each following item takes column k+2 of every row,
            // so a run array has one value per row, in row order.
            values.Add(rows.Select(r => r[0].ToString()).ToArray());
            for (int k = 0; k < runs; k++)
            {
                values.Add(rows.Select(r => Convert.ToDouble(r[k + 2])).ToArray());
            }
        }

        static void AddRows(DataTable table, List<object> values, bool isInput, int runs)
        {
            if (values.Count == 0)
                return;
            string[] names = (string[])values[0];
            for (int i = 0; i < names.Length; i++)
            {
                DataRow row = table.Rows.Add(names[i], isInput);
                // The loop stops at the last run present, so a list with fewer runs than the table
                // has run columns leaves the remaining cells DBNull.
                for (int k = 1; k <= runs && k < values.Count; k++)
                {
                    row[k + 1] = ((double[])values[k])[i];
                }
            }
        }

        static double[,] ToArray(List<object> values)
        {
            // The column count comes from the name array, so each run array must hold at least
            // that many values.
            int columns = values.Count > 0 ? ((string[])values[0]).Length : 0;
            double[,] array = new double[Math.Max(values.Count - 1, 0), columns];
            for (int k = 1; k < values.Count; k++)
            {
                double[] run = (double[])values[k];
                for (int i = 0; i < columns; i++)
                {
                    array[k - 1, i] = run[i];
                }
            }
            return array;
        }
    }
}
