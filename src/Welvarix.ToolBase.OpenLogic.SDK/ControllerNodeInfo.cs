using System;
using System.Collections.ObjectModel;
using System.Windows.Media;
using Welvarix.FrameBase.Service;

namespace Welvarix.ToolBase.OpenLogic.SDK
{
    /// <summary>
    /// A registered logic node: its controller class and the GUI class that shows it (Config\OpenLogic.config).
    /// </summary>
    public class ControllerNodeInfo
    {
        public ControllerNodeInfo()
        {
            IsUnregisterable = true;
            IsShowInToolbox = true;
        }

        public Guid ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string ControllerClass { get; set; }
        public string ControllerClassAssembly { get; set; }
        public string GuiClass { get; set; }
        public string GuiClassAssembly { get; set; }
        public bool IsUnregisterable { get; set; }
        public bool IsShowInToolbox { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    public class ControllerNodeInfoCollection : ObservableCollection<ControllerNodeInfo>
    {
    }

    /// <summary>
    /// The GUI of a logic node; a robot node is one with a Proxy.
    /// </summary>
    public interface IOpenLogicPresentation
    {
        OpenLogicControllerBaseActivity RelatedController { get; set; }
        IRobotProxy Proxy { get; set; }
        ControllerNodeInfo ControllerNodeInfo { get; set; }
        bool BeforeRemove();
        OpenLogicControllerBaseActivity GetWorkflow();
    }

    public enum ElementCategory
    {
        Activity,
        MSOffice,
        Controller
    }

    /// <summary>
    /// What a logic toolbox item carries to the canvas.
    /// </summary>
    public class OpenLogicToolBoxItemData
    {
        public string GroupHeader { get; set; }
        public string Title { get; set; }
        public ElementCategory ElementFilter { get; set; }
        public ControllerNodeInfo ControllerNodeInfo { get; set; }
        public IRobotProxy Proxy { get; set; }
        public ImageSource Icon { get; set; }
    }
}
