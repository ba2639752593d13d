/*
 * Runs the Ansys batch step for BaseExecuter. It may first rewrite the input file with a clear
 * command ahead of the script, then starts the program with the input and listing paths. The
 * result is turned into an error message, or null for success.
 */
using System.IO;
using System.Linq;
using Welvarix.BizBase.Simulation.DriverParameter;
using Welvarix.BizBase.Simulation.IFactory;
using Welvarix.BizBase.Simulation.SimulationExecuter;

namespace Welvarix.BizBase.Simulation.AnsysDriver
{
    /// <summary>
    /// Runs Ansys in batch on the generated input file; the listing goes to the same name with ".out".
    /// </summary>
    public class AnsysExecute : BaseExecuter
    {
        public AnsysExecute(AbstractFactory factory)
            : base(factory)
        {
        }

        protected override string Execute(BaseDriverParameter para)
        {
            AnsysParameter ansysParameter = (AnsysParameter)para;
            string inputFile = ansysParameter.ScriptFileFullName;
            // When IsClear is "1", the file is overwritten with /CLEAR,NOSTART followed by
            // SimulationScript; otherwise the file already at ScriptFileFullName runs as it is.
            if (ansysParameter.IsClear == "1")
                File.WriteAllText(inputFile, "/CLEAR,NOSTART" + System.Environment.NewLine + ansysParameter.SimulationScript);
            string outputFile = FileUtils.SplitFileExtension(inputFile)[0] + ".out";
            // The old listing is removed first so that an earlier run's listing cannot be read as
            // this run's result.
            File.Delete(outputFile);
            int exitCode = StartProgram(para, inputFile, outputFile);
            if (!File.Exists(outputFile))
                return "no output file " + outputFile + " (exit code " + exitCode + ")";
            // The first line containing *** ERROR *** is returned even when the exit code is 0;
            // with no such line, exit code 0 gives null.
            string error = File.ReadLines(outputFile).FirstOrDefault(l => l.Contains("*** ERROR ***"));
            if (error != null)
                return error.Trim();
            return exitCode == 0 ? null : "exit code " + exitCode;
        }
    }
}
