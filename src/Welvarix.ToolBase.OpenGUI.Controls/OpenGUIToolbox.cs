/*
 * The designer's toolbox. Its constructor adds a freshly built standard-controls group and then an
 * extension-controls group from ToolboxHelper, so each toolbox instance builds its own groups and
 * items.
 */
using System.Windows;
using System.Windows.Media.Media3D;
using System.Windows.Controls;
using Welvarix.Controls;
using Welvarix.Controls.ResourcesLanguage;
using Welvarix.ToolBase.OpenGUI.ControlsSDK;
using Welvarix.ToolBase.OpenGUI.Core;
using System.Resources;
using System.CodeDom;
using System.ComponentModel.Design;
using Welvarix.ToolBase.OpenGUI.WpfDesign.Designer.Services;
using Welvarix.ToolBase.OpenGUI.WpfDesign.AddIn;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using Welvarix.FrameBase.Utility;
namespace Welvarix.ToolBase.OpenGUI.Controls{
public class OpenGUIToolbox : ToolBox
{
    /// <summary>
    ///Toolbox
    /// </summary>
        public OpenGUIToolbox()
        {
            this.Items.Add(ToolboxHelper.GenerateStandardControlGroup());
            this.Items.Add(ToolboxHelper.GenerateExtensionControlGroup());
        }
    }
}
