/*
 * Converts values to and from the separator text form, and maps type names to DataTypes and back.
 * ToString walks an array of any rank recursively, writing each item with invariant culture.
 * ToObject reverses that for ranks 0 to 3: it gets the item type and rank from ItemType and Rank,
 * rewrites any legacy array(...) wrapper into separators, splits the text, and parses each item.
 * The name methods share one rule: ToString(DataTypes) builds the display name, ToStoredName
 * derives the stored name from it, and ToDataTypes checks both against every entry of AllTypes.
 * ParameterType guesses a type by trying int, then double, then a DoubleArray or Double2Darray
 * parse.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Welvarix.FrameBase.Service
{
    /// <summary>
    /// Text forms of values and names of types. Arrays: items ',' rows '|' blocks '/', e.g.
    /// "1,2|3,4" is a 2x2 array; unequal 3-D blocks and rows are padded (NaN, 0 or null).
    /// </summary>
    public static class DataConvert
    {
        /// <summary>
        /// ToDataTypes searches only these entries, in this order, so an enum member left off this
        /// list can never be found by name.
        /// </summary>
        private static readonly DataTypes[] AllTypes =
        {
            DataTypes.None, DataTypes.Int, DataTypes.Double, DataTypes.String,
            DataTypes.IntArray, DataTypes.DoubleArray, DataTypes.StringArray,
            DataTypes.Int2Darray, DataTypes.Double2Darray, DataTypes.String2Darray,
            DataTypes.Int3Darray, DataTypes.Double3Darray, DataTypes.String3Darray
        };

        /// <summary>
        /// Numbers are written and read with '.' as the decimal point whatever the thread culture,
        /// so text written on one machine parses on another.
        /// </summary>
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        /// <summary>
        /// dataTypes is not read here; the shape comes from the runtime array, e.g. new int[,]
        /// {{1,2},{3,4}} gives "1,2|3,4". Null gives "", a string comes back unchanged, and any
        /// other non-array value goes to ItemToString.
        /// </summary>
        public static string ToString(object value, DataTypes dataTypes)
        {
            if (value == null) return string.Empty;
            if (value is string) return (string)value;
            Array array = value as Array;
            if (array == null) return ItemToString(value);
            StringBuilder sb = new StringBuilder();
            // One index buffer is shared by every level of recursion: each level sets its own slot
            // before going deeper, so at the last dimension the buffer holds a full coordinate for
            // GetValue.
            int[] index = new int[array.Rank];
            AppendDimension(sb, array, index, 0);
            return sb.ToString();
        }

        private static void AppendDimension(StringBuilder sb, Array array, int[] index, int dimension)
        {
            // For a rank 3 array, dimension 0 uses '/', dimension 1 uses '|' and dimension 2 uses
            // ','. Any dimension outside the last two uses '/'.
            string separator = dimension == array.Rank - 1 ? "," : dimension == array.Rank - 2 ? "|" : "/";
            for (int i = 0; i < array.GetLength(dimension); i++)
            {
                // Separators go only between siblings, so there is never a trailing one, and a
                // zero-length dimension adds nothing.
                if (i > 0) sb.Append(separator);
                index[dimension] = i;
                if (dimension == array.Rank - 1)
                    sb.Append(ItemToString(array.GetValue(index)));
                else
                    AppendDimension(sb, array, index, dimension + 1);
            }
        }

        private static string ItemToString(object item)
        {
            // "R" is the round-trip format, so double.Parse in ParseItem gets back the same value,
            // e.g. 0.1 is written as "0.1".
            if (item is double) return ((double)item).ToString("R", Invariant);
            if (item is float) return ((float)item).ToString("R", Invariant);
            // Null items, such as padding cells in a string array, are written as empty text.
            return Convert.ToString(item, Invariant) ?? string.Empty;
        }

        /// <summary>
        /// Parses a text form; throws FormatException on a bad number, on ragged 2-D rows and on
        /// empty text for an array type. The legacy form array(array(1,2),array(3,4)) is accepted.
        /// </summary>
        public static object ToObject(string text, DataTypes dataTypes)
        {
            // Together, the item type and the rank split DataTypes into its parts. None gives a
            // null item type, so its text is returned untouched.
            Type itemType = ItemType(dataTypes);
            int rank = Rank(dataTypes);
            if (itemType == null) return text;
            // Scalar types: Int and Double are parsed, and String is returned trimmed.
            if (rank == 0) return ParseItem(text, itemType);
            // Empty text for an array type throws instead of giving a zero-length array.
            if (string.IsNullOrWhiteSpace(text)) throw new FormatException("No value for " + ToString(dataTypes) + ".");
            // The legacy wrapper becomes '|' and '/' separators first, so the splitting below sees
            // only the plain form.
            text = StripArrayWrapper(text);
            // All double quotes are removed, inside items as well, so "a","b" becomes the items a
            // and b.
            if (itemType == typeof(string)) text = text.Replace("\"", "");
            if (rank == 1)
            {
                // A 1-D array ignores row breaks: "1,2|3" gives the three items 1, 2 and 3.
                string[] items = text.Replace('|', ',').Split(',');
                Array result = Array.CreateInstance(itemType, items.Length);
                for (int i = 0; i < items.Length; i++) result.SetValue(ParseItem(items[i], itemType), i);
                return result;
            }
            if (rank == 2)
            {
                string[][] rows = text.Split('|').Select(r => r.Split(',')).ToArray();
                // Every row must have as many items as the first, so "1,2|3" throws.
                int columns = rows[0].Length;
                if (rows.Any(r => r.Length != columns)) throw new FormatException("Rows of unequal length: " + text);
                Array result = Array.CreateInstance(itemType, rows.Length, columns);
                // A bad item throws FormatException from ParseItem, and the partly filled array is
                // dropped.
                for (int i = 0; i < rows.Length; i++)
                    for (int j = 0; j < columns; j++) result.SetValue(ParseItem(rows[i][j], itemType), i, j);
                return result;
            }
            // Each dimension is the largest over all blocks. For example, "1,2|3/4" gives 2
            // blocks, 2 rows and 2 columns: block 0 is {{1,2},{3,NaN}} and block 1 is
            // {{4,NaN},{NaN,NaN}}.
            string[][][] blocks = text.Split('/').Select(b => b.Split('|').Select(r => r.Split(',')).ToArray()).ToArray();
            int rowCount = blocks.Max(b => b.Length);
            int columnCount = blocks.Max(b => b.Max(r => r.Length));
            Array cube = Array.CreateInstance(itemType, blocks.Length, rowCount, columnCount);
            // Cells beyond a block's own rows or columns get Padding instead of being parsed.
            for (int i = 0; i < blocks.Length; i++)
                for (int j = 0; j < rowCount; j++)
                    for (int k = 0; k < columnCount; k++)
                        cube.SetValue(j < blocks[i].Length && k < blocks[i][j].Length ? ParseItem(blocks[i][j][k], itemType) : Padding(itemType), i, j, k);
            return cube;
        }

        /// <summary>
        /// ToObject builds a double array of rank 3 for Double3Darray, so this cast matches; bad
        /// text throws FormatException.
        /// </summary>
        public static double[,,] StringToDouble3Darray(string text)
        {
            return (double[,,])ToObject(text, DataTypes.Double3Darray);
        }

        /// <summary>
        /// For example, "array(array(1,2),array(3,4))" becomes "1,2|3,4". The block pattern must
        /// run before the row pattern, because the row pattern would otherwise match inside
        /// "),array(array(" and leave a '|' where a '/' belongs.
        /// </summary>
        private static string StripArrayWrapper(string text)
        {
            // Text without the wrapper is returned unchanged, so any parentheses in it are kept.
            if (text.IndexOf("array(", StringComparison.OrdinalIgnoreCase) < 0) return text;
            text = Regex.Replace(text, @"\)\s*\)\s*,\s*array\(\s*array\(", "/", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"\)\s*,\s*array\(", "|", RegexOptions.IgnoreCase);
            return Regex.Replace(text, @"array\(|\)", "", RegexOptions.IgnoreCase);
        }

        private static object ParseItem(string text, Type itemType)
        {
            // String items are trimmed; a null text gives a null item instead of throwing.
            if (itemType == typeof(string)) return text == null ? null : text.Trim();
            if (text == null) throw new FormatException("No value.");
            // The Integer style allows a sign and surrounding white space but no thousands
            // separators or decimal point, so "2.0" is not an int.
            if (itemType == typeof(int)) return int.Parse(text.Trim(), NumberStyles.Integer, Invariant);
            // The Float style also accepts exponents, e.g. "1e3" gives 1000.
            return double.Parse(text.Trim(), NumberStyles.Float, Invariant);
        }

        /// <summary>
        /// The fill value for cells missing from a ragged 3-D text: NaN for double, 0 for int, and
        /// null for string.
        /// </summary>
        private static object Padding(Type itemType)
        {
            if (itemType == typeof(double)) return double.NaN;
            if (itemType == typeof(int)) return 0;
            return null;
        }

        private static Type ItemType(DataTypes t)
        {
            switch (t)
            {
                case DataTypes.Int:
                case DataTypes.IntArray:
                case DataTypes.Int2Darray:
                case DataTypes.Int3Darray:
                    return typeof(int);
                case DataTypes.Double:
                case DataTypes.DoubleArray:
                case DataTypes.Double2Darray:
                case DataTypes.Double3Darray:
                    return typeof(double);
                case DataTypes.String:
                case DataTypes.StringArray:
                case DataTypes.String2Darray:
                case DataTypes.String3Darray:
                    return typeof(string);
            }
            return null;
        }

        /// <summary>
        /// A rank of 0 means a scalar or None.
        /// </summary>
        private static int Rank(DataTypes t)
        {
            switch (t)
            {
                case DataTypes.IntArray:
                case DataTypes.DoubleArray:
                case DataTypes.StringArray:
                    return 1;
                case DataTypes.Int2Darray:
                case DataTypes.Double2Darray:
                case DataTypes.String2Darray:
                    return 2;
                case DataTypes.Int3Darray:
                case DataTypes.Double3Darray:
                case DataTypes.String3Darray:
                    return 3;
            }
            return 0;
        }

        /// <summary>
        /// Display name: Int, Double[], String[,], Double[,,]...; None gives "".
        /// </summary>
        public static string ToString(DataTypes dataTypes)
        {
            // For example, Double3Darray gives "Double" plus rank 3, which is written as
            // "Double[,,]".
            Type itemType = ItemType(dataTypes);
            if (itemType == null) return string.Empty;
            string name = itemType == typeof(int) ? "Int" : itemType == typeof(double) ? "Double" : "String";
            int rank = Rank(dataTypes);
            return rank == 0 ? name : name + "[" + new string(',', rank - 1) + "]";
        }

        /// <summary>
        /// Stored name, the enum member name (Double3Darray for both of its spellings).
        /// </summary>
        private static string ToStoredName(DataTypes dataTypes)
        {
            // This is derived from the display name: "Double[,,]" is cut to "Double" and gives
            // "Double3Darray", while "Int[]" gives "IntArray".
            string display = ToString(dataTypes);
            if (display.Length == 0) return "None";
            int rank = Rank(dataTypes);
            string name = display.Substring(0, display.IndexOf('[') < 0 ? display.Length : display.IndexOf('['));
            return rank == 0 ? name : rank == 1 ? name + "Array" : name + rank + "Darray";
        }

        /// <summary>
        /// Any spelling (stored or display name, any case) to the type; null or unknown gives None.
        /// </summary>
        public static DataTypes ToDataTypes(string name)
        {
            // Surrounding white space is ignored, so " double[,] " gives Double2Darray.
            if (string.IsNullOrWhiteSpace(name)) return DataTypes.None;
            string key = name.Trim();
            foreach (DataTypes t in AllTypes)
            {
                // Each entry is matched against both of its spellings, ignoring case; the first
                // entry of AllTypes that matches wins.
                if (string.Equals(key, ToStoredName(t), StringComparison.OrdinalIgnoreCase)
                    || string.Equals(key, ToString(t), StringComparison.OrdinalIgnoreCase))
                    return t;
            }
            return DataTypes.None;
        }

        /// <summary>
        /// This is the same lookup as ToDataTypes.
        /// </summary>
        public static DataTypes ToDataTypesFromStr(string name)
        {
            return ToDataTypes(name);
        }

        /// <summary>
        /// Any spelling to the display name; an unknown name is returned as it is.
        /// </summary>
        public static string ToDataTypeString(string name)
        {
            // Because None counts as unknown, "None" is returned as it is rather than as "", and
            // null input returns null.
            DataTypes t = ToDataTypes(name);
            return t == DataTypes.None ? name : ToString(t);
        }

        /// <summary>
        /// Any spelling to the stored name; an unknown name is returned as it is.
        /// </summary>
        public static string FormatDataTypesFromStr(string name)
        {
            // For example, "int[]" gives "IntArray".
            DataTypes t = ToDataTypes(name);
            return t == DataTypes.None ? name : ToStoredName(t);
        }
    }

    /// <summary>
    /// Guesses the stored type name of a value found in a document.
    /// </summary>
    public static class ParameterType
    {
        /// <summary>
        /// The checks run in order: "3" gives Int, "3.5" gives Double, "1,2" gives DoubleArray and
        /// "1,2|3,4" gives Double2Darray. "1,2|3" (ragged rows) and "a,b" fall through to String.
        /// </summary>
        public static string GetParameterType(string valueText)
        {
            if (string.IsNullOrWhiteSpace(valueText)) return "String";
            string text = valueText.Trim();
            int i;
            double d;
            if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return "Int";
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return "Double";
            // Text with a row break is tried only as 2-D; without one, it is tried only as 1-D.
            DataTypes t = text.IndexOf('|') < 0 ? DataTypes.DoubleArray : DataTypes.Double2Darray;
            try
            {
                DataConvert.ToObject(text, t);
                // The parsed array is discarded; only whether the parse succeeded matters here.
                return t == DataTypes.DoubleArray ? "DoubleArray" : "Double2Darray";
            }
            catch (FormatException)
            {
            }
            return "String";
        }
    }
}
