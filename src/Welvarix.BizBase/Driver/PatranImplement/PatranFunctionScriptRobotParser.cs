/*
 * Runs the main macro script as a function call rather than as a script file. Execute reduces the
 * generated script's file name to a function name and builds a main_execute call with debug flag 1
 * that invokes name(). It keeps the script file in the assist list so it is still part of the run.
 * File preparation comes from the base class unchanged.
 */
using System;

using System.Collections.Generic;

using System.Linq;



using Welvarix.FrameBase.Service;

using Welvarix.BizBase.Simulation.SimulationExecuter;

using Welvarix.BizBase.Simulation.DriverParameter;

using Welvarix.BizBase.Simulation.IFactory;

using Welvarix.BizBase.Simulation.PatranExecuter;



namespace Welvarix.BizBase.Driver.PatranImplement

{
    public class PatranFunctionScriptRobotParser : PatranEngineBaseRobotParser

    {

        public override bool WriteRobotDataFile(IRobotProxy robotProxy, Welvarix.FrameBase.Service.Parameters parameters, params object[] assistantParams)

        {

            return base.WriteRobotDataFile(robotProxy, parameters, assistantParams);

        }



        public override object Execute(IRobotProxy robotProxy, IBizDriver bizDriver, Welvarix.FrameBase.Service.Parameters parameters, params object[] assistantParam)

        {

            string strCloseDBTag = "1";

            string strDebugFlag = "1";



            PatranDriverParameter patranDriverParameter = new PatranDriverParameter();

            string instanceID = assistantParam[0].ToString();

            List<string> listPath = assistantParam[1] as List<string>;

            // Stays empty if the path list has fewer than two entries.
            string strFunctionName = "";

            List<string> helpFilePath = new List<string>();



            string[] paths = listPath.ToArray();

            for (int i = 0; i < paths.Length; i++)

            {

                if (i == 0)

                {

                    patranDriverParameter.PatranDBPath = paths[i];

                }

                else if (i == 1)

                {

                    // The instance ID is stripped to recover the function name, e.g.
                    // Bodies\meshabc.pcl with ID abc gives mesh. ScriptFileFullName then becomes
                    // the call text mesh() rather than a path.
                    string[] fileName = FileUtils.SplitFileExtension(FileUtils.GetFileName(paths[i]));

                    strFunctionName = fileName[0];

                    strFunctionName = strFunctionName.Replace(instanceID, "").Trim();



                    patranDriverParameter.ScriptFileFullName = strFunctionName + "()";



                    // The generated script also goes into the assist files, ahead of the other
                    // helper files, unlike the script parser, where it only fills
                    // ScriptFileFullName.
                    helpFilePath.Add(paths[i]);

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



            // As in the script parser, the watch file is keyed on the per-run name, the function
            // name followed by the instance ID.
            string watchFilePath = FileUtils.GetWatchFilePath(strFunctionName + instanceID);



            // Example: main_execute("...\wingabc.db","mesh()","<watch>","1","1") when no db_close
            // parameter is given.
            string strSimulationScript = string.Format("main_execute(\"{0}\",\"{1}\",\"{2}\",\"{3}\",\"{4}\")",

                patranDriverParameter.PatranDBPath,

                patranDriverParameter.ScriptFileFullName,

                watchFilePath,

                strDebugFlag,

                strCloseDBTag

                );



            patranDriverParameter.SimulationScript = strSimulationScript;



            // Set to the debug flag, 1 here, keeping the same pairing of the two values as the
            // script parser.
            patranDriverParameter.PatranRobotType = strDebugFlag;

            return (bizDriver as PatranBizDriver).Execute(patranDriverParameter, parameters);



        }

    }

}
