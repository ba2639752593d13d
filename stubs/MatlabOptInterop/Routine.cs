// Stand-in for the compiled MATLAB optimisation routines: what they share (reading their arguments, evaluating a sample by
// running the block's sub-flow, storing the rows where the calling block reads them).
using System;
using System.Activities;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;

using MathWorks.MATLAB.NET.Arrays;
using Newtonsoft.Json.Linq;

namespace MatlabOptInterop
{
    internal static class Routine
    {
        const string Extensions = "Welvarix.ToolBase.OpenLogic.Extensions";
        const string Utility = "Welvarix.FrameBase.Utility.";

        /// <summary>
        /// The seed of the sampling designs, so that a run repeats.
        /// </summary>
        internal const int Seed = 1;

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
        /// Evaluates each design row and stores the rows with their responses as the calculation
        /// result of the workflow instance; the block reads it from its CalculationHelper.
        /// </summary>
        internal static MWArray[] Store(int numArgsOut, MWArray json, MWArray xaml, MWArray wfInstanceId, MWArray instanceId, double[][] design)
        {
            Type entityType = Type.GetType(Extensions + ".CalculationEntity, " + Extensions, true);
            object entity = Activator.CreateInstance(entityType);
            IList designValues = (IList)entityType.GetProperty("DesignValues").GetValue(entity);
            IList resultValues = (IList)entityType.GetProperty("ResultValues").GetValue(entity);
            designValues.Add(Variables(json, true).Select(v => (string)v["Name"]).ToArray());
            resultValues.Add(Variables(json, false).Select(v => (string)v["Name"]).ToArray());
            foreach (double[] row in design)
            {
                designValues.Add(row);
                resultValues.Add(Evaluate(json, row, xaml, wfInstanceId, instanceId));
            }
            IDictionary results = (IDictionary)Type.GetType(Extensions + ".CalculationHelper, " + Extensions, true)
                .GetProperty("CaclulationResults").GetValue(null);
            results[Guid.Parse(wfInstanceId.ToString())] = entity;

            MWArray[] result = new MWArray[numArgsOut];
            if (numArgsOut > 0 && design.Length > 0)
                result[0] = design[0];
            return result;
        }

        /// <summary>
        /// Puts the sample (null: none) into the block's cached parameters, runs the sub-flow as a
        /// workflow of its own, waited for, and returns each output variable's value from the outputs
        /// its robot published (NaN when it published none).
        /// </summary>
        internal static double[] Evaluate(MWArray json, double[] sample, MWArray xaml, MWArray wfInstanceId, MWArray instanceId)
        {
            JToken[] inputs = Variables(json, true), outputs = Variables(json, false);
            string parametersKey = Word("RobotInstanceID") + Word("RobotParameters"), mappingsKey = Word("RobotInstanceID") + Word("RobotMappings");
            string callerId = wfInstanceId.ToString(), blockId = instanceId.ToString();
            object parameters = Cache("GetValue", parametersKey + callerId + blockId);
            for (int i = 0; sample != null && i < inputs.Length; i++)
            {
                object parameter = Find(parameters, inputs[i]["ID"]);
                Property(parameter, "Value").SetValue(parameter, sample[i]);
            }

            Activity activity = (Activity)Type.GetType("Welvarix.ToolBase.OpenLogic.SDK.WorkflowService, Welvarix.ToolBase.OpenLogic.SDK", true)
                .GetMethod("XamlToActivity").Invoke(null, new object[] { xaml.ToString() });
            WorkflowApplication flow = new WorkflowApplication(activity);
            string flowId = flow.Id.ToString();
            // The caches the robots read are keyed by workflow id: the calling workflow's entries
            // of the block go to the new one, and the block is marked as running in it.
            Cache("SetValue", parametersKey + flowId + blockId, parameters);
            foreach (string robot in inputs.Concat(outputs).Select(v => (string)v["BelongRobotActivity"]).Distinct())
                Cache("SetValue", mappingsKey + flowId + robot, Cache("GetValue", mappingsKey + callerId + robot));
            Cache("SetValue", Word("DynamicProperties") + flowId, Cache("GetValue", Word("DynamicProperties") + callerId));
            MethodInfo setMdoState = Type.GetType(Utility + "StateManager, Welvarix.FrameBase", true).GetMethod("SetMdoState");
            setMdoState.Invoke(null, new object[] { flow.Id, Guid.Parse(blockId), true });
            Exception error = null;
            ManualResetEvent completed = new ManualResetEvent(false);
            flow.Completed = e =>
            {
                error = e.TerminationException;
                completed.Set();
            };
            flow.Run();
            completed.WaitOne();
            setMdoState.Invoke(null, new object[] { flow.Id, Guid.Parse(blockId), false });
            if (error != null)
                throw error;

            object context = Type.GetType("Welvarix.FrameBase.Core.WelvarixContextManager, Welvarix.FrameBase", true).GetMethod("GetContext").Invoke(null, null);
            MethodInfo getCurrentCache = context.GetType().GetMethod("GetCurrentCache");
            return outputs.Select(v =>
            {
                object published = getCurrentCache.Invoke(context, new object[] { parametersKey + flowId + (string)v["BelongRobotActivity"] });
                object parameter = published == null ? null : Find(published, v["BelongParameter"]);
                return parameter == null ? double.NaN : Convert.ToDouble(Property(parameter, "Value").GetValue(parameter), CultureInfo.InvariantCulture);
            }).ToArray();
        }

        /// <summary>
        /// The block's input variables (category 0) or its outputs, in the order of the JSON.
        /// </summary>
        static JToken[] Variables(MWArray json, bool inputs)
        {
            return JArray.Parse(json.ToString()).Where(v => ((int)v["Category"] == 0) == inputs).ToArray();
        }

        static string Word(string name)
        {
            return (string)Type.GetType(Utility + "WelvarixConstWord, Welvarix.FrameBase", true).GetField(name).GetValue(null);
        }

        static object Cache(string method, params object[] arguments)
        {
            return Type.GetType(Utility + "WelvarixMemcached, Welvarix.FrameBase", true).GetMethods()
                .First(m => m.Name == method && !m.IsGenericMethod).Invoke(null, arguments);
        }

        static object Find(object parameters, JToken id)
        {
            return ((IEnumerable)parameters).Cast<object>().FirstOrDefault(p => ((Guid)id).Equals(Property(p, "ID").GetValue(p)));
        }

        static PropertyInfo Property(object parameter, string name)
        {
            return parameter.GetType().GetProperty(name);
        }
    }
}
