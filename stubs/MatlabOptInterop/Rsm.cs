// Stand-in for the compiled MATLAB surrogate-model routines: the model file records only the response count; a prediction is a row of NaN.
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
            return Use(numArgsOut, modelPath.ToString());
        }

        public MWArray[] UsingRSMRBF(int numArgsOut, MWArray x, MWArray modelPath)
        {
            return Use(numArgsOut, modelPath.ToString());
        }

        static MWArray[] Create(int numArgsOut, MWArray x, MWArray y, string path)
        {
            File.WriteAllText(path + ".mat", y.Dimensions[1].ToString());
            File.WriteAllLines(path + "DataFile.mat", new[] { x.ToString(), y.ToString() });
            return new MWArray[numArgsOut];
        }

        static MWArray[] Use(int numArgsOut, string modelPath)
        {
            int responses = int.Parse(File.ReadAllText(modelPath));
            MWArray[] result = new MWArray[numArgsOut];
            result[0] = Enumerable.Repeat(double.NaN, responses).ToArray();
            return result;
        }
    }
}
