/*
 * Holds a controller's child nodes as ControlViewNode children of the templated PART_ItemsHost
 * panel, and keeps the panel order through save, open, drop and removal. Save writes each node's
 * own element, and Open rebuilds the panel from Node elements. GetWorkflowXaml turns the same
 * order into a Sequence of the nodes' activities. Dropping toolbox data that has
 * ControllerNodeInfo inserts a new node at the drop height, and a node's remove request takes it
 * out; both report through bubbling routed events. Until the template is applied there is no
 * panel, so Nodes is empty and drops are ignored.
 */
using System.Activities.Statements;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace Welvarix.ToolBase.OpenLogic.SDK
{
    /// <summary>
    /// The child nodes of a controller node, in order; toolbox items can be dropped into it.
    /// </summary>
    [TemplatePart(Name = "PART_ItemsHost", Type = typeof(Panel))]
    public class ControllerContainer : Control
    {
        public static readonly RoutedEvent ElementAddedEvent = EventManager.RegisterRoutedEvent("ElementAdded", RoutingStrategy.Bubble, typeof(ControllerContainerEventHandle), typeof(ControllerContainer));
        public static readonly RoutedEvent ElementOrderedEvent = EventManager.RegisterRoutedEvent("ElementOrdered", RoutingStrategy.Bubble, typeof(ControllerContainerEventHandle), typeof(ControllerContainer));
        public static readonly RoutedEvent ElementRemovedEvent = EventManager.RegisterRoutedEvent("ElementRemoved", RoutingStrategy.Bubble, typeof(ControllerContainerEventHandle), typeof(ControllerContainer));

        /// <summary>
        /// Stays null until OnApplyTemplate finds PART_ItemsHost.
        /// </summary>
        private Panel itemsHost;

        static ControllerContainer()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ControllerContainer), new FrameworkPropertyMetadata(typeof(ControllerContainer)));
        }

        public ControllerContainer()
        {
            AllowDrop = true;
            // RemoveRequested bubbles up from the nodes, so this one handler serves every child.
            AddHandler(ControlViewNode.RemoveRequestedEvent, new RoutedEventHandler(Node_RemoveRequested));
        }

        private IEnumerable<ControlViewNode> Nodes
        {
            // Returns a snapshot list, not a live view, so Open can remove nodes from the panel
            // while it loops over them; only ControlViewNode children count.
            get { return itemsHost == null ? Enumerable.Empty<ControlViewNode>() : itemsHost.Children.OfType<ControlViewNode>().ToList(); }
        }

        /// <summary>
        /// The GUIs of the child nodes, in order.
        /// </summary>
        public IEnumerable<IOpenLogicPresentation> Elements
        {
            // Nodes without a Presentation are skipped, so Elements can be shorter than the node
            // list.
            get { return Nodes.Select(n => n.Presentation).Where(p => p != null).ToList(); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            itemsHost = GetTemplateChild("PART_ItemsHost") as Panel;
        }

        public XElement Save()
        {
            // The Node elements are written in panel order, and Open adds them back in that same
            // order.
            return new XElement("ControllerContainer", Nodes.Select(n => n.Save()));
        }

        public void Open(XElement xElement)
        {
            // Open can run before the control is shown, so ApplyTemplate is forced here to give
            // itemsHost a value before the panel is cleared and refilled.
            ApplyTemplate();
            foreach (ControlViewNode node in Nodes)
            {
                node.RemoveFrom(itemsHost);
            }
            foreach (XElement element in xElement.Elements("Node"))
            {
                ControlViewNode node = new ControlViewNode();
                node.Open(element);
                itemsHost.Children.Add(node);
                // Each reopened node raises RobotAddedEvent just as a dropped node does, but
                // loading raises no ElementAdded.
                node.RaiseRobotEvent(ControlView.RobotAddedEvent);
            }
        }

        /// <summary>
        /// XAML of a Sequence of the elements' activities.
        /// </summary>
        public string GetWorkflowXaml()
        {
            Sequence sequence = new Sequence();
            foreach (IOpenLogicPresentation element in Elements)
            {
                // Each element adds one activity, in panel order.
                sequence.Activities.Add(element.GetWorkflow());
            }
            return WorkflowService.ActivityToXaml(sequence);
        }

        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);
            OpenLogicToolBoxItemData data = e.Data.GetData(typeof(OpenLogicToolBoxItemData)) as OpenLogicToolBoxItemData;
            // Only data describing a controller node is accepted; any other drag leaves Handled
            // false, so the drop keeps bubbling.
            if (data == null || data.ControllerNodeInfo == null || itemsHost == null) return;
            e.Handled = true;
            ControlViewNode node = ControlViewNode.Create(data);
            if (node == null) return;
            double y = e.GetPosition(itemsHost).Y;
            // The insert index is the number of nodes whose vertical middle lies above the drop
            // point. With nodes 40 high at tops 0, 40 and 80 (middles 20, 60 and 100), a drop at y
            // 70 counts two and inserts between the second and third.
            itemsHost.Children.Insert(Nodes.Count(n => n.TranslatePoint(new Point(0, n.ActualHeight / 2), itemsHost).Y < y), node);
            node.RaiseRobotEvent(ControlView.RobotAddedEvent);
            RaiseEvent(new ControllerContainerEventArgs(ElementAddedEvent));
        }

        private void Node_RemoveRequested(object sender, RoutedEventArgs e)
        {
            ControlViewNode node = ControlViewNode.RequestingChild<ControlViewNode>(e, itemsHost);
            // RemoveFrom reports whether the node was taken out, and ElementRemoved is raised only
            // in that case.
            if (node != null && node.RemoveFrom(itemsHost)) RaiseEvent(new ControllerContainerEventArgs(ElementRemovedEvent));
        }
    }
}
