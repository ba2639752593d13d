// Stand-in for the MATLAB .NET array library (MWArray): array containers over .NET arrays and their conversions.
using System;

namespace MathWorks.MATLAB.NET.Arrays
{
    public abstract class MWArray
    {
        public abstract int[] Dimensions { get; }

        public abstract Array ToArray();

        public static implicit operator MWArray(double value)
        {
            return new MWNumericArray(value);
        }

        public static implicit operator MWArray(string value)
        {
            return new MWCharArray(value);
        }

        public static implicit operator MWArray(Array value)
        {
            return new MWNumericArray(value);
        }
    }

    public class MWNumericArray : MWArray
    {
        private readonly double[,] values;

        public MWNumericArray(double value)
        {
            values = new double[,] { { value } };
        }

        /// <summary>
        /// Every element is converted to double and stored in a two-dimensional array, and a
        /// one-dimensional array becomes a 1-by-n row. The MATLAB library keeps the element type of
        /// the array it is given, so an int array gives an int32 array; this stub's ToArray always
        /// returns double[,].
        /// </summary>
        public MWNumericArray(Array value)
        {
            if (value.Rank == 1)
            {
                values = new double[1, value.Length];
                for (int c = 0; c < value.Length; c++)
                    values[0, c] = Convert.ToDouble(value.GetValue(c));
            }
            else
            {
                values = new double[value.GetLength(0), value.GetLength(1)];
                for (int r = 0; r < values.GetLength(0); r++)
                    for (int c = 0; c < values.GetLength(1); c++)
                        values[r, c] = Convert.ToDouble(value.GetValue(r, c));
            }
        }

        public override int[] Dimensions
        {
            get { return new int[] { values.GetLength(0), values.GetLength(1) }; }
        }

        public override Array ToArray()
        {
            return (double[,])values.Clone();
        }

        public override string ToString()
        {
            var rows = new string[values.GetLength(0)];
            for (int r = 0; r < rows.Length; r++)
            {
                var columns = new string[values.GetLength(1)];
                for (int c = 0; c < columns.Length; c++)
                    columns[c] = values[r, c].ToString("R", System.Globalization.CultureInfo.InvariantCulture);
                rows[r] = string.Join(" ", columns);
            }
            return string.Join("\n", rows);
        }

        public static implicit operator MWNumericArray(double value)
        {
            return new MWNumericArray(value);
        }

        public static implicit operator MWNumericArray(Array value)
        {
            return new MWNumericArray(value);
        }
    }

    public class MWCharArray : MWArray
    {
        private readonly string text;

        public MWCharArray(string value)
        {
            text = value ?? string.Empty;
        }

        public override int[] Dimensions
        {
            get { return new int[] { 1, text.Length }; }
        }

        public override Array ToArray()
        {
            var chars = new char[1, text.Length];
            for (int c = 0; c < text.Length; c++)
                chars[0, c] = text[c];
            return chars;
        }

        public override string ToString()
        {
            return text;
        }

        public static implicit operator MWCharArray(string value)
        {
            return new MWCharArray(value);
        }
    }

    public class MWCellArray : MWArray
    {
        private readonly MWArray[,] cells;

        public MWCellArray(params int[] dimensions)
        {
            cells = dimensions.Length == 1 ? new MWArray[1, dimensions[0]] : new MWArray[dimensions[0], dimensions[1]];
        }

        public override int[] Dimensions
        {
            get { return new int[] { cells.GetLength(0), cells.GetLength(1) }; }
        }

        /// <summary>1-based; one index counts column by column through the cells.</summary>
        public MWArray this[params int[] indices]
        {
            get { int r, c; Locate(indices, out r, out c); return cells[r, c]; }
            set { int r, c; Locate(indices, out r, out c); cells[r, c] = value; }
        }

        private void Locate(int[] indices, out int row, out int column)
        {
            if (indices.Length == 1)
            {
                row = (indices[0] - 1) % cells.GetLength(0);
                column = (indices[0] - 1) / cells.GetLength(0);
            }
            else
            {
                row = indices[0] - 1;
                column = indices[1] - 1;
            }
        }

        public override Array ToArray()
        {
            var values = new object[cells.GetLength(0), cells.GetLength(1)];
            for (int r = 0; r < values.GetLength(0); r++)
                for (int c = 0; c < values.GetLength(1); c++)
                    values[r, c] = cells[r, c] == null ? null : cells[r, c].ToArray();
            return values;
        }
    }
}
