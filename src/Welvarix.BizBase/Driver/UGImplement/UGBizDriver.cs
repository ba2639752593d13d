/*
 * Drives a UG/NX session for the robot framework. It starts or attaches to UG, keeps the UF
 * session, session and UI objects in fields, and routes document, parameter and execution requests
 * to the UGEngine, ScriptExecuter and EntityModelExectuer singletons. Nearly every operation first
 * calls InternalOpenBizEngine, retrying once, and treats a null session as failure; exceptions are
 * logged through SetAfterLogInfoParams rather than thrown. Saving records the saved part name,
 * which later becomes the "#PartName#" parameter. QuitBizEngine kills the UG and helper processes,
 * clears the shared cache keys and nulls the fields so the next call starts afresh.
 */
using System;
using System.Collections.Generic;
using NXOpen;
using Welvarix.FrameBase.Service;
using Welvarix.BizBase.UGLibraryServices;
using NXOpen.UF;
using System.Collections;
using Welvarix.BizBase.Simulation.DriverParameter;
using Welvarix.BizBase.Simulation.DriverProcess;
using Welvarix.BizBase.Driver;

namespace Welvarix.BizBase.Driver.UGImplement {
    /// <summary>
    /// UG Biz Driver
    /// </summary>
    public class UGBizDriver : BaseBizEntityDriver {
        /// <summary>
        /// Whether this field is null is what InternalOpenBizEngine uses as its "engine is open"
        /// test. All three session fields are set together by InitEngine or InitLocationEngine and
        /// cleared together by QuitBizEngine.
        /// </summary>
        private UFSession m_UFSession = null;
        private Session m_TheSession = null;
        private UI m_TheUI = null;
        /// <summary>
        /// Holds the flag reported by UGEngine.GetActivePart during the last
        /// InternalGetActiveDocument call.
        /// </summary>
        private bool m_IsActiveWorkPart = false;
        /// <summary>
        /// Name returned by the last SaveDocument or SaveFileLinkDocument call, including ".prt".
        /// GetPartName turns it into the "#PartName#" value, and QuitBizEngine resets it to empty.
        /// </summary>
        private string m_PartName = string.Empty;

        /// <summary>
        /// UGBizDriver
        /// </summary>
        public UGBizDriver()
            : base() {

        }

        /// <summary>
        /// UGBizDriver
        /// </summary>
        /// <param name="robotype">robot type</param>
        public UGBizDriver(string robotype)
            : base(robotype) {

        }

        /// <summary>
        /// get UFSession
        /// </summary>
        public UFSession TheUFSession {
            get {
                return m_UFSession;
            }
        }

        /// <summary>
        /// get Session
        /// </summary>
        public Session TheSession {
            get {
                return m_TheSession;
            }
        }

        /// <summary>
        /// 获取UI
        /// </summary>
        public UI TheUI {
            get {
                return m_TheUI;
            }
        }

        /// <summary>
        /// open biz engine
        /// </summary>
        /// <returns>true is ok, otherewise is ng</returns>
        protected override bool InternalOpenBizEngine() {
            // Returning early once a session is held keeps repeated calls from starting another UG
            // process.
            if (m_UFSession != null)
                return true;

            // InitEngine swallows its own exceptions, so success is judged only by whether it
            // managed to set the field.
            InitEngine();
            
            if (m_UFSession == null)
                return false;

            return true;
        }

        /// <summary>
        /// 初始化引擎
        /// </summary>
        private void InitEngine() {
            // Launches UG through UGProcess, which starts nothing unless the "UGVersion" setting
            // contains "ug", and then takes the three session objects from the UGSession remoting
            // singleton. On a failed start or an exception the fields stay null and the error is
            // only logged.
            try {
                UGProcess process = new UGProcess();
                BaseDriverParameter parameter = new BaseDriverParameter();
                // The fields are filled only after StartProcess reports success; otherwise all
                // three keep their previous values.
                if (process.StartProcess(parameter)) {
                    m_UFSession = UGRemotingServices.UGSession.GetInstance().TheUFSession;
                    m_TheUI = UGRemotingServices.UGSession.GetInstance().TheUI;
                    m_TheSession = UGRemotingServices.UGSession.GetInstance().TheSession;
                }
            }
            catch (Exception ex) {
                string logType = "RunExceptionLogInfo";
                string logInfo = string.Format("UGBizDriver:{0}:{1}:{2}", "UFSession GetEngine()", "Catch:" + ex.StackTrace, ex.Message);
                SetAfterLogInfoParams(logType, logInfo);
            }
        }

        /// <summary>
        /// Used by InternalGetLocationParameters instead of InitEngine. It starts the helper
        /// executable from the application base directory, then spins in a loop until the shared
        /// cache key "UGAppStartUpIntStartuped" holds "Startuped", and only then reads the session
        /// objects.
        /// </summary>
        private void InitLocationEngine() {
            try {
                System.Diagnostics.Process proc = new System.Diagnostics.Process();
                string filename = "Welvarix.BizBase.UGAppStartUp.exe";
                string args = string.Empty;
                proc.StartInfo.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
                proc.StartInfo.FileName = filename;
                if (!String.IsNullOrEmpty(args)) {
                    proc.StartInfo.Arguments = args;
                }
                proc.Start();

                // The key is read twice on each pass. The loop ends only when the value is present
                // and equals "Startuped" exactly.
                while (FrameBase.Utility.WelvarixMemcached.GetValue("UGAppStartUpIntStartuped") == null
                    || FrameBase.Utility.WelvarixMemcached.GetValue("UGAppStartUpIntStartuped").ToString() != "Startuped") {
                }
                m_UFSession = UGRemotingServices.UGSession.GetInstance().TheUFSession;
                m_TheUI = UGRemotingServices.UGSession.GetInstance().TheUI;
                m_TheSession = UGRemotingServices.UGSession.GetInstance().TheSession;
            }
            catch (Exception ex) {
                string logType = "RunExceptionLogInfo";
                string logInfo = string.Format("UGBizDriver:{0}:{1}:{2}", "UFSession LocationEngine()", "Catch:" + ex.StackTrace, ex.Message);
                SetAfterLogInfoParams(logType, logInfo);
            }
        }

        /// <summary>
        /// Teardown runs only when a session is held; otherwise nothing is killed or cleared. The
        /// result is always true.
        /// </summary>
        public override bool QuitBizEngine(string processName, params object[] objects) {
            if (m_TheSession != null) {
                // Only the first process found under each name is killed. Any further instances
                // named "ugraf" or "Welvarix.BizBase.UGAppStartUp" keep running.
                System.Diagnostics.Process[] processs = System.Diagnostics.Process.GetProcessesByName("ugraf");
                System.Diagnostics.Process process1;
                if (processs != null && processs.Length > 0) {
                    process1 = processs[0];
                    if (process1 != null) {
                        process1.Kill();
                    }
                }
                // The start-up cache key is set to "0" before the helper process is killed, and
                // both keys are then removed entirely.
                FrameBase.Utility.WelvarixMemcached.SetValue("UGAppStartUpInt", "0");

                processs = System.Diagnostics.Process.GetProcessesByName("Welvarix.BizBase.UGAppStartUp");
                if (processs != null && processs.Length > 0) {
                    process1 = processs[0];
                    if (process1 != null) {
                        process1.Kill();
                    }
                }

                FrameBase.Utility.WelvarixMemcached.Remove("UGAppStartUpInt");
                FrameBase.Utility.WelvarixMemcached.Remove("UGAppStartUpIntStartuped");
                // Clearing these fields makes the next InternalOpenBizEngine call start UG again,
                // and makes GetPartName return empty until the next save.
                m_PartName = string.Empty;
                m_UFSession = null;
                m_TheSession = null;
                m_TheUI = null;
            }
            return true;
        }

        /// <summary>
        /// get active document
        /// </summary>
        /// <returns>Current Document</returns>
        protected override object InternalGetActiveDocument() {
            // If the engine cannot be opened after two tries, this returns the boxed boolean
            // false, not null. Callers must therefore not assume the result is a Part.
            if (!InternalOpenBizEngine())
            {
                if (!InternalOpenBizEngine())
                    return false;
            }
            if (m_TheSession != null) {
                bool isActiveWorkPart = false;
                // GetActivePart reports through its ref argument a flag that is kept in
                // m_IsActiveWorkPart. The returned Part may be whatever the engine gives back.
                Part result = UGEngine.GetInstance().GetActivePart(m_TheSession, ref isActiveWorkPart);
                m_IsActiveWorkPart = isActiveWorkPart;
                return result;
            }
            return null;
        }

        /// <summary>
        /// get selection part document number
        /// </summary>
        /// <returns>document number</returns>
        protected override string InternalGetSelectionPartDocumentNumber() {
            // Stays empty when the engine cannot be opened, when no UF session exists, or when the
            // lookup throws.
            string result = String.Empty;
            try {
                if (!InternalOpenBizEngine())
                {
                    if (!InternalOpenBizEngine())
                        return result;
                }
                if (m_UFSession == null)
                    return result;
                // The number is obtained from the UF session and UI by UGEngine.GetSolutionID.
                result = UGEngine.GetInstance().GetSolutionID(m_UFSession, m_TheUI);
            }
            catch (Exception ex) {
                string logType = "RunExceptionLogInfo";
                string logInfo = string.Format("UGBizDriver:{0}:{1}:{2}", "GetSelectionPartDocumentNumber()", "Catch:" + ex.StackTrace, ex.Message);
                SetAfterLogInfoParams(logType, logInfo);
            }
            return result;
        }

        /// <summary>
        /// open document
        /// </summary>
        /// <param name="docName">document name</param>
        /// <param name="docObject">document object</param>
        /// <returns>true is ok, otherewise is ng</returns>
        protected override bool InternalOpenDocument(string docName, out object docObject) {
            // docObject is null on every failure path. It is the opened Part only when the method
            // returns true.
            docObject = null;
            try {
                if (!InternalOpenBizEngine())
                {
                    if (!InternalOpenBizEngine())
                        return false;
                }
                if (m_UFSession == null)
                    return false;
                Part docPart = UGEngine.GetInstance().OpenDocument(docName, m_TheSession);
                docObject = docPart;
                if (docPart != null) {
                    return true;
                }
                return false;
            }
            catch (Exception ex) {
                string logType = "RunExceptionLogInfo";
                string logInfo = string.Format("UGBizDriver:{0}:{1}:{2}", "OpenDocument()", "Catch:" + ex.StackTrace, ex.Message);
                SetAfterLogInfoParams(logType, logInfo);
            }
            return false;
        }

        /// <summary>
        /// This overload follows the same steps as the two-argument one; the names array does not
        /// reach UGEngine.OpenDocument.
        /// </summary>
        protected override bool InternalOpenDocument(string docName, out object docObject, params string[] names) {
            docObject = null;
            try {
                if (!InternalOpenBizEngine())
                {
                    if (!InternalOpenBizEngine()) return false;
                }

                if (m_UFSession == null)
                    return false;
                Part docPart = UGEngine.GetInstance().OpenDocument(docName, m_TheSession);
                docObject = docPart;
                if (docPart != null) {
                    return true;
                }
                return false;
            }
            catch (Exception ex) {
                string logType = "RunExceptionLogInfo";
                string logInfo = string.Format("UGBizDriver:{0}:{1}:{2}", "OpenDocument()", "Catch:" + ex.StackTrace, ex.Message);
                SetAfterLogInfoParams(logType, logInfo);
            }
            return false;
        }

        /// <summary>
        /// save document
        /// </summary>
        /// <param name="docPath">document path</param>
        /// <returns>saved document name</returns>
        protected override string SaveDocument(string docPath) {
            // The final argument false asks UGEngine.SaveDocument for a normal save. The saved
            // name comes back through the ref argument "result".
            string result = string.Empty;
            string filePath = string.Empty;
            try {
                if (!InternalOpenBizEngine())
                {
                    if (!InternalOpenBizEngine())
                        return result;
                }
                if (m_UFSession == null)
                    return result;
                int ugResult = UGEngine.GetInstance().SaveDocument(docPath, m_TheSession, m_UFSession, m_TheUI, ref result, ref filePath, false);
                // m_PartName is updated before the status is checked, so a failed save can still
                // change the "#PartName#" value. On an exception the method returns whatever
                // "result" held by then.
                m_PartName = result;
                // A failed save returns an empty name, so no body is recorded for it.
                if (ugResult == 0) // save document symbol .ok
                    return result;
                else    //save document symbol .ng
                    return string.Empty;
            }
            catch (Exception ex) {
                string logType = "RunExceptionLogInfo";
                string logInfo = string.Format("UGBizDriver:{0}:{1}:{2}", "SaveDocument()", "Catch:" + ex.StackTrace, ex.Message);
                SetAfterLogInfoParams(logType, logInfo);
            }
            return result;
        }

        /// <summary>
        /// Same as SaveDocument, but asks the engine for a file-link save (final argument true). It
        /// also reports through docFilePath the folder of the saved file, for example "parts\a.prt"
        /// gives "parts". docFilePath stays empty when the engine returns no path.
        /// </summary>
        protected string SaveFileLinkDocument(string docPath,ref string docFilePath) {
            string result = string.Empty;
            string filePath = string.Empty;
            docFilePath = string.Empty;
            try {
                if (!InternalOpenBizEngine())
                {
                    if (!InternalOpenBizEngine())
                        return result;
                }
                if (m_UFSession == null)
                    return result;
                int ugResult = UGEngine.GetInstance().SaveDocument(docPath, m_TheSession, m_UFSession, m_TheUI, ref result, ref filePath, true);
                m_PartName = result;
                if (!String.IsNullOrEmpty(filePath)) {
                    docFilePath = System.IO.Path.GetDirectoryName(filePath);
                }
                if (ugResult == 0) // save document symbol .ok
                    return result;
                else    //save document symbol .ng
                    return string.Empty;
            }
            catch (Exception ex) {
                string logType = "RunExceptionLogInfo";
                string logInfo = string.Format("UGBizDriver:{0}:{1}:{2}", "SaveDocument()", "Catch:" + ex.StackTrace, ex.Message);
                SetAfterLogInfoParams(logType, logInfo);
            }
            return result;
        }

        /// <summary>
        /// save documents
        /// </summary>
        /// <param name="bodiesPath">bodies path</param>
        /// <param name="docPaths">doc paths</param>
        /// <param name="objects">obj</param>
        /// <returns>saved robot bodies</returns>
        protected override IList<RobotBody> InternalSaveDocument(string bodiesPath, string[] docPaths, params object[] objects) {
            // For the "EntityType" robot type (compared case-insensitively), one document is saved
            // and at most one body is returned. For other types the base implementation decides.
            // In that case saveDocName stays empty, so the base list is returned unchanged.
            IList<RobotBody> result = new List<RobotBody>();
            string docPath = bodiesPath;
            string saveDocName = string.Empty;
            string orgSaveDocName = bodiesPath;
            RobotBody rb = new RobotBody();
            bool isFileLink = false;
            if (_RobotType.ToLower() == "EntityType".ToLower()) {
                isFileLink = GetIsFileLink(objects);
                if (!isFileLink) {
                    saveDocName = this.SaveDocument(docPath);
                }
                else {
                    // orgSaveDocName is cleared by the call and then set to the saved file's
                    // folder. When a folder comes back, the body's Path points there instead of at
                    // bodiesPath.
                    saveDocName = SaveFileLinkDocument(docPath,ref orgSaveDocName);
                    if (!string.IsNullOrEmpty(orgSaveDocName)) {
                        docPath = orgSaveDocName;
                    }
                }
                rb = new RobotBody();
                rb.Name = saveDocName;
                rb.Path = docPath;
                rb.Description = _RobotType;
                rb.IsEntityFileLink = isFileLink;
            }
            else {
                result = base.InternalSaveDocument(docPath, docPaths, objects);
            }
            // A body is added only when a name came back, so a failed save yields an empty list.
            if (!string.IsNullOrEmpty(saveDocName))
                result.Add(rb);
            return result;
        }

        /// <summary>
        /// Only objects[0] is examined. It is cast to Dictionary&lt;string, object&gt;, and the
        /// cast throws for any other type. The "IsFileLink" entry must be a bool. An empty array,
        /// an empty dictionary or a missing key all give false.
        /// </summary>
        private bool GetIsFileLink(object[] objects) {
            bool result = false;
            Dictionary<string, object> keyValues = new Dictionary<string, object>();
            if(objects.Length > 0) {
                keyValues = (Dictionary<string, object>)objects[0];
                if (keyValues.Count > 0) {

                    if (keyValues.ContainsKey("IsFileLink")) {
                        result = (bool)keyValues["IsFileLink"];
                    }
                    else {
                        result = false;
                    }
                }
                else {
                    result = false;
                }
            }
            else {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// get UG Parameters
        /// </summary>
        /// <returns>uG Parameters</returns>
        protected override Parameters InternalGetParameters() {
            Parameters result = new Parameters();
            // Script robots have no model parameters, so they get an empty list without the engine
            // being started.
            if (_RobotType == "ScriptType")
                return result;
            if (!InternalOpenBizEngine())
            {
                if (!InternalOpenBizEngine())
                    return result;
            }
            if (m_TheSession == null)
                return result;

            // The engine's parameters are taken from the current session, and a constant
            // "#PartName#" input is then appended. For example, m_PartName "bracket.prt" gives
            // Value and DefaultValue "bracket", and Description and ParameterCode
            // "#PartName#=bracket".
            result = UGEngine.GetInstance().GetParameters(m_TheSession);

            Parameter targetPartNameParam = new Parameter();
            targetPartNameParam.ID = Guid.NewGuid();
            targetPartNameParam.Name = "#PartName#";
            targetPartNameParam.ParameterMode = ParameterMode.Constant;
            targetPartNameParam.Value = GetPartName();
            targetPartNameParam.Direction = ParameterDirection.In;
            targetPartNameParam.DefaultValue = GetPartName();
            targetPartNameParam.DataType = "String";
            targetPartNameParam.Description = "#PartName#=" + GetPartName();
            targetPartNameParam.ParameterCode = targetPartNameParam.Description;

            result.Add(targetPartNameParam);

            return result;
        }

        private string GetPartName() {
            if (string.IsNullOrEmpty(m_PartName))
                return string.Empty;
            // Replace removes every ".prt" occurrence, not just a trailing one; "a.prt" becomes
            // "a".
            return m_PartName.Replace(".prt", "");
        }
        /// <summary>
        /// 获取当前UG/NX文件引用文件的位置参数
        /// </summary>
        /// <param name="entityFileName"></param>
        /// <returns></returns>
        protected override Parameters InternalGetLocationParameters(string entityFileName) {
            // Reads parameters from a given part file. It sets isLocation and starts UG through
            // the helper executable when no session exists, then opens the file and returns the
            // engine's parameters. Unlike InternalGetParameters, no "#PartName#" entry is added.
            // If the session still cannot be obtained, or the file does not open, the list is
            // empty.
            Parameters result = new Parameters();
            if (_RobotType == "ScriptType")
                return result;
            this.isLocation = true;
            if (m_TheSession == null)
                InitLocationEngine();

            if (m_TheSession != null) {
                try {
                    object docModel = null;
                    string path = entityFileName;
                    string partName = ParameterConverter.GetFileName(path);

                    // The file name without its folder, as computed by
                    // ParameterConverter.GetFileName, is passed twice as the names argument.
                    OpenDocument(path, out docModel, partName, partName);

                    if (docModel != null) {
                        result = UGEngine.GetInstance().GetParameters(m_TheSession);
                    }

                }
                catch (Exception ex) {
                    logType = "RunExceptionLogInfo";
                    logInfo = string.Format("UGBizDriver:{0}:{1}:{2}", "GetLocationParameters()", "Catch:" + ex.StackTrace, ex.Message);
                    SetAfterLogInfoParams(logType, logInfo);
                }
            }
            return result;
        }

        /// <summary>
        /// load robot parser
        /// </summary>
        /// <param name="robotType">robot type</param>
        /// <returns>robot parser</returns>
        public override IRobotParser LoadRobotParser(string robotType) {
            // Only "ScriptType" and "EntityType" are recognised, and the match is case-sensitive.
            // Any other type leaves m_RobotParser unchanged and returns whatever it already held.
            switch (robotType) {
                case "ScriptType":
                    m_RobotParser = this.GetRobotParserByType(typeof(UGScriptRobotParser));
                    break;
                case "EntityType":
                    m_RobotParser = this.GetRobotParserByType(typeof(UGEntityRobotParser));
                    break;

            }
            return m_RobotParser;
        }

        /// <summary>
        /// execute script
        /// </summary>
        /// <param name="filePath">file path</param>
        /// <param name="fileName">file name</param>
        /// <param name="functionName">function name</param>
        /// <param name="parameters">parameters</param>
        /// <returns>parameter list, or null on failure</returns>
        public override object ExecuteScript(string filePath, string fileName, string functionName, object[] parameters) {
            object result = null;
            try {
                if (!InternalOpenBizEngine())
                {
                    if (!InternalOpenBizEngine())
                        return result;
                }
                // Expects three elements: a name (UGScriptRobotParser.Execute passes the logic
                // name), the Parameters list, and the script text. A missing or wrongly typed
                // element ends in the catch and returns null.
                string docName = parameters[0].ToString();
                Parameters paramList = parameters[1] as Parameters;
                string script = parameters[2] as string;
                Dictionary<string, object[]> scriptParms = ChangeParametersToDic(paramList);
                Dictionary<string, object[]> outParameters = new Dictionary<string, object[]>();

                // The named function in the script runs against the current session, taking as
                // input the [code, value, default] arrays keyed by parameter name.
                outParameters = UGRemotingServices.ScriptExecuter.GetInstance().Execute(
                    functionName, script, scriptParms, TheSession);
                // The script's outputs ([code, value, default] by name) are merged back into the
                // parameter list, which is returned, or null when anything throws.
                object[] outValue;
                foreach (Parameter param in paramList) {
                    if (outParameters.TryGetValue(param.Name, out outValue)) {
                        // Only parameters present in the output are changed, taking entry 1 as
                        // Value and entry 2 as DefaultValue. The list itself is modified in place.
                        param.Value = outValue[1];
                        param.DefaultValue = outValue[2];
                    }
                }
                result = paramList;
            }
            catch (Exception ex) {
                logType = "RunExceptionLogInfo";
                logInfo = string.Format("UGBizDriver:{0}:{1}:{2}", "UGBizDriver ExecuteScript()", "Catch:" + ex.StackTrace, ex.Message);
                logMethodName = "ExecuteScript(string filePath, string fileName, string functionName, object[] parameters)";
                SetAfterLogInfoParams(logType, logInfo, logMethodName);
            }
            return result;
        }

        /// <summary>
        /// change Params To dictionary
        /// </summary>
        /// <param name="parameterList">parameter list</param>
        /// <returns>dictionary</returns>
        private Dictionary<string, object[]> ChangeParametersToDic(Parameters parameterList) {
            // Each parameter becomes [code, Value, DefaultValue], keyed by Name. The code falls
            // back to Description when ParameterCode is empty. When two parameters share a name,
            // the later one replaces the earlier.
            Dictionary<string, object[]> scriptParms = new Dictionary<string, object[]>();
            object[] ParamVal_InOut;
            string pcode;
            foreach (Parameter param in parameterList) {
                ParamVal_InOut = new object[3];
                pcode = param.ParameterCode;
                if (string.IsNullOrEmpty(param.ParameterCode)) {
                    pcode = param.Description;
                }
                else {
                    pcode = param.ParameterCode;
                }
                ParamVal_InOut[0] = pcode;
                ParamVal_InOut[1] = param.Value;
                ParamVal_InOut[2] = param.DefaultValue;

                if (!scriptParms.ContainsKey(param.Name)) {
                    scriptParms.Add(param.Name, ParamVal_InOut);
                }
                else {
                    scriptParms[param.Name] = ParamVal_InOut;
                }
            }
            return scriptParms;
        }

        /// <summary>
        /// execute
        /// </summary>
        /// <param name="filePath">file path</param>
        /// <param name="fileName">file name</param>
        /// <param name="functionName">function name</param>
        /// <param name="parameters">Parameters</param>
        /// <param name="assistantParams">logic name and workflow flag</param>
        /// <returns>execution result, or null on failure</returns>
        public override object Execute(string filePath, string fileName, string functionName, Parameters parameters, params object[] assistantParams) {
            object obj = null;
            try {
                if (!InternalOpenBizEngine())
                {
                    if (!InternalOpenBizEngine())
                        return obj;
                }
                // fileName is the full path of the part written by
                // UGEntityRobotParser.WriteRobotDataFile, and its bytes are passed on.
                // assistantParams[1] must be a bool, or the cast throws and null is returned.
                byte[] entity = System.IO.File.ReadAllBytes(fileName);
                string logicName = assistantParams[0].ToString();
                bool isWf = (bool)assistantParams[1];
                // filePath is passed as the working folder, and only the workflow flag goes in the
                // trailing object array.
                obj = EntityModelExectuer.GetInstance().Execute(functionName, filePath, logicName, entity, parameters, TheSession, TheUFSession, TheUI, new object[] { isWf });
            }
            catch (Exception ex) {
                logType = "RunExceptionLogInfo";
                logInfo = string.Format("UGBizDriver:{0}:{1}:{2}", "UGBizDriver Execute()", "Catch:" + ex.StackTrace, ex.Message);
                logMethodName = "Execute(string filePath, string fileName, string functionName, Parameters parameters, params object[] assistantParams)";
                SetAfterLogInfoParams(logType, logInfo, logMethodName);
            }
            return obj;
        }
    }
}
