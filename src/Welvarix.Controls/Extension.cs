/*
 * Extension methods that turn a WPF point into a SplinePoint and an NPOI spreadsheet cell into
 * display text chosen by the cell's type.
 */
using NPOI.SS.UserModel;

namespace Welvarix.Controls 
{
    public static class Extension
    {
        public static SplinePoint ToSplinePoint(this System.Windows.Point point)
        {
            return new SplinePoint(point.X, point.Y);
        }

        /// <summary>
        /// Each known cell type reads its matching value. A blank cell gives an empty string.
        /// </summary>
        public static string ToText(this ICell cell)
        {
            string text = string.Empty;
            switch (cell.CellType)
            {
                case CellType.Blank:
                    text = string.Empty;
                    break;
                case CellType.Boolean:
                    text = cell.BooleanCellValue.ToString();
                    break;
                case CellType.Numeric:
                    text = cell.ToString();
                    break;
                case CellType.String:
                    text = cell.StringCellValue;
                    break;
                case CellType.Error:
                    text = cell.ErrorCellValue.ToString();
                    break;
                // Formula cells and any other type land here and show their formula with a leading
                // "=", so a formula SUM(A1:A2) yields "=SUM(A1:A2)".
                default:
                    text = "=" + cell.CellFormula;
                    break;
            }
            return text;
        }
    }
}
