// Stand-in for the compiled MATLAB optimisation routines: what they share (reading their arguments, storing a result where the calling block reads it).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using MathWorks.MATLAB.NET.Arrays;
using Newtonsoft.Json.Linq;

namespace MatlabOptInterop
{
    internal static class Routine
    {
        const string Extensions = "Welvarix.ToolBase.OpenLogic.Extensions";

        /// <summary>
        /// The values of a numeric array, column by column as MATLAB counts them.
        /// </summary>
        internal static double[] Values(MWArray array)
        {
            double[,] values = (double[,])array.ToArray();
            double[] result = new double[values.Length];
            for (int c = 0, i = 0; c < values.GetLength(1); c++)
                for (int r = 0; r < values.GetLength(0); r++)
                    result[i++] = values[r, c];
            return result;
        }

        internal static double[][] Rows(MWArray array)
        {
            double[,] values = (double[,])array.ToArray();
            return Enumerable.Range(0, values.GetLength(0))
                .Select(r => Enumerable.Range(0, values.GetLength(1)).Select(c => values[r, c]).ToArray()).ToArray();
        }

        /// <summary>
        /// runs points from lb to ub in even steps.
        /// </summary>
        internal static double[][] Spread(MWArray lb, MWArray ub, int runs)
        {
            double[] low = Values(lb), up = Values(ub);
            return Enumerable.Range(0, runs)
                .Select(k => low.Select((l, i) => runs == 1 ? l : l + (up[i] - l) * k / (runs - 1)).ToArray()).ToArray();
        }

        /// <summary>
        /// Stores the design rows, with no response computed (NaN), as the calculation result of
        /// the workflow instance; the block reads it from its CalculationHelper.
        /// </summary>
        internal static MWArray[] Store(int numArgsOut, MWArray json, MWArray wfInstanceId, double[][] design)
        {
            JArray variables = JArray.Parse(json.ToString());
            string[] inputs = variables.Where(v => (int)v["Category"] == 0).Select(v => (string)v["Name"]).ToArray();
            string[] outputs = variables.Where(v => (int)v["Category"] != 0).Select(v => (string)v["Name"]).ToArray();

            Type entityType = Type.GetType(Extensions + ".CalculationEntity, " + Extensions, true);
            object entity = Activator.CreateInstance(entityType);
            IList designValues = (IList)entityType.GetProperty("DesignValues").GetValue(entity);
            IList resultValues = (IList)entityType.GetProperty("ResultValues").GetValue(entity);
            designValues.Add(inputs);
            resultValues.Add(outputs);
            foreach (double[] row in design)
            {
                designValues.Add(row);
                resultValues.Add(outputs.Select(o => double.NaN).ToArray());
            }
            IDictionary results = (IDictionary)Type.GetType(Extensions + ".CalculationHelper, " + Extensions, true)
                .GetProperty("CaclulationResults").GetValue(null);
            results[Guid.Parse(wfInstanceId.ToString())] = entity;

            MWArray[] result = new MWArray[numArgsOut];
            if (numArgsOut > 0 && design.Length > 0)
                result[0] = design[0];
            return result;
        }
    }
}
