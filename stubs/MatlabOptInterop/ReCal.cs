// Stand-in for the compiled MATLAB reverse-calculation routine: nothing is solved; the result lists each variable with its direction and goal (NaN when none).
using MathWorks.MATLAB.NET.Arrays;

namespace ReverseCalculateMethod
{
    public class ReCal
    {
        public MWArray[] ReverseCalculate(int numArgsOut, MWArray variables, MWArray json, MWArray xaml, MWArray wfInstanceId, MWArray instanceId)
        {
            MWCellArray cells = (MWCellArray)variables;
            int rows = cells.Dimensions[0];
            MWCellArray table = new MWCellArray(rows, 3);
            for (int i = 1; i <= rows; i++)
            {
                table[i, 1] = cells[i, 1];
                table[i, 2] = cells[i, 2];
                table[i, 3] = cells[i, 3] as MWNumericArray ?? new MWNumericArray(double.NaN);
            }
            MWArray[] result = new MWArray[numArgsOut];
            result[0] = table;
            return result;
        }
    }
}
