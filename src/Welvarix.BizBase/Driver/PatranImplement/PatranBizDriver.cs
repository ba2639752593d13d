/*
 * Patran driver that turns saved robot bodies into a run. It adds a marker body for the main macro
 * script, gives each run a fresh instance ID and an empty path list, and picks the script or
 * function parser by type name. The parsers fill that path list while writing files, then call
 * back into Execute here with the prepared Patran parameter and the run Parameters as the first
 * extra argument.
 */
using System;

using System.Collections.Generic;



using System.IO;

using Welvarix.FrameBase.Service;



using Welvarix.BizBase.Simulation.IFactory;

using Welvarix.BizBase.Simulation.SimulationExecuter;

using Welvarix.BizBase.Simulation.DriverParameter;

using Welvarix.BizBase.Simulation.PatranExecuter;

namespace Welvarix.BizBase.Driver.PatranImplement

{
    public class PatranBizDriver : BaseBizDriver

    {

        #region 构造函数

        public PatranBizDriver()

            : base() 

        { }

        public PatranBizDriver(string robotype) : 

            base(robotype)

        { 

        }

        #endregion 构造函数



        /// <summary>
        /// Expects objects[0], when given, to be a dictionary with a "Main" entry naming the main
        /// script. The added body is only a marker: the parsers search for its Path
        /// "Main-MacroScript" and its Name "Main-" plus the script name, e.g. script model.pcl
        /// gives Name "Main-model.pcl".
        /// </summary>
        protected override IList<RobotBody> InternalSaveDocument(string bodiesPath, string[] docPaths, params object[] objects)

        {

            IList<RobotBody> list = new List<RobotBody>();

            list = base.InternalSaveDocument(bodiesPath, docPaths);



            if (null != objects)

            {

                if (objects.Length > 0)

                {

                    Dictionary<string, object> macroScriptNames = objects[0] as Dictionary<string, object>;

                    var macroScript = macroScriptNames["Main"].ToString();

                    RobotBody robotBodyTemp = new RobotBody();

                    robotBodyTemp.Description = this._RobotType;

                    robotBodyTemp.Name = "Main-" + macroScript;

                    robotBodyTemp.Path = "Main-MacroScript";

                    list.Add(robotBodyTemp);



                }

            }

            return list;

        }



        /// <summary>
        /// Each call makes a new GUID, so files written for one run get their own names. The list
        /// starts empty, and the parsers append paths in a fixed order: database, generated script,
        /// other files.
        /// </summary>
        protected override object[] GetAssistantParams(object[] objects)

        {

            string instanceID = Guid.NewGuid().ToString();

            List<string> listPath = new List<string>();

            return new object[] { instanceID, listPath};

        }



        public override IRobotParser LoadRobotParser(string robotType)

        {

            // An unrecognised type leaves m_RobotParser as it was and returns it unchanged.
            switch (robotType)

            {

                case "MacroScriptType":

                    m_RobotParser = this.GetRobotParserByType(typeof(PatranEngineScriptRobotParser));

                    break;

                case "FunctionScriptType":

                    m_RobotParser = this.GetRobotParserByType(typeof(PatranFunctionScriptRobotParser));

                    break;

            }



            return m_RobotParser;

        }



        public object Execute(BaseDriverParameter baseParameter, params object[] parameters)

        {

            object resultData = null;



            string strError = null;



            AbstractFactory abstractFactory = new PatranFactory();

            BaseExecuter executeMethod = new PatranExecute(abstractFactory);



            executeMethod.Run(baseParameter, ref strError);

            // The result is the first extra argument whatever the run outcome; a failure shows
            // only as a non-null strError, which is passed on as log info below.
            resultData = parameters[0];



            if (strError != null)

            {

                logType = "RunExceptionLogInfo";



                logInfo = string.Format("PatranBizDriver:{0}:{1}:{2}", "Patran Execute()",

                        "error:", strError);

                logMethodName = "Execute(Welvarix.BizBase.Simulation.DriverParameter.BaseDriverParameter baseParameter, params object[] parameters)";

                object[] objAfterParam = new object[] { logType, logInfo, logMethodName };

                SetAfterLogInfoParams(objAfterParam);

            }

            return resultData;

        }

    }

}
