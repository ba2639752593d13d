using Microsoft.Win32;

using Welvarix.BizBase.Driver.CommonProcessConfig;

using Welvarix.BizBase.Simulation.DriverParameter;

namespace Welvarix.BizBase.Simulation.DriverProcess
{
    /// <summary>
    /// 介面及公用类库 
    /// </summary>
    public interface IProcessLibrary
    {
        /// <summary>
        /// 检测进程是否存在
        /// </summary>
        /// <param name="processName">进程名称</param>
        /// <returns>是否存在
        /// true：存在
        /// false：不存在
        /// </returns>
        bool CheckProcess(string processName);

        /// <summary>
        /// 启动进程
        /// </summary>
        /// <param name="para">驱动参数（含软件版本号）</param>
        /// <returns>是否启动成功
        /// true：成功
        /// false：失败
        /// </returns>
        bool StartProcess(BaseDriverParameter para);

        /// <summary>
        /// 关闭进程
        /// </summary>
        /// <param name="processName">进程名称</param>
        /// <returns>是否关闭成功
        /// true：成功
        /// false：失败
        /// </returns>
        bool EndProcess(string processName);
    }
}
