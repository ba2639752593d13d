/*
 * Serves as a base for entity drivers. It adds a logged wrapper around location-parameter parsing
 * and a helper that reads an IsFileLink flag from an assistant argument dictionary. Subclasses
 * override InternalGetLocationParameters. GetLocationParameters sets the inherited log fields,
 * calls that method and writes a run log; if an exception occurs, it writes an exception log
 * instead and returns an empty Parameters.
 */
using System;
using System.Collections.Generic;

namespace Welvarix.BizBase.Driver
{
    using dicformitem = System.Collections.Generic.Dictionary<string, object>;
    using Welvarix.BizBase.Simulation;
    using Welvarix.FrameBase.Core;
    using Welvarix.FrameBase.Service;
    using Welvarix.FrameBase.Utility;
    using Welvarix.FrameBase.Utility.Generic;
    using FrameBase.Logging;

    /// <summary>
    /// 定义一个抽象类，继承BaseBizDriver,实现IBizEntityDriver
    /// </summary>
    public abstract class BaseBizEntityDriver : BaseBizDriver, IBizEntityDriver
    {
        protected bool isLocation = false;

        public BaseBizEntityDriver()
        {
        }

        public BaseBizEntityDriver(string robotType): base(robotType)
        {

        }

        #region IBizEntityDriver 成员

        /// <summary>
        /// 实体机解析参数接口
        /// </summary>
        /// <param name="entityFileName">实体文件名</param>
        /// <returns>返回更新后的实体参数</returns>
        public virtual FrameBase.Service.Parameters GetLocationParameters(string entityFileName)
        {
            // This is initialized up front so the method returns an empty Parameters when the
            // inner call throws, because the exception is logged and not rethrown.
            Parameters p = new Parameters();
            this.logType = "RunLogInfo";
            this.logInfo = "GetLocationParameters()";
            // runlog is an instance field that the catch block reuses, overwriting its two slots
            // in place before logging again.
            this.runlog = new object[] { logType, logInfo };

            try 
            { 
                this.SetAfterLogInfoParams(this.runlog);

                p = InternalGetLocationParameters(entityFileName);

                this.BizDriverInfoWrite(this, "GetLocationParameters()", this.GetAfterLogInfoParams());
            }
            catch (Exception ee)
            {
                this.logType = "RunExceptionLogInfo";
                // Records the method name, a Catch: marker and the stack trace under the exception
                // log type.
                this.logInfo = string.Format("BaseBizEntityDriver:{0}:{1}:{2}", "GetLocationParameters()", "Catch:", ee.StackTrace, ee.Message);
                this.runlog[0] = logType;
                this.runlog[1] = logInfo;
                this.SetAfterLogInfoParams(this.runlog);

                this.BizDriverInfoWrite(this, "GetLocationParameters()", this.GetAfterLogInfoParams());
            }

            return p;
        }

        /// <summary>
        /// 实体机解析参数接口
        /// </summary>
        /// <param name="entityFileName">实体文件名</param>
        /// <returns>返回更新后的实体参数</returns>
        protected virtual FrameBase.Service.Parameters InternalGetLocationParameters(string entityFileName)
        {
            // The default returns empty parameters, and subclasses supply the actual parsing.
            return new Parameters();
        }

        /// <summary>
        /// Expects objects[0] to be a Dictionary&lt;string, object&gt;; any other type there, or a
        /// non-bool IsFileLink value, makes the cast throw InvalidCastException. It returns false
        /// for an empty array, an empty dictionary or a missing key, so only an explicit true
        /// yields true.
        /// </summary>
        protected virtual bool GetIsFileLink(object[] objects)
        {
            bool isFileLink = false;
            dicformitem parameters = new dicformitem();
            if (objects.Length > 0)
            {
                parameters = (dicformitem)objects[0];
                if (parameters.Count > 0 )
                { 
                    if (parameters.ContainsKey("IsFileLink"))
                    {
                        isFileLink = (bool)parameters["IsFileLink"];
                    }
                    else
                    {
                        isFileLink = false;
                    }
                }
                else
                {
                    isFileLink = false;
                }
            }
            else
            {
                isFileLink = false;
            }
           
            return isFileLink;
        }


        #endregion
    }
}
