using Welvarix.BizBase.Simulation.DriverParameter;

namespace Welvarix.BizBase.Simulation.AnsysDriver
{
    /// <summary>
    /// One Ansys batch run: the generated input file, its text and whether it starts with a clear ("1").
    /// </summary>
    public class AnsysParameter : BaseDriverParameter
    {
        public string IsClear { get; set; }

        public string SimulationScript { get; set; }

        public string ScriptFileFullName { get; set; }
    }
}
