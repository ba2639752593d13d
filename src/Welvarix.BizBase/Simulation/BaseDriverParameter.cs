namespace Welvarix.BizBase.Simulation.DriverParameter
{
    /// <summary>
    /// What a driver hands to the process library and the executers: the host program's version and where it was found.
    /// </summary>
    public class BaseDriverParameter
    {
        public string SoftWareVersion { get; set; }

        public string ProcessName { get; set; }

        public string InstallationPath { get; set; }

        public bool IsNewStart { get; set; }
    }
}
