using System.IO;
using Welvarix.BizBase.Driver.CommonProcessConfig;

namespace Welvarix.BizBase.Simulation.SimulationExecuter
{
    /// <summary>
    /// File name helpers of the simulation parsers and executers.
    /// </summary>
    public static class FileUtils
    {
        /// <summary>
        /// {path without its last extension, ".ext"}; {path, ""} when the name has no extension.
        /// </summary>
        public static string[] SplitFileExtension(string filePath)
        {
            int dot = filePath.LastIndexOf('.');
            if (dot < 0 || dot < filePath.LastIndexOfAny(new char[] { '\\', '/' }))
                return new string[] { filePath, string.Empty };
            return new string[] { filePath.Substring(0, dot), filePath.Substring(dot) };
        }

        /// <summary>
        /// The text after the last '\' or '/'.
        /// </summary>
        public static string GetFileName(string filePath)
        {
            return filePath.Substring(filePath.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
        }

        /// <summary>
        /// The file a Patran run writes its result to: &lt;WatchFileDir or %TEMP%\WelvarixWatch&gt;\&lt;name&gt;.watch.
        /// </summary>
        public static string GetWatchFilePath(string name)
        {
            string dir = ConfigurationManager.GetSettingValue("WatchFileDir");
            if (string.IsNullOrEmpty(dir))
                dir = Path.Combine(Path.GetTempPath(), "WelvarixWatch");
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, name + ".watch");
        }
    }
}
