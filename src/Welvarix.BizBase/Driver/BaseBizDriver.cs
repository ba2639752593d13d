/*
 * Wraps engine, script-recording, document and parameter operations of a biz driver in one logging
 * template. Each public operation stores a RunLogInfo pair in the shared runlog array and calls an
 * overridable Internal hook, whose base version returns a neutral default. It then writes a
 * formatted entry through the statically resolved LogManager. On an exception the same array is
 * rewritten to RunExceptionLogInfo with stack trace and message, logged again, and the default or
 * last assigned result is returned instead of the exception. The two Run overloads drive an
 * IRobotParser through parse, data-file write and execute, and their log path also sets the robot
 * run state to OK or ERROR.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.IO;
using Welvarix.FrameBase.Service;
using Welvarix.FrameBase.Resource;
using Welvarix.FrameBase.Core;
using Welvarix.FrameBase.Exception;
using Welvarix.FrameBase.Logging;
using Castle.Core;
using Welvarix.FrameBase.Utility;
using Welvarix.FrameBase.ScriptEngine;
using Castle.DynamicProxy;
using System.Diagnostics;
using Welvarix.Controls.TargetFilePopWindows;
using Welvarix.Runtime.GRCConsoleParser;
using Welvarix.BizBase.Simulation.DriverParameter;

namespace Welvarix.BizBase.Driver
{
    /// <summary>
    /// Concrete drivers override the protected Internal methods; the public overrides supply the
    /// logging and catch blocks around them, so an override only needs to return its result or
    /// throw.
    /// </summary>
    public abstract class BaseBizDriver : AbstractBizDriver
    {
        #region Container
        /// <summary>
        /// Resolved once when the type is first used, from the current context, and shared by every
        /// driver instance of every subclass.
        /// </summary>
        protected static IWelvarixContainer Container = WelvarixContextManager.GetContext().Container;
        /// <summary>
        /// Static, so the value resolved by the most recently constructed driver is the one all
        /// instances use; it stays null until some constructor has run.
        /// </summary>
        protected static IExceptionManager ExceptionManager;
        /// <summary>
        /// Static and assigned in the constructors; every log write in this class goes through it,
        /// so no wrapper can log before the first driver is constructed.
        /// </summary>
        protected static ILogManager LogManager;
        protected IRobotParser m_RobotParser = null;
        /// <summary>
        /// Holds the array last handed to SetAfterLogInfoParams; GetAfterLogInfoParams returns this
        /// same reference, not a copy.
        /// </summary>
        protected object[] m_RunLogInfo = null;
        protected string logType = "RunLogInfo";
        protected string logInfo = "";
        protected string logMethodName = "Run()";
        /// <summary>
        /// Recreated at the start of each wrapper with two entries (type, info), or three in Run
        /// (type, info, method name); the catch blocks mutate this array in place.
        /// </summary>
        protected object[] runlog = null;
        /// <summary>
        /// Set at the start of both Run overloads from the mappings and later packed by
        /// GetAssistantParams, so their values always belong to the latest Run call on this
        /// instance.
        /// </summary>
        protected string wfid = string.Empty;
        protected string robotinstanceid = string.Empty;
        #endregion
        #region BaseBizDriver
        /// <summary>
        /// 构造方法
        /// </summary>
        public BaseBizDriver()
            : base()
        {
            // The same static fields are overwritten on every construction with whatever the
            // container resolves under these keys.
            ExceptionManager = Container.Resolve<IExceptionManager>("exception.exceptionmanager");
            LogManager = Container.Resolve<ILogManager>("logging.logmanager");
        }
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="robotType">Robot类型</param>
        public BaseBizDriver(string robotType)
            : base(robotType)
        {
            ExceptionManager = Container.Resolve<IExceptionManager>("exception.exceptionmanager");
            LogManager = Container.Resolve<ILogManager>("logging.logmanager");
        }
        /// <summary>
        /// 启动应用, 如果当前系统已经启动指定应用则连接到指定应用
        /// </summary>
        /// <returns>bool: 成功返回true, 失败时返回false</returns>
        public override bool OpenBizEngine()
        {
            // result starts false so a hook that throws before returning yields false to the
            // caller.
            bool result = false;
            logType = "RunLogInfo";
            logInfo = "OpenBizEngine()";
            runlog = new object[] { logType, logInfo };
            try
            {
                // Must precede the log write: BizDriverInfoWrite reads objects[0] and objects[1]
                // from the array stored here.
                SetAfterLogInfoParams(runlog);
                result = InternalOpenBizEngine();
                // If this log write throws after the hook succeeded, the catch still returns the
                // already assigned result, e.g. true, after logging the exception.
                BizDriverInfoWrite(this, "OpenBizEngine()", GetAfterLogInfoParams());
            }
            catch (Exception ex)
            {
                // The literal must contain "RunException"; that substring is what other log paths
                // test to mark a run as ERROR.
                logType = "RunExceptionLogInfo";
                logInfo = string.Format("BaseBizDriver:{0}:{1}:{2}", "OpenBizEngine()", "Catch:" + ex.StackTrace, ex.Message);
                // Mutating the existing array also changes m_RunLogInfo, since it holds the same
                // reference; SetAfterLogInfoParams is called again anyway.
                runlog[0] = logType;
                runlog[1] = logInfo;
                SetAfterLogInfoParams(runlog);
                BizDriverInfoWrite(this, "OpenBizEngine()", GetAfterLogInfoParams());
                return result;
            }
            return result;
        }
        /// <summary>
        /// Base hook returns false, so a driver that does not override it reports OpenBizEngine as
        /// failed.
        /// </summary>
        protected virtual bool InternalOpenBizEngine()
        {
            return false;
        }
        /// <summary>
        /// 启动录制脚本
        /// </summary>
        /// <param name="scriptPath">脚本存放路径</param>
        /// <param name="objects">需要传入的参数池（框架1.1 可不传内容）</param>
        /// <returns></returns>
        public override bool StartScriptRecord(string scriptPath, params object[] objects)
        {
            // Follows the same template as OpenBizEngine: store log pair, run hook, log, and on
            // exception log the exception type and return the current result.
            bool result = false;
            logType = "RunLogInfo";
            logInfo = "StartScriptRecord()";
            runlog = new object[] { logType, logInfo };
            try
            {
                SetAfterLogInfoParams(runlog);
                result = InternalStartScriptRecord(scriptPath, objects);
                BizDriverInfoWrite(this, "StartScriptRecord()", GetAfterLogInfoParams());
            }
            catch (Exception ex)
            {
                logType = "RunExceptionLogInfo";
                logInfo = string.Format("BaseBizDriver:{0}:{1}:{2}", "StartScriptRecord()", "Catch:" + ex.StackTrace, ex.Message);
                runlog[0] = logType;
                runlog[1] = logInfo;
                SetAfterLogInfoParams(runlog);
                BizDriverInfoWrite(this, "StartScriptRecord()", GetAfterLogInfoParams());
                return result;
            }
            return result;
        }
        /// <summary>
        /// Default hook does nothing and reports failure, whatever scriptPath and objects hold.
        /// </summary>
        protected virtual bool InternalStartScriptRecord(string scriptPath, params object[] objects)
        {
            return false;
        }
        /// <summary>
        /// 停止录制脚本
        /// </summary>
        /// <param name="scriptPath">脚本存放路径</param>
        /// <param name="objects">需要传入的参数池（框架1.1 可不传内容）</param>
        /// <returns>result</returns>
        public override bool StopScriptRecord(string scriptPath, out string scriptContent, params object[] objects)
        {
            // The out parameter must be assigned on every path; setting it first means the catch
            // branch returns an empty script content.
            scriptContent = string.Empty;
            bool result = false;
            logType = "RunLogInfo";
            logInfo = "StopScriptRecord()";
            runlog = new object[] { logType, logInfo };
            try
            {
                SetAfterLogInfoParams(runlog);
                // The hook assigns scriptContent directly, so a hook that throws after setting it
                // leaves that partial value in the caller's variable.
                result = InternalStopScriptRecord(scriptPath, out scriptContent, objects);
                BizDriverInfoWrite(this, "StopScriptRecord()", GetAfterLogInfoParams());
            }
            catch (Exception ex)
            {
                logType = "RunExceptionLogInfo";
                logInfo = string.Format("BaseBizDriver:{0}:{1}:{2}", "StopScriptRecord()", "Catch:" + ex.StackTrace, ex.Message);
                runlog[0] = logType;
                runlog[1] = logInfo;
                SetAfterLogInfoParams(runlog);
                BizDriverInfoWrite(this, "StopScriptRecord()", GetAfterLogInfoParams());
                return result;
            }
            return result;
        }
        protected virtual bool InternalStopScriptRecord(string scriptPath, out string scriptContent, params object[] objects)
        {
            // Empty string rather than null, so callers of the base hook can use scriptContent
            // without a null check.
            scriptContent = string.Empty;
            return false;
        }
        /// <summary>
        /// 退出Biz引擎
        /// </summary>
        /// <returns></returns>
        public override bool QuitBizEngine(string processName, params object[] objects)
        {
            bool result = false;
            logType = "RunLogInfo";
            logInfo = "QuitBizEngine()";
            runlog = new object[] { logType, logInfo };
            try
            {
                SetAfterLogInfoParams(runlog);
                // processName and objects pass through unchanged; the wrapper adds only logging.
                result = InternalQuitBizEngine(processName, objects);
                BizDriverInfoWrite(this, "QuitBizEngine()", GetAfterLogInfoParams());
            }
            catch (System.Exception ex)
            {
                logType = "RunExceptionLogInfo";
                logInfo = string.Format("BaseBizDriver:{0}:{1}:{2}", "QuitBizEngine()", "Catch:" + ex.StackTrace, ex.Message);
                runlog[0] = logType;
                runlog[1] = logInfo;
                SetAfterLogInfoParams(runlog);
                BizDriverInfoWrite(this, "QuitBizEngine()", GetAfterLogInfoParams());
                return result;
            }
            return result;
        }
        /// <summary>
        /// Base hook reports failure, so QuitBizEngine returns false unless a subclass overrides
        /// this.
        /// </summary>
        protected virtual bool InternalQuitBizEngine(string processName, params object[] objects)
        {
            return false;
        }

        /// <summary>
        /// 获取当前应用程序的活动文件
        /// </summary>
        /// <returns></returns>
        public override object GetActiveDocument()
        {
            // Stays null when the hook throws, so the caller cannot tell an exception from a hook
            // that returned null.
            object activeDocument = null;
            logType = "RunLogInfo";
            logInfo = "GetActiveDocument()";
            runlog = new object[] { logType, logInfo };
            try
            {
                SetAfterLogInfoParams(runlog);
                activeDocument = InternalGetActiveDocument();
                BizDriverInfoWrite(this, "GetActiveDocument()", GetAfterLogInfoParams());
            }
            catch (Exception ex)
            {
                logType = "RunExceptionLogInfo";
                logInfo = string.Format("BaseBizDriver:{0}:{1}:{2}", "GetActiveDocument()", "Catch:" + ex.StackTrace, ex.Message);
                runlog[0] = logType;
                runlog[1] = logInfo;
                SetAfterLogInfoParams(runlog);
                BizDriverInfoWrite(this, "GetActiveDocument()", GetAfterLogInfoParams());
                return activeDocument;
            }
            return activeDocument;
        }
        /// <summary>
        /// Default has no document to return.
        /// </summary>
        protected virtual object InternalGetActiveDocument()
        {
            return null;
        }
        /// <summary>
        /// 获取选择零件的料号
        /// </summary>
        /// <returns></returns>
        public override string GetSelectionPartDocumentNumber()
        {
            // The catch here does not return early; control falls through to the return below with
            // docNumber still empty or whatever the hook set before throwing.
            string docNumber = string.Empty;
            logType = "RunLogInfo";
            logInfo = "GetSelectionPartDocumentNumber()";
            runlog = new object[] { logType, logInfo };
            try
            {
                SetAfterLogInfoParams(runlog);
                docNumber = InternalGetSelectionPartDocumentNumber();
                BizDriverInfoWrite(this, "GetSelectionPartDocumentNumber()", GetAfterLogInfoParams());
            }
            catch (Exception ex)
            {
                logType = "RunExceptionLogInfo";
                logInfo = string.Format("BaseBizDriver:{0}:{1}:{2}", "GetSelectionPartDocumentNumber()", "Catch:" + ex.StackTrace, ex.Message);
                runlog[0] = logType;
                runlog[1] = logInfo;
                SetAfterLogInfoParams(runlog);
                BizDriverInfoWrite(this, "GetSelectionPartDocumentNumber()", GetAfterLogInfoParams());
            }
            return docNumber;
        }
        protected virtual string InternalGetSelectionPartDocumentNumber()
        {
            return string.Empty;
        }
        /// <summary>
        /// 获取当前 活动 文件的GUID
        /// </summary>
        /// <returns></returns>
        public override string GetGuid()
        {
            // Empty string is returned both by the base hook and when the hook throws.
            string guid = string.Empty;
            logType = "RunLogInfo";
            logInfo = "GetGuid()";
            runlog = new object[] { logType, logInfo };
            try
            {
                SetAfterLogInfoParams(runlog);
                guid = InternalGetGuid();
                BizDriverInfoWrite(this, "GetGuid()", GetAfterLogInfoParams());
            }
            catch (Exception ex)
            {
                logType = "RunExceptionLogInfo";
                logInfo = string.Format("BaseBizDriver:{0}:{1}:{2}", "GetGuid()", "Catch:" + ex.StackTrace, ex.Message);
                runlog[0] = logType;
                runlog[1] = logInfo;
                SetAfterLogInfoParams(runlog);
                BizDriverInfoWrite(this, "GetGuid()", GetAfterLogInfoParams());
            }
            return guid;
        }
        protected virtual string InternalGetGuid()
        {
            return string.Empty;
        }
        /// <summary>
        /// 新建文件
        /// </summary>
        /// <returns></returns>
        public override object NewDocument(string docType)
        {
            // Null both for the base hook and for an exception, which the log distinguishes by its
            // RunExceptionLogInfo type.
            object newDocument = null;
            logType = "RunLogInfo";
            logInfo = "NewDocument()";
            runlog = new object[] { logType, logInfo };
            try
            {
                SetAfterLogInfoParams(runlog);
                newDocument = InternalNewDocument(docType);
                BizDriverInfoWrite(this, "NewDocument()", GetAfterLogInfoParams());
            }
            catch (Exception ex)
            {
                logType = "RunExceptionLogInfo";
                logInfo = string.Format("BaseBizDriver:{0}:{1}:{2}", "NewDocument()", "Catch:" + ex.StackTrace, ex.Message);
                runlog[0] = logType;
                runlog[1] = logInfo;
                SetAfterLogInfoParams(runlog);
                BizDriverInfoWrite(this, "NewDocument()", GetAfterLogInfoParams());
            }
            return newDocument;
        }
        /// <summary>
        /// 新建文件 
        /// </summary>
        /// <param name="docType">1：part，2：assemble，3：drawing</param>
        /// <returns></returns>
        protected virtual object InternalNewDocument(string docType)
        {
            return null;
        }
        /// <summary>
        /// 新建文件
        /// </summary>
        /// <returns></returns>
        public override object NewDocument(string docType, string docName)
        {
            // The two NewDocument overloads log under different method names so their entries can
            // be told apart.
            object newDocument = null;
            logType = "RunLogInfo";
            logInfo = "NewDocument(string,string)";
            runlog = new object[] { logType, logInfo };
            try
            {
                SetAfterLogInfoParams(runlog);
                newDocument = InternalNewDocument(docType, docName);
                BizDriverInfoWrite(this, "NewDocument(string,string)", GetAfterLogInfoParams());
            }
            catch (Exception ex)
            {
                logType = "RunExceptionLogInfo";
                logInfo = string.Format("BaseBizDriver:{0}:{1}:{2}", "NewDocument(string,string)", "Catch:" + ex.StackTrace, ex.Message);
                runlog[0] = logType;
                runlog[1] = logInfo;
                SetAfterLogInfoParams(runlog);
                BizDriverInfoWrite(this, "NewDocument(string,string)", GetAfterLogInfoParams());
            }
            return newDocument;
        }
        /// <summary>
        /// 新建文件 2.0
        /// </summary>
        /// <param name="docType">1：part，2：assemble，3：drawing</param>
        /// <returns></returns>
        protected virtual object InternalNewDocument(string docType, string docName)
        {
            // Base two-argument hook also returns null and ignores docName.
            return null;
        }
        /// <summary>
        /// 打开文件
        /// </summary>
        public override bool OpenDocument(string docName, out object docObject)
        {
            // Assigned before the try so the out parameter is definite even if the hook throws
            // before setting it.
            docObject = null;
            bool result = false;
            logType = "RunLogInfo";
            logInfo = "OpenDocument(string,object)";
            runlog = new object[] { logType, logInfo };
            try
            {
                SetAfterLogInfoParams(runlog);
                // Passing docObject as out lets the hook overwrite it; a hook that throws after
                // assigning it leaves that value for the caller.
                result = InternalOpenDocument(docName, out docObject);
                BizDriverInfoWrite(this, "OpenDocument(string,object)", GetAfterLogInfoParams());
            }
            catch (Exception ex)
            {
                logType = "RunExceptionLogInfo";
                logInfo = string.Format("BaseBizDriver:{0}:{1}:{2}", "OpenDocument(string,object)", "Catch:" + ex.StackTrace, ex.Message);
                runlog[0] = logType;
                runlog[1] = logInfo;
                SetAfterLogInfoParams(runlog);
                BizDriverInfoWrite(this, "OpenDocument(string,object)", GetAfterLogInfoParams());
            }
            return result;
        }
        /// <summary>
        /// 打开文件
        /// </summary>
        protected virtual bool InternalOpenDocument(string docName, out object docObject)
        {
            // Base hook reports success with no document object, unlike the engine and script
            // hooks which report failure.
            docObject = null;
            return true;
        }
        /// <summary>
        /// 打开文件
        /// </summary>
        public override bool OpenDocument(string docName, out object docObject, params string[] names)
        {
            // Same template as the two-argument OpenDocument; names is forwarded untouched to the
            // hook.
            docObject = null;
            bool result = false;
            logType = "RunLogInfo";
            logInfo = "OpenDocument(string,object,string[])";
            runlog = new object[] { logType, logInfo };
            try
            {
                SetAfterLogInfoParams(runlog);
                result = InternalOpenDocument(docName, out docObject, names);
                BizDriverInfoWrite(this, "OpenDocument(string,object,string[])", GetAfterLogInfoParams());
            }
            catch (Exception ex)
            {
                logType = "RunExceptionLogInfo";
                logInfo = string.Format("BaseBizDriver:{0}:{1}:{2}", "OpenDocument(string,object,string[])", "Catch:" + ex.StackTrace, ex.Message);
                runlog[0] = logType;
                runlog[1] = logInfo;
                SetAfterLogInfoParams(runlog);
                BizDriverInfoWrite(this, "OpenDocument(string,object,string[])", GetAfterLogInfoParams());
            }
            return result;
        }
        /// <summary>
        /// 打开文件
        /// </summary>
        protected virtual bool InternalOpenDocument(string docName, out object docObject, params string[] names)
        {
            // The extra names are ignored by the base hook, which still reports success.
            docObject = null;
            return true;
        }
        /// <summary>
        /// 获取参数设置的值
        /// </summary>
        public override Parameters GetParameters()
        {
            // A fresh empty Parameters is the fallback when the hook throws, so callers never
            // receive null from this wrapper unless the hook itself returns null.
            Parameters result = new Parameters();
            logType = "RunLogInfo";
            logInfo = "GetParameters()";
            runlog = new object[] { logType, logInfo };
            try
            {
                SetAfterLogInfoParams(runlog);
                result = InternalGetParameters();
                BizDriverInfoWrite(this, "GetParameters()", GetAfterLogInfoParams());
            }
            catch (Exception ex)
            {
                logType = "RunExceptionLogInfo";
                logInfo = string.Format("BaseBizDriver:{0}:{1}:{2}", "GetParameters()", "Catch:" + ex.StackTrace, ex.Message);
                runlog[0] = logType;
                runlog[1] = logInfo;
                SetAfterLogInfoParams(runlog);
                BizDriverInfoWrite(this, "GetParameters()", GetAfterLogInfoParams());
            }
            return result;
        }
        /// <summary>
        /// 获取参数设置的值
        /// </summary>
        protected virtual Parameters InternalGetParameters()
        {
            // Default returns a new empty collection on every call.
            return new Parameters();
        }
        /// <summary>
        /// 文件中添加相应的参数
        /// </summary>
        /// <param name="pName"></param>
        /// <param name="pValue"></param>
        /// <param name="pType">类型（string/int/double/date/bool）</param>
        public override bool AddParameter(string pName, object pValue, string pType)
        {
            // pType is passed to the hook as given; this wrapper does no checking against the
            // listed type names.
            bool result = false;
            logType = "RunLogInfo";
            logInfo = "AddParameter()";
            runlog = new object[] { logType, logInfo };
            try
            {
                SetAfterLogInfoParams(runlog);
                result = InternalAddParameter(pName, pValue, pType);
                BizDriverInfoWrite(this, "AddParameter()", GetAfterLogInfoParams());
            }
            catch (Exception ex)
            {
                logType = "RunExceptionLogInfo";
                logInfo = string.Format("BaseBizDriver:{0}:{1}:{2}", "AddParameter()", "Catch:" + ex.StackTrace, ex.Message);
                runlog[0] = logType;
                runlog[1] = logInfo;
                SetAfterLogInfoParams(runlog);
                BizDriverInfoWrite(this, "AddParameter()", GetAfterLogInfoParams());
            }
            return result;
        }
        /// <summary>
        /// 文件中添加相应的参数
        /// </summary>
        protected virtual bool InternalAddParameter(string pName, object pValue, string pType)
        {
            // Base hook accepts any name and value and reports success without storing anything.
            return true;
        }
        /// <summary>
        /// 文件中移除相应的参数
        /// </summary>
        /// <param name="pName">名称</param>
        public override bool RemoveParameter(string pName)
        {
            bool result = false;
            logType = "RunLogInfo";
            logInfo = "RemoveParameter()";
            runlog = new object[] { logType, logInfo };
            try
            {
                SetAfterLogInfoParams(runlog);
                result = InternalRemoveParameter(pName);
                BizDriverInfoWrite(this, "RemoveParameter()", GetAfterLogInfoParams());
            }
            catch (Exception ex)
            {
                logType = "RunExceptionLogInfo";
                logInfo = string.Format("BaseBizDriver:{0}:{1}:{2}", "RemoveParameter()", "Catch:" + ex.StackTrace, ex.Message);
                runlog[0] = logType;
                runlog[1] = logInfo;
                SetAfterLogInfoParams(runlog);
                BizDriverInfoWrite(this, "RemoveParameter()", GetAfterLogInfoParams());
            }
            return result;
        }
        /// <summary>
        /// 文件中移除相应的参数
        /// </summary>
        /// <param name="pName">名称</param>
        protected virtual bool InternalRemoveParameter(string pName)
        {
            // Base hook reports success for any name, including one that was never added.
            return true;
        }
        /// <summary>
        /// 保存文件
        /// </summary>
        /// <param name="docPath"></param>
        protected override string SaveDocument(string docPath)
        {
            // Base single-path save produces no file name.
            return string.Empty;
        }
        /// <summary>
        /// 根据传入的Body路径保存Body
        /// </summary>
        /// <param name="docPaths"></param>
        public override IList<RobotBody> SaveDocument(string bodiesPath, string[] docPaths, params object[] objects)
        {
            // The empty list is returned as is when the hook throws, even if the hook had already
            // copied some files before failing.
            IList<RobotBody> bodies = new List<RobotBody>();
            logType = "RunLogInfo";
            logInfo = "SaveDocument()";
            runlog = new object[] { logType, logInfo };
            try
            {
                SetAfterLogInfoParams(runlog);
                // bodies is replaced only when the hook returns, so a partial list built inside
                // the hook is lost on an exception.
                bodies = InternalSaveDocument(bodiesPath, docPaths, objects);
                BizDriverInfoWrite(this, "SaveDocument()", GetAfterLogInfoParams());
            }
            catch (Exception ex)
            {
                logType = "RunExceptionLogInfo";
                logInfo = string.Format("BaseBizDriver:{0}:{1}:{2}", "SaveDocument()", "Catch:" + ex.StackTrace, ex.Message);
                runlog[0] = logType;
                runlog[1] = logInfo;
                SetAfterLogInfoParams(runlog);
                BizDriverInfoWrite(this, "SaveDocument()", GetAfterLogInfoParams());
                return bodies;
            }
            return bodies;
        }
        /// <summary>
        /// Copies each listed file into bodiesPath and describes it with a RobotBody; a null
        /// docPaths throws here and the wrapper turns that into an empty list.
        /// </summary>
        protected virtual IList<RobotBody> InternalSaveDocument(string bodiesPath, string[] docPaths, params object[] objects)
        {
            IList<RobotBody> bodies = new List<RobotBody>();
            for (int i = 0; i < docPaths.Length; i++)
            {
                string file = docPaths[i];
                // Null, empty and whitespace-only entries are skipped, so they produce no body and
                // no copy.
                if (!string.IsNullOrEmpty(file) && file.Trim() != string.Empty)
                {
                    // Reads the whole file into memory before writing the copy; a missing file
                    // throws and aborts the remaining entries.
                    byte[] geometryContent = File.ReadAllBytes(file);
                    // Name comes from GetFileName, which splits only on a backslash.
                    var fileName = GetFileName(file);
                    var body = new RobotBody()
                    {
                        Name = fileName,
                        Path = bodiesPath,
                        Description = this._RobotType
                    };
                    bodies.Add(body);
                    // Two source paths with the same file name map to the same target, so the
                    // later one overwrites the earlier copy, while both still add a body entry.
                    var bodyPath = Path.Combine(bodiesPath, fileName);
                    File.WriteAllBytes(bodyPath, geometryContent);
                }
            }
            return bodies;
        }

        /// <summary>
        /// Returns the part after the last backslash, e.g. "C:\work\part1.prt": LastIndexOf gives
        /// 7, the substring from 7 is "\part1.prt", and removing backslashes leaves "part1.prt".
        /// </summary>
        protected override string GetFileName(string fullFileName)
        {
            // With no backslash index is -1, so the Substring calls below throw
            // ArgumentOutOfRangeException.
            int index = fullFileName.LastIndexOf("\\");
            string filePath = fullFileName.Substring(0, index);
            string fileNameBack = fullFileName.Substring(index, fullFileName.Length - index);
            // Strips the single leading backslash kept by the substring; the rest of the name
            // contains no backslash, because index was the last one.
            string filename = fileNameBack.Replace("\\", "");
            return filename;
        }
        /// <summary>
        /// 保存模板文件
        /// </summary>
        /// <param name="docPath"></param>
        /// <returns></returns>
        protected override string SaveScriptTemplateDocument(string docPath)
        {
            string fileName = "";
            string scriptPath = CurrentWorkDir() + System.IO.Path.DirectorySeparatorChar + "scripts";
            if (!System.IO.Directory.Exists(scriptPath))
            {
                // Creating the folder first lets GetFiles run on a first call instead of throwing
                // for a missing directory.
                System.IO.Directory.CreateDirectory(scriptPath);
            }
            string[] fileLst = System.IO.Directory.GetFiles(scriptPath);
            Dictionary<DateTime, FileInfo> filesLastWriteTimeDic = new Dictionary<DateTime, FileInfo>();
            List<DateTime> filesLastWriteTimelst = new List<DateTime>();
            for (int i = 0; i < fileLst.Length; i++)
            {
                FileInfo filesInfo = new FileInfo(fileLst[i]);
                // Files are keyed by LastWriteTime; of two files with the same timestamp the
                // later listed one is kept.
                filesLastWriteTimeDic[filesInfo.LastWriteTime] = filesInfo;
                filesLastWriteTimelst.Add(filesInfo.LastWriteTime);
            }
            // Ascending sort puts the newest LastWriteTime at the end; e.g. files written at 10:00
            // and 12:00 sort to [10:00, 12:00] and the 12:00 file is chosen.
            filesLastWriteTimelst.Sort();
            int length = filesLastWriteTimelst.Count;
            // An empty folder returns the empty fileName and copies nothing.
            if (length <= 0) return fileName;
            DateTime tempDateTime = filesLastWriteTimelst[filesLastWriteTimelst.Count - 1];
            // The dictionary lookup yields the file stored under the newest timestamp.
            FileInfo tempFileInfo = filesLastWriteTimeDic[tempDateTime];
            fileName = tempFileInfo.Name;
            byte[] fileContent = File.ReadAllBytes(tempFileInfo.FullName);
            // The target is docPath joined with the file name using the platform separator; an
            // existing file with that name is overwritten.
            File.WriteAllBytes(docPath + System.IO.Path.DirectorySeparatorChar + fileName, fileContent);
            return fileName;
        }
        /// <summary>
        /// 依赖Container的接口需要重新复制一份拷贝。Container接口不能作为对象缓存
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        protected virtual IRobotParser GetRobotParserByType(Type t)
        {
            // Each call resolves the interceptors afresh from the container instead of caching
            // them, as the summary above requires.
            IInterceptor logCopyInterceptor = Container.Resolve<IInterceptor>("logging.loggerinterceptor");
            IInterceptor exceptionCopyInterceptor = Container.Resolve<IInterceptor>("exception.exceptioninterceptor");
            WelvarixWindsorContainerComFactroy.GetInstance().GetWelvarixProxyGenerator();
            // Builds an IRobotParser proxy for type t with logging and exception interceptors
            // attached, in that order.
            return WelvarixWindsorContainerComFactroy.GetInstance().RegistTInterfaceProxy<IRobotParser>(t, logCopyInterceptor, exceptionCopyInterceptor);
        }
        /// <summary>
        /// 根据Welvarix.Robot的执行步骤解析并执行模型树的遍历过程，结果记录在
        /// Robot的RobotInstance.Output中
        /// 此方法是【根据配置的Mappings出入参及初始化的默认参数默认脚本解析器遍历解析获取模型树】
        /// </summary>
        /// <param name="objects">Robot执行过程中需要覆盖的参数(如果传入对象为null，参数取Robot中已配置的Parameter参数；
        /// 如果传入对象不为null，则传入对象的参数覆盖Robot中已配置的Parameter参数）</param>
        [STAThread()]
        protected virtual object Run(
            WelvarixRobotRunState frrs,
            IRobotProxy robotProxy,
            IRobotParser robotParser,
            IRobotMappings robotMappings,
            Parameters parameters,
            out Parameters outParameters,
            params object[] objects
            )
        {
            // A plain new object() is the placeholder returned on early exits and on exceptions,
            // so callers receive a non-null value even when nothing ran.
            object result = new object();
            outParameters = new Parameters();
            logType = "RunLogInfo";
            logInfo = "Run()";
            logMethodName = "Run()";
            // Three entries here: the third carries the method name, which the long
            // BizDriverInfoWrite adds as a BizDriverMethod line.
            runlog = new object[] { logType, logInfo, logMethodName };
            // Reading from robotMappings before the try means a null mappings object throws out of
            // Run instead of being logged.
            wfid = robotMappings.WfInstamnceID;
            robotinstanceid = robotMappings.RobotMappingParentKey;
            try
            {
                RobotExecuteMode robotExecuteMode = RobotExecuteMode.ExecuteFail;
                // Must follow the wfid and robotinstanceid assignments, since the base
                // GetAssistantParams packs exactly those two fields.
                var assistantParams = GetAssistantParams(objects);
                // robotExecuteMode starts as ExecuteFail and is overwritten by the out parameter
                // of the parse call.
                outParameters = robotParser.RobotParser(robotProxy, robotMappings, parameters, out robotExecuteMode, assistantParams);
                // Failure and cancel return the placeholder without writing a log or touching
                // frrs.
                if (robotExecuteMode == RobotExecuteMode.ExecuteFail || robotExecuteMode == RobotExecuteMode.Cancel)
                {
                    return result;
                }
                // The data file must be written successfully before Execute; a false result also
                // returns the placeholder with no log entry.
                bool isWrite = robotParser.WriteRobotDataFile(robotProxy, outParameters, assistantParams);
                if (!isWrite)
                {
                    return result;
                }
                // The log pair is stored only on the success path, right before execution, so only
                // completed or throwing runs produce a log entry.
                SetAfterLogInfoParams(runlog);
                result = robotParser.Execute(robotProxy, this, outParameters, assistantParams);
                // Passes null for the expression mappings, so the log has no ExpressionMappingInfo
                // line for this overload.
                BizDriverInfoWrite(frrs, robotProxy, robotParser, robotMappings, null, this, outParameters, GetAfterLogInfoParams());
                return result;
            }
            catch (Exception ex)
            {
                // Exceptions from parse, write or execute land here; outParameters keeps whatever
                // the parse step had returned before the throw.
                logType = "RunExceptionLogInfo";
                logInfo = string.Format("BaseBizDriver:{0}:{1}:{2}", "Run()", "Catch:" + ex.StackTrace, ex.Message);
                runlog[0] = logType;
                runlog[1] = logInfo;
                SetAfterLogInfoParams(runlog);
                // This path sets frrs to ERROR, so frrs must be non-null or this call throws out
                // of the catch.
                BizDriverInfoWrite(frrs, robotProxy, robotParser, robotMappings, null, this, outParameters, GetAfterLogInfoParams());
                return result;
            }
        }
        /// <summary>
        /// 根据Welvarix.Robot的执行步骤解析并执行模型树的遍历过程，结果记录在
        /// Robot的RobotInstance.Output中
        /// 【根据配置的Mappings出入参及作为Parameters类型的 Inputs参数和脚本解析器遍历解析获取模型树】
        /// </summary>
        /// <param name="objects">Robot执行过程中需要覆盖的参数(如果传入对象为null，参数取Robot中已配置的Parameter参数；
        /// 如果传入对象不为null，则传入对象的参数覆盖Robot中已配置的Parameter参数）</param>
        public override object Run(
            WelvarixPassArgument fpa,
            IRobotParser robotParser,
            out Parameters outParameters,
            params object[] objects
            )
        {
            // Same placeholder return convention as the protected Run.
            object result = new object();
            outParameters = new Parameters();
            logType = "RunLogInfo";
            logInfo = "Run(WelvarixPassArgument)";
            logMethodName = "Run(WelvarixPassArgument)";
            runlog = new object[] { logType, logInfo, logMethodName };
            // fpa and fpa.Mappings must be non-null; they are read before the try.
            wfid = fpa.Mappings.WfInstamnceID;
            robotinstanceid = fpa.Mappings.RobotMappingParentKey;
            try
            {
                RobotExecuteMode robotExecuteMode = RobotExecuteMode.ExecuteFail;
                // Without expression mappings the work is delegated to the protected Run, which
                // resets logType, logInfo, logMethodName and runlog to its own "Run()" values.
                if (fpa.ExpressionMappings == null)//如果没有ExpressionMappings以GRC脚本解析形式运行!
                {
                    result = Run(fpa.RobotRunStateArgument, fpa.RobotProxy,
                                robotParser, fpa.Mappings, fpa.Inputs, out outParameters,
                                objects);
                    return result;
                }
                var assistantParams = GetAssistantParams(objects);
                // This parser overload takes the whole pass argument, including the expression
                // mappings, instead of separate proxy, mappings and inputs.
                outParameters = robotParser.RobotParser(fpa, out robotExecuteMode, assistantParams);
                if (robotExecuteMode == RobotExecuteMode.ExecuteFail || robotExecuteMode == RobotExecuteMode.Cancel)
                {
                    return result;
                }
                // Same gate as the protected Run: parse failure, cancel or an unwritten data file
                // end the call without a log entry.
                bool isWrite = robotParser.WriteRobotDataFile(fpa.RobotProxy, outParameters, assistantParams);
                if (!isWrite)
                {
                    return result;
                }
                SetAfterLogInfoParams(runlog);
                result = robotParser.Execute(fpa.RobotProxy, this, outParameters, assistantParams);
                // Logs through the pass-argument overload, which passes the expression mappings on
                // to the formatted log.
                BizDriverInfoWrite(fpa, this, outParameters, GetAfterLogInfoParams());
                return result;
            }
            catch (Exception ex)
            {
                logType = "RunExceptionLogInfo";
                logInfo = string.Format("BaseBizDriver:{0}:{1}:{2}", "Run(WelvarixPassArgument)", "Catch:" + ex.StackTrace, ex.Message);
                runlog[0] = logType;
                runlog[1] = logInfo;
                SetAfterLogInfoParams(runlog);
                // As in the protected Run, this sets fpa.RobotRunStateArgument to ERROR through
                // the shared log path.
                BizDriverInfoWrite(fpa, this, outParameters, GetAfterLogInfoParams());
                return result;
            }
        }
        /// <summary>
        /// The base version ignores objects and returns [robotinstanceid, wfid] in that order,
        /// taken from the fields set by the last Run call.
        /// </summary>
        protected virtual object[] GetAssistantParams(object[] objects)
        {
            return new object[] { robotinstanceid, wfid };
        }

        #region Private Methods
        /// <summary>
        /// Returns the stored reference, or null if SetAfterLogInfoParams has never been called on
        /// this instance.
        /// </summary>
        protected virtual object[] GetAfterLogInfoParams()
        {
            return m_RunLogInfo;
        }

        /// <summary>
        /// The params array passed by the wrappers is the runlog array itself, so later in-place
        /// edits to runlog are visible here.
        /// </summary>
        protected virtual void SetAfterLogInfoParams(params object[] objects)
        {
            m_RunLogInfo = objects;
        }

        /// <summary>
        /// 执行模板文件
        /// </summary>
        /// <param name="fileName">脚本文件名称</param>
        /// <param name="INParameters">脚本执行参数</param>
        /// <param name="OUTParameters">脚本执行返回值</param>
        public override object ExecuteScript(string filePath, string fileName, string functionName, object[] parameters)
        {
            object result = null;
            try
            {
            }
            catch (Exception ex)
            {
                // LogManager is the static instance; only this line would run on an exception,
                // writing the message without updating any run state.
                LogManager.WriteLog(string.Format("BaseBizDriver:{0}:{1}:{2}", "ExecuteScript()", "Catch:" + ex.StackTrace, ex.Message));
            }
            return result;
        }

        /// <summary>
        /// 执行模板文件
        /// </summary>
        /// <param name="fileName">脚本文件名称</param>
        /// <param name="INParameters">脚本执行参数</param>
        /// <param name="OUTParameters">脚本执行返回值</param>
        public override object Execute(string filePath, string fileName, string functionName, Parameters parameters, params object[] assistantParams)
        {
            object result = null;
            try
            {
            }
            catch (Exception ex)
            {
                LogManager.WriteLog(string.Format("BaseBizDriver:{0}:{1}:{2}", "Execute()", "Catch:" + ex.StackTrace, ex.Message));
            }
            return result;
        }

        /// <summary>
        /// 执行模板文件(走WSCRIPT.EXE命令行能到达的脚本文件类型,VBS/JS....,需要考虑注册表中的PROGID,WSCRIPT只能操作注册表里能看到的脚本类型,或有访问TRUSTED列表权限的类型)
        /// </summary>
        /// <param name="fileName">脚本文件名称</param>
        /// <param name="INParameters">脚本执行参数</param>
        /// <param name="OUTParameters">脚本执行返回值</param>
        public override object Execute(Parameters parameters, params object[] assistantParams)
        {
            object result = null;
            try
            {
            }
            catch (Exception ex)
            {
                LogManager.WriteLog(string.Format("BaseBizDriver:{0}:{1}:{2}", "Execute()", "Catch:" + ex.StackTrace, ex.Message));
            }
            return result;
        }
        #endregion
        #region BaseBizDriver Private Methods
        /// <summary>
        /// 获取当前工作路径
        /// </summary>
        protected override string CurrentWorkDir()
        {
            // Base of the scripts folder used by SaveScriptTemplateDocument.
            return ConfigManager.GetWorkDir();
        }
        /// <summary>
        /// 执行格式化操作
        /// </summary>
        /// <param name="ps">参数</param>
        protected override string FormatParametersToStr(Parameters ps)
        {
            StringBuilder sbd = new StringBuilder();
            // Null or empty parameters produce an empty string, so the log line becomes
            // "Parameters:" with nothing after it.
            if (ps == null || ps.Count == 0) return string.Empty;
            foreach (Parameter p in ps)
            {
                // One line per parameter as ID:Name:DataType:Value, e.g. ID 1, Name len, DataType
                // double, Value 2.5 gives "1:len:double:2.5".
                sbd.AppendLine(string.Format("{0}:{1}:{2}:{3}", p.ID, p.Name, p.DataType, p.Value));
            }
            return sbd.ToString();
        }
        /// <summary>
        /// 格式化输出UIA的相关操作（WinObjects, SapObjects）
        /// </summary>
        /// <param name="fpa"></param>
        /// <returns></returns>
        protected override string FormatWelvarixPassArgumentInfoToStr(WelvarixPassArgument fpa)
        {
            // Unpacks the pass argument so both overloads produce the same text.
            return FormatWelvarixPassArgumentInfoToStr(fpa.RobotProxy, fpa.Mappings, fpa.ExpressionMappings);
        }
        /// <summary>
        /// 格式化输出UIA的相关操作（WinObjects, SapObjects）
        /// </summary>
        /// <param name="robotProxy"></param>
        /// <param name="robotMappings"></param>
        /// <param name="emc"></param>
        /// <returns></returns>
        protected virtual string FormatWelvarixPassArgumentInfoToStr(
            IRobotProxy robotProxy, IRobotMappings robotMappings,
            ExpressionMappingCollection emc)
        {
            StringBuilder sbd = new StringBuilder();
            // Both keys are lower-cased for the log; a null key or workflow id throws
            // NullReferenceException here.
            string robotInstanceKey = robotMappings.RobotMappingParentKey.ToLower();
            string wfid = robotMappings.WfInstamnceID.ToLower();
            sbd.AppendLine(string.Format("{0}{1}{2}", "WorkFlowID", ":", wfid));
            sbd.AppendLine(string.Format("{0}{1}{2}", "RobotInfo", ":", robotProxy.GetRobotName()));
            sbd.AppendLine(string.Format("{0}{1}{2}", "RobotID", ":", robotInstanceKey));
            // The expression section is added only when mappings are supplied, which the protected
            // Run never does.
            if (emc != null)
            {
                sbd.AppendLine(string.Format("{0}{1}{2}", "ExpressionMappingInfo", ":", FormatExpressionMapping(emc)));
            }
            return sbd.ToString();
        }
        /// <summary>
        /// 格式化输出ExpressionMappings
        /// </summary>
        /// <param name="emc"></param>
        /// <returns></returns>
        protected virtual string FormatExpressionMapping(ExpressionMappingCollection emc)
        {
            StringBuilder sbd = new StringBuilder();
            // Writes three lines per mapping: name, parameter id and expression text.
            foreach (ExpressionMapping em in emc)
            {
                sbd.AppendLine(string.Format("{0}{1}{2}", "ExpressionMappingName", ":", em.Name));
                sbd.AppendLine(string.Format("{0}{1}{2}", "ExpressionMappingID", ":", em.ParameterID));
                // em.Expression must be non-null, because its Text is read directly.
                sbd.AppendLine(string.Format("{0}{1}{2}", "ExpressionMappingExpression", ":", em.Expression.Text));
            }
            return sbd.ToString();
        }
        /// <summary>
        /// 记录biz_driver执行中输出日志信息（如果采用日志IM4记日志+其他日志则可以从这里做跳转）
        /// </summary>
        /// <param name="fpa"></param>
        /// <param name="bizDriver"></param>
        /// <param name="parameters"></param>
        protected override void BizDriverInfoWrite(WelvarixPassArgument fpa,
            IBizDriver bizDriver,
            Parameters parameters,
            params object[] objects)
        {
            // Drops the parser argument as null; the long overload never reads it.
            BizDriverInfoWrite(fpa.RobotRunStateArgument, fpa.RobotProxy, null,
                fpa.Mappings, fpa.ExpressionMappings, bizDriver, parameters, objects);
        }
        /// <summary>
        /// 记录biz_driver执行中输出日志信息（如果采用日志IM4记日志+其他日志则可以从这里做跳转）
        /// </summary>
        /// <param name="frrs"></param>
        /// <param name="bizDriver"></param>
        /// <param name="parameters"></param>
        protected virtual void BizDriverInfoWrite(WelvarixRobotRunState frrs,
            IRobotProxy robotProxy,
            IRobotParser robotParser, IRobotMappings robotMappings,
            ExpressionMappingCollection emc, IBizDriver bizDriver,
            Parameters parameters,
            params object[] objects)
        {
            // objects needs at least two entries (log type, log info); fewer makes the indexer
            // throw.
            string logInfoType = objects[0].ToString();
            // This local shadows the logInfo field, so formatting here does not change the field.
            string logInfo = objects[1].ToString();

            string methodName = string.Empty;
            // Only the Run overloads store a third entry, so only their entries get a
            // BizDriverMethod line.
            if (objects.Length == 3)
            {
                //当使用GRX相同类型Robot，不同方法名称传入时，此处显示方法名称，有区别的地方和使用通一个SEScript文件执行，通过不同的方法名称执行有区别。
                methodName = objects[2].ToString();
            }

            // Formats the parameters passed in, which for Run are the parser's output parameters.
            string parms = FormatParametersToStr(parameters);

            // robotProxy and robotMappings must be non-null here, because the formatter reads the
            // robot name and mapping keys from them.
            string wfInfo = FormatWelvarixPassArgumentInfoToStr(robotProxy, robotMappings, emc);
            StringBuilder sbd = new StringBuilder();
            sbd.AppendLine(string.Format("{0}{1}{2}", "WfInfo", ":", wfInfo));
            sbd.AppendLine(string.Format("{0}{1}{2}", "LogType", ":", logInfoType));
            sbd.AppendLine(string.Format("{0}{1}{2}", "BizDriverType", ":", bizDriver.GetType().Name));
            if (!string.IsNullOrEmpty(methodName))
            {
                sbd.AppendLine(string.Format("{0}{1}{2}", "BizDriverMethod", ":", methodName));
            }
            // The label always reads "Execute()" before the stored info, e.g.
            // "LogInfo:Execute():Run()".
            sbd.AppendLine(string.Format("{0}{1}{2}{3}{4}", "LogInfo", ":", "Execute()", ":", logInfo));
            sbd.AppendLine(string.Format("{0}{1}{2}", "Parameters", ":", parms));

            // The run state is updated before the log is written, so it holds the outcome even if
            // the log write throws.
            SetBizDriverWelvarixRobotRunState(logInfoType, sbd.ToString(), frrs);
            LogManager.WriteLog(sbd.ToString());
        }
        /// <summary>
        /// 设置RuntimeRuleRun返回的BizDriver的信息
        /// </summary>
        /// <param name="logInfoType"></param>
        /// <param name="logInfo"></param>
        /// <param name="frrs"></param>
        protected virtual void SetBizDriverWelvarixRobotRunState(string logInfoType, string logInfo, WelvarixRobotRunState frrs)
        {
            // "RunExceptionLogInfo" contains "RunException" and gives ERROR; "RunLogInfo" does not
            // and gives OK.
            if ((logInfoType.IndexOf("RunException")) >= 0)
            {
                frrs.RobotRunState = RobotRunState.ERROR;
            }
            else
            {
                frrs.RobotRunState = RobotRunState.OK;
            }
            // The full formatted log text is stored whether the state is OK or ERROR.
            frrs.RobotRunException = logInfo;
        }
        /// <summary>
        /// 记录biz_driver执行中输出日志信息（如果采用日志IM4记日志+其他日志则可以从这里做跳转）
        /// </summary>
        /// <param name="bizDriver"></param>
        /// <param name="methodName"></param>
        protected virtual void BizDriverInfoWrite(
            IBizDriver bizDriver, string methodName, params object[] objects)
        {
            // objects must hold at least two entries, supplied by the runlog array of the calling
            // wrapper.
            string logInfoType = objects[0].ToString();
            string logInfo = objects[1].ToString();
            StringBuilder sbd = new StringBuilder();
            sbd.AppendLine(string.Format("{0}{1}{2}", "LogType", ":", logInfoType));
            sbd.AppendLine(string.Format("{0}{1}{2}", "BizDriverType", ":", bizDriver.GetType().Name));
            sbd.AppendLine(string.Format("{0}{1}{2}", "BizDriverMethod", ":", methodName));
            // Same "Execute()" label as the long form, so entries from both forms can be searched
            // alike.
            sbd.AppendLine(string.Format("{0}{1}{2}{3}{4}", "LogInfo", ":", "Execute()", ":", logInfo));
            LogManager.WriteLog(sbd.ToString());
        }
        #endregion
        #endregion
    }
}
