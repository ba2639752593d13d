using System;
using System.IO;
using System.Text;
using Welvarix.BizBase.Driver.CommonProcessConfig;
using Welvarix.BizBase.Simulation.DriverParameter;
using Welvarix.BizBase.Simulation.IFactory;
using Welvarix.BizBase.Simulation.SimulationExecuter;

namespace Welvarix.BizBase.Simulation.PatranExecuter
{
    /// <summary>
    /// Runs Patran in batch on a session file that loads the main_execute library and the helper PCL files and then
    /// makes the main_execute call; the run is OK when the watch file (its third argument) reads "OK".
    /// </summary>
    public class PatranExecute : BaseExecuter
    {
        public PatranExecute(AbstractFactory factory)
            : base(factory)
        {
        }

        protected override string Execute(BaseDriverParameter para)
        {
            PatranDriverParameter patranParameter = (PatranDriverParameter)para;
            string watchFile = patranParameter.SimulationScript.Split('"')[5];
            StringBuilder session = new StringBuilder();
            session.AppendLine("!!INPUT " + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.GetSettingValue("PatranMainExecutePcl")));
            foreach (string file in patranParameter.PatranAssistFilePath ?? new string[0])
                session.AppendLine("!!INPUT " + file);
            session.AppendLine(patranParameter.SimulationScript);
            string sessionFile = FileUtils.SplitFileExtension(watchFile)[0] + ".ses";
            File.WriteAllText(sessionFile, session.ToString());
            File.Delete(watchFile);
            StartProgram(para, sessionFile);
            if (!File.Exists(watchFile))
                return "no watch file " + watchFile;
            string result = File.ReadAllText(watchFile).Trim();
            return result == "OK" ? null : result;
        }
    }
}
