using Welvarix.FrameBase.Core;
using Welvarix.FrameBase.Service;
using Welvarix.FrameBase.Utility;
using System.Dynamic;
using System.IO;
using System.Text;

namespace Welvarix.BizBase.Driver
{
    /// <summary>
    /// 配置文件
    /// </summary>
    public static class ConfigManager
    {
        /// <summary>
        /// Every member here forwards to WelvarixConfigManager, so this class holds no settings or
        /// state of its own.
        /// </summary>
        public static string GetWorkDir()
        {
            return WelvarixConfigManager.GetWorkDir();
        }

        /// <summary>
        /// The bool from WelvarixConfigManager is passed back unchanged as the result of the save.
        /// </summary>
        public static bool SetHistoryWorkDir(string historyPath)
        {
           
            return WelvarixConfigManager.SetHistoryWorkDir(historyPath);
        }

        public static bool GetIsEnableMSOffice()
        {
            return WelvarixConfigManager.GetIsEnableMSOffice();
        }

        /// <summary>
        /// 创建目录（如果存在则不创建）
        /// </summary>
        /// <param name="dir">创建目录</param>
        /// <returns></returns>
        public static bool IsCreateDir(string dir)
        {
           return WelvarixConfigManager.IsCreateDir(dir);
        }

        /// <summary>
        /// 通过文件路径，获取文件的编码
        /// </summary>
        public static Encoding GetTargetEncoding(string filePath)
        {
            return WelvarixConfigManager.GetTargetEncoding(filePath);
        }

        /// <summary>
        /// 通过文件流，获取文件的编码
        /// </summary>
        /// <param name="stream">文件流</param>
        /// <param name="defaultEncoding">默认编码，当获取到的为ASCII时可定义返回编码(默认UTF8)</param>
        /// <returns>返回编码</returns>
        public static Encoding GetEncoding(FileStream stream, Encoding defaultEncoding)
        {
            Encoding targetEncoding = defaultEncoding;
            // The value assigned to targetEncoding above is overwritten here, so defaultEncoding
            // only reaches the result through WelvarixConfigManager.
            targetEncoding= WelvarixConfigManager.GetEncoding(stream, defaultEncoding);
            return targetEncoding;
        }
     
    }
}
