/*
 * Hosts a logic document's flow as a templated control over a canvas of nodes and turns that
 * canvas into a workflow: each node's GUI, in canvas order, gives an activity that becomes a child
 * of one FlowController. The canvas adds nodes from toolbox drops or from a saved element and
 * removes them on request. It redraws the connecting lines whenever the nodes change and raises
 * robot events that bubble up to the view. A static helper keeps the view that was last loaded or
 * focused.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Xml.Linq;
using Welvarix.Controls;

namespace Welvarix.ToolBase.OpenLogic.SDK
{
    /// <summary>
    /// The control view of a logic document: a canvas whose nodes, top to bottom, make the flow.
    /// </summary>
    [TemplatePart(Name = "PART_Canvas", Type = typeof(ControlViewCanvas))]
    public class ControlView : Control
    {
        public static readonly RoutedEvent RobotAddedEvent = EventManager.RegisterRoutedEvent("RobotAdded", RoutingStrategy.Bubble, typeof(ControlViewEventHandle), typeof(ControlView));
        public static readonly RoutedEvent RobotRemovedEvent = EventManager.RegisterRoutedEvent("RobotRemoved", RoutingStrategy.Bubble, typeof(ControlViewEventHandle), typeof(ControlView));
        public static readonly RoutedEvent RobotRenamedEvent = EventManager.RegisterRoutedEvent("RobotRenamed", RoutingStrategy.Bubble, typeof(ControlViewEventHandle), typeof(ControlView));

        static ControlView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ControlView), new FrameworkPropertyMetadata(typeof(ControlView)));
        }

        public ControlView()
        {
            // Both loading and focus make this view the one that ControlViewHelper.ControlView
            // returns, so with several views the last one loaded or focused wins.
            Loaded += (s, e) => ControlViewHelper.ControlView = this;
            GotFocus += (s, e) => ControlViewHelper.ControlView = this;
        }

        public event ControlViewEventHandle RobotAdded
        {
            add { AddHandler(RobotAddedEvent, value); }
            remove { RemoveHandler(RobotAddedEvent, value); }
        }

        public event ControlViewEventHandle RobotRemoved
        {
            add { AddHandler(RobotRemovedEvent, value); }
            remove { RemoveHandler(RobotRemovedEvent, value); }
        }

        public event ControlViewEventHandle RobotRenamed
        {
            add { AddHandler(RobotRenamedEvent, value); }
            remove { RemoveHandler(RobotRenamedEvent, value); }
        }

        /// <summary>
        /// These events are registered by ControllerContainer and bubble up from containers nested
        /// in the view, so their handlers can be attached on the view itself.
        /// </summary>
        public event ControllerContainerEventHandle ContainerElementAdded
        {
            add { AddHandler(ControllerContainer.ElementAddedEvent, value); }
            remove { RemoveHandler(ControllerContainer.ElementAddedEvent, value); }
        }

        public event ControllerContainerEventHandle ContainerElementOrdered
        {
            add { AddHandler(ControllerContainer.ElementOrderedEvent, value); }
            remove { RemoveHandler(ControllerContainer.ElementOrderedEvent, value); }
        }

        public event ControllerContainerEventHandle ContainerElementRemoved
        {
            add { AddHandler(ControllerContainer.ElementRemovedEvent, value); }
            remove { RemoveHandler(ControllerContainer.ElementRemovedEvent, value); }
        }

        public ControlViewCanvas ControlViewCanvas { get; private set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // ControlViewCanvas stays null until the template is applied, or when the template has
            // no PART_Canvas of that type; GetWorkflow and GetRobots need it set.
            ControlViewCanvas = GetTemplateChild("PART_Canvas") as ControlViewCanvas;
        }

        public OpenLogicControllerBaseActivity GetWorkflow()
        {
            // Every top-level node becomes a direct child of the root in flow order; any nesting
            // comes only from the activities the GUIs return.
            FlowController root = new FlowController();
            foreach (IOpenLogicPresentation element in ControlViewCanvas.Elements)
            {
                root.Activities.Add(element.GetWorkflow());
            }
            return root;
        }

        public string GetWorkflowXaml()
        {
            return WorkflowService.ActivityToXaml(GetWorkflow());
        }

        /// <summary>
        /// The robots of every node in the view, at any depth.
        /// </summary>
        public RobotInfoCollection GetRobots()
        {
            RobotInfoCollection robots = new RobotInfoCollection();
            // The search walks the visual tree, so it finds nodes inside containers but only those
            // already in the tree; nodes without a proxy are skipped.
            foreach (RobotInfo robot in ControlViewNode.NodesUnder(ControlViewCanvas).Select(n => n.Robot).Where(r => r != null))
            {
                robots.Add(robot);
            }
            return robots;
        }
    }

    /// <summary>
    /// The canvas of a control view. Open reports NodeOverValve once NodeOverValveValue opened nodes have loaded.
    /// </summary>
    public class ControlViewCanvas : DiagramCanvas
    {
        /// <summary>
        /// Added as the canvas's first child and kept out of hit testing, so clicks on the lines
        /// fall through to the nodes beneath.
        /// </summary>
        private readonly Path links = new Path { Stroke = Brushes.SteelBlue, StrokeThickness = 1.5, IsHitTestVisible = false };
        private int loadedNodes;

        public ControlViewCanvas()
        {
            Children.Add(links);
            AddHandler(ControlViewNode.RemoveRequestedEvent, new RoutedEventHandler(Node_RemoveRequested));
            AddHandler(ControlViewNode.OpenedNodeLoadedEvent, new RoutedEventHandler(Node_OpenedLoaded));
        }

        public event VisionNodeEventHandle NodeOverValve;

        public bool IsEnableNodeOverValveEvent { get; set; }

        public int NodeOverValveValue { get; set; }

        /// <summary>
        /// The node GUIs in the order of the flow.
        /// </summary>
        public IOpenLogicPresentation[] Elements
        {
            // Nodes whose content is not an IOpenLogicPresentation take no part in the flow.
            get { return Nodes.OfType<ControlViewNode>().Select(n => n.Presentation).Where(p => p != null).ToArray(); }
        }

        public void DropObject(object data)
        {
            // A drop made by code goes to NextFreePoint; data of any other type is ignored.
            DropObject(data as OpenLogicToolBoxItemData, NextFreePoint);
        }

        private void DropObject(OpenLogicToolBoxItemData data, Point at)
        {
            if (data == null || data.ControllerNodeInfo == null) return;
            ControlViewNode node = ControlViewNode.Create(data);
            if (node == null) return;
            AddNode(node, at);
            // RobotAdded is raised only after the node is placed, so the event bubbles through the
            // canvas up to the view.
            node.RaiseRobotEvent(ControlView.RobotAddedEvent);
        }

        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);
            DropObject(e.Data.GetData(typeof(OpenLogicToolBoxItemData)) as OpenLogicToolBoxItemData, e.GetPosition(this));
        }

        public XElement Save()
        {
            // Each node's element is passed to Place together with the node, and Open reads the
            // position back through PlaceOf.
            return new XElement("ControlViewCanvas", Nodes.OfType<ControlViewNode>().Select(n => Place(n.Save(), n)));
        }

        /// <summary>
        /// Replaces the nodes with those saved under the root element, whatever its name.
        /// </summary>
        public void Open(XElement xElement)
        {
            foreach (ControlViewNode node in Nodes.OfType<ControlViewNode>())
            {
                node.RemoveFrom(this);
            }
            // The counter restarts here because the nodes added below raise OpenedNodeLoaded when
            // they load, after this call.
            loadedNodes = 0;
            foreach (XElement element in xElement.Elements("Node"))
            {
                ControlViewNode node = new ControlViewNode();
                node.Open(element);
                AddNode(node, PlaceOf(element));
                node.RaiseRobotEvent(ControlView.RobotAddedEvent);
            }
            // With a threshold of 0 the count can never match, since it is at least 1 after an
            // increment, so the event is queued once at Loaded priority instead, after layout.
            if (NodeOverValveValue == 0)
            {
                Dispatcher.BeginInvoke(new Action(RaiseNodeOverValve), DispatcherPriority.Loaded);
            }
        }

        private void Node_OpenedLoaded(object sender, RoutedEventArgs e)
        {
            // With NodeOverValveValue 3, the third opened node to load raises the event; if fewer
            // nodes load it is never raised, and later loads do not raise it again.
            if (++loadedNodes == NodeOverValveValue) RaiseNodeOverValve();
        }

        private void RaiseNodeOverValve()
        {
            if (IsEnableNodeOverValveEvent) Raise(NodeOverValve);
        }

        private void Node_RemoveRequested(object sender, RoutedEventArgs e)
        {
            // Only a node that is a direct child of this canvas is removed; a request coming from
            // deeper down is ignored here.
            ControlViewNode node = ControlViewNode.RequestingChild<ControlViewNode>(e, this);
            if (node != null && node.RemoveFrom(this)) NodeRemoved();
        }

        /// <summary>
        /// Draws the flow: a line from the bottom of each node to the top of the next.
        /// </summary>
        protected override void OnNodesChanged()
        {
            StreamGeometry geometry = new StreamGeometry();
            using (StreamGeometryContext context = geometry.Open())
            {
                Control previous = null;
                foreach (Control node in Nodes)
                {
                    if (previous != null)
                    {
                        // Each line runs from the bottom centre of one node to the top centre of
                        // the next: a node at left 10 and top 20, 100 wide and 50 high, starts its
                        // line at (60, 70).
                        context.BeginFigure(new Point(GetLeft(previous) + previous.ActualWidth / 2, GetTop(previous) + previous.ActualHeight), false, false);
                        context.LineTo(new Point(GetLeft(node) + node.ActualWidth / 2, GetTop(node)), true, false);
                    }
                    previous = node;
                }
            }
            links.Data = geometry;
        }
    }

    public static class ControlViewHelper
    {
        /// <summary>
        /// The control view last loaded or focused.
        /// </summary>
        public static ControlView ControlView { get; set; }
    }
}
