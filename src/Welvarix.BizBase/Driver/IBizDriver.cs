using Castle.Core.Logging;
using Welvarix.FrameBase.Core;
using Welvarix.FrameBase.Exception;
using Welvarix.FrameBase.Logging;
using Welvarix.FrameBase.Service;
using System.Collections.Generic;

namespace Welvarix.BizBase.Driver
{
    /// <summary>
    /// Contract for a driver that controls an external engine process: starting and stopping it,
    /// recording scripts, handling documents and parameters, and running robot parsers.
    /// </summary>
    public interface IBizDriver
    {
        #region 打开关闭引擎
        /// <summary>
        /// 开始打开Biz Engine
        /// </summary>
        /// <returns>返回值True启动成功</returns>
        bool OpenBizEngine();



        /// <summary>
        /// 退出Biz Engine
        /// </summary>
        /// <param name="processName">进程名称</param>
        /// <param name="objects"></param>
        /// <returns>返回值True 退出成功或进程不存在</returns>
        bool QuitBizEngine(string processName, params object[] objects);
        #endregion
        #region 执行脚本
        /// <summary>
        /// 开始脚本录制
        /// </summary>
        /// <param name="scriptPath">VBS的完整文件名</param>
        /// <param name="objects"></param>
        /// <returns>True录制开始成功 False录制开始失败</returns>
        bool StartScriptRecord(string scriptPath, params object[] objects);

        /// <summary>
        /// VBS脚本录制完成
        /// </summary>
        /// <param name="scriptPath">VBS的完整文件名</param>
        /// <param name="scriptContent">VBS脚本的Text文本内容</param>
        /// <param name="objects"></param>
        /// <returns>True录制完成 False录制失败</returns>
        bool StopScriptRecord(string scriptPath, out string scriptContent, params object[] objects);

        #endregion
        #region 创建，关闭和保存文档
        /// <summary>
        /// 获取当前文档
        /// </summary>
        /// <returns></returns>
        object GetActiveDocument();

        /// <summary>
        /// 获取当前选中的零件的编号
        /// </summary>
        /// <returns></returns>
        string GetSelectionPartDocumentNumber();
        /// <summary>
        /// 获取Guid
        /// </summary>
        /// <returns></returns>
        string GetGuid();

        /// <summary>
        /// 创建新的Biz Document
        /// </summary>
        /// <param name="docType">文档类型 body/part</param>
        /// <returns></returns>
        object NewDocument(string docType);

        /// <summary>
        /// 创建新的Biz Document
        /// </summary>
        /// <param name="docType">文档类型body/part</param>
        /// <param name="docName">文档名称 example1.rbmx/包含全路径</param>
        /// <returns></returns>
        object NewDocument(string docType, string docName);


        /// <summary>
        /// 打开Biz Document
        /// </summary>
        /// <param name="docName">文档名称，包含全路径</param>
        /// <param name="docObject">打开的文档</param>
        /// <returns>true成功状态 false不成功状态</returns>
        bool OpenDocument(string docName, out object docObject);

        /// <summary>
        /// 打开含多个body的Biz Document
        /// </summary>
        /// <param name="docName">文档名称，包含全路径</param>
        /// <param name="docObject">打开的文档</param>
        /// <param name="names">打开的多个Documet，String集合</param>
        /// <returns>true成功状态 false不成功状态</returns>
        bool OpenDocument(string docName, out object docObject, params string[] names);

        /// <summary>
        /// 保存BizDocument
        /// </summary>
        /// <param name="bodiesPath">Body文件夹路径</param>
        /// <param name="docPaths">文件夹中的模型路径</param>
        /// <param name="objects">后续扩展的参数</param>
        /// <returns>保存的文档文件信息</returns>
        IList<RobotBody> SaveDocument(string bodiesPath, string[] docPaths, params object[] objects);

        /// <summary>
        /// 获取整个文档内涵的实体参数信息
        /// </summary>
        /// <returns></returns>
        Parameters GetParameters();

        /// <summary>
        /// 向biz添加实体参数信息
        /// </summary>
        /// <param name="pName">参数名称</param>
        /// <param name="pValue">参数的值</param>
        /// <param name="pType">参数类型,如果为null则为自动添加</param>
        /// <returns></returns>
        bool AddParameter(string pName, object pValue, string pType);

        /// <summary>
        /// 删除参数
        /// </summary>
        /// <param name="pName">参数名称</param>
        /// <returns></returns>
        bool RemoveParameter(string pName);

        #endregion

        #region 使用Robot Parser引擎
        /// <summary>
        /// 加载指定的Robot Parser引擎
        /// </summary>
        /// <param name="robotType">机器人类别</param>
        /// <returns>IRobotParser</returns>
        IRobotParser LoadRobotParser(string robotType);

        /// <summary>
        /// 转换并执行Robot Parser
        /// </summary>
        /// <param name="fpa">FrameBase参数集</param>
        /// <param name="robotParser">Robot Parser</param>
        /// <param name="outParameters">传出的processObj</param>
        /// <returns>执行的结果对象，具体看Robot类决定</returns>
        object Run(WelvarixPassArgument fpa, IRobotParser robotParser, out Parameters outParameters, params object[] objects);
        #endregion
    }
}
