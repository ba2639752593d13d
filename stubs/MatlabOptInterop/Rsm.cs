// Stand-in for the compiled MATLAB surrogate-model routines: the model file keeps the training rows (inputs; responses), and
// a prediction, whatever the model kind, is a plain inverse-distance interpolation of them (weights 1/d², the training
// responses themselves at a training point).
using System;
using System.Globalization;
using System.IO;
using System.Linq;

using MathWorks.MATLAB.NET.Arrays;

namespace MatlabOptInterop
{
    public class Rsm
    {
        public MWArray[] CreateRSMKriging(int numArgsOut, MWArray x, MWArray y, MWArray path, MWArray lb, MWArray start, MWArray ub)
        {
            return Create(numArgsOut, x, y, path.ToString());
        }

        public MWArray[] CreateRSMRBF(int numArgsOut, MWArray x, MWArray y, MWArray nodes, MWArray path)
        {
            return Create(numArgsOut, x, y, path.ToString());
        }

        public MWArray[] UsingRSMKriging(int numArgsOut, MWArray x, MWArray modelPath)
        {
            return Use(numArgsOut, x, modelPath.ToString());
        }

        public MWArray[] UsingRSMRBF(int numArgsOut, MWArray x, MWArray modelPath)
        {
            return Use(numArgsOut, x, modelPath.ToString());
        }

        static MWArray[] Create(int numArgsOut, MWArray x, MWArray y, string path)
        {
            double[][] responses = Routine.Rows(y);
            File.WriteAllLines(path + ".mat", Routine.Rows(x).Select((inputs, run) => Line(inputs) + ";" + Line(responses[run])));
            File.WriteAllLines(path + "DataFile.mat", new[] { x.ToString(), y.ToString() });
            return new MWArray[numArgsOut];
        }

        static MWArray[] Use(int numArgsOut, MWArray x, string modelPath)
        {
            double[] point = Routine.Values(x);
            double[][][] runs = File.ReadAllLines(modelPath).Select(line => line.Split(';').Select(Numbers).ToArray()).ToArray();
            double[] weights = runs.Select(run => 1 / run[0].Select((v, i) => (v - point[i]) * (v - point[i])).Sum()).ToArray();
            int exact = Array.FindIndex(weights, double.IsInfinity);
            MWArray[] result = new MWArray[numArgsOut];
            result[0] = Enumerable.Range(0, runs[0][1].Length)
                .Select(j => exact >= 0 ? runs[exact][1][j] : runs.Select((run, r) => weights[r] * run[1][j]).Sum() / weights.Sum()).ToArray();
            return result;
        }

        static string Line(double[] values)
        {
            return string.Join(" ", values.Select(v => v.ToString("R", CultureInfo.InvariantCulture)));
        }

        static double[] Numbers(string line)
        {
            return line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
        }
    }
}
