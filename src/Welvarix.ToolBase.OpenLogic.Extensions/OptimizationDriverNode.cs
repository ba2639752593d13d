/*
 * Provides a WPF button that stands for a driver node in an OpenLogic diagram. It keeps its
 * controller, proxy and node info in plain settable properties. Open restores the caption from a
 * ButtonText child, and Save writes that caption back in a DriverNode element. Save names this
 * class and assembly as the GUI class and leaves both controller attributes empty.
 */
using Welvarix.ToolBase.OpenLogic.SDK;
using Welvarix.FrameBase.Service;
using System.Xml.Linq;

namespace Welvarix.ToolBase.OpenLogic.Extensions
{
    public class OptimizationDriverNode : System.Windows.Controls.Button, IOpenLogicPresentation, Welvarix.Data.IPersistence
    {
        #region IOpenLogicPresentation Members

        public OpenLogicControllerBaseActivity RelatedController { get; set; }

        public IRobotProxy Proxy { get; set; }

        public ControllerNodeInfo ControllerNodeInfo { get; set; }

        #endregion

        #region IOpenLogicElement Members

        /// <summary>
        /// Always allows the node to be removed.
        /// </summary>
        public bool BeforeRemove()
        {
            return true;
        }

        public OpenLogicControllerBaseActivity GetWorkflow()
        {
            return this.RelatedController;
        }

        /// <summary>
        /// The element must have a ButtonText child. Without one, Element returns null and reading
        /// Value throws. The same instance is returned.
        /// </summary>
        public object Open(XElement xElement)
        {
            this.Content = xElement.Element("ButtonText").Value;
            return this;
        }

        #endregion

        #region IPersistence Members

        /// <summary>
        /// Neither Save nor Open here reads or sets this property.
        /// </summary>
        public XElement PersistencedElement { get; set; }

        public XElement Save()
        {
            XElement element = new XElement("DriverNode");
            element.Add(new XAttribute("ControllerClassAssembly", ""));
            element.Add(new XAttribute("ControllerClass", ""));
            element.Add(new XAttribute("GuiClassAssembly", "Welvarix.ToolBase.OpenLogic.Extensions.dll"));
            element.Add(new XAttribute("GuiClass", "Welvarix.ToolBase.OpenLogic.Extensions.OptimizationDriverNode"));
            // Content must be non-null here, or ToString throws.
            element.Add(new XElement("ButtonText", this.Content.ToString()));
            return element;
        }

        #endregion
    }
}
