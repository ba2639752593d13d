/*
 * Chooses which open-file dialog filter GetTargetFileFilter returns for the picker panel.
 */
namespace Welvarix.Controls.TargetFilePopWindows
{
    public enum TargetFileType
    {
        ExeceFile, //可执行文件
        EntityFile, //实体文件
        ScriptFile, //脚本文件
    }
}
