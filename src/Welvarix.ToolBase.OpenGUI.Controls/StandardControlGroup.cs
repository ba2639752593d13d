/*
 * Builds the standard-controls toolbox group from the StandardControl node of the toolbox config
 * file. It keeps only controls whose names are keys in the dictionary from
 * WelvarixConfigManager.GetStandardControlNameList. Each kept control becomes a GuiToolBoxItem
 * with a localized caption, palette data tagged StandardControl, and a CreateComponentTool for its
 * type, and it is registered as a copy drag source. Hovering over an item makes its tool the
 * current tool of the open document.
 */
using System;
using System.Collections.Generic;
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
    /// <summary>
    /// Standard Controls
    /// </summary>
    public class StandardControlGroup : ToolBoxGroup
    {
        /// <summary>
        /// Initialized before the constructor body runs, so the config path is resolved before
        /// Initialize uses the helper.
        /// </summary>
        GuiToolboxControlRegisterHelper helper = new GuiToolboxControlRegisterHelper(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Config\OpenGuiToolboxControl.config"));
        public StandardControlGroup()
        {
            Initialize();
        }

        private void Initialize()
        {
            // Looks up the group's controls by the key StandardControl.
            AssemblyGUINode node = helper.AssemblyNodes["StandardControl"];
            string AssemblyName = "Welvarix.ToolBase.OpenGUI.Controls";
            //Pick up the heder word on the culture to and reset off a toolbar group
            this.Header = WelvarixLanguageHelper.GetCurrentLanguageValue(AssemblyName
                , "StandardControl");
            // Only the keys act as an allow list; the values are not read here. A control in the
            // config but missing from the dictionary is never shown, and a dictionary key with no
            // config node adds nothing.
            Dictionary<string, string> keyValues = WelvarixConfigManager.GetStandardControlNameList();
            foreach (GUIControlNode item in node.Controls)
            {
                if (!keyValues.ContainsKey(item.Name))
                {
                    continue;
                }
                OpenGuiToolBoxItemData openGuiToolBoxItemData = new OpenGuiToolBoxItemData();
                openGuiToolBoxItemData.GroupHeader = this.Header.ToString();
                openGuiToolBoxItemData.GuiControlFilter = GuiControlCategory.StandardControl;
                openGuiToolBoxItemData.ControllerNodeInfo = item;

                // The same tool instance goes to both the item property and the drag registration.
                CreateComponentTool createComponentTool = new CreateComponentTool(item.Type);
                GuiToolBoxItem tbi = new GuiToolBoxItem();
                tbi.Content = WelvarixLanguageHelper.GetCurrentLanguageValue(AssemblyName, item.Name);
                tbi.CreateComponentTool = createComponentTool;
                tbi.OpenGuiToolBoxItemData = openGuiToolBoxItemData;

                // The current tool is reassigned on every mouse move over the item.
                tbi.MouseMove += new MouseEventHandler(tbi_MouseMove);
                DragDropHelper.EnableDragDrop(tbi, createComponentTool
                    , new DragEffects() { Normal = DragDropEffects.Copy });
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

        /// <summary>
        /// Forwards a button press to the same selection logic.
        /// </summary>
        void tbi_MouseDown(object sender, MouseButtonEventArgs e)
        {
            tbi_MouseLeftButtonDown(sender, e);
        }

        /// <summary>
        /// Does nothing unless the sender is a GuiToolBoxItem and a document is open.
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
