/*
 * Ansys business driver that selects the script parser for robot type "ScriptType" and creates the
 * three-slot assistant parameters the parsers read. It runs an Ansys executer built on an
 * AnsysFactory, and when the run reports error text it hands a log entry to the base logging.
 */
using System;
using System.Collections.Generic;
using Welvarix.BizBase.Simulation.DriverParameter;
using Welvarix.BizBase.Simulation.SimulationExecuter;
using Welvarix.BizBase.Simulation.AnsysDriver;
using Welvarix.BizBase.Simulation.IFactory;

namespace Welvarix.BizBase.Driver.AnsysImplement
{
    /// <summary>
    /// Welvarix BizDriver of the Ansys Product
    /// </summary>
    public class AnsysBizDriver : BaseBizDriver
    {
        #region Construct Method

        /// <summary>
        /// Default
        /// </summary>
        public AnsysBizDriver()
            : base()
        {
        }

        /// <summary>
        /// Construct With The BizDriver Type
        /// </summary>
        /// <param name="robotype">the BizDriver Type</param>
        public AnsysBizDriver(string robotype)
            : base(robotype)
        {
        }

        #endregion

        #region The Override Methods Of Base Class

        public override IRobotParser LoadRobotParser(string robotType)
        {
            switch (robotType)
            {
                #region Load the Script RobotParser

                case "ScriptType":
                    // Only "ScriptType" assigns m_RobotParser, and any other type returns whatever
                    // m_RobotParser already held, which may be null.
                    m_RobotParser = GetRobotParserByType(typeof(AnsysScriptRobotParser));
                    break;

                #endregion

                default: break;
            }
            return m_RobotParser;
        }

        protected override object[] GetAssistantParams(object[] objects)
        {
            // The incoming objects are ignored, and a new path list is created on every call so
            // paths from earlier runs are not carried over.
            return new object[3] { robotinstanceid, wfid, new List<string>() };
        }
        #endregion



        #region public method

        public object Execute(BaseDriverParameter baseParameter, params object[] parameters)
        {
            object returnValue   = null;
            string hasRunErrorInfo = null;
            AbstractFactory factory = new AnsysFactory();

            BaseExecuter baseExecuter = new AnsysExecute(factory);
            // Failure is reported through the ref string rather than by an exception, and null
            // means the run gave no error text.
            baseExecuter.Run(baseParameter, ref hasRunErrorInfo);

            // The caller's first extra argument is returned unchanged, and calling with no extra
            // arguments throws IndexOutOfRangeException.
            returnValue = parameters[0];

            if (hasRunErrorInfo != null)
            {
                logType = "RunExceptionLogInfo";
                logInfo = string.Format("AnSysBizDriver:{0}:{1}:{2}", "AnSys Execute()", "error:", hasRunErrorInfo);
                logMethodName = "Execute(BaseDriverParameter, params object[])";
                object[] parasLogInfo = new object[3] { logType, logInfo, logMethodName };
                // The error is only logged, and the same return value is handed back whether or
                // not the run failed.
                SetAfterLogInfoParams(parasLogInfo);
            }


            return returnValue;
        }
        #endregion
    }
}
