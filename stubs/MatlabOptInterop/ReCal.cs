// Stand-in for the compiled MATLAB reverse-calculation routine, plain: nothing is solved; the block's sub-flow is run once at
// the start point (the values the block cached), and the result lists each variable with its direction and value: an input
// its goal (NaN when none), an output its response at the start point.
using MathWorks.MATLAB.NET.Arrays;
using MatlabOptInterop;

namespace ReverseCalculateMethod
{
    public class ReCal
    {
        public MWArray[] ReverseCalculate(int numArgsOut, MWArray variables, MWArray json, MWArray xaml, MWArray wfInstanceId, MWArray instanceId)
        {
            MWCellArray cells = (MWCellArray)variables;
            int rows = cells.Dimensions[0];
            double[] responses = Routine.Evaluate(json, null, xaml, wfInstanceId, instanceId);
            MWCellArray table = new MWCellArray(rows, 3);
            for (int i = 1, output = 0; i <= rows; i++)
            {
                table[i, 1] = cells[i, 1];
                table[i, 2] = cells[i, 2];
                table[i, 3] = cells[i, 2].ToString() == "out" ? new MWNumericArray(responses[output++]) : cells[i, 3] as MWNumericArray ?? new MWNumericArray(double.NaN);
            }
            MWArray[] result = new MWArray[numArgsOut];
            result[0] = table;
            return result;
        }
    }
}
