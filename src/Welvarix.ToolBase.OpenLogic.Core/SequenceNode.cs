/*
 * Designer node that runs its child nodes one after another, built into a SequenceController. Open
 * stores the XML as PersistencedElement, fills the controller class data and creates the
 * controller only when the config registers it. Applying the template then restores the children
 * from that XML, and Save writes it back and refreshes PersistencedElement. The registration check
 * and the missing-controller error are shared with other nodes.
 */
using Welvarix.Controls;
using Welvarix.Controls.Primitives;
using Welvarix.ToolBase.OpenLogic.SDK;
using System;
using System.Activities;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace Welvarix.ToolBase.OpenLogic.Core
{
	public class SequenceNode : System.Windows.Controls.Control, IOpenLogicPresentation, Welvarix.Data.IPersistence
	{
		/// <summary>
		/// Makes the node pick up the default style keyed by its own type; that template is where
		/// PART_ControllerContainer comes from.
		/// </summary>
		static SequenceNode()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SequenceNode), new FrameworkPropertyMetadata(typeof(SequenceNode)));
		}

		private ControllerContainer controllerContainer = null;

		public ControllerContainer ControllerContainer
		{
			get { return controllerContainer; }
		}

		public SequenceNode()
		{
			// Created here because Open writes into this object rather than replacing it.
			ControllerNodeInfo = new ControllerNodeInfo();
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			controllerContainer = Template.FindName("PART_ControllerContainer", this) as ControllerContainer;

			if (this.PersistencedElement != null)
			{
				// Save adds the container's XML as the only child, so the first child element is
				// that XML. The template must be applied after Open for the children to come back.
				XElement xele = this.PersistencedElement.Elements().First();
				controllerContainer.Open(xele);
			}
		}

		public OpenLogicControllerBaseActivity RelatedController { get; set; }

		public Welvarix.FrameBase.Service.IRobotProxy Proxy { get; set; }

		public ControllerNodeInfo ControllerNodeInfo { get; set; }

		public bool BeforeRemove()
		{
			return true;
		}

		public OpenLogicControllerBaseActivity GetWorkflow()
		{
			// RelatedController must be a SequenceController; Open sets it to null for an
			// unregistered class, and the flow is then not built.
			var controller = RelatedController as SequenceController;
			if (controller == null) throw NoController(ControllerNodeInfo);
			// Cleared first so that a second build does not append the children again. Each
			// child's GetWorkflow recurses into its own subtree.
			controller.Activities.Clear();
			foreach (var item in controllerContainer.Elements)
			{
				controller.Activities.Add(item.GetWorkflow());
			}
			// This is the same object as controller, returned as the base type.
			return RelatedController;
		}

		public XElement PersistencedElement { get; set; }

		public virtual XElement Save()
		{
			XElement xele = new XElement("SequenceNode");

			xele.Add(new XAttribute("ControllerClassAssembly", ControllerNodeInfo.ControllerClassAssembly));
			xele.Add(new XAttribute("ControllerClass", ControllerNodeInfo.ControllerClass));
			xele.Add(new XAttribute("GuiClassAssembly", ControllerNodeInfo.GuiClassAssembly));
			xele.Add(new XAttribute("GuiClass", ControllerNodeInfo.GuiClass));

			xele.Add(controllerContainer.Save());

			// Kept in step with the last save, so a later template application restores the saved
			// children.
			PersistencedElement = xele;
			return xele;
		}

		public virtual object Open(XElement xElement)
		{
			PersistencedElement = xElement;
			this.ControllerNodeInfo.ControllerClassAssembly = xElement.Attribute("ControllerClassAssembly").Value;
			this.ControllerNodeInfo.ControllerClass = xElement.Attribute("ControllerClass").Value;
			this.ControllerNodeInfo.GuiClassAssembly = xElement.Attribute("GuiClassAssembly").Value;
			this.ControllerNodeInfo.GuiClass = xElement.Attribute("GuiClass").Value;
			this.RelatedController = IsRegisteredController(ControllerNodeInfo)
				? AssemblyHelper.GetInstance(ControllerNodeInfo.ControllerClassAssembly, ControllerNodeInfo.ControllerClass) as OpenLogicControllerBaseActivity
				: null;
			return this;
		}

		/// <summary>
		/// The config is read from disk again on each call; assembly and class must both match
		/// exactly, case included. SimpleRobot and WhileNode check with it too.
		/// </summary>
		internal static bool IsRegisteredController(ControllerNodeInfo info)
		{
			var helper = new ControlNodeRegisterHelper(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config\\OpenLogic.config"));
			// Null entries and a null dictionary count as not registered. For example, a node
			// naming assembly Core and class Seq matches only an entry with exactly those two
			// values.
			return helper.RegistedController != null && helper.RegistedController.Values.Any(c => c != null
				&& string.Equals(c.ControllerClassAssembly, info.ControllerClassAssembly, StringComparison.Ordinal)
				&& string.Equals(c.ControllerClass, info.ControllerClass, StringComparison.Ordinal));
		}

		/// <summary>
		/// The error of a node that Open left without a controller.
		/// </summary>
		internal static Exception NoController(ControllerNodeInfo info)
		{
			return new InvalidOperationException("The controller " + info.ControllerClass + " (" + info.ControllerClassAssembly + ") is not registered in Config\\OpenLogic.config or cannot be created.");
		}
	}
}
