/*
 * Runs the main macro script as a whole script file. After the base class writes the run files,
 * Execute reads the path list by position and builds a main_execute call with debug flag 0 and the
 * close-database flag. It then passes that call to the Patran driver's Execute.
 */
using System.Collections.Generic;

using System.Linq;



using Welvarix.FrameBase.Service;

using Welvarix.BizBase.Simulation.SimulationExecuter;

using Welvarix.BizBase.Simulation.DriverParameter;

using Welvarix.BizBase.Simulation.IFactory;

using Welvarix.BizBase.Simulation.PatranExecuter;

namespace Welvarix.BizBase.Driver.PatranImplement

{
    public class PatranEngineScriptRobotParser : PatranEngineBaseRobotParser

    {



        public override bool WriteRobotDataFile(IRobotProxy robotProxy, Welvarix.FrameBase.Service.Parameters parameters, params object[] assistantParams)

        {

            return base.WriteRobotDataFile(robotProxy, parameters, assistantParams);

        }



        public override object Execute(IRobotProxy robotProxy, IBizDriver bizDriver, Welvarix.FrameBase.Service.Parameters parameters, params object[] assistantParam)

        {

            // Default close-database flag, used unless a "db_close" parameter exists. Its
            // Value is read, or its DefaultValue when no value was given.
            string strCloseDBTag = "1";

            string strDebugFlag = "0";



            PatranDriverParameter patranDriverParameter = new PatranDriverParameter();

            string instanceID = assistantParam[0].ToString();

            List<string> listPath = assistantParam[1] as List<string>;

            List<string> helpFilePath = new List<string>();



            string[] paths = listPath.ToArray();

            // Position carries meaning: 0 is the database copy, 1 the generated script, and the
            // rest go to PatranAssistFilePath.
            for (int i = 0; i < paths.Length; i++)

            {

                if (i == 0)

                {

                    patranDriverParameter.PatranDBPath = paths[i];

                }

                else if (i == 1)

                {

                    patranDriverParameter.ScriptFileFullName = paths[i];

                }

                else

                {

                    helpFilePath.Add(paths[i]);

                }

            }

            patranDriverParameter.PatranAssistFilePath = helpFilePath.ToArray();



            Welvarix.FrameBase.Service.Parameter parameter = ParameterConverter.GetParameter(parameters, PatranHelper.DB_CLOSE);

            if (null != parameter)

                strCloseDBTag = ParameterConverter.GetValueByParameterType(null, parameter.Value, parameter.DefaultValue, out _).ToString();



            // The watch file is named from the generated script's name without extension, which
            // already carries the instance ID, e.g. modelabc.pcl gives modelabc.
            string[] fileName = FileUtils.SplitFileExtension(FileUtils.GetFileName(patranDriverParameter.ScriptFileFullName));

            string watchFilePath = FileUtils.GetWatchFilePath(fileName[0]);



            // Example: main_execute("...\wingabc.db","...\modelabc.pcl","<watch>","0","1") when no
            // db_close parameter is given.
            string strSimulationScript = string.Format("main_execute(\"{0}\",\"{1}\",\"{2}\",\"{3}\",\"{4}\")",

                patranDriverParameter.PatranDBPath,

                patranDriverParameter.ScriptFileFullName,

                watchFilePath,

                strDebugFlag,

                strCloseDBTag

                );

            patranDriverParameter.SimulationScript = strSimulationScript;



            // PatranRobotType receives the same value as the debug flag, 0 here, while the
            // function parser passes 1.
            patranDriverParameter.PatranRobotType = strDebugFlag;

            // The driver must be a PatranBizDriver for this call, and the run Parameters become
            // the driver's result.
            return (bizDriver as PatranBizDriver).Execute(patranDriverParameter, parameters);

        }

    }

}
