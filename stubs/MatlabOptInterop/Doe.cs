// Stand-in for the compiled MATLAB design-of-experiments routines: the design is the given number of runs spread evenly between the bounds; no response is computed.
using System;
using System.Linq;

using MathWorks.MATLAB.NET.Arrays;

namespace MatlabOptInterop
{
    public class Doe
    {
        public MWArray[] datafile(int numArgsOut, MWArray data, MWArray algorithm, MWArray saveOption, MWArray json, MWArray xaml, MWArray wfInstanceId, MWArray instanceId)
        {
            return Routine.Store(numArgsOut, json, wfInstanceId, Routine.Rows(data));
        }

        public MWArray[] doptimalmcordexh(int numArgsOut, MWArray lb, MWArray ub, MWArray numFactors, MWArray runs, MWArray model, MWArray algorithm, MWArray saveOption, MWArray json, MWArray xaml, MWArray wfInstanceId, MWArray instanceId)
        {
            return Routine.Store(numArgsOut, json, wfInstanceId, Routine.Spread(lb, ub, Count(runs)));
        }

        public MWArray[] doptimalmrowexch(int numArgsOut, MWArray lb, MWArray ub, MWArray numFactors, MWArray runs, MWArray model, MWArray algorithm, MWArray saveOption, MWArray json, MWArray xaml, MWArray wfInstanceId, MWArray instanceId)
        {
            return Routine.Store(numArgsOut, json, wfInstanceId, Routine.Spread(lb, ub, Count(runs)));
        }

        /// <summary>
        /// As many runs as a Box-Behnken design of that many factors with one centre point.
        /// </summary>
        public MWArray[] mmbbdesign(int numArgsOut, MWArray lb, MWArray ub, MWArray numFactors, MWArray algorithm, MWArray saveOption, MWArray json, MWArray xaml, MWArray wfInstanceId, MWArray instanceId)
        {
            int k = Count(numFactors);
            return Routine.Store(numArgsOut, json, wfInstanceId, Routine.Spread(lb, ub, 2 * k * (k - 1) + 1));
        }

        public MWArray[] randsample(int numArgsOut, MWArray lb, MWArray ub, MWArray runs, MWArray algorithm, MWArray saveOption, MWArray json, MWArray xaml, MWArray wfInstanceId, MWArray instanceId)
        {
            return Routine.Store(numArgsOut, json, wfInstanceId, Routine.Spread(lb, ub, Count(runs)));
        }

        public MWArray[] mmfullfact(int numArgsOut, MWArray lb, MWArray ub, MWArray levels, MWArray algorithm, MWArray saveOption, MWArray json, MWArray xaml, MWArray wfInstanceId, MWArray instanceId)
        {
            int runs = Routine.Values(levels).Aggregate(1, (product, level) => product * (int)level);
            return Routine.Store(numArgsOut, json, wfInstanceId, Routine.Spread(lb, ub, runs));
        }

        /// <summary>
        /// As many runs as a central composite design of that many factors with one centre point.
        /// </summary>
        public MWArray[] mmccdesign(int numArgsOut, MWArray lb, MWArray ub, MWArray numFactors, MWArray subAlgorithm, MWArray algorithm, MWArray saveOption, MWArray json, MWArray xaml, MWArray wfInstanceId, MWArray instanceId)
        {
            int k = Count(numFactors);
            return Routine.Store(numArgsOut, json, wfInstanceId, Routine.Spread(lb, ub, (1 << k) + 2 * k + 1));
        }

        public MWArray[] mmlhsdesign(int numArgsOut, MWArray lb, MWArray ub, MWArray samples, MWArray numFactors, MWArray algorithm, MWArray saveOption, MWArray json, MWArray xaml, MWArray wfInstanceId, MWArray instanceId)
        {
            return Routine.Store(numArgsOut, json, wfInstanceId, Routine.Spread(lb, ub, Count(samples)));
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
    }
}
