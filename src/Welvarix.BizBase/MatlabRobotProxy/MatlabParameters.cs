/*
 * A typed collection of MatlabParameter; GetParameters serializes one to JSON and GetParameter
 * indexes it by key.
 */
namespace Welvarix.BizBase.MatlabRobotProxy
{
    using System;
    using Welvarix.FrameBase.Service;

    /// <summary>
    /// 定义Matlab参数对象序列
    /// </summary>
    [Serializable]
    public class MatlabParameters : WelvarixBaseCollection<MatlabParameter>
    {
        public MatlabParameters()
        {
        }
    }
}
