/*
 * Base class for the UG robot parsers. Its default write and execute overrides do nothing and
 * return true and null. Its two protected helpers serve the subclasses: one decides whether a run
 * is in workflow mode, and the other loads the bytes of a linked part file, asking the user for
 * the file when it is not at its recorded location.
 */
using System.Collections.Generic;
using System.Windows;
using Microsoft.Win32;
using System.IO;
using Welvarix.FrameBase.Service;

namespace Welvarix.BizBase.Driver.UGImplement {
    /// <summary>
    /// UG base robot parser
    /// </summary>
    public class UGBaseRobotParser : BaseRobotParser {
        /// <summary>
        /// write robot dataList into file
        /// </summary>
        /// <param name="robotProxy">robotProxy</param>
        /// <param name="parameters">parameters</param>
        /// <param name="assistantParams">assistantParams</param>
        /// <returns>always true</returns>
        public override bool WriteRobotDataFile(IRobotProxy robotProxy, Parameters parameters, params object[] assistantParams) {
            return true;
        }

        public override object Execute(IRobotProxy robotProxy, IBizDriver bizDriver, Parameters parameters, params object[] assistantParam) {
            return null;
        }

        /// <summary>
        /// Workflow mode is true when either the proxy's logic name is non-empty or the parameters
        /// contain "#PartName#", which UGBizDriver.InternalGetParameters adds.
        /// </summary>
        protected bool IsWF(IRobotProxy robotProxy, Parameters parameters) {
            string logicName = robotProxy.GetLogic();
            Parameter logicNameParam = parameters.Find(p => p.Name == "#PartName#");
            if (string.IsNullOrEmpty(logicName) && logicNameParam == null) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// isFileLink copies the body's flag. When the flag is false, callers get an empty array
        /// and must fetch the stored body bytes themselves.
        /// </summary>
        protected byte[] GetUGEntityFileLinkByRobotBody(RobotBody rb, out bool isFileLink) {
            isFileLink = false;
            isFileLink = rb.IsEntityFileLink;
            if (!isFileLink)
                return new byte[0];
            string fileName = rb.Name;
            string filePath = rb.Path;

            string entityFilePath = Path.Combine(filePath, fileName);
            if (File.Exists(entityFilePath)) {
                return File.ReadAllBytes(entityFilePath);
            }
            else {
                // The file is missing at Path + Name, so the user picks a .prt file. Cancelling
                // returns an empty array while isFileLink stays true.
                OpenFileDialog fileDialog = new OpenFileDialog();
                //设置筛选文件类型
                fileDialog.Filter = "UG files|*.prt";
                bool? result = fileDialog.ShowDialog();
                if (result.GetValueOrDefault() && result.HasValue) {
                    return File.ReadAllBytes(fileDialog.FileName);
                }
                else {
                    return new byte[0];
                }
            }
        }
    }
}
