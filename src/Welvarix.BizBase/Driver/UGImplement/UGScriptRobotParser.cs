/*
 * Script robot parser for UG. WriteRobotDataFile reads the robot's first body as UTF-8 script text
 * and substitutes parameter values for the parameter IDs found in it. It then writes the result as
 * "<target name><logic name>.vb" in the work output folder. Execute reads that same file back and
 * passes its text to UGBizDriver.ExecuteScript, so a write must come first.
 */
using System;
using System.Text;
using System.Windows;
using System.IO;
using Welvarix.FrameBase.Service;

namespace Welvarix.BizBase.Driver.UGImplement {
    /// <summary>
    /// UG script robot parser
    /// </summary>
    public class UGScriptRobotParser : UGBaseRobotParser {
        /// <summary>
        /// Holds the unsubstituted script from the last WriteRobotDataFile call, used to test which
        /// parameter IDs occur.
        /// </summary>
        private string m_Script = "";
        /// <summary>
        /// write robot dataList into file
        /// </summary>
        /// <param name="robotProxy">robotProxy</param>
        /// <param name="parameters">parameters</param>
        /// <param name="assistantParams">assistantParams</param>
        /// <returns>true is ok, otherewise is ng</returns>
        public override bool WriteRobotDataFile(IRobotProxy robotProxy, Parameters parameters, params object[] assistantParams) {
            string logicName = assistantParams[0].ToString();
            string workOutputDir = assistantParams[1].ToString();
            StringBuilder entityBuilder = new StringBuilder();
            byte[] entity = GetRobotBodyObjectByRobotProxy(robotProxy, 0) as byte[];
            string script = Encoding.UTF8.GetString(entity);
            StringBuilder scriptBuilder = new StringBuilder();
            m_Script = script;
            string body = m_Script;

            string pvalue;

            foreach (Parameter param in parameters) {
                // Parameters whose ID does not appear in the script are skipped. The test
                // lowercases the script, and a Guid's default string form is already lowercase.
                if (m_Script.ToLower().IndexOf(param.ID.ToString()) < 0)
                    continue;
                pvalue = ParameterConverter.ReplaceParameterValue(param);

                // When the ID sits inside double quotes, quotes are removed from the value so it
                // is not double-quoted. Example: for x = "<id>" with value "abc" in quotes, the
                // result is x = "abc". Either way, every occurrence of the ID is replaced.
                if (body.IndexOf("\"" + param.ID.ToString().ToLower() + "\"") >= 0) {
                    pvalue = pvalue.Replace("\"", "");
                    body = body.Replace(param.ID.ToString().ToLower(), pvalue);
                }
                else
                    body = body.Replace(param.ID.ToString().ToLower(), pvalue);
            }

            string targetPartName = GetTargetfilename(robotProxy);
            string code = targetPartName + logicName;
            // Example: target name "shaft" with logic name "L1" writes "shaftL1.vb" into the work
            // output folder.
            string filePath = CurrentWorkOutputDir(robotProxy, workOutputDir) + code+".vb";
            
            System.IO.File.WriteAllText(filePath, body, Encoding.UTF8);
            return true;
        }

        public override object Execute(IRobotProxy robotProxy, IBizDriver bizDriver, Parameters parameters, params object[] assistantParam) {
            string logicName = assistantParam[0].ToString();
            string workOutputDir = assistantParam[1].ToString();
            string targetPartName = GetTargetfilename(robotProxy);
            string partFileName = targetPartName + logicName;
            string workdir = CurrentWorkOutputDir(robotProxy, workOutputDir);
            string fullFileName = workdir + partFileName + ".vb";
            string script = System.IO.File.ReadAllText(fullFileName, Encoding.UTF8);
            // The array order (logic name, parameters, script text) is the layout ExecuteScript
            // reads by index.
            return (bizDriver as UGBizDriver).ExecuteScript(workdir, fullFileName, partFileName, new object[] { logicName, parameters, script });
        }

        private string GetTargetfilename(IRobotProxy robotProxy) {
            RobotBody targetPart = GetRobotBodyByRobotProxy(robotProxy, 0);
            // Like the entity parser's naming, but with ".vb": "Prt.vb" is used when CheckEncode
            // accepts the name, and ".vb" is then removed.
            string partFileName = ParameterConverter.CheckEncode(targetPart.Name) ? "Prt.vb" : targetPart.Name;
            string targetPartName = partFileName;
            if (partFileName.LastIndexOf(".vb") >= 0) {
                targetPartName = partFileName.Replace(".vb", string.Empty);
            }
            return targetPartName;
        }
    }
}
