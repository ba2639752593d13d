namespace Welvarix.BizBase.Simulation.DriverParameter
{
    /// <summary>
    /// One Patran run: the per-run database, the main script (or function call), the helper PCL files and the main_execute call.
    /// </summary>
    public class PatranDriverParameter : BaseDriverParameter
    {
        public string PatranDBPath { get; set; }

        public string ScriptFileFullName { get; set; }

        public string SimulationScript { get; set; }

        public string PatranRobotType { get; set; }

        public string[] PatranAssistFilePath { get; set; }
    }
}
