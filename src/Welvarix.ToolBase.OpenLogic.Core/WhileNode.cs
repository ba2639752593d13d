/*
 * Designer control for a node that attaches a selected condition and a set of child nodes to a
 * WhileController. The user picks the condition in an IfElseSettings dialog, and the child nodes
 * live in a ControllerContainer taken from the template. Open creates the controller from its
 * saved class names. Children are restored from PersistencedElement when the template is applied,
 * and the condition is resolved by name when ConditionHelper raises ConditionLoaded. GetWorkflow
 * copies the condition and the children's workflows into the controller, and Save writes the class
 * names, condition name and children back out.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Welvarix.ToolBase.OpenLogic.SDK;
using Welvarix.Controls;
using System.Activities;
using Welvarix.FrameBase.Service;
using System.Windows.Controls.Primitives;
using Welvarix.Core;
namespace Welvarix.ToolBase.OpenLogic.Core
{
    public class WhileNode:Control,IOpenLogicPresentation,Welvarix.Data.IPersistence
    {

        /// <summary>
        /// The condition stays null until the user picks one or it is resolved from a saved name.
        /// </summary>
        ConditionBase m_Condition;
        public ConditionBase Condition
        {
            get { return m_Condition; }
            set { m_Condition = value; }
        }
        static WhileNode()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WhileNode), new FrameworkPropertyMetadata(typeof(WhileNode)));
        }


        DiamondButton conditionButton = null;
        ControllerContainer controllerContainer = null;
        public WhileNode()
        {

        }
        /// <summary>
        /// Both template parts must exist, since a missing PART_ConditionButton makes the Click
        /// hookup throw. Children are restored only after the container is found, and
        /// ConditionLoaded is subscribed on each template application.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();


            controllerContainer = Template.FindName("PART_ControllerContainer", this) as ControllerContainer;
            conditionButton = Template.FindName("PART_ConditionButton", this) as DiamondButton;

            conditionButton.Click += new RoutedEventHandler(conditionButton_Click);
            RestoreChildren();


            ConditionHelper.ConditionLoaded += new ConditionEventHandle(ConditionHelper_ConditionLoaded);


         
          
        }

        void ConditionHelper_ConditionLoaded()
        {
            // The lookup key is the Condition.Name written by Save; a node new from the toolbox has
            // none and keeps its condition. The handler then unsubscribes, so each node resolves
            // its condition once.
            if (this.PersistencedElement != null)
                this.Condition = ConditionHelper.Conditions[this.PersistencedElement.Element("Condition").Value];
            ConditionHelper.ConditionLoaded -= ConditionHelper_ConditionLoaded;
        }
        void RestoreChildren()
        {
            if (this.PersistencedElement != null)
            {
                // Save wraps the container's output in a Children element, so the first child of
                // Children is what the container reads back, and an empty Children makes First
                // throw.
                XElement childrenElement = this.PersistencedElement.Element("Children").Elements().First();
                controllerContainer.Open(childrenElement);
            }
        }
        void conditionButton_Click(object sender, RoutedEventArgs e)
        {

            IfElseSettings dialog = new IfElseSettings();
            dialog.Notes = "If condition as true, execute the children node, else execute the next node(if exist).";

            if (Condition != null)
                dialog.SelectedCondition = Condition;

            dialog.ShowDialog();

            // Condition takes the dialog's selection as it stands when the dialog closes, whatever
            // button closed it.
            Condition = dialog.SelectedCondition;
        }
        public OpenLogicControllerBaseActivity RelatedController { get; set; }

        public IRobotProxy Proxy { get; set; }

        public ControllerNodeInfo ControllerNodeInfo { get; set; }



        public bool BeforeRemove()
        {
            return true;
        }

        /// <summary>
        /// Each call rebuilds the controller's Activities from the container's current elements in
        /// their order, asking each child for its own workflow, so nested nodes are built
        /// recursively.
        /// </summary>
        public OpenLogicControllerBaseActivity GetWorkflow()
        {
            WhileController controller = this.RelatedController as WhileController;
            // A missing RelatedController, or one that is not a WhileController, is reported
            // through SequenceNode.NoController.
            if (controller == null) throw SequenceNode.NoController(this.ControllerNodeInfo);
            controller.Condition = this.Condition;

            controller.Activities.Clear();
            foreach (IOpenLogicPresentation element in controllerContainer.Elements)
            {
                controller.Activities.Add(element.GetWorkflow());
            }
            return controller;
        }
        /// <summary>
        /// </summary>
        /// <param name="xElement"></param>
        /// <returns></returns>
        public object Open(XElement xElement)
        {
            //Createt ControllerNodeInfo
            this.ControllerNodeInfo = new ControllerNodeInfo();
            // Open reads only the four class attributes. The Condition and Children elements are
            // read later from PersistencedElement, which this method does not set.
            this.ControllerNodeInfo.ControllerClassAssembly = xElement.Attribute("ControllerClassAssembly").Value;
            this.ControllerNodeInfo.ControllerClass = xElement.Attribute("ControllerClass").Value;
            this.ControllerNodeInfo.GuiClassAssembly = xElement.Attribute("GuiClassAssembly").Value;
            this.ControllerNodeInfo.GuiClass = xElement.Attribute("GuiClass").Value;

            //create controller instance; only a class listed in OpenLogic.config, else none
            this.RelatedController = SequenceNode.IsRegisteredController(this.ControllerNodeInfo)
                ? AssemblyHelper.GetInstance(this.ControllerNodeInfo.ControllerClassAssembly, this.ControllerNodeInfo.ControllerClass) as OpenLogicControllerBaseActivity
                : null;

            // RelatedController is null when the class is not registered, and GetWorkflow then
            // throws.
            return this;
        }

        #region IPersistence Members

        public XElement PersistencedElement { get; set; }

        public XElement Save()
        {
            XElement xElement = new XElement("WhileNode");

            XAttribute xAttribute = new XAttribute("ControllerClassAssembly", this.ControllerNodeInfo.ControllerClassAssembly);
            xElement.Add(xAttribute);
            xAttribute = new XAttribute("ControllerClass", this.ControllerNodeInfo.ControllerClass);
            xElement.Add(xAttribute);
            xAttribute = new XAttribute("GuiClassAssembly", this.ControllerNodeInfo.GuiClassAssembly);
            xElement.Add(xAttribute);
            xAttribute = new XAttribute("GuiClass", this.ControllerNodeInfo.GuiClass);
            xElement.Add(xAttribute);
            // A node without a condition saves an empty Condition element, so the element is
            // always present for the name lookup on reload.
            if (this.Condition == null)
            {
                xElement.Add(new XElement("Condition", string.Empty));
            }
            else
            {
                xElement.Add(new XElement("Condition", this.Condition.Name));
            }

            xElement.Add(new XElement("Children", controllerContainer.Save()));
            return xElement;
        }

        #endregion
    }
}
