// Stand-in for the compiled MATLAB optimisation solvers, plain: no solver runs; each evaluates its start point (x0, clamped
// to the bounds where it has them; the lower bounds where it has no x0) by running the block's sub-flow once, and reports
// that as the result.
using System;
using System.Linq;

using MathWorks.MATLAB.NET.Arrays;

namespace MatlabOptInterop
{
    public class Opt
    {
        public MWArray[] mfmincon(int numArgsOut, MWArray x0, MWArray lb, MWArray ub, MWArray json, MWArray xaml, MWArray wfInstanceId, MWArray instanceId)
        {
            return Routine.Store(numArgsOut, json, xaml, wfInstanceId, instanceId, new[] { Clamp(x0, lb, ub) });
        }

        public MWArray[] mfminimax(int numArgsOut, MWArray x0, MWArray lb, MWArray ub, MWArray json, MWArray xaml, MWArray wfInstanceId, MWArray instanceId)
        {
            return Routine.Store(numArgsOut, json, xaml, wfInstanceId, instanceId, new[] { Clamp(x0, lb, ub) });
        }

        public MWArray[] mpatternsearch(int numArgsOut, MWArray x0, MWArray lb, MWArray ub, MWArray json, MWArray xaml, MWArray wfInstanceId, MWArray instanceId)
        {
            return Routine.Store(numArgsOut, json, xaml, wfInstanceId, instanceId, new[] { Clamp(x0, lb, ub) });
        }

        public MWArray[] msimulannealbnd(int numArgsOut, MWArray x0, MWArray lb, MWArray ub, MWArray json, MWArray xaml, MWArray wfInstanceId, MWArray instanceId)
        {
            return Routine.Store(numArgsOut, json, xaml, wfInstanceId, instanceId, new[] { Clamp(x0, lb, ub) });
        }

        public MWArray[] mfminunc(int numArgsOut, MWArray x0, MWArray json, MWArray xaml, MWArray wfInstanceId, MWArray instanceId)
        {
            return Routine.Store(numArgsOut, json, xaml, wfInstanceId, instanceId, new[] { Routine.Values(x0) });
        }

        public MWArray[] mhybridopt(int numArgsOut, MWArray nvars, MWArray lb, MWArray ub, MWArray populationSize, MWArray hybridFcn, MWArray json, MWArray xaml, MWArray wfInstanceId, MWArray instanceId)
        {
            return Routine.Store(numArgsOut, json, xaml, wfInstanceId, instanceId, new[] { Routine.Values(lb) });
        }

        public MWArray[] memo(int numArgsOut, MWArray lb, MWArray ub, MWArray options, MWArray json, MWArray xaml, MWArray wfInstanceId, MWArray instanceId)
        {
            return Routine.Store(numArgsOut, json, xaml, wfInstanceId, instanceId, new[] { Routine.Values(lb) });
        }

        static double[] Clamp(MWArray x0, MWArray lb, MWArray ub)
        {
            double[] low = Routine.Values(lb), up = Routine.Values(ub);
            return Routine.Values(x0).Select((x, i) => Math.Min(Math.Max(x, low[i]), up[i])).ToArray();
        }
    }
}
