using Welvarix.ToolBase.OpenLogic.SDK;

namespace Welvarix.ToolBase.OpenLogic.Extensions
{
    /// <summary>
    /// The logic of a surrogate-model robot ("ApproRobot") that a DOE run registers: the model's
    /// settings, saved as the robot's XAML.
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
    }
}
