/*
 * Shows the file-picker panel in a modal window for either a host executable or an entity file,
 * and turns the outcome into a string dictionary keyed by TargetFilePopWindowsConstWord. Each
 * method fills the panel's captions from localized strings and sets its TargetFileType, so the
 * panel's dialog uses GetTargetFileFilter. It then waits for OK or Cancel and reads the first path
 * back from the panel's text box. That path is split into a file name and a folder, the name is
 * compared with the expected one, and the user is warned on a mismatch, with flags stored as
 * "True" or "False".
 */
using System;
using System.Collections.Generic;
using System.Text;
using Welvarix.FrameBase.Localization;
using System.Windows.Forms;
using Welvarix.Controls;
using System.IO;
using Welvarix.Controls.TargetFilePopWindows.Language;

namespace Welvarix.Controls.TargetFilePopWindows
{
    /// <summary>
    /// 选择窗体弹出帮助类
    /// </summary>
    public class TargetFilePopWindowHelper
    {
        /// <summary>
        /// 目标宿主程序弹出窗口，并返回词条和值的结果
        /// </summary>
        /// <param name="targetHostFileName">目标宿主程序名</param>
        /// <returns></returns>
        public static Dictionary<string, string> TargetHostPopWindow(string targetHostFileName)
        {
            // A new panel is made on each call, so no selection carries over between calls; the
            // expected name goes into the panel's host-file label.
            SelectTargetFileControl selectTargetFileControl = new SelectTargetFileControl();
            selectTargetFileControl.SetLblTargetHostFileName(targetHostFileName);

            Dictionary<string, string> dicKeyValue = new Dictionary<string, string>();

            //选具窗体的说明
            string windowDescription = LocalizationHelper.GetString(typeof(Package), "Welvarix_Controls_FileTemplateParameters_SelectHostFile"); //选择宿主文件
            string headerName = LocalizationHelper.GetString(typeof(Package), "Welvarix_Controls_FileTemplateParameters_SelectHostFile"); //选择文件
            string btnSelectFileName = LocalizationHelper.GetString(typeof(Package), "Welvarix_Controls_FileTemplateParameters_btnSelect"); //选择..
            string lblSelectFile = LocalizationHelper.GetString(typeof(Package), "Welvarix_Controls_FileTemplateParameters_lblSelectFile"); //选择文件：

            selectTargetFileControl.SetGroupBoxHeaderName(headerName);
            selectTargetFileControl.SetLblSelectFile(lblSelectFile);
            selectTargetFileControl.SetBtnSelectFileName(btnSelectFileName);
            selectTargetFileControl.TargetFileType = TargetFileType.ExeceFile;

            SelectTargetFileControlWindow window = new SelectTargetFileControlWindow(selectTargetFileControl, windowDescription, 450, 200);
            // Blocks until OK or Cancel is clicked or the window is closed.
            bool? IsTargetHostWindowPop = window.ShowDialog();

            string targetHostFile = string.Empty;
            string targetHostPath = string.Empty;
            // Starts true, so a cancelled dialog reports a match together with an empty name and
            // path.
            bool isTargetHostFileSame = true;
            // ShowDialog returns true only when OK was clicked. Cancel, closing the window any
            // other way, or OK with no file gives false and leaves the name, path and match flag
            // at their defaults.
            if (IsTargetHostWindowPop == true && selectTargetFileControl.tbxInputFilePath.Text.Trim().Trim(';') != string.Empty)
            {
                // The control writes each selected path followed by ';', so "C:\a\b.exe;" splits
                // into the path and an empty entry, which the loop drops.
                string[] strArrayFiles = selectTargetFileControl.tbxInputFilePath.Text.Trim().Split(';');
                // The check above leaves at least one character that is not ';' or outer
                // whitespace, so at least one entry survives and files[0] exists; any further
                // entries are ignored.
                List<string> files = new List<string>();
                foreach (string str in strArrayFiles)
                {
                    if (!string.IsNullOrEmpty(str))
                    {
                        files.Add(str);
                    }
                }
                // Path.GetFileName drops the folder, so C:\Tools\host.exe gives host.exe.
                targetHostFile = Path.GetFileName(files[0]);
                // Removing the expected name from the full path leaves the folder with its
                // trailing separator: C:\Tools\host.exe with host.exe expected gives C:\Tools\.
                targetHostPath = files[0].Replace(targetHostFileName, "");
                isTargetHostFileSame = true;
                // This is an ordinal, case-sensitive comparison: HOST.EXE against an expected
                // host.exe counts as a mismatch.
                if (targetHostFile != targetHostFileName)
                {
                    isTargetHostFileSame = false;
                }
                if (!isTargetHostFileSame)
                {
                    //选择的宿主程序文件和目标宿主文件不一至
                    string messageTitle = LocalizationHelper.GetString(typeof(Package), "Welvarix_Controls_FileTemplateParameters_TargetHostFileTitle"); //选择宿主程序不一至
                    string messageInfomation = LocalizationHelper.GetString(typeof(Package), "Welvarix_Controls_FileTemplateParameters_TargetHostFileCation"); //您选择宿主程序文件和目标宿主文件不一至
                    // The message only informs the user; the selection is still returned, with the
                    // match flag set to false.
                    WelvarixMessageBoxs.Show(messageInfomation, messageTitle, WelvarixMessageBoxButton.OK);
                }
            }
            else
            {
                // This turns a null dialog result, or OK with no file, into false, so the stored
                // value is always "True" or "False" and never an empty string.
                IsTargetHostWindowPop = false;
            }
            // Four entries are added on every path, so every host key can be indexed without
            // checking whether it exists.
            dicKeyValue.Add(TargetFilePopWindowsConstWord.TargetHostFileName, targetHostFile);
            dicKeyValue.Add(TargetFilePopWindowsConstWord.TargetHostFilePath, targetHostPath);
            dicKeyValue.Add(TargetFilePopWindowsConstWord.IsTargetHostFileSame, isTargetHostFileSame.ToString());
            dicKeyValue.Add(TargetFilePopWindowsConstWord.IsTargetHostWindowPop, IsTargetHostWindowPop.ToString());
            return dicKeyValue;
        }

        /// <summary>
        /// 目标实体程序弹出窗口，并返回词条和值的结果
        /// </summary>
        /// <param name="targetEntityFileName">目标实体程序名</param>
        /// <returns></returns>
        public static Dictionary<string, string> TargetEntityFilePopWindow(string targetEntityFileName)
        {
            // Follows the same flow as the host method, but with entity-file captions and filter,
            // a folder path without a trailing separator, a Yes/No warning and a fifth result
            // entry.
            SelectTargetFileControl selectTargetFileControl = new SelectTargetFileControl();
            selectTargetFileControl.SetLblTargetHostFileName(targetEntityFileName);

            Dictionary<string, string> dicKeyValue = new Dictionary<string, string>();

            //选具窗体的说明
            string windowDescription = LocalizationHelper.GetString(typeof(Package), "Welvarix_Controls_FileTemplateParameters_SelectEntityFile"); //选择实体文件
            string headerName = LocalizationHelper.GetString(typeof(Package), "Welvarix_Controls_FileTemplateParameters_SelectEntityFile"); //选择实体文件
            string btnSelectFileName = LocalizationHelper.GetString(typeof(Package), "Welvarix_Controls_FileTemplateParameters_btnSelect"); //选择..
            string lblSelectFile = LocalizationHelper.GetString(typeof(Package), "Welvarix_Controls_FileTemplateParameters_lblSelectFile"); //选择文件：

            selectTargetFileControl.SetGroupBoxHeaderName(headerName);
            selectTargetFileControl.SetLblSelectFile(lblSelectFile);
            selectTargetFileControl.SetBtnSelectFileName(btnSelectFileName);
            selectTargetFileControl.TargetFileType = TargetFileType.EntityFile;

            SelectTargetFileControlWindow window = new SelectTargetFileControlWindow(selectTargetFileControl, windowDescription, 450, 200);
            bool? IsTargetEntityWindowPop = window.ShowDialog();

            string targetEntityFile = string.Empty;
            string targetEntityPath = string.Empty;
            bool isTargetEntityFileSame = true;
            // Records the answer to the mismatch warning; it stays false when the names match or
            // the dialog is cancelled, so it only has meaning together with
            // IsTargetEntityFileSame.
            bool isMessageBoxYes = false;




            // OK with no file counts as Cancel.
            if (IsTargetEntityWindowPop == true && selectTargetFileControl.tbxInputFilePath.Text.Trim().Trim(';') != string.Empty)
            {
                string[] strArrayFiles = selectTargetFileControl.tbxInputFilePath.Text.Trim().Split(';');
                List<string> files = new List<string>();
                foreach (string str in strArrayFiles)
                {
                    if (!string.IsNullOrEmpty(str))
                    {
                        files.Add(str);
                    }
                }
                targetEntityFile = Path.GetFileName(files[0]);
                // Path.GetDirectoryName gives D:\Models for D:\Models\part.prt, without the
                // trailing separator that the host path keeps.
                targetEntityPath = Path.GetDirectoryName(files[0]);
                isTargetEntityFileSame = true;
                if (targetEntityFile != targetEntityFileName)
                {
                    isTargetEntityFileSame = false;
                }
                if (!isTargetEntityFileSame)
                {
                    string messageTitle = LocalizationHelper.GetString(typeof(Package), "Welvarix_Controls_FileTemplateParameters_TargetEntityFileTitle");
                    string messageInfomation = LocalizationHelper.GetString(typeof(Package), "Welvarix_Controls_FileTemplateParameters_TargetEntityFileCation");
                    // Unlike the host case, the user is asked Yes or No, and any result other than
                    // Yes leaves isMessageBoxYes false.
                    WelvarixMessageBoxResult result = WelvarixMessageBoxs.Show(messageInfomation, messageTitle, WelvarixMessageBoxButton.YesNo, WelvarixMessageBoxImage.Warning);
                    if (result == WelvarixMessageBoxResult.Yes)
                    {
                        isMessageBoxYes = true;
                    }
                }
            }
            else
            {
                // Keeps the stored window flag from becoming an empty string when ShowDialog
                // returns null.
                IsTargetEntityWindowPop = false;
            }



            // Five entries are added on every path, and none of the host keys are used here.
            dicKeyValue.Add(TargetFilePopWindowsConstWord.TargetEntityFileName, targetEntityFile);
            dicKeyValue.Add(TargetFilePopWindowsConstWord.TargetEntityFilePath, targetEntityPath);
            dicKeyValue.Add(TargetFilePopWindowsConstWord.IsTargetEntityFileSame, isTargetEntityFileSame.ToString());
            dicKeyValue.Add(TargetFilePopWindowsConstWord.IsTargetEntityWindowPop, IsTargetEntityWindowPop.ToString());
            dicKeyValue.Add(TargetFilePopWindowsConstWord.IsMessageBoxYes, isMessageBoxYes.ToString());
            return dicKeyValue;
        }



        #region 辅助方法


        /// <summary>
        ///  获取选择的文件结果
        /// </summary>
        /// <param name="targetFileType">文件类型</param>
        /// <returns>文件过滤</returns>
        public static string GetTargetFileFilter(TargetFileType targetFileType)
        {
            // This value is returned only for a TargetFileType outside the three cases below, such
            // as an integer cast to the enum.
            string targetFileFilter = "*.*";
            switch (targetFileType)
            {
                case TargetFileType.ExeceFile:
                    // Each description|pattern pair becomes a separate choice in the dialog's type
                    // list, and the first pair, .exe, is selected when the dialog opens.
                    targetFileFilter = "Exe files (*.exe)|*.exe|Bat files (*.bat)|*.bat";
                    break;
                case TargetFileType.ScriptFile:
                    // This is a single choice whose patterns are separated by ';', and the
                    // trailing *.* makes every file visible under it.
                    targetFileFilter = "Script|*.vb;*.vbs;*.catvbs;*.pcl;*.apdl;*.mac;*.txt;*.*";
                    break;
                case TargetFileType.EntityFile:
                    targetFileFilter = "Prt files|*.prt;*..CATPart;*.CATProduct;*.*";
                    break;
            }
            return targetFileFilter;
        }

        #endregion
    }
}
