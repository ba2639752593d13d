namespace Welvarix.ToolBase.OpenGUI.Core
{
    /// <summary>
    /// What a form-designer toolbox item stands for; ControllerNodeInfo holds its GUIControlNode.
    /// </summary>
    public class OpenGuiToolBoxItemData
    {
        public string GroupHeader { get; set; }

        public GuiControlCategory GuiControlFilter { get; set; }

        public object ControllerNodeInfo { get; set; }
    }

    public enum GuiControlCategory
    {
        StandardControl,
        ExtendControl
    }
}
