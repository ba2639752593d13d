/*
 * Runs a generated Ansys script: WriteRobotDataFile defers to the base parser to write the script
 * and record its path. Execute then reads the first recorded script, builds an AnsysParameter with
 * the clear flag and the script text, and passes it to AnsysBizDriver.Execute.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Welvarix.FrameBase.Service;
using Welvarix.BizBase.Simulation.AnsysDriver;
using Welvarix.BizBase.Simulation.DriverParameter;

namespace Welvarix.BizBase.Driver.AnsysImplement
{
    public class AnsysScriptRobotParser : AnsysBaseRobotParser
    {

        #region Override base method

        public override bool WriteRobotDataFile(IRobotProxy robotProxy, Parameters parameters, params object[] assistantParams)
        {
            return base.WriteRobotDataFile(robotProxy, parameters, assistantParams);
        }

        #endregion

        /// <summary>
        ///  Execute method
        /// </summary>
        public override object Execute(IRobotProxy robotProxy, IBizDriver bizDriver, Parameters parameters, params object[] assistantParam)
        {
            string filePath = null;
            string isclear = "1";

            string instanceID = assistantParam[0].ToString();
            // WriteRobotDataFile must have run first with the same assistant params, otherwise the
            // list is empty and pathArray[0] throws.
            List<string> paths = assistantParam[2] as List<string>;
            string[] pathArray = paths.ToArray();
            filePath = pathArray[0];

            Parameter parameter = ParameterConverter.GetParameter(parameters, AnsysHelper.DB_CLOSE);
            // The flag is the parameter's Value, or its DefaultValue when no value was given;
            // without the parameter it stays "1".
            if (parameter != null)
                isclear = ParameterConverter.GetValueByParameterType(null, parameter.Value, parameter.DefaultValue, out _).ToString();
            AnsysParameter ansysParameter = new AnsysParameter();
            ansysParameter.IsClear = isclear;
            ansysParameter.SimulationScript = File.ReadAllText(filePath, Encoding.UTF8);
            ansysParameter.ScriptFileFullName = filePath;
            // The driver must be an AnsysBizDriver, because for any other type the cast gives null
            // and the call throws NullReferenceException.
            return (bizDriver as AnsysBizDriver).Execute(ansysParameter, parameters);
        }
    }
}
