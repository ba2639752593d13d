// Stand-in for the compiled MATLAB routine that saves results as a .mat file: it writes them as tab-separated text (a header line, then a line per row).
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

using MathWorks.MATLAB.NET.Arrays;

namespace SaveResultToMatDll
{
    public class SaveResult
    {
        public void Save(string path, IList design, IList result)
        {
            Write(path, Block(design, result));
        }

        public void Save(string path, MWCellArray cells)
        {
            int[] size = cells.Dimensions;
            Write(path, Enumerable.Range(1, size[0])
                .Select(r => string.Join("\t", Enumerable.Range(1, size[1]).Select(c => cells[r, c] == null ? "" : cells[r, c].ToString()))));
        }

        /// <summary>
        /// Two blocks: the training runs, then the check runs with the predicted responses.
        /// </summary>
        public void SaveForAppro(string path, IList trainX, IList trainY, IList checkX, IList checkY, IList predicted)
        {
            Write(path, Block(trainX, trainY).Concat(new[] { "" }).Concat(Block(checkX, checkY, predicted)));
        }

        /// <summary>
        /// Item 0 of each list holds names, every further item the values of one run.
        /// </summary>
        static IEnumerable<string> Block(params IList[] lists)
        {
            for (int row = 0; row < lists[0].Count; row++)
            {
                yield return string.Join("\t", lists.Where(l => row < l.Count).SelectMany(l => Cells(l[row])));
            }
        }

        static IEnumerable<string> Cells(object row)
        {
            double[] values = row as double[];
            return values == null ? (string[])row : values.Select(v => v.ToString("R", CultureInfo.InvariantCulture));
        }

        static void Write(string path, IEnumerable<string> lines)
        {
            if (!path.EndsWith(".mat"))
                path += ".mat";
            File.WriteAllLines(path, lines, new UTF8Encoding(false));
        }
    }
}
