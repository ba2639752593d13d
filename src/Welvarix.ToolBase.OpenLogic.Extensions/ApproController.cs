using System;
using System.Activities;
using System.Globalization;
using System.IO;
using System.Linq;
using MathWorks.MATLAB.NET.Arrays;
using MatlabOptInterop;
using Welvarix.BizBase.Driver;
using Welvarix.FrameBase.Core;
using Welvarix.FrameBase.Service;
using Welvarix.FrameBase.Utility;
using Welvarix.FrameBase.Utility.Generic;
using Welvarix.ToolBase.OpenLogic.SDK;

namespace Welvarix.ToolBase.OpenLogic.Extensions
{
    /// <summary>
    /// The logic of a surrogate-model robot ("ApproRobot") that a DOE run registers: the model's
    /// settings, saved as the robot's XAML. Run as a robot step, it predicts the robot's outputs from
    /// its inputs with the model the block trained.
    /// </summary>
    public class ApproController : OpenLogicControllerBaseActivity
    {
        public ApproController()
        {
            ApproVariables = new OptVariableInfoCollection();
        }

        public string ApproAlgorithm { get; set; }

        public string ApproModelName { get; set; }

        public double ApproNetLayer { get; set; }

        public OptVariableInfoCollection ApproVariables { get; private set; }

        /// <summary>
        /// Binds the robot's parameters as a robot step does, predicts each output (in the order of the
        /// parameters) and publishes them under the key the robot step publishes its outputs.
        /// </summary>
        protected override void Execute(NativeActivityContext context)
        {
            base.Execute(context);
            if (RuntimeStateHelper.AbortWorkflow) return;
            IRobotProxy proxy = RobotHelper.GetRobotProxy(ID);
            string workflowId = context.WorkflowInstanceId.ToString();
            Parameters parameters = null;
            RunOnStaThread(() =>
            {
                RobotExecuteMode mode;
                parameters = new BaseRobotParser().RobotParser(proxy, new RobotMappingsArgument(workflowId, InstanceID), null, out mode);
            });

            double[] inputs = parameters.Where(p => p.Direction == ParameterDirection.In).Select(p => Convert.ToDouble(p.Value, CultureInfo.InvariantCulture)).ToArray();
            // The model file the block wrote (OptimizationController.UsingRSMKriging).
            MWCharArray path = Path.Combine(SpecialFolder.Temp, "DynamicRobotCache", ApproModelName + ".mat");
            Rsm rsm = new Rsm();
            MWArray[] predicted = ApproAlgorithm == "Kriging" ? rsm.UsingRSMKriging(2, inputs, path) : rsm.UsingRSMRBF(2, inputs, path);
            double[,] outputs = (double[,])predicted[0].ToArray();
            int output = 0;
            foreach (Parameter parameter in parameters.Where(p => p.Direction == ParameterDirection.Out))
            {
                parameter.Value = outputs[0, output++];
            }
            WelvarixContextManager.GetContext().AddCurrentCache(WelvarixConstWord.RobotInstanceID + WelvarixConstWord.RobotParameters + workflowId + InstanceID, parameters);
        }
    }
}
