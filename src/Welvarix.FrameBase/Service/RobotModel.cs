/*
 * The shapes passed between a workflow and its robot drivers. IRobotProxy describes a robot
 * package, and RobotMappingsArgument loads one step's mappings from the cache and filters them by
 * type and target key. WelvarixPassArgument bundles the proxy, mappings, inputs and expression
 * mappings for a run. Expression resolves its text through one shared Evaluator, or as a number or
 * text when none is set. The file manifests list each step's input and output files by design and
 * instance ID. Most of the classes are marked [Serializable] so they can be stored or passed
 * whole.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using Welvarix.FrameBase.Utility;

namespace Welvarix.FrameBase.Service
{
    /// <summary>
    /// A robot package: its description, parameters (JSON of Parameters), bodies, forms, data and
    /// resources. The *Architecture getters return JSON lists of the package items.
    /// </summary>
    public interface IRobotProxy
    {
        string RobotContentFolder { get; }
        string GetRobotName();
        /// <summary>PNG bytes, never null.</summary>
        object GetIcon();
        string GetRobotDescription();
        string GetRobotActivityType();
        string GetLogic();
        string GetParameters();
        object GetParameter(string key);
        Guid GetRobotID();
        Guid GetRobotInstanceID();
        string GetRobotType();
        string GetRobotTargetHost();
        string GetDataArchitecture();
        object GetData(Guid dataID);
        string GetBodiesArchitecture();
        object GetBody(Guid bodyID);
        string GetFormsArchitecture();
        object GetForm(Guid formID);
    }

    [Serializable]
    public class RobotBody : WelvarixBaseObject
    {
        public string Path { get; set; }
        public string Description { get; set; }
        public bool IsEntityFileLink { get; set; }
    }

    [Serializable]
    public class RobotBodies : WelvarixBaseCollection<RobotBody>
    {
    }

    [Serializable]
    public class RobotForm : WelvarixBaseObject
    {
    }

    [Serializable]
    public class RobotForms : WelvarixBaseCollection<RobotForm>
    {
    }

    [Serializable]
    public class RobotDataItem : WelvarixBaseObject
    {
    }

    [Serializable]
    public class RobotData : WelvarixBaseCollection<RobotDataItem>
    {
    }

    [Serializable]
    public class RobotResource : WelvarixBaseObject
    {
        public string Path { get; set; }
        public string Type { get; set; }
    }

    [Serializable]
    public class RobotResources : WelvarixBaseCollection<RobotResource>
    {
    }

    public enum RobotMappingType
    {
        /// <summary>
        /// A new RobotMapping has MappingType ParamsPath, because enum fields start at their zero
        /// value.
        /// </summary>
        ParamsPath = 0,
        RobotStateForm
    }

    [Serializable]
    public class RobotMapping : WelvarixBaseObject
    {
        public string MappingFromKey { get; set; }
        public object MappingFromValue { get; set; }
        public string MappingToKey { get; set; }
        public object MappingToValue { get; set; }
        public RobotMappingType MappingType { get; set; }
    }

    [Serializable]
    public class RobotMappings : WelvarixBaseCollection<RobotMapping>
    {
    }

    public interface IRobotMappings
    {
        string RobotMappingParentKey { get; set; }
        string WfInstamnceID { get; set; }
        RobotMappings RobotMappings { get; set; }
        RobotMappings GetRobotMappingsByMappType(RobotMappingType mappingType);
        RobotMappings GetRobotMappingsByMappType(RobotMappingType mappingType, string parentKey, bool flag);
    }

    /// <summary>
    /// The mappings of one robot step in one workflow instance.
    /// </summary>
    public class RobotMappingsArgument : IRobotMappings
    {
        /// <summary>
        /// Both keys start null, and the mapping list starts empty.
        /// </summary>
        public RobotMappingsArgument()
        {
            RobotMappings = new RobotMappings();
        }

        /// <summary>
        /// The mappings cached for the step under RobotInstanceID + RobotMappings + workflow id + step
        /// instance id (in lower case), or none.
        /// </summary>
        public RobotMappingsArgument(string workflowId, Guid instanceId)
        {
            // workflowId must not be null, because it is lower-cased for the cache key.
            WfInstamnceID = workflowId;
            RobotMappingParentKey = instanceId.ToString();
            // The key joins two constant prefixes, the lower-cased workflow id, and the step's
            // Guid as lowercase hyphenated text. A cache miss gives an empty collection, so
            // RobotMappings is never null after this constructor.
            RobotMappings = WelvarixMemcached.GetValue<RobotMappings>(WelvarixConstWord.RobotInstanceID + WelvarixConstWord.RobotMappings
                + workflowId.ToLower() + RobotMappingParentKey) ?? new RobotMappings();
        }

        public string RobotMappingParentKey { get; set; }
        public string WfInstamnceID { get; set; }
        public RobotMappings RobotMappings { get; set; }

        public RobotMappings GetRobotMappingsByMappType(RobotMappingType mappingType)
        {
            RobotMappings result = new RobotMappings();
            // A new collection is returned on every call, empty when nothing matches or when
            // RobotMappings was set to null.
            if (RobotMappings != null) result.AddRange(RobotMappings.FindAll(m => m.MappingType == mappingType));
            return result;
        }

        /// <summary>
        /// Also keeps only the mappings that lead to parentKey (ignoring case).
        /// </summary>
        public RobotMappings GetRobotMappingsByMappType(RobotMappingType mappingType, string parentKey, bool flag)
        {
            RobotMappings result = new RobotMappings();
            // The comparison is ordinal and ignores case; a null parentKey matches only mappings
            // whose MappingToKey is null.
            result.AddRange(GetRobotMappingsByMappType(mappingType).FindAll(m => string.Equals(m.MappingToKey, parentKey, StringComparison.OrdinalIgnoreCase)));
            return result;
        }
    }

    public enum RobotRunState
    {
        /// <summary>
        /// OK is the zero value, so a new WelvarixRobotRunState starts with RobotRunState OK.
        /// </summary>
        OK,
        ERROR
    }

    public class WelvarixRobotRunState
    {
        public RobotRunState RobotRunState { get; set; }
        public string RobotRunException { get; set; }
    }

    public enum RobotExecuteMode
    {
        /// <summary>
        /// ExecuteFail is the zero value, so it is what an unset mode holds.
        /// </summary>
        ExecuteFail,
        Normal,
        Interactive,
        Cancel,
        Assistant,
        AssistantCancel
    }

    /// <summary>
    /// What a driver's Run receives: the robot, its mappings, inputs and expression mappings.
    /// </summary>
    public class WelvarixPassArgument
    {
        public WelvarixRobotRunState RobotRunStateArgument { get; set; }
        public IRobotProxy RobotProxy { get; set; }
        public IRobotMappings Mappings { get; set; }
        public Parameters Inputs { get; set; }
        public ExpressionMappingCollection ExpressionMappings { get; set; }
    }

    /// <summary>
    /// A named expression. GetValue uses Evaluator (a host plugs a script evaluator); without one
    /// it gives the number the text holds, else the text.
    /// </summary>
    [Serializable]
    public class Expression
    {
        /// <summary>
        /// This is static: one evaluator serves every Expression in the process, and setting it
        /// changes every GetValue. Its result is returned as is, even null.
        /// </summary>
        public static Func<string, object> Evaluator { get; set; }

        public string Name { get; set; }
        public string Text { get; set; }

        public object GetValue()
        {
            if (Evaluator != null) return Evaluator(Text);
            double number;
            // Without an evaluator, "3.5" gives 3.5 and "1e3" gives 1000.0, while "x+1" returns
            // its text; a null Text fails TryParse and returns null.
            if (double.TryParse(Text, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) return number;
            return Text;
        }
    }

    public class ExpressionCollection : ObservableCollection<Expression>
    {
    }

    [Serializable]
    public class ExpressionMapping
    {
        public string Name { get; set; }
        public Guid ParameterID { get; set; }
        public Expression Expression { get; set; }
    }

    [Serializable]
    public class ExpressionMappingCollection : List<ExpressionMapping>
    {
        public ExpressionMapping GetMapping(Guid parameterId)
        {
            // Gives the first mapping with this parameter ID, or null when none has it.
            return Find(m => m.ParameterID == parameterId);
        }
    }

    /// <summary>
    /// Parameter values set for one robot instance (ID) of a workflow.
    /// </summary>
    [Serializable]
    public class DynamicProperties : WelvarixBaseObject
    {
        public DynamicProperties()
        {
            // A new instance starts with an empty Parameters; the public setter can replace it,
            // including with null.
            ParametersProperties = new Parameters();
        }

        public Parameters ParametersProperties { get; set; }
    }

    [Serializable]
    public class DynamicPropertiesCollection : WelvarixBaseCollection<DynamicProperties>
    {
    }

    public enum FileDirection
    {
        Input,
        Output
    }

    [Serializable]
    public class RobotFileItem
    {
        public Guid FileRobotDesignID { get; set; }
        public Guid FileRobotInstanceID { get; set; }
        public FileDirection FileDirection { get; set; }
        public string FilePath { get; set; }
        public string FileName { get; set; }
    }

    [Serializable]
    public class RobotRunInfoItem
    {
        public RobotRunInfoItem()
        {
            // A new item starts with an empty file list.
            RobotFiles = new List<RobotFileItem>();
        }

        public Guid RobotDesignID { get; set; }
        public Guid RobotInstanceID { get; set; }
        public Guid RobotWfID { get; set; }
        public List<RobotFileItem> RobotFiles { get; set; }
    }

    [Serializable]
    public class RobotExecuteInfo
    {
        public string RobotExecuteInputPath { get; set; }
        public string RobotExecuteOutPath { get; set; }
    }

    /// <summary>
    /// Files the robot steps of a workflow run wrote.
    /// </summary>
    [Serializable]
    public class RobotOutputFileManifest
    {
        public RobotOutputFileManifest()
        {
            RobotRunInfos = new List<RobotRunInfoItem>();
        }

        public List<RobotRunInfoItem> RobotRunInfos { get; set; }
    }

    /// <summary>
    /// Files handed to the robot steps of a workflow run, and where they read and write.
    /// </summary>
    [Serializable]
    public class RobotInputFileManifest
    {
        public RobotInputFileManifest()
        {
            // A new manifest starts with an empty execute info and an empty run list.
            RobotExecuteInfo = new RobotExecuteInfo();
            RobotRunInfos = new List<RobotRunInfoItem>();
        }

        public RobotExecuteInfo RobotExecuteInfo { get; set; }
        public List<RobotRunInfoItem> RobotRunInfos { get; set; }
    }
}
