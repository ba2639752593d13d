/*
 * Resolves how to launch a configured external program from a driver parameter, starts it if no
 * process of that name is running, and can look up, kill or query such processes. The program's
 * host entry is fetched from ConfigurationManager by para.SoftWareVersion, and the install folder
 * comes from a registry value or, failing that, from the configured FullPath. StartProcess,
 * GetInstallationPath and GetStartupPath each repeat this same path resolution. They also write
 * para.ProcessName and para.InstallationPath, so callers can read those back from the same
 * parameter object afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

using Microsoft.Win32;
using Welvarix.BizBase.Driver.CommonProcessConfig;
using Welvarix.BizBase.Simulation.DriverParameter;

namespace Welvarix.BizBase.Simulation.DriverProcess
{
    public abstract class AbstractProcessLibrary : IProcessLibrary
    {
        #region IProcessLibrary 成员

        /// <summary>
        /// True when at least one running process has this name, which GetProcessesByName matches
        /// without the ".exe" extension; it says nothing about whether that process is ready.
        /// </summary>
        public virtual bool CheckProcess(string processName)
        {
            Process[] processes = Process.GetProcessesByName(processName);
            bool result = false;
            if (processes != null)
            {
                if (processes.Length > 0)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns false on any exception, including a failed config lookup or path error, because
        /// the outer catch swallows it.
        /// </summary>
        public virtual bool StartProcess(BaseDriverParameter para)
        {
            bool isSuccess = false;
            try
            {
                SoftWareHostEntity hostEntity = ConfigurationManager.GetHostEntity(para.SoftWareVersion);
                para.ProcessName = hostEntity.ProcessName;
                //这里先读取注册表的路径，如果注册表的Key没有的设置的话，会直接使用配置文件里的全部路径
                string installationPath = null;
                // The registry is consulted only when a SoftWareKey is configured; a null or empty
                // result falls back to FullPath below.
                if (!string.IsNullOrEmpty(hostEntity.SoftWareKey))
                {
                    installationPath = GetRegeditPath(hostEntity);
                }

                string startUpFullPath = null;
                // Example of the fallback: FullPath "C:\App\bin\run.exe" with StartupPath "bin"
                // cuts at the last "bin", giving "C:\App\". If StartupPath does not occur in
                // FullPath, LastIndexOf returns -1, Substring throws, and StartProcess returns
                // false.
                if (string.IsNullOrEmpty(installationPath))
                {
                    startUpFullPath = hostEntity.FullPath;
                    //软件安装路径，去掉StratPath
                    para.InstallationPath = hostEntity.FullPath.Substring(0, hostEntity.FullPath.LastIndexOf(hostEntity.StartupPath));
                }
                else
                {
                    //安装路径
                    para.InstallationPath = installationPath;

                    // The registry value is only the install root, so the launch path is root,
                    // then StartupPath, then StartupName.
                    string startUp = Path.Combine(installationPath, hostEntity.StartupPath);
                    startUpFullPath = Path.Combine(startUp, hostEntity.StartupName);
                }

                //检测进程是否存在，如果不存在，则启动
                if (!CheckProcess(hostEntity.ProcessName))
                {
                    Process process = new Process();
                    // IsNewStart tells callers whether this call launched the program (true) or
                    // found it already running (false, set below).
                    para.IsNewStart=true;
                    ProcessStartInfo startInfo = new ProcessStartInfo(startUpFullPath);

                    #region Startup Args
                    // GetStartArgs is virtual, so a subclass can build per-parameter arguments
                    // instead of the configured StartArguments.
                    startInfo.Arguments = GetStartArgs(para);
                    #endregion

                    startInfo.UseShellExecute = false;
                    process.StartInfo = startInfo;
                    process.Start();
                    #region Wait For Ready
                    //先用等待的方式来确认界面已经正常工作,否则输入法等的状态无法确认
                    if (string.IsNullOrEmpty(hostEntity.StartupSleepTime))
                    {
                        // With no configured delay the wait is 10 seconds; the configured value is
                        // read as milliseconds.
                        Thread.Sleep(10000);
                    }
                    else
                    {
                        try
                        {
                            // A non-numeric value makes Convert.ToInt32 throw, and the catch below
                            // then waits the same 10-second default.
                            int iStartupSleepTime = Convert.ToInt32(hostEntity.StartupSleepTime);
                            Thread.Sleep(iStartupSleepTime);
                        }
                        catch (Exception ex)
                        {
                            Thread.Sleep(10000);
                        }
                    }
                    #endregion
                }
                else
                {
                    para.IsNewStart = false;
                }
                // Success is judged by checking again after launching and waiting, so a program
                // that exits during the wait counts as a failure.
                if (CheckProcess(hostEntity.ProcessName))
                    isSuccess = true;
                else
                    isSuccess = false;
            }
            catch (Exception ex)
            {
            }

            return isSuccess;
        }

        /// <summary>
        /// 关闭指定进程
        /// </summary>
        /// <param name="processName"></param>
        /// <returns></returns>
        public virtual bool EndProcess(string processName)
        {
            bool isSuccess = false;
            try
            {
                // Every process with the name is killed; zero matches still returns true. If one
                // Kill throws, the loop stops and false is returned, but processes killed before
                // it stay killed.
                Process[] procList = Process.GetProcessesByName(processName);
                for (int i = 0; i < procList.Length; i++)
                {
                    Process proc = procList[i];
                    proc.Kill();
                }
                isSuccess = true;
            }
            catch (Exception ex)
            {
                isSuccess = false;
            }

            return isSuccess;
        }

        #endregion

        protected virtual string GetStartArgs(BaseDriverParameter para)
        {
            // Returns null when no host entry exists for the version.
            SoftWareHostEntity hostEntity = ConfigurationManager.GetHostEntity(para.SoftWareVersion);
            if (hostEntity != null)
                return hostEntity.StartArguments;
            else
                return null;
        }

        /// <summary>
        /// Same install-path resolution as StartProcess but without a try block, so a missing
        /// config entry or a StartupPath not found in FullPath throws to the caller.
        /// </summary>
        protected string GetInstallationPath(BaseDriverParameter para)
        {            
            SoftWareHostEntity hostEntity = ConfigurationManager.GetHostEntity(para.SoftWareVersion);
            para.ProcessName = hostEntity.ProcessName;
            //这里先读取注册表的路径，如果注册表的Key没有的设置的话，会直接使用配置文件里的全部路径
            string installationPath = null;
            if (!string.IsNullOrEmpty(hostEntity.SoftWareKey))
            {
                installationPath = GetRegeditPath(hostEntity);
            }
            if (string.IsNullOrEmpty(installationPath))
            {
                //软件安装路径，去掉StratPath
                para.InstallationPath = hostEntity.FullPath.Substring(0, hostEntity.FullPath.LastIndexOf(hostEntity.StartupPath));
            }
            else
            {
                //安装路径
                para.InstallationPath = installationPath;
            }
            return para.InstallationPath;
        }

        /// <summary>
        /// 从注册表获得InstallationPath
        /// </summary>
        /// <param name="hostEntity"></param>
        /// <returns></returns>
        private string GetRegeditPath(SoftWareHostEntity hostEntity)
        {
            string path = null;
            try
            {
                // The hive named by DefaultRootKey is tried first and the other hive is the
                // fallback. If DefaultRootKey matches neither string, runKey stays null and null
                // is returned.
                RegistryKey runKey = null;
                RegistryKey hkml = Registry.LocalMachine;
                RegistryKey hkcu = Registry.CurrentUser;

                if (hostEntity.DefaultRootKey == "HKEY_LOCAL_MACHINE")
                {
                    runKey = hkml.OpenSubKey(hostEntity.SoftWareKey);
                    if (runKey == null)
                    {
                        runKey = hkcu.OpenSubKey(hostEntity.SoftWareKey);
                    }
                }

                if (hostEntity.DefaultRootKey == "HKEY_CURRENT_USER")
                {
                    runKey = hkcu.OpenSubKey(hostEntity.SoftWareKey);
                    if (runKey == null)
                    {
                        runKey = hkml.OpenSubKey(hostEntity.SoftWareKey);
                    }
                }

                if (runKey == null)
                {
                    return null;
                }

                // InstallDir names the value to read under the opened key; a missing value gives
                // null, and any other value is converted with ToString.
                object obj = runKey.GetValue(hostEntity.InstallDir);
                if (obj != null)
                    path = obj.ToString();
            }
            catch (Exception ex)
            {
                // Registry access errors are treated like a missing key, letting callers fall back
                // to FullPath.
                path = null;
            }
            return path;
        }

        /// <summary>
        /// 判断key是否存在
        /// </summary>
        /// <param name="strKey">Key</param>
        /// <returns>存在返回值true/false</returns>
        public bool KeyExists(string strKey)
        {
            return ConfigurationManager.KeyExists(strKey);
        }

        /// <summary>
        /// 读取节点信息
        /// </summary>
        /// <param name="strKey">Key</param>
        /// <returns>key所对应的value</returns>
        public string GetSettingValue(string strKey)
        {
            return ConfigurationManager.GetSettingValue(strKey);
        }

        /// <summary>
        /// Computes the same launch path StartProcess would use and sets the same parameter fields,
        /// without checking or starting any process.
        /// </summary>
        public virtual string GetStartupPath(BaseDriverParameter para)
        {
            SoftWareHostEntity hostEntity = ConfigurationManager.GetHostEntity(para.SoftWareVersion);
            para.ProcessName = hostEntity.ProcessName;
            //这里先读取注册表的路径，如果注册表的Key没有的设置的话，会直接使用配置文件里的全部路径
            string installationPath = null;
            if (!string.IsNullOrEmpty(hostEntity.SoftWareKey))
            {
                installationPath = GetRegeditPath(hostEntity);
            }

            string startUpFullPath = null;
            if (string.IsNullOrEmpty(installationPath))
            {
                startUpFullPath = hostEntity.FullPath;
                //软件安装路径，去掉StratPath
                para.InstallationPath = hostEntity.FullPath.Substring(0, hostEntity.FullPath.LastIndexOf(hostEntity.StartupPath));
            }
            else
            {
                //安装路径
                para.InstallationPath = installationPath;

                string startUp = Path.Combine(installationPath, hostEntity.StartupPath);
                startUpFullPath = Path.Combine(startUp, hostEntity.StartupName);
            }
            return startUpFullPath;
        }

        /// <summary>
        ///  根据软件版本得到配置的启动路径
        /// </summary>
        /// <returns></returns>
        public virtual string GetStartupRootPath(BaseDriverParameter para)
        {
            SoftWareHostEntity hostEntity = ConfigurationManager.GetHostEntity(para.SoftWareVersion);
            para.ProcessName = hostEntity.ProcessName;
           
            // This is the configured relative StartupPath, not the resolved full path.
            return hostEntity.StartupPath;
        }
    }


    /// <summary>
    /// Concrete type with no overrides, so it uses every base behavior as written.
    /// </summary>
    public class ProcessLibrary : AbstractProcessLibrary
    {

    }
}
