/*
 * Entity robot parser for UG parts. WriteRobotDataFile copies the robot's first body into the work
 * output folder as "<part name><logic name>.prt". It uses the linked file when the body is a file
 * link and the stored bytes otherwise. Execute rebuilds the same path and hands it to
 * UGBizDriver.Execute, so it needs a prior write to have produced the file.
 */
using System;
using System.Windows;
using System.IO;
using Welvarix.FrameBase.Service;

namespace Welvarix.BizBase.Driver.UGImplement {
    /// <summary>
    /// UG entity robot parser
    /// </summary>
    public class UGEntityRobotParser : UGBaseRobotParser {
        /// <summary>
        /// write robot dataList into file
        /// </summary>
        /// <param name="robotProxy">robotProxy</param>
        /// <param name="parameters">parameters</param>
        /// <param name="assistantParams">assistantParams</param>
        /// <returns>true is ok, otherewise is ng</returns>
        public override bool WriteRobotDataFile(IRobotProxy robotProxy, Parameters parameters, params object[] assistantParams) {
            // assistantParams must hold the logic name at index 0 and the work output folder at
            // index 1.
            string logicName = assistantParams[0].ToString();
            string workOutputDir = assistantParams[1].ToString();
            RobotBody targetPart = GetRobotBodyByRobotProxy(robotProxy, 0);
            // When ParameterConverter.CheckEncode accepts the body name, the fixed name "Prt.prt"
            // is used instead.
            string partFileName = ParameterConverter.CheckEncode(targetPart.Name) ? "Prt.prt" : targetPart.Name;
            string targetPartName = partFileName;
            if (partFileName.LastIndexOf(".prt") >= 0) {
                targetPartName = partFileName.Replace(".prt", string.Empty);
            }
            // Example: the body "bracket.prt" with logic name "L1" gives code "bracketL1" and the
            // file "bracketL1.prt" in the output folder.
            string code = targetPartName + logicName;
            string filePath = CurrentWorkOutputDir(robotProxy, workOutputDir) + code + ".prt";
            bool isFileLink = false;
            //UG保存文件链接
            byte[] entity = GetUGEntityFileLinkByRobotBody(targetPart, out isFileLink);
            if (!isFileLink) {
                entity = GetRobotBodyObjectByRobotBody(robotProxy,targetPart) as byte[];
            }
            File.WriteAllBytes(filePath, entity);
            return true;
        }

        public override object Execute(IRobotProxy robotProxy, IBizDriver bizDriver, Parameters parameters, params object[] assistantParam) {
            string logicName = assistantParam[0].ToString();
            string workOutputDir = assistantParam[1].ToString();
            RobotBody targetPart = GetRobotBodyByRobotProxy(robotProxy, 0);
            string partFileName = ParameterConverter.CheckEncode(targetPart.Name) ? "Prt.prt" : targetPart.Name;
            string targetPartName = partFileName;
            if (partFileName.LastIndexOf(".prt") >= 0) {
                targetPartName = partFileName.Replace(".prt", string.Empty);
            }
            string code = targetPartName + logicName;
            string path = CurrentWorkOutputDir(robotProxy, workOutputDir);
            string fullFileName = CurrentWorkOutputDir(robotProxy, workOutputDir) + code + ".prt";
            string partName = code + ".prt";

            bool isWfModel = IsWF(robotProxy, parameters);

            // The part name without ".prt" is passed as the function name, together with the logic
            // name and the workflow flag.
            return (bizDriver as UGBizDriver).Execute(path, fullFileName, targetPartName, parameters, new object[] { logicName, isWfModel });
        }
    }
}
