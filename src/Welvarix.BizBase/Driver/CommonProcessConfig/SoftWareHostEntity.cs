namespace Welvarix.BizBase.Driver.CommonProcessConfig
{
    /// <summary>
    /// One host program of Config\CommonProcessConfig.config: where it is installed (registry or full path) and how it starts.
    /// </summary>
    public class SoftWareHostEntity
    {
        public string ProcessName { get; set; }

        public string SoftWareKey { get; set; }

        public string DefaultRootKey { get; set; }

        public string InstallDir { get; set; }

        public string FullPath { get; set; }

        public string StartupPath { get; set; }

        public string StartupName { get; set; }

        public string StartArguments { get; set; }

        public string StartupSleepTime { get; set; }
    }
}
