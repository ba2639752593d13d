// Stand-in for the compiled MATLAB design-of-experiments routines: each design is built from its inputs (full factorial: the
// grid over the given levels; central composite: the corners, the axial points on the faces and the centre; Box-Behnken:
// the edge midpoints and the centre; Latin hypercube and random sampling: from a seeded generator; both D-optimal routines:
// the given number of runs taken evenly from the three-level grid; data file: its rows), and each run is evaluated by
// running the block's sub-flow.
using System;
using System.Collections.Generic;
using System.Linq;

using MathWorks.MATLAB.NET.Arrays;

namespace MatlabOptInterop
{
    public class Doe
    {
        public MWArray[] datafile(int numArgsOut, MWArray data, MWArray algorithm, MWArray saveOption, MWArray json, MWArray xaml, MWArray wfInstanceId, MWArray instanceId)
        {
            return Routine.Store(numArgsOut, json, xaml, wfInstanceId, instanceId, Routine.Rows(data));
        }

        public MWArray[] doptimalmcordexh(int numArgsOut, MWArray lb, MWArray ub, MWArray numFactors, MWArray runs, MWArray model, MWArray algorithm, MWArray saveOption, MWArray json, MWArray xaml, MWArray wfInstanceId, MWArray instanceId)
        {
            return Routine.Store(numArgsOut, json, xaml, wfInstanceId, instanceId, Scale(lb, ub, ThreeLevelRuns(Count(numFactors), Count(runs))));
        }

        public MWArray[] doptimalmrowexch(int numArgsOut, MWArray lb, MWArray ub, MWArray numFactors, MWArray runs, MWArray model, MWArray algorithm, MWArray saveOption, MWArray json, MWArray xaml, MWArray wfInstanceId, MWArray instanceId)
        {
            return Routine.Store(numArgsOut, json, xaml, wfInstanceId, instanceId, Scale(lb, ub, ThreeLevelRuns(Count(numFactors), Count(runs))));
        }

        public MWArray[] mmbbdesign(int numArgsOut, MWArray lb, MWArray ub, MWArray numFactors, MWArray algorithm, MWArray saveOption, MWArray json, MWArray xaml, MWArray wfInstanceId, MWArray instanceId)
        {
            int k = Count(numFactors);
            IEnumerable<double[]> edges = from i in Enumerable.Range(0, k)
                                          from j in Enumerable.Range(i + 1, k - i - 1)
                                          from ends in Enumerable.Range(0, 4)
                                          select Cube(k, f => f == i ? ends & 1 : f == j ? ends >> 1 : 0.5);
            return Routine.Store(numArgsOut, json, xaml, wfInstanceId, instanceId, Scale(lb, ub, edges.Concat(new[] { Cube(k, f => 0.5) })));
        }

        public MWArray[] randsample(int numArgsOut, MWArray lb, MWArray ub, MWArray runs, MWArray algorithm, MWArray saveOption, MWArray json, MWArray xaml, MWArray wfInstanceId, MWArray instanceId)
        {
            Random random = new Random(Routine.Seed);
            int k = Routine.Values(lb).Length;
            return Routine.Store(numArgsOut, json, xaml, wfInstanceId, instanceId, Scale(lb, ub, Enumerable.Range(0, Count(runs)).Select(r => Cube(k, f => random.NextDouble()))));
        }

        public MWArray[] mmfullfact(int numArgsOut, MWArray lb, MWArray ub, MWArray levels, MWArray algorithm, MWArray saveOption, MWArray json, MWArray xaml, MWArray wfInstanceId, MWArray instanceId)
        {
            return Routine.Store(numArgsOut, json, xaml, wfInstanceId, instanceId, Scale(lb, ub, Grid(Routine.Values(levels))));
        }

        /// <summary>
        /// The face-centred design, whatever the sub-algorithm.
        /// </summary>
        public MWArray[] mmccdesign(int numArgsOut, MWArray lb, MWArray ub, MWArray numFactors, MWArray subAlgorithm, MWArray algorithm, MWArray saveOption, MWArray json, MWArray xaml, MWArray wfInstanceId, MWArray instanceId)
        {
            int k = Count(numFactors);
            IEnumerable<double[]> corners = Enumerable.Range(0, 1 << k).Select(corner => Cube(k, f => corner >> f & 1));
            IEnumerable<double[]> faces = Enumerable.Range(0, 2 * k).Select(axis => Cube(k, f => f == axis / 2 ? axis % 2 : 0.5));
            return Routine.Store(numArgsOut, json, xaml, wfInstanceId, instanceId, Scale(lb, ub, corners.Concat(faces).Concat(new[] { Cube(k, f => 0.5) })));
        }

        public MWArray[] mmlhsdesign(int numArgsOut, MWArray lb, MWArray ub, MWArray samples, MWArray numFactors, MWArray algorithm, MWArray saveOption, MWArray json, MWArray xaml, MWArray wfInstanceId, MWArray instanceId)
        {
            Random random = new Random(Routine.Seed);
            int n = Count(samples), k = Count(numFactors);
            // Each factor takes each of the n strata once, in a random order.
            int[][] strata = Enumerable.Range(0, k).Select(f => Enumerable.Range(0, n).OrderBy(r => random.Next()).ToArray()).ToArray();
            return Routine.Store(numArgsOut, json, xaml, wfInstanceId, instanceId, Scale(lb, ub, Enumerable.Range(0, n).Select(r => Cube(k, f => (strata[f][r] + random.NextDouble()) / n))));
        }

        public MWArray[] doptimalmcordexh_error(int numArgsOut, MWArray lb, MWArray ub, MWArray numFactors, MWArray runs, MWArray model, MWArray algorithm, MWArray saveOption, MWArray json, MWArray xaml, MWArray wfInstanceId, MWArray instanceId)
        {
            return doptimalmcordexh(numArgsOut, lb, ub, numFactors, runs, model, algorithm, saveOption, json, xaml, wfInstanceId, instanceId);
        }

        public MWArray[] doptimalmrowexch_error(int numArgsOut, MWArray lb, MWArray ub, MWArray numFactors, MWArray runs, MWArray model, MWArray algorithm, MWArray saveOption, MWArray json, MWArray xaml, MWArray wfInstanceId, MWArray instanceId)
        {
            return doptimalmrowexch(numArgsOut, lb, ub, numFactors, runs, model, algorithm, saveOption, json, xaml, wfInstanceId, instanceId);
        }

        public MWArray[] mmbbdesign_error(int numArgsOut, MWArray lb, MWArray ub, MWArray numFactors, MWArray algorithm, MWArray saveOption, MWArray json, MWArray xaml, MWArray wfInstanceId, MWArray instanceId)
        {
            return mmbbdesign(numArgsOut, lb, ub, numFactors, algorithm, saveOption, json, xaml, wfInstanceId, instanceId);
        }

        public MWArray[] randsample_error(int numArgsOut, MWArray lb, MWArray ub, MWArray runs, MWArray algorithm, MWArray saveOption, MWArray json, MWArray xaml, MWArray wfInstanceId, MWArray instanceId)
        {
            return randsample(numArgsOut, lb, ub, runs, algorithm, saveOption, json, xaml, wfInstanceId, instanceId);
        }

        public MWArray[] mmfullfact_error(int numArgsOut, MWArray lb, MWArray ub, MWArray levels, MWArray algorithm, MWArray saveOption, MWArray json, MWArray xaml, MWArray wfInstanceId, MWArray instanceId)
        {
            return mmfullfact(numArgsOut, lb, ub, levels, algorithm, saveOption, json, xaml, wfInstanceId, instanceId);
        }

        public MWArray[] mmccdesign_error(int numArgsOut, MWArray lb, MWArray ub, MWArray numFactors, MWArray subAlgorithm, MWArray algorithm, MWArray saveOption, MWArray json, MWArray xaml, MWArray wfInstanceId, MWArray instanceId)
        {
            return mmccdesign(numArgsOut, lb, ub, numFactors, subAlgorithm, algorithm, saveOption, json, xaml, wfInstanceId, instanceId);
        }

        public MWArray[] mmlhsdesign_error(int numArgsOut, MWArray lb, MWArray ub, MWArray samples, MWArray numFactors, MWArray algorithm, MWArray saveOption, MWArray json, MWArray xaml, MWArray wfInstanceId, MWArray instanceId)
        {
            return mmlhsdesign(numArgsOut, lb, ub, samples, numFactors, algorithm, saveOption, json, xaml, wfInstanceId, instanceId);
        }

        static int Count(MWArray value)
        {
            return (int)Routine.Values(value)[0];
        }

        /// <summary>
        /// A point of the unit cube, coordinate by coordinate.
        /// </summary>
        static double[] Cube(int k, Func<int, double> coordinate)
        {
            return Enumerable.Range(0, k).Select(coordinate).ToArray();
        }

        /// <summary>
        /// The grid over the given levels of each factor (a single level at 0), the first factor changing fastest.
        /// </summary>
        static double[][] Grid(double[] levels)
        {
            int runs = levels.Aggregate(1, (product, level) => product * (int)level);
            return Enumerable.Range(0, runs).Select(run => Cube(levels.Length, f =>
            {
                int count = (int)levels[f], stride = levels.Take(f).Aggregate(1, (product, level) => product * (int)level);
                return count == 1 ? 0 : (double)(run / stride % count) / (count - 1);
            })).ToArray();
        }

        /// <summary>
        /// runs points taken evenly from the three-level grid of k factors.
        /// </summary>
        static IEnumerable<double[]> ThreeLevelRuns(int k, int runs)
        {
            double[][] grid = Grid(Enumerable.Repeat(3.0, k).ToArray());
            return Enumerable.Range(0, runs).Select(run => grid[run * grid.Length / runs]);
        }

        /// <summary>
        /// The points of the unit cube on the bounds.
        /// </summary>
        static double[][] Scale(MWArray lb, MWArray ub, IEnumerable<double[]> points)
        {
            double[] low = Routine.Values(lb), up = Routine.Values(ub);
            return points.Select(point => point.Select((x, f) => low[f] + (up[f] - low[f]) * x).ToArray()).ToArray();
        }
    }
}
