/*
 * Designer node for a two-branch choice: a condition picked in a settings dialog, plus a container
 * of child nodes, built into an IfElseController when the flow is assembled. Open fills the
 * controller class data from XML and creates the controller only if the config registers it.
 * PersistencedElement is set from outside and is read when the template is applied, first to
 * restore the children and then, once the condition list has loaded, to look up the condition by
 * its saved name. Save writes the class attributes, the condition name and the children back in
 * the shape these steps read.
 */
using Welvarix.Controls;
using Welvarix.ToolBase.OpenLogic.SDK;
using System;
using System.Activities;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace Welvarix.ToolBase.OpenLogic.Core
{
	public class IfElseNode : System.Windows.Controls.Control, IOpenLogicPresentation, Welvarix.Data.IPersistence
	{
		public ConditionBase Condition { get; set; }

		static IfElseNode()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(IfElseNode), new FrameworkPropertyMetadata(typeof(IfElseNode)));
		}

		private DiamondButton conditionButton = null;
		private ControllerContainer controllerContainer = null;

		public IfElseNode():base()
        { 
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			controllerContainer = Template.FindName("PART_ControllerContainer", this) as ControllerContainer;
			conditionButton = Template.FindName("PART_ConditionButton", this) as DiamondButton;
			conditionButton.Click += new RoutedEventHandler(conditionButton_Click);

			// This needs controllerContainer from the template first, so the children come back
			// only once the template has been applied.
			RestoreChildren();

			// The handler removes itself after its first call, so the saved condition is looked up
			// once for each subscription.
			ConditionHelper.ConditionLoaded += new ConditionEventHandle(ConditionHelper_ConditionLoaded);
		}

		private void ConditionHelper_ConditionLoaded()
		{
			// A node new from the toolbox (no PersistencedElement) keeps its condition. A saved name
			// missing from Conditions, or the empty name saved for no condition, gives no condition.
			if (this.PersistencedElement != null)
				this.Condition = ConditionHelper.Conditions[this.PersistencedElement.Element("Condition").Value];
			ConditionHelper.ConditionLoaded -= new ConditionEventHandle(ConditionHelper_ConditionLoaded);
		}

		private void RestoreChildren()
		{
			if (this.PersistencedElement != null)
			{
				// Save wraps the container's XML in a Children element, so its first child is that
				// XML.
				XElement xele = this.PersistencedElement.Element("Children").Elements().First();
				controllerContainer.Open(xele);
			}
		}

		private void conditionButton_Click(object sender, RoutedEventArgs e)
		{
			IfElseSettings settings = new IfElseSettings();
			settings.Notes = "If condition as true, execute the first branch(if exist), else execute the second branch(if exist).";
			if (this.Condition != null)
				settings.SelectedCondition = this.Condition;
			settings.ShowDialog();
			// The condition is taken from the dialog however it was closed, with no check of the
			// ShowDialog result.
			this.Condition = settings.SelectedCondition;
		}

		#region IOpenLogicPresentation

		public OpenLogicControllerBaseActivity RelatedController { get; set; }

		public Welvarix.FrameBase.Service.IRobotProxy Proxy { get; set; }

		public ControllerNodeInfo ControllerNodeInfo { get; set; }

		public bool BeforeRemove()
		{
			return true;
		}

		public OpenLogicControllerBaseActivity GetWorkflow()
		{
			var controller = RelatedController as IfElseController;
			if (controller == null) throw SequenceNode.NoController(ControllerNodeInfo);
			controller.Condition = this.Condition;
			// The list is cleared first so that repeated calls rebuild the children rather than
			// append to them. Each child builds its own workflow recursively.
			controller.Activities.Clear();
			foreach (var item in controllerContainer.Elements)
			{
				controller.Activities.Add(item.GetWorkflow());
			}

			return controller;
		}

		public object Open(XElement xElement)
		{
			// All four attributes must be present, or reading .Value throws. Unlike
			// SequenceNode.Open, this does not set PersistencedElement.
			this.ControllerNodeInfo = new ControllerNodeInfo();
			this.ControllerNodeInfo.ControllerClassAssembly = xElement.Attribute("ControllerClassAssembly").Value;
			this.ControllerNodeInfo.ControllerClass = xElement.Attribute("ControllerClass").Value;
			this.ControllerNodeInfo.GuiClassAssembly = xElement.Attribute("GuiClassAssembly").Value;
			this.ControllerNodeInfo.GuiClass = xElement.Attribute("GuiClass").Value;

			this.RelatedController = IsRegisteredController(ControllerNodeInfo)
				? AssemblyHelper.GetInstance(
					ControllerNodeInfo.ControllerClassAssembly,
					ControllerNodeInfo.ControllerClass) as OpenLogicControllerBaseActivity
				: null;

			return this;
		}

		/// <summary>
		/// This is the same check as SequenceNode.IsRegisteredController: the config is read again,
		/// and only an entry that matches both assembly and class exactly counts.
		/// </summary>
		private static bool IsRegisteredController(ControllerNodeInfo info)
		{
			var helper = new ControlNodeRegisterHelper(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config\\OpenLogic.config"));
			return helper.RegistedController != null && helper.RegistedController.Values.Any(c => c != null
				&& string.Equals(c.ControllerClassAssembly, info.ControllerClassAssembly, StringComparison.Ordinal)
				&& string.Equals(c.ControllerClass, info.ControllerClass, StringComparison.Ordinal));
		}

		public XElement PersistencedElement { get; set; }

		/// <summary>
		/// Unlike SequenceNode.Save, this leaves PersistencedElement unchanged.
		/// </summary>
		public XElement Save()
		{
			XElement xele = new XElement("IfElseNode");
			xele.Add(new XAttribute("ControllerClassAssembly", ControllerNodeInfo.ControllerClassAssembly));
			xele.Add(new XAttribute("ControllerClass", ControllerNodeInfo.ControllerClass));
			xele.Add(new XAttribute("GuiClassAssembly", ControllerNodeInfo.GuiClassAssembly));
			xele.Add(new XAttribute("GuiClass", ControllerNodeInfo.GuiClass));
			if (this.Condition == null)
			{
				xele.Add(new XElement("Condition", string.Empty));
			}
			else
			{
				xele.Add(new XElement("Condition", this.Condition.Name));
			}
			xele.Add(new XElement("Children",controllerContainer.Save()));
			
			return xele;
		}

		#endregion

	}
}
