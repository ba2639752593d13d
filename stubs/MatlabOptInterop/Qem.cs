// Stand-in for the compiled MATLAB quality-evaluation routine: no sampling; every run is the first parameter (the mean) of each distribution.
using System.Linq;

using MathWorks.MATLAB.NET.Arrays;

namespace MatlabOptInterop
{
    public class Qem
    {
        public MWArray[] QemCalculator(int numArgsOut, MWArray distributions, MWArray distributionParameters, MWArray runs, MWArray json, MWArray xaml, MWArray wfInstanceId, MWArray instanceId)
        {
            double[] means = Routine.Rows(distributionParameters).Select(r => r[0]).ToArray();
            double[][] design = Enumerable.Repeat(means, (int)Routine.Values(runs)[0]).ToArray();
            return Routine.Store(numArgsOut, json, wfInstanceId, design);
        }
    }
}
