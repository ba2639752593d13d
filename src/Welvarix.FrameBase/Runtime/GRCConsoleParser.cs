using System.Collections.Generic;
using System.IO;
using Welvarix.FrameBase.RobotProxy.TransactionEntity;
using Welvarix.FrameBase.Service;
using Welvarix.FrameBase.Utility;

namespace Welvarix.Runtime.GRCConsoleParser
{
    public static class XmlDocumentParserHelper
    {
        /// <summary>
        /// Set by a console host: robots then run without showing their parameter forms.
        /// </summary>
        public static bool IsConsoleMode { get; set; }

        public static RobotExecuteMode GRCConsoleParserParameterBindList(IRobotProxy robotProxy, IRobotMappings robotMappings, Parameters parameters, params object[] assistantParams)
        {
            return IsConsoleMode ? RobotExecuteMode.Normal : RobotExecuteMode.Interactive;
        }
    }

    public static class GRCActivityHelper
    {
        /// <summary>
        /// Writes the robot package GRC\&lt;name&gt;.bot; false when it cannot be written.
        /// </summary>
        public static bool DynamicCreateRobot(string name, Dictionary<string, string> attributes, Parameters parameters, string[] bodyFiles)
        {
            try
            {
                Directory.CreateDirectory(Compass.GRC);
                RobotManifest.Write(Path.Combine(Compass.GRC, name + RobotManifest.PackageExtension), name, attributes, parameters, bodyFiles);
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
    }
}
