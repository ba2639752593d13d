using System.Collections.Generic;
using System.ServiceModel;
using Welvarix.BizBase.MatlabWcfContract;
using Welvarix.FrameBase.Service;

namespace Welvarix.BizBase.Driver.MatlabImplement
{
    /// <summary>
    /// Welvarix BizDriver of MATLAB: runs the robot's function in the MATLAB service (IMatlabService), reached through
    /// the client endpoint named "IMatlabService" in the program's config.
    /// </summary>
    public class MatlabBizDriver : BaseBizDriver
    {
        public MatlabBizDriver()
            : base()
        {
        }

        public MatlabBizDriver(string robotype)
            : base(robotype)
        {
        }

        public override IRobotParser LoadRobotParser(string robotType)
        {
            // As for Ansys: only "ScriptType" loads a parser.
            switch (robotType)
            {
                case "ScriptType":
                    m_RobotParser = GetRobotParserByType(typeof(MatlabScriptRobotParser));
                    break;
                default: break;
            }
            return m_RobotParser;
        }

        /// <summary>
        /// Runs the function of the .m file in the service's engine and writes the values it returns into the
        /// parameters (by ID), which are returned.
        /// </summary>
        public object Execute(byte[] matlabFileBytes, Dictionary<string, byte[]> matlabExtFileBytes, string matlabFileName, Parameters parameters)
        {
            ChannelFactory<IMatlabService> factory = new ChannelFactory<IMatlabService>(typeof(IMatlabService).Name);
            Parameters results;
            try
            {
                results = factory.CreateChannel().ExecuteMatlabFunctionFEngine(matlabFileBytes, matlabExtFileBytes, matlabFileName, parameters);
            }
            finally
            {
                factory.Abort();
            }
            foreach (Parameter result in results)
            {
                Parameter parameter = parameters[result.ID];
                if (parameter != null)
                {
                    parameter.Value = result.Value;
                    parameter.DefaultValue = result.DefaultValue;
                }
            }
            return parameters;
        }
    }
}
