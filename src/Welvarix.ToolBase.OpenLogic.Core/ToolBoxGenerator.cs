/*
 * Builds toolbox groups for robots, controllers and Office steps through static factory methods.
 * The robot and Office groups receive a shared static GRC value, which is taken from Compass when
 * the class is first used.
 */
using Welvarix.FrameBase.Utility.Generic;
using System.Windows;
using Welvarix.Controls;
using System.Activities;
using Welvarix.FrameBase.Utility.Shell;
using Welvarix.FrameBase.Utility;
using Welvarix.FrameBase.Localization;

namespace Welvarix.ToolBase.OpenLogic.Core
{
    public class ToolBoxGenerator
    {
        #region Helper variables
        private static string _GRC;
        public static string GRC
        {
            get { return _GRC; }
            set { _GRC = value; }
        }

        private static string _ControllerCache;
        public static string ControllerCache
        {
            get { return _ControllerCache; }
            set { _ControllerCache = value; }
        }
        #endregion

        /// <summary>
        /// This runs once, before the first static member access, so GRC holds Compass.GRC until a
        /// caller assigns it through the setter.
        /// </summary>
        static ToolBoxGenerator()
        {
            GRC = Compass.GRC;
        }

        public static ToolBoxGroup GenerateRobotGroup()
        {            
            // A null or empty GRC shows an error box and returns null instead of a group, so
            // callers must handle a null result.
            if (string.IsNullOrEmpty(ToolBoxGenerator.GRC))
            {
                MessageBox.Show("Welvarix install error");
                return null;
            }

            return new RobotsGroup(GRC);
        }

        public static ToolBoxGroup GenerateControllerGroup()
        {
            return new ControllerGroup();
        }

        public static ToolBoxGroup GenerateMSOfficeGroup()
        {                        
            return new MSOfficeGroup(GRC);
        }
    }
}
