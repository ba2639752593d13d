/*
 * Wraps one logic node GUI in a templated frame and handles its lifecycle: creating it from a
 * toolbox item, saving it to a "Node" element, rebuilding it from one and removing it from its
 * panel. The close button raises RemoveRequested for the host panel to act on, while robot
 * additions, removals and renames are raised here with the node's RobotInfo. After Open, the first
 * Loaded raises OpenedNodeLoaded, which the canvas counts. NodesUnder walks the visual tree to
 * find nested nodes for robot lists and removal events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;
using Newtonsoft.Json;
using Welvarix.Data;
using Welvarix.FrameBase.Service;

namespace Welvarix.ToolBase.OpenLogic.SDK
{
    /// <summary>
    /// The frame around a logic node GUI on a canvas or in a container: title, mini bar (close),
    /// expander bar, and the robot's static and dynamic parameters. Saved as a "Node" element.
    /// </summary>
    [TemplatePart(Name = "PART_CloseButton", Type = typeof(ButtonBase))]
    [TemplatePart(Name = "PART_ExpanderButton", Type = typeof(Border))]
    [TemplatePart(Name = "PART_MiniBar", Type = typeof(Panel))]
    public class ControlViewNode : ContentControl
    {
        /// <summary>Asks the host to remove the node (OriginalSource).</summary>
        public static readonly RoutedEvent RemoveRequestedEvent = EventManager.RegisterRoutedEvent("RemoveRequested", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ControlViewNode));
        /// <summary>Raised once when a node made by Open is loaded.</summary>
        public static readonly RoutedEvent OpenedNodeLoadedEvent = EventManager.RegisterRoutedEvent("OpenedNodeLoaded", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ControlViewNode));

        /// <summary>
        /// Every change of Description raises RobotRenamed, including the change made when a node
        /// is created or opened; a node without a robot raises nothing.
        /// </summary>
        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register("Description", typeof(string), typeof(ControlViewNode),
            new FrameworkPropertyMetadata(string.Empty, (d, e) => ((ControlViewNode)d).RaiseRobotEvent(ControlView.RobotRenamedEvent)));

        public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register("IsExpanded", typeof(bool), typeof(ControlViewNode), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Set by Open and cleared by the first Loaded after it, so OpenedNodeLoaded fires once per
        /// Open even when the node is loaded again later.
        /// </summary>
        private bool isOpened;
        private Parameters staticParameters = new Parameters();

        static ControlViewNode()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ControlViewNode), new FrameworkPropertyMetadata(typeof(ControlViewNode)));
        }

        public ControlViewNode()
        {
            DynamicParameters = new Parameters();
            Loaded += (s, e) =>
            {
                if (!isOpened) return;
                isOpened = false;
                RaiseEvent(new RoutedEventArgs(OpenedNodeLoadedEvent));
            };
        }

        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        public bool IsExpanded
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }

        public Parameters StaticParameters
        {
            get { return staticParameters; }
            // A null assignment, as from a JSON "null", becomes an empty Parameters, so a reader
            // never gets null.
            set { staticParameters = value ?? new Parameters(); }
        }

        /// <summary>
        /// This is one instance for the node's whole life; Open refills it rather than replacing
        /// it.
        /// </summary>
        public Parameters DynamicParameters { get; private set; }

        public UIElement CloseButton { get; private set; }
        public Border ExpanderButton { get; private set; }
        public UIElement MiniBar { get; private set; }

        internal IOpenLogicPresentation Presentation
        {
            get { return Content as IOpenLogicPresentation; }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            CloseButton = GetTemplateChild("PART_CloseButton") as UIElement;
            ExpanderButton = GetTemplateChild("PART_ExpanderButton") as Border;
            MiniBar = GetTemplateChild("PART_MiniBar") as UIElement;
            // The close button only raises RemoveRequested; the panel that holds the node decides
            // whether to remove it.
            Hook("PART_CloseButton", RemoveRequestedEvent);
            if (ExpanderButton != null)
            {
                // The press is marked handled so that a click on the expander does not also reach
                // the node's parents as a mouse press.
                ExpanderButton.MouseLeftButtonDown += (s, e) => { IsExpanded = !IsExpanded; e.Handled = true; };
            }
        }

        private void Hook(string part, RoutedEvent request)
        {
            ButtonBase button = GetTemplateChild(part) as ButtonBase;
            if (button == null) return;
            button.Click += (s, e) =>
            {
                RaiseEvent(new RoutedEventArgs(request));
                e.Handled = true;
            };
        }

        public XElement Save()
        {
            // Content must implement IPersistence, and its element must carry the GuiClassAssembly
            // and GuiClass attributes that Open reads to recreate it;
            // IsParticipateInValveCalculate is always written as true, and Open does not read it.
            return new XElement("Node",
                new XElement("IsParticipateInValveCalculate", true),
                new XElement("Description", Description),
                new XElement("StaticParameters", JsonConvert.SerializeObject(StaticParameters)),
                new XElement("DynamicParameters", JsonConvert.SerializeObject(DynamicParameters)),
                new XElement("Content", ((IPersistence)Content).Save()));
        }

        /// <summary>
        /// Rebuilds the node from a "Node" element: its GUI class is created, given its saved element, then opened.
        /// </summary>
        public void Open(XElement xElement)
        {
            Description = (string)xElement.Element("Description");
            StaticParameters = JsonConvert.DeserializeObject<Parameters>((string)xElement.Element("StaticParameters"));
            DynamicParameters.Clear();
            // A missing or null JSON value leaves the dynamic parameters empty.
            DynamicParameters.AddRange(JsonConvert.DeserializeObject<Parameters>((string)xElement.Element("DynamicParameters")) ?? new Parameters());
            XElement content = xElement.Element("Content").Elements().First();
            IPersistence gui = (IPersistence)AssemblyHelper.GetInstance((string)content.Attribute("GuiClassAssembly"), (string)content.Attribute("GuiClass"));
            // The element is handed over before Open is called, so the GUI can use it during Open.
            gui.PersistencedElement = content;
            gui.Open(content);
            Content = gui;
            // This is set last, after Content is replaced, so the next Loaded reports this node as
            // opened.
            isOpened = true;
        }

        /// <summary>
        /// A node for a toolbox item: its GUI and controller are created from the registered classes.
        /// </summary>
        internal static ControlViewNode Create(OpenLogicToolBoxItemData data)
        {
            ControllerNodeInfo info = data.ControllerNodeInfo;
            IOpenLogicPresentation gui = AssemblyHelper.GetInstance(info.GuiClassAssembly, info.GuiClass) as IOpenLogicPresentation;
            // A GUI class that cannot be created, or is not an IOpenLogicPresentation, yields no
            // node, and the canvas then ignores the drop.
            if (gui == null) return null;
            gui.ControllerNodeInfo = info;
            gui.Proxy = data.Proxy;
            gui.RelatedController = AssemblyHelper.GetInstance(info.ControllerClassAssembly, info.ControllerClass) as OpenLogicControllerBaseActivity;
            // The controller gets the robot's ID only when both the proxy and the controller
            // exist; a null controller is kept as it is.
            if (data.Proxy != null && gui.RelatedController != null) gui.RelatedController.ID = data.Proxy.GetRobotID();
            // A missing Title falls back to the Name of the node info.
            return new ControlViewNode { Content = gui, Description = data.Title ?? info.Name };
        }

        internal RobotInfo Robot
        {
            get
            {
                IOpenLogicPresentation p = Presentation;
                // A new RobotInfo is built on each read; it is null when the GUI has no proxy,
                // which makes the robot events below do nothing.
                return p == null || p.Proxy == null ? null : new RobotInfo { OwnerNode = this, Proxy = p.Proxy, RelatedActivity = p.RelatedController };
            }
        }

        internal void RaiseRobotEvent(RoutedEvent routedEvent)
        {
            RobotInfo robot = Robot;
            if (robot == null) return;
            bool removed = routedEvent == ControlView.RobotRemovedEvent;
            // A removal passes the robot as the second argument and nothing as the first;
            // additions and renames pass it first.
            RaiseEvent(new ControlViewEventArgs(routedEvent, removed ? null : robot, removed ? robot : null));
        }

        /// <summary>
        /// Removes the node from its panel unless its GUI refuses; robots inside it are reported removed first.
        /// </summary>
        internal bool RemoveFrom(Panel panel)
        {
            // When BeforeRemove vetoes, the method returns false and nothing is reported or
            // removed.
            if (Presentation != null && !Presentation.BeforeRemove()) return false;
            // NodesUnder includes this node, so its own robot is reported along with those nested
            // inside it; the events are raised while the node is still in the panel, so they
            // bubble up to the view.
            foreach (ControlViewNode node in NodesUnder(this))
            {
                node.RaiseRobotEvent(ControlView.RobotRemovedEvent);
            }
            panel.Children.Remove(this);
            return true;
        }

        /// <summary>
        /// The node a remove request comes from, when panel holds it; the request is then handled.
        /// </summary>
        internal static T RequestingChild<T>(RoutedEventArgs e, Panel panel) where T : UIElement
        {
            T node = e.OriginalSource as T;
            if (node == null || panel == null || !panel.Children.Contains(node)) return null;
            // Marking the request handled stops outer panels that also listen for it from acting
            // on the same request.
            e.Handled = true;
            return node;
        }

        /// <summary>
        /// The nodes in the visual tree of root, root included, at any depth.
        /// </summary>
        internal static IEnumerable<ControlViewNode> NodesUnder(DependencyObject root)
        {
            // The walk is depth first with a parent before its children, so nodes come out in
            // visual-tree order.
            if (root is ControlViewNode) yield return (ControlViewNode)root;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(root); i++)
            {
                foreach (ControlViewNode node in NodesUnder(VisualTreeHelper.GetChild(root, i)))
                {
                    yield return node;
                }
            }
        }
    }
}
