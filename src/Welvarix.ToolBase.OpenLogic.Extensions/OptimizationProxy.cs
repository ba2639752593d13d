/*
 * Presents an OptimizationNode to the robot-proxy framework. It gives a fixed description and
 * publishes the node's variables as output parameters serialized to JSON.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Threading;


using Welvarix.FrameBase.RobotProxy;
using Welvarix.FrameBase.Service;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Welvarix.ToolBase.OpenLogic.Extensions
{
    class OptimizationProxy : DefaultRobotProxy
    {
        private OptimizationNode _optimizationNode;
        public OptimizationNode OptimizationNode
        {
            get { return _optimizationNode; }
            set { _optimizationNode = value; }
        }

        public OptimizationProxy()
        {

        }

        public override string GetRobotDescription()
        {
            return "Optimization Node";
        }

        /// <summary>
        /// Returns an empty string when no node is set. Otherwise each variable becomes an Out
        /// parameter with the same Name and ID, so two variables give a JSON list of two
        /// parameters.
        /// </summary>
        public override string GetParameters()
        {
            if (this.OptimizationNode == null) return string.Empty;

            Parameters parameters = new Parameters();
            foreach (OptVariableInfo variable in this.OptimizationNode.Variables)
            {
                Parameter parameter = new Parameter();
                parameter.AccessMode = FrameBase.Service.ParameterAccessMode.Out;
                parameter.Name = variable.Name;
                parameter.ID = variable.ID;
                parameters.Add(parameter);
            }

            return JsonConvert.SerializeObject(parameters);
        }
    }
}
