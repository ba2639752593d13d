/*
 * Runs one robot from its folder without the GUI. It reads the robot's target host and type
 * through DefaultRobotProxy, picks the matching driver and lays name=value arguments over the
 * robot's stored parameters. The driver then runs with a fresh run state and new mapping IDs.
 * Afterwards it lists the files under the folder's Bodies directory written since the run began,
 * prints the run state and exception, and maps the state to an exit code.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Welvarix.BizBase.Driver;
using Welvarix.BizBase.Driver.AnsysImplement;
using Welvarix.BizBase.Driver.MatlabImplement;
using Welvarix.BizBase.Driver.PatranImplement;
using Welvarix.BizBase.Driver.UGImplement;
using Welvarix.FrameBase.RobotProxy;
using Welvarix.FrameBase.Service;
using Welvarix.Runtime.GRCConsoleParser;

namespace Welvarix.Example
{
    /// <summary>
    /// robot &lt;robot folder&gt; [name=value ...]: runs the robot through the driver of its TargetHost (Ansys, Patran, UG, Matlab)
    /// with the given input values and prints the files it generated, the run state and the log.
    /// </summary>
    internal static class RobotCommand
    {
        public static int Run(string[] args)
        {
            // Every argument after the folder must contain '='; a folder alone runs with the
            // stored values.
            if (args.Length == 0 || args.Skip(1).Any(a => !a.Contains("=")))
            {
                Console.Error.WriteLine("usage: robot <robot folder> [name=value ...]");
                return 2;
            }
            XmlDocumentParserHelper.IsConsoleMode = true;
            string folder = Path.GetFullPath(args[0]);
            DefaultRobotProxy proxy = new DefaultRobotProxy(folder);
            // The host is lowercased before the comparison, so Ansys and ANSYS pick the same
            // driver; any other host leaves driver null and exits with 1.
            string host = proxy.GetRobotTargetHost().ToLowerInvariant();
            IBizDriver driver = host == "ansys" ? new AnsysBizDriver(proxy.GetRobotType())
                : host == "patran" ? new PatranBizDriver(proxy.GetRobotType())
                : host == "matlab" ? new MatlabBizDriver(proxy.GetRobotType())
                : host == "ug" ? (IBizDriver)new UGBizDriver(proxy.GetRobotType()) : null;
            if (driver == null)
            {
                Console.Error.WriteLine("no driver for the target host '" + host + "'");
                return 1;
            }
            Parameters inputs = JsonConvert.DeserializeObject<Parameters>(proxy.GetParameters());
            // The split is limited to two parts, so only the first '=' divides: expr=a=b gives the
            // name expr and the value a=b. A name for which the indexer returns null stops before
            // the run, with exit code 2.
            foreach (string[] nameValue in args.Skip(1).Select(a => a.Split(new[] { '=' }, 2)))
            {
                if (inputs[nameValue[0]] == null)
                {
                    Console.Error.WriteLine("no parameter " + nameValue[0]);
                    return 2;
                }
                inputs[nameValue[0]].Value = nameValue[1];
            }
            WelvarixPassArgument fpa = new WelvarixPassArgument()
            {
                RobotRunStateArgument = new WelvarixRobotRunState(),
                RobotProxy = proxy,
                Mappings = new RobotMappingsArgument() { RobotMappingParentKey = Guid.NewGuid().ToString(), WfInstamnceID = Guid.NewGuid().ToString() },
                Inputs = inputs
            };
            // The start time is taken before the run, so the listing below shows only files
            // written at or after it.
            DateTime start = DateTime.Now;
            Parameters outParameters;
            driver.Run(fpa, driver.LoadRobotParser(proxy.GetRobotType()), out outParameters);
            // Only the UG driver is told to quit its engine after the run.
            if (driver is UGBizDriver)
                driver.QuitBizEngine("ugraf");
            foreach (string file in Directory.GetFiles(Path.Combine(folder, "Bodies"), "*", SearchOption.AllDirectories).Where(f => File.GetLastWriteTime(f) >= start).OrderBy(File.GetLastWriteTime))
                Console.WriteLine("generated: " + file);
            Console.WriteLine("state: " + fpa.RobotRunStateArgument.RobotRunState);
            Console.WriteLine(fpa.RobotRunStateArgument.RobotRunException);
            // The exit code is 0 only for RobotRunState.OK, and 1 for every other state.
            return fpa.RobotRunStateArgument.RobotRunState == RobotRunState.OK ? 0 : 1;
        }
    }
}
