/*
 * String keys for the dictionaries that TargetFilePopWindowHelper returns: the first four are
 * filled by TargetHostPopWindow and the remaining five by TargetEntityFilePopWindow. Each key's
 * text equals its constant name. The Is… entries hold "True" or "False" from bool.ToString rather
 * than bool values, so readers compare or parse strings. IsMessageBoxYes is "True" only after the
 * user answers Yes to an entity name mismatch.
 */
using System.Collections.Generic;

namespace Welvarix.Controls.TargetFilePopWindows
{
    public class TargetFilePopWindowsConstWord
    {
        #region Dictionary Key词条

        /// <summary>
        /// 获取目标宿主程序的文件名
        /// </summary>
        public const string TargetHostFileName = "TargetHostFileName";

        /// <summary>
        /// 获取目标宿主程序的路径
        /// </summary>
        public const string TargetHostFilePath = "TargetHostFilePath";

        /// <summary>
        /// 宿主文件名是否匹配目标程序名词条
        /// </summary>
        public const string IsTargetHostFileSame = "IsTargetHostFileSame";

        /// <summary>
        /// 选择了宿主文件名是否弹出窗体（真：表示弹出，假，表示无需弹出）
        /// </summary>
        public const string IsTargetHostWindowPop = "IsTargetHostWindowPop";

        /// <summary>
        /// 获取目标实体程序的文件名
        /// </summary>
        public const string TargetEntityFileName = "TargetEntityFileName";

        /// <summary>
        /// 获取目标实体程序的路径
        /// </summary>
        public const string TargetEntityFilePath = "TargetEntityFilePath";

        /// <summary>
        /// 实体文件名是否匹配目标程序名词条
        /// </summary>
        public const string IsTargetEntityFileSame = "IsTargetEntityFileSame";

        /// <summary>
        /// 选择了实体文件名是否弹出窗体（真：表示弹出，假，表示无需弹出）
        /// </summary>
        public const string IsTargetEntityWindowPop = "IsTargetEntityWindowPop";

        /// <summary>
        /// 只用于弹是否提示框窗体
        /// </summary>
        public const string IsMessageBoxYes = "IsMessageBoxYes";


        #endregion

    }
}
