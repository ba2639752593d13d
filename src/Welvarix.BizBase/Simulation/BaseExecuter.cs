using System;
using System.Diagnostics;
using Welvarix.BizBase.Driver.CommonProcessConfig;
using Welvarix.BizBase.Simulation.DriverParameter;
using Welvarix.BizBase.Simulation.IFactory;

namespace Welvarix.BizBase.Simulation.SimulationExecuter
{
    /// <summary>
    /// Runs a host program in batch on a generated script. Run never throws: errorInfo stays null on success and
    /// otherwise holds what went wrong.
    /// </summary>
    public abstract class BaseExecuter
    {
        protected AbstractFactory m_Factory;

        protected BaseExecuter(AbstractFactory factory)
        {
            m_Factory = factory;
        }

        public void Run(BaseDriverParameter para, ref string errorInfo)
        {
            try
            {
                errorInfo = Execute(para);
            }
            catch (Exception ex)
            {
                errorInfo = ex.Message;
            }
        }

        /// <summary>
        /// Returns null on success, else the error.
        /// </summary>
        protected abstract string Execute(BaseDriverParameter para);

        /// <summary>
        /// Starts the configured program of the version with its StartArguments formatted with args and waits for it
        /// (setting SimulationTimeout in ms, else without limit). Returns its exit code.
        /// </summary>
        protected int StartProgram(BaseDriverParameter para, params object[] args)
        {
            if (string.IsNullOrEmpty(para.SoftWareVersion))
                para.SoftWareVersion = ConfigurationManager.GetSettingValue(m_Factory.VersionSettingKey);
            SoftWareHostEntity host = ConfigurationManager.GetHostEntity(para.SoftWareVersion);
            if (host == null)
                throw new InvalidOperationException("no host program configured for version '" + para.SoftWareVersion + "'");
            ProcessStartInfo startInfo = new ProcessStartInfo(m_Factory.CreateProcessLibrary().GetStartupPath(para), string.Format(host.StartArguments, args));
            startInfo.UseShellExecute = false;
            using (Process process = Process.Start(startInfo))
            {
                int timeout;
                if (int.TryParse(ConfigurationManager.GetSettingValue("SimulationTimeout"), out timeout) && !process.WaitForExit(timeout))
                {
                    process.Kill();
                    throw new TimeoutException(para.ProcessName + " did not end within " + timeout + " ms");
                }
                process.WaitForExit();
                return process.ExitCode;
            }
        }
    }
}
