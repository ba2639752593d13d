using Welvarix.FrameBase.Service;
namespace Welvarix.BizBase.Driver
{
    /// <summary>
    /// 机器人解析
    /// </summary>
    public interface IRobotParser
    {
        /// <summary>
        /// 启动脚本引擎，获取VBS内容
        /// </summary>
        /// <param name="robotProxy">机器人代理对象</param>
        /// <param name="robotMappings">映射关系类</param>
        /// <param name="parameters">输入的参数集合</param>
        /// <param name="robotExecuteMode">执行的类型</param>
        /// <param name="assistantParams">输入参数</param>
        /// <returns>输出的参数集合</returns>
        Parameters RobotParser(IRobotProxy robotProxy, IRobotMappings robotMappings, Parameters parameters,out RobotExecuteMode robotExecuteMode, params object[] assistantParams);

        /// <summary>
        /// 启动脚本引擎，获取VBS内容
        /// </summary>
        /// <param name="fpa">FPA对象</param>
        /// <param name="robotExecuteMode">执行引擎类型</param>
        /// <param name="assistantParams">扩展参数</param>
        /// <returns>输出参数</returns>
        Parameters RobotParser(WelvarixPassArgument fpa,out RobotExecuteMode robotExecuteMode ,params object[] assistantParams);


        /// <summary>
        /// 只将Biz模型输入数据更写入Data文件（仅用在首次保存和刷新分析参数时使用）
        /// </summary>
        /// <param name="robotProxy">机器人代理对象</param>
        /// <param name="parameters">输入的参数集合</param>
        /// <param name="assistantParams">扩展参数</param>
        /// <returns></returns>
        bool WriteRobotDataFile(IRobotProxy robotProxy,Parameters parameters, params object[] assistantParams);

        /// <summary>
        /// 执行机器人语言引擎
        /// </summary>
        /// <param name="robotProxy">机器人代理对象</param>
        /// <param name="bizDriver">驱动对象</param>
        /// <param name="parameters">输入的参数集合</param>
        /// <param name="assistantParam">扩展参数</param>
        /// <returns>执行的结果对象</returns>
        object Execute(IRobotProxy robotProxy,IBizDriver bizDriver, Parameters parameters, params object[] assistantParam);
    }
}
