using System;
using System.Collections.Generic;
using Welvarix.FrameBase.Service;

namespace Welvarix.BizBase.Driver.MatlabImplement
{
    public class MatlabScriptRobotParser : BaseRobotParser
    {
        /// <summary>
        /// Sends the robot's .m body, its other bodies as the extra files, and the bound parameters to the MATLAB driver.
        /// </summary>
        public override object Execute(IRobotProxy robotProxy, IBizDriver bizDriver, Parameters parameters, params object[] assistantParam)
        {
            RobotBodies bodies = GetRobotBodiesByRobotProxy(robotProxy);
            RobotBody script = bodies.Find(b => b.Name.EndsWith(".m", StringComparison.OrdinalIgnoreCase));
            Dictionary<string, byte[]> extFiles = new Dictionary<string, byte[]>();
            foreach (RobotBody body in bodies)
            {
                if (body != script)
                    extFiles[body.Name] = (byte[])GetRobotBodyObjectByRobotBody(robotProxy, body);
            }
            return (bizDriver as MatlabBizDriver).Execute((byte[])GetRobotBodyObjectByRobotBody(robotProxy, script), extFiles, script.Name, parameters);
        }
    }
}
