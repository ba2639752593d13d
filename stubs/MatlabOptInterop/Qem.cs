// Stand-in for the compiled MATLAB quality-evaluation routine: the runs are drawn from each variable's distribution (Normal,
// Lognrnd, Unifrnd, Wblrnd) with a seeded generator, and each run is evaluated by running the block's sub-flow.
using System;
using System.Linq;

using MathWorks.MATLAB.NET.Arrays;

namespace MatlabOptInterop
{
    public class Qem
    {
        public MWArray[] QemCalculator(int numArgsOut, MWArray distributions, MWArray distributionParameters, MWArray runs, MWArray json, MWArray xaml, MWArray wfInstanceId, MWArray instanceId)
        {
            MWCellArray names = (MWCellArray)distributions;
            double[][] parameters = Routine.Rows(distributionParameters);
            Random random = new Random(Routine.Seed);
            double[][] design = Enumerable.Range(0, (int)Routine.Values(runs)[0])
                .Select(run => parameters.Select((p, i) => Draw(names[i + 1].ToString(), p[0], p[1], random)).ToArray()).ToArray();
            return Routine.Store(numArgsOut, json, xaml, wfInstanceId, instanceId, design);
        }

        /// <summary>
        /// One value: Unifrnd (min, max), Wblrnd (scale, shape), Lognrnd (mean and deviation of its
        /// logarithm), otherwise Normal (mean, deviation).
        /// </summary>
        static double Draw(string distribution, double a, double b, Random random)
        {
            double u = 1 - random.NextDouble();
            if (distribution == "Unifrnd")
                return a + (b - a) * u;
            if (distribution == "Wblrnd")
                return a * Math.Pow(-Math.Log(u), 1 / b);
            double normal = a + b * Math.Sqrt(-2 * Math.Log(u)) * Math.Cos(2 * Math.PI * random.NextDouble());
            return distribution == "Lognrnd" ? Math.Exp(normal) : normal;
        }
    }
}
