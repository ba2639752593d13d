/*
 * Builds the extension-controls toolbox group from the ExtensionControl node of the toolbox config
 * file in the application base directory. Every listed control except two excluded names becomes a
 * GuiToolBoxItem. Each item has a localized caption, palette data tagged ExtendControl, and a
 * CreateComponentTool for the control's type, and it is registered as a copy drag source. Moving
 * the mouse over an item makes its tool the current tool of the open document.
 */
using System;
using System.Windows;
using System.Windows.Media.Media3D;
using System.Windows.Controls;
using Welvarix.Controls;
using Welvarix.Controls.ResourcesLanguage;
using Welvarix.ToolBase.OpenGUI.ControlsSDK;
using System.Reflection;
using Welvarix.ToolBase.OpenGUI.Core;
using System.Resources;
using System.CodeDom;
using System.ComponentModel.Design;
using Welvarix.ToolBase.OpenGUI.WpfDesign.Designer.Services;
using Welvarix.ToolBase.OpenGUI.WpfDesign.AddIn;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Input;
using Welvarix.FrameBase.Utility;
using System.IO;

namespace Welvarix.ToolBase.OpenGUI.Controls
{
    public class ExtensionControlGroup : ToolBoxGroup
    {

        /// <summary>
        /// Field initializers run before the constructor body, so the config path is resolved
        /// before Initialize reads AssemblyNodes.
        /// </summary>
        GuiToolboxControlRegisterHelper helper = new GuiToolboxControlRegisterHelper(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Config\OpenGuiToolboxControl.config"));
        public ExtensionControlGroup()
        {
            Initialize();
        }

        private void Initialize()
        {
            AssemblyGUINode node = helper.AssemblyNodes["ExtensionControl"];
            string AssemblyName = "Welvarix.ToolBase.OpenGUI.Controls";
            //Pick up the heder word on the culture to and reset off a toolbar group
            this.Header = WelvarixLanguageHelper.GetCurrentLanguageValue(AssemblyName, "ExtensionControl");
            foreach (GUIControlNode item in node.Controls)
            {
                // These two names are skipped, so they never get a toolbox item, even though the
                // config lists them.
                if (item.Name == "EditPointThumbControl" || item.Name == "SplineDataEditor")//excluded
                {
                    continue;
                }
                OpenGuiToolBoxItemData openGuiToolBoxItemData = new OpenGuiToolBoxItemData();
                openGuiToolBoxItemData.GroupHeader = this.Header.ToString();
                openGuiToolBoxItemData.GuiControlFilter = GuiControlCategory.ExtendControl;
                openGuiToolBoxItemData.ControllerNodeInfo = item;

                // One tool instance is shared by the item property and the drag-drop registration,
                // so hovering and dragging both select the same object.
                CreateComponentTool createComponentTool = new CreateComponentTool(item.Type);
                GuiToolBoxItem tbi = new GuiToolBoxItem();
                tbi.Content = WelvarixLanguageHelper.GetCurrentLanguageValue(AssemblyName, item.Name) ;
                tbi.CreateComponentTool = createComponentTool;
                tbi.OpenGuiToolBoxItemData = openGuiToolBoxItemData;

                // This handler reassigns the current tool on every mouse move over the item, not
                // only on a click.
                tbi.MouseMove += new MouseEventHandler(tbi_MouseMove);
                DragDropHelper.EnableDragDrop(tbi, createComponentTool
                    , new DragEffects()
                    {
                        Normal = DragDropEffects.Copy
                    });

                this.Items.Add(tbi);
            }
        }

        /// <summary>
        /// Forwards to the shared selection logic.
        /// </summary>
        void tbi_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            tbi_MouseLeftButtonDown(sender, e);
        }

        void tbi_MouseDown(object sender, MouseButtonEventArgs e)
        {
            tbi_MouseLeftButtonDown(sender, e);
        }

        /// <summary>
        /// Takes the base MouseEventArgs so both the move handler and the button handler can call
        /// it. It does nothing when the sender is not a GuiToolBoxItem or when no document is open.
        /// </summary>
        void tbi_MouseLeftButtonDown(object sender, System.Windows.Input.MouseEventArgs e)
        {
            GuiToolBoxItem targetItem = sender as GuiToolBoxItem;
            if (targetItem != null)
            {
                if (Shell.Instance.CurrentDocument != null)
                    Shell.Instance.CurrentDocument.DesignContext.Services.Tool.CurrentTool = targetItem.CreateComponentTool;
            }
        }


        void tbi_Drop(object sender, DragEventArgs e)
        {
        }
    }
}
