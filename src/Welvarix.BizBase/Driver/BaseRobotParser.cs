/*
 * Builds the parameter list that a robot runs with. It starts from the caller's inputs or, when
 * there are none, from the robot's JSON constant parameters. It then overlays values from cache
 * entries keyed by workflow instance and mapping parent key, from expression mappings, and from
 * other robots' cached parameters. Interactive binding can show parameter forms through the script
 * engine, and the window result decides whether the run continues normally or is cancelled. Other
 * helpers copy a resource file into place, pick robot bodies by name fragment, read body bytes
 * from an input manifest folder, a linked file or the proxy, and record written output files in
 * the output manifest kept in the context cache.
 */
using Castle.DynamicProxy;
using Welvarix.FrameBase.Logging;
using Welvarix.FrameBase.Service;
using Welvarix.FrameBase.Utility;
using Welvarix.FrameBase.Utility.Generic;
using Welvarix.Runtime.GRCConsoleParser;
using Welvarix.FrameBase.Exception;
using Welvarix.FrameBase.ScriptEngine;
using Welvarix.FrameBase.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Welvarix.BizBase.Simulation.DriverParameter;
using Welvarix.Controls.TargetFilePopWindows;
using System;
using System.Collections.Generic;
using System.IO;
namespace Welvarix.BizBase.Driver
{
    /// <summary>
    /// Base robot parser that binds robot parameters from inputs, cache, mappings and parameter forms.
    /// </summary>
    public class BaseRobotParser : AbstractRobotParser
    {
        /// <summary>
        /// The steps run in a fixed order, and each later step overwrites values set by an earlier
        /// one. First come the cached open-logic values, then expression mappings, then the
        /// parameter forms, then the temporary parameters are added, and finally the expression
        /// mappings run again for the temporary ones only. This overload never reads the code-set
        /// cache or the parameter references.
        /// </summary>
        public override Parameters RobotParser(WelvarixPassArgument fpa, out RobotExecuteMode robotExecuteMode, params object[] assistantParams)
        {
            Parameters parameters = new Parameters();
            // Runs before any binding and does file copying, so a missing source file or an IO
            // error ends parsing here.
            CopyRobotResources(fpa.RobotProxy);
            robotExecuteMode = RobotExecuteMode.Normal;
            Parameters inputParameters = new Parameters();
            inputParameters = fpa.Inputs;
            // Caller inputs replace the robot's constant parameters completely; the two sets are
            // never merged.
            if (inputParameters != null && inputParameters.Count > 0)
            {
                parameters.AddRange(inputParameters);
            }
            else
            {
                // Robot Const parameters.
                string robotParamsJson = fpa.RobotProxy.GetParameters();
                // A JSON text of "null" deserializes to null, which the check below treats the
                // same as an empty list.
                Parameters constParameters = JsonConvert.DeserializeObject<Parameters>(robotParamsJson);
                if (constParameters != null && constParameters.Count > 0)
                {
                    parameters.AddRange(constParameters);
                }
            }
            BindParameterByOpenLogicCodeSet(fpa.RobotProxy, fpa.Mappings, parameters, assistantParams);
            // This runs before the forms, so a value chosen in a form replaces an expression
            // result.
            BindParameterByExpressionMapping(fpa.RobotProxy, fpa.ExpressionMappings, parameters, assistantParams);
            // The form step decides the execute mode; Cancel means a form window did not return
            // Ok.
            robotExecuteMode = this.TemplateParameterBindFormList(fpa.RobotProxy, fpa.Mappings, parameters, assistantParams);
            BindParameterByOpenLogicTempAdd(fpa.RobotProxy, fpa.Mappings, parameters, assistantParams);
            // Temporary parameters only exist after the previous line, so they need their own
            // expression pass here.
            BindParameterByOpenLogicTempAddExpressionMapping(fpa.RobotProxy, fpa.ExpressionMappings, parameters, assistantParams);
            return parameters;
        }
        /// <summary>
        /// Evaluates the mapping whose key is the parameter's ID and writes the result to both
        /// DefaultValue and Value. A null result, or one whose text is empty, leaves the parameter
        /// untouched. A result of 0 is written, because its text is "0". Parameters without a
        /// mapping are skipped.
        /// </summary>
        protected virtual void BindParameterByExpressionMapping(IRobotProxy robotProxy, ExpressionMappingCollection emc, Parameters resultParameters, params object[] assistantParams)
        {
            ExpressionMapping mapping;
            foreach (Parameter p in resultParameters)
            {
                mapping = emc.GetMapping(p.ID);
                if (mapping != null)
                {
                    object result = mapping.Expression.GetValue();
                    if (result != null && result.ToString() != string.Empty)
                    {
                        p.DefaultValue = result;
                        p.Value = result;
                    }
                }
            }
        }
        /// <summary>
        /// Does the same as BindParameterByExpressionMapping, but only for parameters flagged as
        /// temporary; all other parameters are skipped before any lookup is made.
        /// </summary>
        protected virtual void BindParameterByOpenLogicTempAddExpressionMapping(IRobotProxy robotProxy, ExpressionMappingCollection emc, Parameters resultParameters, params object[] assistantParams)
        {
            ExpressionMapping mapping;
            foreach (Parameter p in resultParameters)
            {
                if (!p.IsTemporary)
                {
                    continue;
                }
                mapping = emc.GetMapping(p.ID);
                if (mapping != null)
                {
                    object result = mapping.Expression.GetValue();
                    if (result != null && result.ToString() != string.Empty)
                    {
                        p.DefaultValue = result;
                        p.Value = result;
                    }
                }
            }
        }
        /// <summary>
        /// This overload differs from the one above in two ways. It also applies the code-set cache
        /// and the parameter references. It never evaluates expression mappings. The caller's list
        /// is copied into a new collection, but the Parameter objects are the caller's own, so the
        /// bindings change them in place.
        /// </summary>
        public override Parameters RobotParser(IRobotProxy robotProxy, IRobotMappings robotMappings, Parameters parameters, out RobotExecuteMode robotExecuteMode, params object[] assistantParams)
        {
            Parameters resultParameters = new Parameters();
            CopyRobotResources(robotProxy);
            if (parameters != null && parameters.Count > 0)
            {
                resultParameters.AddRange(parameters);
            }
            else
            {
                // Robot Const parameters.
                string robotParamsJson = robotProxy.GetParameters();
                Parameters constParameters = JsonConvert.DeserializeObject<Parameters>(robotParamsJson);
                if (constParameters != null && constParameters.Count > 0)
                {
                    resultParameters.AddRange(constParameters);
                }
            }
            this.BindParameterByOpenLogicCodeSet(robotProxy, robotMappings, resultParameters, assistantParams);
            this.BindParameterByCodeSet(robotProxy, robotMappings, resultParameters, assistantParams);
            this.BindParametersByRefs(robotProxy, robotMappings, resultParameters, assistantParams);
            robotExecuteMode = TemplateParameterBindFormList(robotProxy, robotMappings, resultParameters, assistantParams);
            BindParameterByOpenLogicTempAdd(robotProxy, robotMappings, resultParameters, assistantParams);
            return resultParameters;
        }
        /// <summary>
        /// Copies Value and DefaultValue from this mapping's dynamic properties onto parameters
        /// with the same ID. IDs that are not already in the list are ignored here; temporary ones
        /// are added later by BindParameterByOpenLogicTempAdd. The whole step is skipped when the
        /// pop-form flag key exists in the cache, whatever its value.
        /// </summary>
        protected virtual void BindParameterByOpenLogicCodeSet(IRobotProxy robotProxy, IRobotMappings robotMappings, Parameters resultParameters, params object[] assistantParams)
        {
            // Both ids are lower-cased, so the cache keys built from them do not depend on the
            // case of the mapping data.
            string mappingParentKey = robotMappings.RobotMappingParentKey.ToLower();
            string wfexeId = robotMappings.WfInstamnceID.ToLower();
            // GRCConsoleRunParameterBindList builds the same key when it is given the lower-cased
            // workflow id and parent key, so both methods read one shared flag.
            string key = WelvarixConstWord.RobotInstanceID + "ListParameterExpressPopForm" + wfexeId + mappingParentKey;
            object isHave = WelvarixMemcached.GetValue(key);
            if (isHave != null) return;
            key = WelvarixConstWord.DynamicProperties + wfexeId;
            DynamicPropertiesCollection dynamicProperties = WelvarixMemcached.GetValue<DynamicPropertiesCollection>(key);
            if (dynamicProperties == null) return;
            // The parent key must be a GUID string; any other text makes this constructor throw a
            // FormatException.
            Guid instanceAlias = new Guid(mappingParentKey);
            DynamicProperties dynamicpropertyInstance = dynamicProperties[instanceAlias];
            if (dynamicpropertyInstance == null) return;
            if (dynamicpropertyInstance.ParametersProperties == null) return;
            if (dynamicpropertyInstance.ParametersProperties.Count <= 0) return;
            Parameters SetParameters = dynamicpropertyInstance.ParametersProperties;
            Parameter targetP;
            foreach (var p in SetParameters)
            {
                targetP = resultParameters.Find(pp => pp.ID == p.ID);
                if (targetP == null) continue;
                targetP.Value = p.Value;
                targetP.DefaultValue = p.DefaultValue;
            }
            return;
        }
        /// <summary>
        /// BindParameterByOpenLogicTempAdd
        /// </summary>
        protected virtual void BindParameterByOpenLogicTempAdd(IRobotProxy robotProxy, IRobotMappings robotMappings, Parameters resultParameters, params object[] assistantParams)
        {
            // Unlike the code-set step, this step does not check the pop-form flag. It appends
            // each temporary dynamic parameter whose ID is not already in the list. It adds the
            // Parameter instance taken from the cached collection, not a new one. Existing
            // parameters are never overwritten.
            string mappingParentKey = robotMappings.RobotMappingParentKey.ToLower();
            string wfexeId = robotMappings.WfInstamnceID.ToLower();
            string key = WelvarixConstWord.DynamicProperties + wfexeId;
            DynamicPropertiesCollection dynamicProperties = WelvarixMemcached.GetValue<DynamicPropertiesCollection>(key);
            if (dynamicProperties == null) return;
            Guid instanceAlias = new Guid(mappingParentKey);
            DynamicProperties dynamicpropertyInstance = dynamicProperties[instanceAlias];
            if (dynamicpropertyInstance == null) return;
            if (dynamicpropertyInstance.ParametersProperties == null) return;
            if (dynamicpropertyInstance.ParametersProperties.Count <= 0) return;
            Parameters SetParameters = dynamicpropertyInstance.ParametersProperties;
            Parameter targetP;
            foreach (var p in SetParameters)
            {
                if (!p.IsTemporary) continue;
                targetP = resultParameters.Find(pp => pp.ID == p.ID);
                if (targetP == null)
                {
                    resultParameters.Add(p);
                }
            }
            return;
        }
        /// <summary>
        /// Reads the parameters cached for this robot in this workflow and copies Value and
        /// DefaultValue onto matching IDs. BindParametersByRefs builds the same key shape, with the
        /// source robot's key, to read another robot's values.
        /// </summary>
        protected virtual void BindParameterByCodeSet(IRobotProxy robotProxy, IRobotMappings robotMappings, Parameters resultParameters, params object[] assistantParams)
        {
            string mappingParentKey = robotMappings.RobotMappingParentKey.ToLower();
            string wfexeId = robotMappings.WfInstamnceID.ToLower();
            string key = WelvarixConstWord.RobotInstanceID + WelvarixConstWord.RobotParameters + wfexeId + mappingParentKey;
            Parameters codeSetParameters = WelvarixMemcached.GetValue<Parameters>(key);
            if (codeSetParameters == null) return;
            Parameter p;
            foreach (var codeP in codeSetParameters)
            {
                p = resultParameters.Find(pp => pp.ID == codeP.ID);
                if (p == null) continue;
                p.Value = codeP.Value;
                p.DefaultValue = codeP.DefaultValue;
            }
        }
        /// <summary>
        /// Copies values along ParamsPath mappings. For each mapping, the from key names the source
        /// robot and the from value is the ID of the source parameter. The to value is the ID of
        /// the target parameter in this list. A mapping whose source parameters are cached in
        /// neither store, or whose IDs are not found, is skipped.
        /// </summary>
        protected virtual void BindParametersByRefs(IRobotProxy robotProxy, IRobotMappings robotMappings, Parameters resultParameters, params object[] assistantParams)
        {
            string mappingParentKey = robotMappings.RobotMappingParentKey.ToLower();
            RobotMappings robotMappings_tmp = robotMappings.GetRobotMappingsByMappType(RobotMappingType.ParamsPath, mappingParentKey, false);
            RobotMappings robotMappings_fc = new RobotMappings();
            string wfexeId = robotMappings.WfInstamnceID.ToLower();
            string keyrob = WelvarixConstWord.WFInstanceID + WelvarixConstWord.RobotMappings + wfexeId;
            // When this robot has no local ParamsPath mappings, the mappings of the whole workflow
            // are loaded from the cache and stored on the caller's robotMappings. The query is
            // then run again, so the caller keeps the loaded mappings after this call.
            if (robotMappings_tmp == null || robotMappings_tmp.Count == 0)
            {
                robotMappings_fc = WelvarixMemcached.GetValue<RobotMappings>(keyrob);
                if (robotMappings_fc == null)
                {
                    return;
                }
                robotMappings.RobotMappings = robotMappings_fc;
                robotMappings_tmp = robotMappings.GetRobotMappingsByMappType(RobotMappingType.ParamsPath, mappingParentKey, false);
            }
            Parameter fp, rp;
            foreach (var robotMapping in robotMappings_tmp)
            {
                string from = robotMapping.MappingFromKey;
                // A null value is replaced by a fresh random GUID, which matches no parameter, so
                // that mapping changes nothing. A non-null value that is not a GUID string throws.
                Guid fromV = robotMapping.MappingFromValue != null ? new Guid(robotMapping.MappingFromValue.ToString()) : Guid.NewGuid();
                string to = robotMapping.MappingToKey;
                Guid toV = robotMapping.MappingToValue != null ? new Guid(robotMapping.MappingToValue.ToString()) : Guid.NewGuid();
                string key = WelvarixConstWord.RobotInstanceID + WelvarixConstWord.RobotParameters + wfexeId + from.ToLower();
                // Lookup order: the shared memcached store is read first, then the current context
                // cache. A context value that is not a Parameters collection throws an
                // InvalidCastException on the cast.
                Parameters fromRobotParams = WelvarixMemcached.GetValue<Parameters>(key);
                if (fromRobotParams == null)
                {
                    object cachedRes = WelvarixContextManager.GetContext().GetCurrentCache(key);
                    if (cachedRes == null)
                    {
                        continue;
                    }
                    fromRobotParams = (Parameters)cachedRes;
                }
                fp = fromRobotParams.Find(pp => pp.ID == fromV);
                if (fp != null)
                {
                    rp = resultParameters.Find(pp => pp.ID == toV);
                    if (rp != null)
                    {
                        // For example, a mapping from parameter A of robot R1 to parameter B
                        // copies R1's cached A.Value and A.DefaultValue into B here.
                        rp.Value = fp.Value;
                        rp.DefaultValue = fp.DefaultValue;
                    }
                }
            }
        }
        /// <summary>
        /// Returns a fixed true without writing anything; subclasses override it to write data
        /// files.
        /// </summary>
        public override Boolean WriteRobotDataFile(IRobotProxy robotProxy, Parameters parameters, params object[] assistantParams)
        {
            return true;
        }
        /// <summary>
        /// Returns null without running anything; subclasses override it to carry out the robot.
        /// </summary>
        public override Object Execute(IRobotProxy robotProxy, IBizDriver bizDriver, Parameters parameters, params object[] assistantParam)
        {
            return null;
        }
        /// <summary>
        /// Shows one parameter panel through the script engine and returns its window status. An
        /// empty form name becomes "Welvarix". An empty panel gets a 640 by 480 window; otherwise
        /// the size is left to the window entity and the parsed XAML.
        /// </summary>
        protected virtual ScriptEngineRuntimeWindowStatus TemplateParameterBind(string tmpPanel, string formName, string robotName, IRobotMappings robotMappings, Parameters lists, IRobotProxy robotProxy, params object[] assistantParams)
        {
            WindowPropertiesEntity wpentity = new WindowPropertiesEntity();
            if (string.IsNullOrEmpty(formName))
            {
                formName = "Welvarix";
            }
            // The title is the robot name when present, otherwise the form name, which falls back
            // to "Welvarix" when empty.
            wpentity.Title = string.IsNullOrEmpty(robotName) ? formName : robotName;
            if (string.IsNullOrEmpty(tmpPanel))
            {
                wpentity.Width = 640;
                wpentity.Height = 480;
            }
            return ScriptEngineRuntime.ParseXaml(tmpPanel, lists, wpentity);
        }
        /// <summary>
        /// Shows parameter forms only when the console parser reports Interactive; every other
        /// result means Normal with no window shown. The run is also treated as Normal when the
        /// cached pop-form flag is false, or when the workflow already has something running.
        /// Otherwise the robot's forms are shown in order. The first non-Ok window result returns
        /// Cancel.
        /// </summary>
        protected virtual RobotExecuteMode TemplateParameterBindFormList(IRobotProxy robotProxy, IRobotMappings robotMappings, Parameters lists, params object[] assistantParams)
        {
            if (this.GRCConsoleParserParameterBindList(robotProxy, robotMappings, lists, assistantParams) != RobotExecuteMode.Interactive)
            {
                return RobotExecuteMode.Normal;
            }
            RobotExecuteMode drm = RobotExecuteMode.Normal;
            RobotForms robotForms = this.GetRobotFormsByRobotProxy(robotProxy);
            // State-form mappings are read without the parent-key filter, unlike the ParamsPath
            // query in BindParametersByRefs.
            RobotMappings robotMappings_tmp = robotMappings.GetRobotMappingsByMappType(RobotMappingType.RobotStateForm);
            string wfexeId = robotMappings.WfInstamnceID.ToLower();
            string robotDesignMappingKey = robotMappings.RobotMappingParentKey.ToLower();
            // With no local state-form mappings, the workflow's cached mappings are stored on
            // robotMappings when present, and the query is then run again on whatever mappings
            // robotMappings holds.
            if (robotMappings_tmp == null || robotMappings_tmp.Count == 0)
            {
                RobotMappings robotMappings_fc = new RobotMappings();
                string keyrob = WelvarixConstWord.WFInstanceID + WelvarixConstWord.RobotMappings + wfexeId;
                robotMappings_fc = WelvarixMemcached.GetValue<RobotMappings>(keyrob);
                if (robotMappings_fc == null || robotMappings_fc.Count == 0)
                {
                    robotMappings_tmp = new RobotMappings();
                }
                else
                {
                    robotMappings.RobotMappings = robotMappings_fc;
                }
                robotMappings_tmp = robotMappings.GetRobotMappingsByMappType(RobotMappingType.RobotStateForm);
            }
            string robotInstanceId = robotProxy.GetRobotInstanceID().ToString();
            ScriptEngineRuntimeWindowStatus tr = ScriptEngineRuntimeWindowStatus.Ok;
            #region  1.First set the message is not shown on the screen consoles
            // An Assistant result means the cached flag is present and parses as false, so the
            // forms are skipped.
            RobotExecuteMode suppressMode = this.GRCConsoleRunParameterBindList(robotProxy, robotMappings, wfexeId, robotDesignMappingKey);
            if (suppressMode == RobotExecuteMode.Assistant)
            {
                return RobotExecuteMode.Normal;
            }
            #endregion
            #region 2.If the robot is running is not displayed parameter settings.
            // Assistant here means the workflow already has a run in progress, so the forms are
            // not shown again.
            suppressMode = this.ActiveWorkFlowRunParameterBindList(robotProxy, robotMappings, wfexeId, robotDesignMappingKey);
            if (suppressMode == RobotExecuteMode.Assistant)
            {
                return RobotExecuteMode.Normal;
            }
            #endregion
            #region 3.packaging begins robot parameter setup page
            // A null form collection is treated as empty, so the default panel below is used
            // instead.
            foreach (var item in robotForms ?? new RobotForms())
            {
                RobotMapping rm;
                var tmpPanel = GetRobotFormObjectByRobotProxy(robotProxy, item) as string;
                if (string.IsNullOrEmpty(tmpPanel))
                {
                    // An empty panel stops the loop, so no later form is shown. The method then
                    // returns the mode reached so far, which is Normal when nothing failed.
                    break;
                }
                // The form name is the text before the first dot; for example, "Setup.xaml" gives
                // "Setup", and the reference key is the instance ID followed by "Setup".
                string formName = item.Name.Split(".".ToCharArray())[0];
                string refKey = robotInstanceId + formName;
                // The key is first matched against the mapping's to key and then against its from
                // key, both ignoring case.
                rm = robotMappings_tmp.Find(p => p.MappingToKey.ToLower() == refKey.ToLower());
                if (rm == null)
                {
                    rm = robotMappings_tmp.Find(p => p.MappingFromKey.ToLower() == refKey.ToLower());
                }
                bool isShowForms = false;
                if (rm != null && rm.MappingToValue != null)
                {
                    bool.TryParse(rm.MappingToValue.ToString(), out isShowForms);
                }
                // A form with no mapping is always shown. With a mapping, the form is shown only
                // when the to value parses as true. "True" shows it, while "false", "1" or a null
                // value hide it.
                bool isShowFormsResult = (rm == null) ? true : isShowForms;
                // Only a form that counts as shown is displayed, and its result sets the mode.
                if (isShowFormsResult)
                {
                    tr = this.TemplateParameterBind(tmpPanel, formName, robotProxy.GetRobotName(), robotMappings, lists, robotProxy, assistantParams);
                    if (tr == ScriptEngineRuntimeWindowStatus.Ok)
                    {
                        drm = RobotExecuteMode.Normal;
                    }
                    else
                    {
                        drm = RobotExecuteMode.Cancel;
                        return drm;
                    }
                }
            }
            // With no forms at all, one default panel is shown. The robot name is passed as the
            // form name with an empty robot name, so the title is the robot name, or "Welvarix"
            // when that is empty, and the size is 640 by 480.
            if (robotForms == null || robotForms.Count == 0)
            {
                tr = this.TemplateParameterBind("", robotProxy.GetRobotName(), "", robotMappings, lists, robotProxy, assistantParams);
                if (tr == ScriptEngineRuntimeWindowStatus.Ok)
                {
                    return RobotExecuteMode.Normal;
                }
                return RobotExecuteMode.Cancel;
            }
            return drm;
            #endregion
        }
        /// <summary>
        /// Returns Assistant only when the flag key exists and its text parses as false. A missing
        /// flag, a true flag or unparseable text all give AssistantCancel. Boolean.TryParse ignores
        /// case and surrounding white space, so " FALSE " also gives Assistant.
        /// </summary>
        protected RobotExecuteMode GRCConsoleRunParameterBindList(IRobotProxy robotProxy, IRobotMappings robotMappings, string m_wfInstanceID, string m_robotInstanceID)
        {
            RobotExecuteMode drm = RobotExecuteMode.AssistantCancel;
            string key = WelvarixConstWord.RobotInstanceID + "ListParameterExpressPopForm" + m_wfInstanceID + m_robotInstanceID;
            object isHave = WelvarixMemcached.GetValue(key);
            if (isHave == null)
            {
                drm = RobotExecuteMode.AssistantCancel;
                return drm;
            }
            bool isHaveV = false;
            if (Boolean.TryParse(isHave.ToString(), out isHaveV))
            {
                if (isHaveV)
                {
                    drm = RobotExecuteMode.AssistantCancel;
                }
                else
                {
                    drm = RobotExecuteMode.Assistant;
                }
            }
            else
            {
                drm = RobotExecuteMode.AssistantCancel;
            }
            return drm;
        }
        /// <summary>
        /// Returns Assistant when StateManager reports a run for this workflow, otherwise
        /// AssistantCancel. The workflow id must be a GUID string, or Guid.Parse throws.
        /// </summary>
        protected RobotExecuteMode ActiveWorkFlowRunParameterBindList(IRobotProxy robotProxy, IRobotMappings robotMappings, string m_wfInstanceID, string m_robotInstanceID)
        {
            RobotExecuteMode drm = RobotExecuteMode.AssistantCancel;
            if (StateManager.IsAnyMdoInRun(Guid.Parse(m_wfInstanceID)))
            {
                drm = RobotExecuteMode.Assistant;
            }
            else
            {
                drm = RobotExecuteMode.AssistantCancel;
            }
            return drm;
        }
        /// <summary>
        /// Delegates to the shared parser helper, which decides whether the forms may be
        /// interactive at all.
        /// </summary>
        protected RobotExecuteMode GRCConsoleParserParameterBindList(IRobotProxy robotProxy, IRobotMappings robotMappings, Parameters lists, params object[] assistantParams)
        {
            return XmlDocumentParserHelper.GRCConsoleParserParameterBindList(robotProxy, robotMappings, lists, assistantParams);
        }
        /// <summary>
        /// Returns the first body, in body order, whose lower-cased name contains any of the
        /// fragments. LastIndexOf of 0 or more simply means the fragment occurs anywhere in the
        /// name. Only the name is lower-cased, so fragments must be given in lower case. For
        /// example, ".xml" matches "Data.XML" and also "a.xml.bak". Returns null when nothing
        /// matches.
        /// </summary>
        protected virtual RobotBody GetExtFileRobotBody(IRobotProxy robotProxy, params string[] lastStr)
        {
            RobotBodies robotBodies = this.GetRobotBodiesByRobotProxy(robotProxy);
            foreach (var item in robotBodies)
            {
                foreach (var strn in lastStr)
                {
                    if (item.Name.ToLower().LastIndexOf(strn) >= 0)
                    {
                        return item;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Uses the same containment test as GetExtFileRobotBody but collects every match. A body
        /// that matches two fragments is added twice, and the list is empty when nothing matches.
        /// </summary>
        protected virtual List<RobotBody> GetExtFileRobotBodyList(IRobotProxy robotProxy, string[] lastStr)
        {
            RobotBodies robotBodies = this.GetRobotBodiesByRobotProxy(robotProxy);
            List<RobotBody> robotBodylist = new List<RobotBody>();
            foreach (var item in robotBodies)
            {
                foreach (var strn in lastStr)
                {
                    if (item.Name.ToLower().LastIndexOf(strn) >= 0)
                    {
                        robotBodylist.Add(item);
                    }
                }
            }
            return robotBodylist;
        }
        /// <summary>
        /// Copies the resource named ImageMonitorMonitorFile from the robot's Resources folder. The
        /// target is the resource's own path when that directory exists, and otherwise the image
        /// cache directory. The copy runs only when the target is missing or its last write time is
        /// older than the source's. A robot without this resource is left alone.
        /// </summary>
        protected virtual void CopyRobotResources(IRobotProxy robotProxy)
        {
            RobotResource rr = this.GetRobotResourceByRobotProxy(robotProxy, "ImageMonitorMonitorFile");
            if (rr == null) return;
            string rn = rr.Name;
            string rp = rr.Path;
            string dir = robotProxy.RobotContentFolder + "\\Resources\\";
            string sourcePath = Path.Combine(dir, rn);
            string pathfile = Path.Combine(rp, rn);
            if (Directory.Exists(rp))
            {
                if (!File.Exists(pathfile))
                {
                    // File.Copy throws when the source file is missing, which aborts the parsing
                    // that called this method.
                    File.Copy(sourcePath, pathfile, true);
                }
                else
                {
                    FileInfo fi1 = new FileInfo(pathfile);
                    FileInfo fi2 = new FileInfo(sourcePath);
                    if (fi1.LastWriteTime.CompareTo(fi2.LastWriteTime) < 0)
                    {
                        File.Copy(sourcePath, pathfile, true);
                    }
                }
            }
            else
            {
                string welvariximagecachedir = Compass.WelvarixImageCacheDir;
                pathfile = Path.Combine(welvariximagecachedir, rn);
                sourcePath = Path.Combine(dir, rn);
                if (!File.Exists(pathfile))
                {
                    File.Copy(sourcePath, pathfile, true);
                }
                else
                {
                    FileInfo fi1 = new FileInfo(pathfile);
                    FileInfo fi2 = new FileInfo(sourcePath);
                    if (fi1.LastWriteTime.CompareTo(fi2.LastWriteTime) < 0)
                    {
                        File.Copy(sourcePath, pathfile, true);
                    }
                }
            }
        }
        /// <summary>
        /// Returns the extension with its dot, in lower case; for example, "a.TXT" gives ".txt",
        /// and a name with no extension gives an empty string.
        /// </summary>
        protected String GetFileExtensionName(String fullName)
        {
            return Path.GetExtension(fullName).ToLower();
        }
        protected String GetFileNameNoExtension(String fullName)
        {
            return Path.GetFileNameWithoutExtension(fullName);
        }
        /// <summary>
        /// A body that is not a file link returns the proxy's object as bytes; that value is null
        /// when the object is not a byte array. A link reads the file at its stored path when that
        /// file exists. Otherwise a picker window asks for the target file. The method returns
        /// empty bytes when the window was not confirmed, or when a conflict was declined.
        /// </summary>
        protected virtual byte[] GetEntityFileLinkByRobotBody(IRobotProxy robotProxy, RobotBody rb, out bool isFileLink)
        {
            isFileLink = false;
            isFileLink = rb.IsEntityFileLink;
            byte[] buff = new byte[] { };
            if (!isFileLink)
            {
                buff = this.GetRobotBodyObjectByRobotBody(robotProxy, rb) as byte[];
                return buff;
            }
            else
            {
                string rn = rb.Name;
                string rp = rb.Path;
                string fullName = Path.Combine(rp, rn);
                // 0 Check the relative file path exists.
                if (File.Exists(fullName))
                {//Check whether the relative path exists.
                    return File.ReadAllBytes(fullName);
                }
                // 1 The window pops up
                Dictionary<string, string> resultP = TargetFilePopWindowHelper.TargetEntityFilePopWindow(rn);
                string targetEntityFileName = resultP["TargetEntityFileName"];
                string targetEntityFilePath = resultP["TargetEntityFilePath"];
                // 2 exists returned target file
                bool IsTargetEntityFileSame = Boolean.Parse(resultP["IsTargetEntityFileSame"]);
                // 3 the window pops up operation is OK
                bool IsTargetEntityWindowPop = Boolean.Parse(resultP["IsTargetEntityWindowPop"]);
                // 4 has a conflict, window pop user operation
                bool IsMessageBoxYes = Boolean.Parse(resultP["IsMessageBoxYes"]);
                if (!IsTargetEntityWindowPop)
                {
                    return new byte[] { };
                }
                else if (IsTargetEntityFileSame)
                {
                    fullName = Path.Combine(targetEntityFilePath, targetEntityFileName);
                    return File.ReadAllBytes(fullName);
                }
                else if (IsMessageBoxYes)
                {//Check whether the conflict
                    //overwrite as a target file
                    fullName = Path.Combine(targetEntityFilePath, targetEntityFileName);
                    return File.ReadAllBytes(fullName);
                }
                else return new byte[] { };
            }
        }
        /// <summary>
        /// Bytes from the input manifest take priority. Only when it supplies none does an
        /// entity-type robot resolve its file link, and any other robot read its body from the
        /// proxy. Returns false and writes nothing when no bytes were found.
        /// </summary>
        protected virtual bool WriterBodiesFileToRobotCache(string fullFileName, IRobotProxy robotProxy, RobotBody rb, params object[] assistantParam)
        {
            bool isfile = false;
            byte[] buff = new byte[] { };
            bool isXml = false;
            buff = this.GetBodiesFileFromInputXml(fullFileName, robotProxy, rb, out isXml, assistantParam);
            if (!isXml)
            {
                if (robotProxy.GetRobotType() == "EntityType")
                {
                    buff = this.GetEntityFileLinkByRobotBody(robotProxy, rb, out isfile);
                }
                else
                {
                    buff = this.GetRobotBodyObjectByRobotBody(robotProxy, rb) as byte[];
                }
            }
            // The body lookup can return null; a body that is not a byte array writes nothing.
            if (buff == null || buff.Length == 0) return false;
            // WriteAllBytes replaces any existing file at this path.
            File.WriteAllBytes(fullFileName, buff);
            return true;
        }
        /// <summary>
        /// WriteRobotFileItem
        /// </summary>
        protected virtual void WriteRobotFileItem(string fullFileName, IRobotProxy robotProxy, RobotBody rb, params object[] assistantParam)
        {
            // assistantParam must hold the robot instance ID at index 0 and the workflow ID at
            // index 1, both GUID strings; fewer items or other text throw. The method records
            // nothing when the context cache holds no output manifest.
            string robotInstanceId = assistantParam[0].ToString();
            string wfId = assistantParam[1].ToString();
            string robotOutputXmlId = String.Format("{0}{1}", WelvarixConstWord.RobotOutputFileXml, wfId);
            string robotInputXmlId = String.Format("{0}{1}", WelvarixConstWord.RobotInputFileXml, wfId);
            object robotOutputObj = WelvarixContextManager.GetContext().GetCurrentCache(robotOutputXmlId);
            object robotInputObj = WelvarixContextManager.GetContext().GetCurrentCache(robotInputXmlId);
            byte[] buff = new byte[] { };
            if (robotOutputObj == null) return;
            RobotOutputFileManifest robotXml = (RobotOutputFileManifest)robotOutputObj;
            RobotInputFileManifest robotInputFileManifest = null;
            if (robotInputObj != null)
            {
                robotInputFileManifest = (RobotInputFileManifest)robotInputObj;
            }
            List<RobotRunInfoItem> rris = robotXml.RobotRunInfos;
            // Run info is matched by workflow ID. A new entry is appended to the manifest only
            // after its file is recorded, so a failed copy leaves the manifest unchanged.
            RobotRunInfoItem rri = rris.Find(p => p.RobotWfID.ToString() == wfId);
            bool isAdd = false;
            if (rri == null)
            {
                rri = new RobotRunInfoItem();
                rri.RobotDesignID = robotProxy.GetRobotID();
                rri.RobotInstanceID = Guid.Parse(robotInstanceId);
                rri.RobotWfID = Guid.Parse(wfId);
                isAdd = true;
            }
            string path = Path.GetDirectoryName(fullFileName);
            string name = Path.GetFileName(fullFileName);

            RobotFileItem rfi = new RobotFileItem();
            rfi.FileRobotDesignID = robotProxy.GetRobotID();
            rfi.FileRobotInstanceID = Guid.Parse(robotInstanceId);
            rfi.FileDirection = FileDirection.Output;
            if (robotInputFileManifest != null)
            {
                // A non-empty output path from the input manifest replaces the directory of the
                // written file.
                if (!String.IsNullOrEmpty(robotInputFileManifest.RobotExecuteInfo.RobotExecuteOutPath))
                {
                    path = robotInputFileManifest.RobotExecuteInfo.RobotExecuteOutPath;
                }
            }
            rfi.FilePath = path;
            rfi.FileName = name;
            if (rb != null)
            {
                // The body's own name replaces the written file's name when the two differ.
                if (rb.Name != name)
                {
                    rfi.FileName = rb.Name;
                }
            }
            string fullName = System.IO.Path.Combine(rfi.FilePath, rfi.FileName);
            // A file that is already in place is recorded without copying it onto itself.
            if (!string.Equals(Path.GetFullPath(fullName), Path.GetFullPath(fullFileName), StringComparison.OrdinalIgnoreCase))
                File.Copy(fullFileName, fullName, true);
            // The same file recorded twice gives two entries, because nothing here checks for
            // duplicates.
            rri.RobotFiles.Add(rfi);
            if (isAdd)
            {
                robotXml.RobotRunInfos.Add(rri);
            }
            // The changed manifest is stored again under the same cache ID, so later calls and
            // readers see the added file.
            WelvarixContextManager.GetContext().AddCurrentCache(robotOutputXmlId, robotXml);
        }
        /// <summary>
        /// isXml is set to true only when bytes came from the input manifest, either from its input
        /// folder or from a file listed for this robot design. Otherwise empty bytes are returned
        /// and isXml stays false. When no input manifest is cached, empty bytes are returned at
        /// once.
        /// </summary>
        protected virtual byte[] GetBodiesFileFromInputXml(string fullFileName, IRobotProxy robotProxy, RobotBody rb, out bool isXml, params object[] assistantParam)
        {
            isXml = false;
            string robotInstanceId = assistantParam[0].ToString();
            string wfId = assistantParam[1].ToString();
            string robotInputXmlId = String.Format("{0}{1}", WelvarixConstWord.RobotInputFileXml, wfId);
            object robotInputObj = WelvarixContextManager.GetContext().GetCurrentCache(robotInputXmlId);
            byte[] buff = new byte[] { };
            if (robotInputObj == null) return buff;
            RobotInputFileManifest robotInputFileManifest = (RobotInputFileManifest)robotInputObj;
            string getBodyPath = robotInputFileManifest.RobotExecuteInfo.RobotExecuteInputPath;
            // RobotRunInfos may be null; it is checked below before rri is used.
            RobotRunInfoItem rri = robotInputFileManifest.RobotRunInfos == null ? null
                : robotInputFileManifest.RobotRunInfos.Find(p => p.RobotDesignID == robotProxy.GetRobotID());
            if (String.IsNullOrEmpty(getBodyPath))
            {
                if (robotInputFileManifest.RobotRunInfos == null || robotInputFileManifest.RobotRunInfos.Count == 0)
                {
                    return buff;
                }
                else if(rri==null)return buff;
            }
            else
            {
                // Only the top level of the input folder is searched. A folder that does not exist
                // makes GetFiles throw.
                var files = Directory.GetFiles(getBodyPath);
                if (files != null && files.Length > 0)
                {
                    foreach (var item in files)
                    {
                        string filename = Path.GetFileName(item);
                        // The name comparison is exact and case-sensitive, so "Data.xml" does not
                        // match "data.xml".
                        if (filename == rb.Name)
                        {
                            isXml = true;
                            buff = File.ReadAllBytes(item);
                            return buff;
                        }
                    }
                }
            }
            if (robotInputFileManifest.RobotRunInfos == null || robotInputFileManifest.RobotRunInfos.Count == 0)
            {
                return buff;
            }
            else if (rri == null) return buff;
            // Only files recorded for this robot design with exactly the body's name are used. A
            // listed file that no longer exists on disk returns empty bytes at once, without
            // checking later entries.
            foreach (var item in rri.RobotFiles)
            {
                if (item.FileRobotDesignID == robotProxy.GetRobotID())
                {
                    if (item.FileName == rb.Name)
                    {
                        string fn = Path.Combine(item.FilePath, item.FileName);
                        if (!File.Exists(fn))
                        {
                            return buff;
                        }
                        isXml = true;
                        buff = File.ReadAllBytes(fn);
                        return buff;
                    }
                }
            }
            return buff;
        }
    }
}
