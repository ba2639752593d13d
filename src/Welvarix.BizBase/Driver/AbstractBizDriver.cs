/*
 * Declares the common shape of a business-engine driver behind IBizDriver. Every member except the
 * two constructors is abstract, so a concrete subclass supplies engine start and quit, script
 * recording, document creation, opening and saving, parameter handling, robot parser loading and
 * execution. The class itself only keeps a robot type string, set once by whichever constructor
 * runs, in a protected field that subclasses can read.
 */
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Welvarix.FrameBase.IoC;
using Welvarix.FrameBase.Exception;
using Welvarix.FrameBase.ScriptEngine;
using Welvarix.FrameBase.Service;
using Welvarix.FrameBase.Service.Log;
using Welvarix.FrameBase.Config.File.Ini;
using Welvarix.Runtime.GRCConsoleParser;

namespace Welvarix.BizBase.Driver
{
    public abstract class AbstractBizDriver : IBizDriver
    {
        #region Member

        /// <summary>
        /// Robot type fixed at construction. The parameterless constructor picks ScriptType, one of
        /// the kinds listed on LoadRobotParser, while the other constructor stores any string it is
        /// given.
        /// </summary>
        protected string _RobotType;

        #endregion //Member
        
        #region IBizDriver

        /// <summary>
        /// 开启BizSim
        /// </summary>
        public abstract bool OpenBizEngine();

        /// <summary>
        /// 退出BizSim
        /// </summary>
        public abstract bool QuitBizEngine(string processName, params object[] objects);

        public abstract bool StartScriptRecord(string scriptPath, params object[] objects);

        /// <summary>
        /// The bool reports the outcome, and scriptContent is the out channel for the recorded
        /// script text.
        /// </summary>
        public abstract bool StopScriptRecord(string scriptPath, out string scriptContent, params object[] objects);

        public abstract object GetActiveDocument();

        public abstract string GetSelectionPartDocumentNumber();

        public abstract string GetGuid();

        /// <summary>
        /// 新建文档，如创建Part文档，只需传递"Part"即可
        /// 以BizSim为例：Part，Assembly
        /// </summary>
        public abstract object NewDocument(string docType);

        public abstract object NewDocument(string docType, string docName);   

        public abstract bool OpenDocument(string docName, out object docObject);

        /// <summary>
        /// names:其它参数
        /// </summary>
        public abstract bool OpenDocument(string docName, out object docObject, params string[] names);

        /// <summary>
        /// There are two SaveDocument forms. This protected one takes a single path and returns a
        /// string.
        /// </summary>
        protected abstract string SaveDocument(string docPath);

        /// <summary>
        /// The public overload takes a bodies path plus several document paths and returns a list
        /// of RobotBody.
        /// </summary>
        public abstract IList<RobotBody> SaveDocument(string bodiesPath, string[] docPaths, params object[] objects);

        protected abstract string GetFileName(string fullFileName);

        protected abstract string SaveScriptTemplateDocument(string docPath);


        public abstract Parameters GetParameters();

        public abstract bool AddParameter(string pName, object pValue, string pType);

        public abstract bool RemoveParameter(string pName);

        /// <summary>
        /// ScriptType:ScriptLanguage,
        /// RobotSimulation:Simulation,
        /// RobotComposite:Simulation + Script,
        /// TrajGenerator:TrajGenerator
        /// </summary>
        public abstract IRobotParser LoadRobotParser(string robotType);

        /// <summary>
        /// objects[]:OTHER PARAMETER
        /// </summary>
        public abstract object Run(WelvarixPassArgument fpa, IRobotParser robotParser, out Parameters outParameters, params object[] objects);

        public abstract object ExecuteScript(string filePath, string fileName, string functionName, object[] parameters);

        /// <summary>
        /// assistantParams[0]:OtherParameter
        /// </summary>
        public abstract object Execute(string filePath, string fileName, string functionName, Parameters parameters, params object[] assistantParams);

        /// <summary>
        /// This overload takes no script file, file name or function name, so only the Parameters
        /// and extra arguments reach the subclass.
        /// </summary>
        public abstract object Execute(Parameters parameters, params object[] assistantParams);
  
        protected abstract string CurrentWorkDir();

        protected abstract string FormatParametersToStr(Parameters ps);

        protected abstract string FormatWelvarixPassArgumentInfoToStr(WelvarixPassArgument fpa);

        /// <summary>
        /// The driver arrives typed as IBizDriver, so an implementation may be handed itself or
        /// another driver.
        /// </summary>
        protected abstract void BizDriverInfoWrite(WelvarixPassArgument fpa, IBizDriver bizDriver, Parameters parameters, params object[] objects);
        #endregion//IBizDriver

        #region constructor function
        /// <summary>
        /// 构造函数
        /// </summary>
        public AbstractBizDriver()
        {
            // Default used when no type is supplied. It matches the script-language entry in the
            // LoadRobotParser list.
            _RobotType = "ScriptType";
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public AbstractBizDriver(string robotType)
        {
            // No check is made here, so null or a type outside the listed kinds is kept as given.
            _RobotType = robotType;
        }  
        #endregion // constructor function
    }
}
