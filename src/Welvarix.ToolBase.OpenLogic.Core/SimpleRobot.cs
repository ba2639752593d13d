/*
 * Designer control for a robot node that shows a robot's description, lets the user edit the
 * node's static and dynamic parameters, and saves and restores itself as a SimpleRobot XML
 * element. Open reads the class names, resolves the robot proxy from the saved RobotID and builds
 * the controller, either from the proxy's XAML logic or from a registered controller class. When
 * the control loads, the proxy supplies the description and the static parameters of its parent
 * ControlViewNode. GetWorkflow then hands back the controller, rebuilt from the logic on each call
 * when the proxy has any.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Welvarix.ToolBase.OpenLogic.SDK;
using Welvarix.Controls;
using Welvarix.FrameBase.Service;
using Welvarix.FrameBase.Localization;
using Welvarix.FrameBase.Utility;
using Welvarix.Core;
using Newtonsoft.Json;
namespace Welvarix.ToolBase.OpenLogic.Core
{
    public class SimpleRobot:Control,IOpenLogicPresentation,Welvarix.Data.IPersistence
    {
        #region Dependency Properties
        /// <summary>
        /// Indicate the robot control logic is defined or not.
        /// </summary>
        public static readonly DependencyProperty HasLogicProperty =
    DependencyProperty.Register("HasLogic", typeof(bool), typeof(SimpleRobot), new UIPropertyMetadata(false));

        /// <summary>
        /// Display the robot Description
        /// </summary>
        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.Register("Description", typeof(string), typeof(SimpleRobot), new UIPropertyMetadata(string.Empty));

        /// <summary>
        /// Indicate the robot control logic is defined or not.
        /// </summary>
        public bool HasLogic
        {
            get { return (bool)GetValue(HasLogicProperty); }
            set { SetValue(HasLogicProperty, value); }
        }
        /// <summary>
        /// Display the robot Description
        /// </summary>
        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }
        #endregion


        #region Constructor and Destructor
        static SimpleRobot()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SimpleRobot), new FrameworkPropertyMetadata(typeof(SimpleRobot)));
        }
        /// <summary>
        /// ControllerNodeInfo is created here because Open fills its fields in place rather than
        /// replacing it.
        /// </summary>
        public SimpleRobot()
        {
            ControllerNodeInfo = new ControllerNodeInfo();

            this.Loaded += new RoutedEventHandler(SimpleRobot_Loaded);
        }

        /// <summary>
        /// HasLogic is only ever set to true here, never cleared, and the description and static
        /// parameters are filled only when a proxy exists and the parent is a ControlViewNode.
        /// </summary>
        void SimpleRobot_Loaded(object sender, RoutedEventArgs e)
        {
            ControlViewNode controlViewNode;

            #region Fill the description
            if (this.Proxy != null && !string.IsNullOrEmpty(this.Proxy.GetLogic()))
            {
                HasLogic = true;
            }

            if (this.Proxy != null && this.Parent is ControlViewNode)
            {
                controlViewNode = this.Parent as ControlViewNode;

                this.Description = this.Proxy.GetRobotDescription();
                // Each load replaces the parent's StaticParameters with a new collection
                // deserialized from the proxy's JSON, so changes made to the previous collection
                // are dropped.
                controlViewNode.StaticParameters = JsonConvert.DeserializeObject<Parameters>(this.Proxy.GetParameters());
            }
            #endregion
        }
        #endregion

        Menu operatorMenu = null;
        /// <summary>
        /// The menu is built after every template application, and a template without
        /// PART_OperatorMenu yields no menu.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            operatorMenu = Template.FindName("PART_OperatorMenu", this) as Menu;

            InitOperatorMenu();
        }
        void InitOperatorMenu()
        {
            if (operatorMenu == null)
                return;

            MenuItem menu = new MenuItem();
            menu.Header = new TextBlock();
            // Both headers take their text from keys of this assembly's Package resources through
            // LocalizationHelper.
            LocalizationHelper.BindingString(menu.Header as TextBlock, TextBlock.TextProperty, @"Welvarix.ToolBase.OpenLogic.Core", @"Package", "SimpleRobot_TopMenu_Header");

            MenuItem editPropertiesMenu = new MenuItem();
            editPropertiesMenu.Header = new TextBlock();
            LocalizationHelper.BindingString(editPropertiesMenu.Header as TextBlock, TextBlock.TextProperty, @"Welvarix.ToolBase.OpenLogic.Core", @"Package", "SimpleRobot_EditPropertiesMenu_Header");
            editPropertiesMenu.Click += new RoutedEventHandler(editPropertiesMenu_Click);
            menu.Items.Add(editPropertiesMenu);

            operatorMenu.Items.Add(menu);
        }

        void editPropertiesMenu_Click(object sender, RoutedEventArgs e)
        {
            // The parent must be a ControlViewNode, and the node's collections are rewritten only
            // when ShowDialog returns true.
            ControlViewNode controlViewNode = this.Parent as ControlViewNode;

            DynamicPropertiesDialog dialog = new DynamicPropertiesDialog();


            foreach (var parameter in controlViewNode.StaticParameters)
            {
                dialog.StaticParameters.Add(parameter);
            }
            foreach (var parameter in controlViewNode.DynamicParameters)
            {
                dialog.DynamicParameters.Add(parameter);
            }

            if (dialog.ShowDialog() == true)
            {
                // Clearing and refilling keeps the node's existing collection instances rather
                // than assigning the dialog's.
                controlViewNode.StaticParameters.Clear();
                foreach (var parameter in dialog.StaticParameters)
                {
                    controlViewNode.StaticParameters.Add(parameter);
                }

                controlViewNode.DynamicParameters.Clear();
                foreach (var parameter in dialog.DynamicParameters)
                {
                    // A parameter whose ID is Guid.Empty gets a fresh Guid here, so every dynamic
                    // parameter stored on the node has a non-empty ID, while the others keep
                    // theirs.
                    if (parameter.ID == Guid.Empty)
                        parameter.ID = Guid.NewGuid();

                    controlViewNode.DynamicParameters.Add(parameter);
                }
            }

            // The dialog's collections are emptied whether or not the user confirmed.
            dialog.StaticParameters.Clear();
            dialog.DynamicParameters.Clear();
        }

        #region IOpenLogicPresentation Members
        public OpenLogicControllerBaseActivity RelatedController { get; set; }
        public IRobotProxy Proxy { get; set; }

        public ControllerNodeInfo ControllerNodeInfo { get; set; }
      

        public XElement PersistencedElement { get; set; }
        /// <summary>
        /// Removal of this node is never vetoed.
        /// </summary>
        public bool BeforeRemove()
        {
            return true;
        }
        /// <summary>
        /// With proxy logic, a fresh controller is built from the XAML on every call and given the
        /// robot ID and the InstanceID of the controller it replaces. Otherwise the controller from
        /// Open is returned unchanged.
        /// </summary>
        public OpenLogicControllerBaseActivity GetWorkflow()
        {
            if (this.Proxy != null && !string.IsNullOrEmpty(this.Proxy.GetLogic()))
            {
                // If Open set RelatedController, its saved InstanceID carries over into the
                // rebuilt controller. On a first call with none, a new Guid is used, and later
                // calls keep that one.
                var iid = RelatedController != null ? RelatedController.InstanceID : Guid.NewGuid();
                RelatedController = WorkflowService.XamlToActivity(this.Proxy.GetLogic()) as OpenLogicControllerBaseActivity;
                RelatedController.ID = this.Proxy.GetRobotID();
                RelatedController.InstanceID = iid;
            }
            
         
            return RelatedController;
        }
        #endregion
        /// <summary>
        /// Save needs Proxy and RelatedController to be set, since it reads the robot ID and the
        /// controller's InstanceID. HasLogic is written as true or false, but Open does not read it
        /// back.
        /// </summary>
        public virtual XElement Save()
        {
            XElement xElement = new XElement("SimpleRobot");

            // The four class-name attributes are the same ones Open reads back into
            // ControllerNodeInfo.
            XAttribute xAttribute = new XAttribute("ControllerClassAssembly", this.ControllerNodeInfo.ControllerClassAssembly);
            xElement.Add(xAttribute);
            xAttribute = new XAttribute("ControllerClass", this.ControllerNodeInfo.ControllerClass);
            xElement.Add(xAttribute);
            xAttribute = new XAttribute("GuiClassAssembly", this.ControllerNodeInfo.GuiClassAssembly);
            xElement.Add(xAttribute);
            xAttribute = new XAttribute("GuiClass", this.ControllerNodeInfo.GuiClass);
            xElement.Add(xAttribute);

            xElement.Add(new XElement("HasLogic", this.HasLogic));
            xElement.Add(new XElement("Description", this.Description));
            xElement.Add(new XElement("RobotID", this.Proxy.GetRobotID().ToString()));
            xElement.Add(new XElement("InstanceID", this.RelatedController.InstanceID.ToString()));

            return xElement;
        }

        #region IPersistence Members
        /// <summary>
        /// Open the robot instance
        /// </summary>
        /// <param name="xElement"></param>
        /// <returns></returns>
        public virtual object Open(XElement xElement)
        {
            // Every attribute and element read below must be present, because a missing one gives
            // a null reference. A RobotID or InstanceID that is not a Guid makes Guid.Parse throw
            // FormatException.
            this.PersistencedElement = xElement;


            this.ControllerNodeInfo.ControllerClassAssembly = xElement.Attribute("ControllerClassAssembly").Value;
            this.ControllerNodeInfo.ControllerClass = xElement.Attribute("ControllerClass").Value;
            this.ControllerNodeInfo.GuiClassAssembly = xElement.Attribute("GuiClassAssembly").Value;
            this.ControllerNodeInfo.GuiClass = xElement.Attribute("GuiClass").Value;


            // The robot proxy is looked up from the saved RobotID, and when no proxy comes back,
            // the controller is built from the registered class instead of from logic.
            this.Proxy = RobotHelper.GetRobotProxy(Guid.Parse(xElement.Element("RobotID").Value));
            this.Description = xElement.Element("Description").Value;

            // Controllers built from logic take the saved InstanceID too; their robot ID is
            // assigned later in GetWorkflow.
            if (this.Proxy != null && !string.IsNullOrEmpty(this.Proxy.GetLogic()))
            {
                RelatedController = WorkflowService.XamlToActivity(this.Proxy.GetLogic()) as OpenLogicControllerBaseActivity;
                RelatedController.InstanceID = Guid.Parse(xElement.Element("InstanceID").Value);
            }
            else
            {
                // Only a class listed in OpenLogic.config is instantiated; any other class fails the open.
                this.RelatedController = SequenceNode.IsRegisteredController(this.ControllerNodeInfo)
                    ? AssemblyHelper.GetInstance(this.ControllerNodeInfo.ControllerClassAssembly, this.ControllerNodeInfo.ControllerClass) as OpenLogicControllerBaseActivity
                    : null;
                if (this.RelatedController == null) throw SequenceNode.NoController(this.ControllerNodeInfo);
                this.RelatedController.InstanceID = Guid.Parse(xElement.Element("InstanceID").Value);
                // Here the controller gets its ID from the saved RobotID immediately, rather than
                // from the proxy.
                this.RelatedController.ID = Guid.Parse(xElement.Element("RobotID").Value);
            }

            // Returning this lets the caller use the opened control itself as the restored object.
            return this;
        }

        #endregion
    }
}
