/*
 * Gives robot parsers a shared base: subclasses implement the parsing, data-file writing and
 * execution entry points, and protected helpers read the proxy's JSON architecture descriptions
 * for data, bodies, forms and resources. The helpers deserialize these descriptions with Json.NET
 * and pick an entry by index or by type. They then pass the entry's ID back to the proxy to fetch
 * the stored object. No description is cached, so every lookup calls the proxy's architecture
 * getter and deserializes again. The class also builds working folder paths under the proxy's
 * content folder.
 */
using System;
using Newtonsoft.Json;
using Welvarix.FrameBase.Core;
using Welvarix.FrameBase.Service;
using Welvarix.FrameBase.Exception;
using Welvarix.FrameBase.Utility.Generic;
using System.IO;
using Welvarix.FrameBase.Utility;

namespace Welvarix.BizBase.Driver
{
    public abstract class AbstractRobotParser : IRobotParser
    {
        public abstract Parameters RobotParser(IRobotProxy robotProxy, IRobotMappings robotMappings, Parameters parameters, out RobotExecuteMode robotExecuteMode, params object[] assistantParams);

        public abstract Parameters RobotParser(WelvarixPassArgument fpa, out RobotExecuteMode robotExecuteMode, params object[] assistantParams);
        
        public abstract bool WriteRobotDataFile(IRobotProxy robotProxy, Parameters parameters, params object[] assistantParams);

        public abstract object Execute(IRobotProxy robotProxy, IBizDriver bizDriver, Parameters parameters, params object[] assistantParam);

        /// <summary>
        /// Joins the proxy's content folder with the suffix and appends a backslash, so callers can
        /// concatenate file names directly; a content folder C:\R with suffix Bodies gives
        /// C:\R\Bodies\.
        /// </summary>
        protected virtual string CurrentWorkDir(IRobotProxy robotProxy, string strSuffix)
        {
            string bodyFolder =  Path.Combine(robotProxy.RobotContentFolder, strSuffix);
            return bodyFolder + "\\";
        }

        protected virtual string CurrentWorkOutputDir(IRobotProxy robotProxy, string wfid)
        {
            // Output goes one level below the Bodies folder, in a subfolder named after wfid, so
            // C:\R with wfid W1 yields C:\R\Bodies\W1\; the folder is created before the path is
            // returned.
            string bodyFolder = CurrentWorkDir(robotProxy,"Bodies");
            string descFolder = Path.Combine(bodyFolder,wfid);//如果处理的都是物料body,那么输出文件夹加一层，便于登录文件的归档管理
            Compass.CreateFileFolder(descFolder,false);
            return descFolder + "\\";
        }

        /// <summary>
        /// This is the generic Json.NET deserialization shared by the architecture getters below,
        /// and malformed JSON surfaces as Json.NET's exception.
        /// </summary>
        protected virtual T GetRobotJosonsByRobotProxy<T>(string robotJoson)
        {
            return JsonConvert.DeserializeObject<T>(robotJoson);
        }

        protected virtual RobotData GetRobotDataByRobotProxy(IRobotProxy robotProxy)
        {
            string dataJoson = robotProxy.GetDataArchitecture();

            return this.GetRobotJosonsByRobotProxy<RobotData>(dataJoson);
        }

        /// <summary>
        /// Index lookup that returns default(T), which is null for these reference types, when the
        /// list is null, empty or too short. With Count 3, index 2 returns the last item, while
        /// index 3 fails the Count - 1 &lt; index test and returns null.
        /// </summary>
        protected virtual T GetRobotJosonByRobotProxy<T>(WelvarixBaseCollection<T> listT, IRobotProxy robotProxy,int index)
            where T: WelvarixBaseObject
        {
            if (listT == null) return default(T);
            if (listT.Count == 0 || listT.Count - 1 < index)
            {
                //如果大于等于列表，表示没有对应的值
                return default(T);
            }
            return listT[index];
        }

        protected virtual RobotDataItem GetRobotDataItemByRobotProxy(IRobotProxy robotProxy, int index)
        {
            RobotData rd = GetRobotDataByRobotProxy(robotProxy);

            return this.GetRobotJosonByRobotProxy<RobotDataItem>(rd, robotProxy, index);
        }

        protected virtual object GetRobotDataItemBytesByRobotProxy(IRobotProxy robotProxy, int index)
        {
            RobotDataItem rdt = GetRobotDataItemByRobotProxy(robotProxy,index);
            // When no item exists at the index, a freshly generated Guid is passed instead, so the
            // proxy receives an ID that no listed item carries rather than null.
            Guid guid = rdt == null ? Guid.NewGuid() : rdt.ID;
            return robotProxy.GetData(guid);
        }

        protected virtual RobotBodies GetRobotBodiesByRobotProxy(IRobotProxy robotProxy)
        {
            string bodysJoson = robotProxy.GetBodiesArchitecture();

            return this.GetRobotJosonsByRobotProxy<RobotBodies>(bodysJoson);
        }

        protected virtual RobotBody GetRobotBodyByRobotProxy(IRobotProxy robotProxy, int index)
        {
            RobotBodies rb = GetRobotBodiesByRobotProxy(robotProxy);

            return this.GetRobotJosonByRobotProxy<RobotBody>(rb, robotProxy, index);
        }

        protected virtual object GetRobotBodyObjectByRobotProxy(IRobotProxy robotProxy, int index)
        {
            RobotBody rb = GetRobotBodyByRobotProxy(robotProxy, index);
            Guid guid = rb == null ? Guid.NewGuid() : rb.ID;
            return robotProxy.GetBody(guid);
        }

        protected virtual object GetRobotBodyObjectByRobotBody(IRobotProxy robotProxy, RobotBody rb)
        {
            Guid guid = rb == null ? Guid.NewGuid() : rb.ID;
            return robotProxy.GetBody(guid);
        }

        protected virtual RobotForms GetRobotFormsByRobotProxy(IRobotProxy robotProxy)
        {
            string formsJoson = robotProxy.GetFormsArchitecture();

            return this.GetRobotJosonsByRobotProxy<RobotForms>(formsJoson);
        }

        protected virtual RobotForm GetRobotFormByRobotProxy(IRobotProxy robotProxy, int index)
        {
            RobotForms rf = GetRobotFormsByRobotProxy(robotProxy);

            return this.GetRobotJosonByRobotProxy<RobotForm>(rf, robotProxy, index);
        }

        protected virtual object GetRobotFormObjectByRobotProxy(IRobotProxy robotProxy, int index)
        {
            RobotForm rf = GetRobotFormByRobotProxy(robotProxy, index);
            // Delegates to the RobotForm overload so that index lookups and direct form lookups
            // share the same Guid fallback.
            return GetRobotFormObjectByRobotProxy(robotProxy,rf);
        }

        protected virtual object GetRobotFormObjectByRobotProxy(IRobotProxy robotProxy, RobotForm rb)
        {
            Guid guid = rb == null ? Guid.NewGuid() : rb.ID;
            return robotProxy.GetForm(guid);
        }

        protected virtual RobotResource GetRobotResourceByRobotProxy(IRobotProxy robotProxy, int index)
        {
            RobotResources rs = GetRobotResourcesByRobotProxy(robotProxy); 
           return   this.GetRobotJosonByRobotProxy<RobotResource>(rs, robotProxy, index);
        }

        protected virtual RobotResources GetRobotResourcesByRobotProxy(IRobotProxy robotProxy)
        {
            string dataJoson = robotProxy.GetDataArchitecture();

            return this.GetRobotJosonsByRobotProxy<RobotResources>(dataJoson);
        }

        protected virtual RobotResource GetRobotResourceByRobotProxy(IRobotProxy robotProxy, string rtype)
        {
            RobotResources rs = GetRobotResourcesByRobotProxy(robotProxy);

            // This is a linear scan over a freshly deserialized list. The first resource whose
            // Type equals rtype under C#'s case-sensitive ordinal string comparison wins, and null
            // means no match.
            foreach (RobotResource r in rs)
            {
                if (r.Type == rtype) return r;
            }

            return null;
        }
    }
}
