/*
 * Hosts a logic toolbox as the pad's control; double-clicking an item drops its data onto the
 * control view canvas, but only while the active view is the logic editor.
 */
using Welvarix.OpenTools.Gui;
using Welvarix.Controls;
using System.Windows;

namespace Welvarix.OpenLogic.LogicToolPad
{
    public class OpenLogicToolPad : AbstractPadContent
    {
        Welvarix.ToolBase.OpenLogic.Core.OpenLogicToolbox tool = new Welvarix.ToolBase.OpenLogic.Core.OpenLogicToolbox();
        public OpenLogicToolPad()
        {
		    // Static setting, so it is shared by every toolbox instance and re-read from
		    // configuration each time a pad is constructed.
		    Welvarix.ToolBase.OpenLogic.Core.OpenLogicToolbox.IsEnableMSOffice = Welvarix.BizBase.Driver.ConfigManager.GetIsEnableMSOffice();
            tool.ItemDoubleClick += tool_ItemDoubleClick;
        }

        public override object Control
        {
            get { return tool; }
        }

        void tool_ItemDoubleClick(object sender, ToolBoxEventArgs e)
        {
            object control = Welvarix.OpenTools.Gui.WorkbenchSingleton.Workbench.ActiveViewContent.Control;
            // Exact type comparison: subclasses of OpenLogicCore do not match, so their views
            // ignore double-clicks.
            if (control.GetType() == typeof(Welvarix.ToolBase.OpenLogic.Core.OpenLogicCore))
            {
                        Welvarix.Controls.ToolBoxItem item = e.Source as Welvarix.Controls.ToolBoxItem;
                        Welvarix.ToolBase.OpenLogic.SDK.ControlViewHelper.ControlView.ControlViewCanvas.DropObject(item.Data);
            }
        }
    }

}
