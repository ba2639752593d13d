/*
 * Builds the data view of a logic document. DataView wires its templated canvas and internal
 * toolbox together and publishes them through the static DataViewHelper; robots reach the toolbox
 * through Cache until the template exists. Dragging a RobotInfo from the toolbox onto the
 * DataViewCanvas adds one DataNode for that robot, which reads the robot's parameters as JSON and
 * keeps one ExpressionMapping per parameter. Typing in a node's boxes bubbles ExpressionUpdated,
 * and GetExpressionMapping and Save keep only mappings with non-empty text. Canvas Open finds
 * saved robots by InstanceID among the toolbox's robots, so the toolbox must be filled before the
 * canvas is opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Xml.Linq;
using Newtonsoft.Json;
using Welvarix.Controls;
using Welvarix.FrameBase.Service;

namespace Welvarix.ToolBase.OpenLogic.SDK
{
    /// <summary>
    /// The data view of a logic document: the robots of the flow in its internal toolbox, and a canvas where
    /// a dropped robot shows its parameters, each with an expression for its value.
    /// </summary>
    [TemplatePart(Name = "PART_Canvas", Type = typeof(DataViewCanvas))]
    [TemplatePart(Name = "PART_InternalToolbox", Type = typeof(InternalToolbox))]
    public class DataView : Control
    {
        public static readonly RoutedEvent ExpressionUpdatedEvent = EventManager.RegisterRoutedEvent("ExpressionUpdated", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DataView));

        static DataView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DataView), new FrameworkPropertyMetadata(typeof(DataView)));
        }

        public DataView()
        {
            Cache = new RobotInfoCollection();
        }

        public event RoutedEventHandler ExpressionUpdated
        {
            add { AddHandler(ExpressionUpdatedEvent, value); }
            remove { RemoveHandler(ExpressionUpdatedEvent, value); }
        }

        public DataViewCanvas DataViewCanvas { get; private set; }

        /// <summary>
        /// Null until the template is applied; robots added before wait in Cache.
        /// </summary>
        public InternalToolbox InternalToolbox { get; private set; }

        public RobotInfoCollection Cache { get; private set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            DataViewCanvas = GetTemplateChild("PART_Canvas") as DataViewCanvas;
            InternalToolbox = GetTemplateChild("PART_InternalToolbox") as InternalToolbox;
            // The template must supply both parts, because the canvas and the toolbox are used
            // here without a null check.
            DataViewCanvas.Toolbox = InternalToolbox;
            // Whichever DataView was templated last is the one DataViewHelper exposes, together
            // with its toolbox.
            DataViewHelper.DataView = this;
            DataViewHelper.InternalToolbox = InternalToolbox;
            // Cached robots go in the order they were cached, and Cache is cleared so that a later
            // template application adds no duplicates.
            foreach (RobotInfo robot in Cache)
            {
                InternalToolbox.AddItem(robot);
            }
            Cache.Clear();
        }

        public void RemoveNode(RobotInfo robot)
        {
            // Before the template there is no canvas, and so no nodes to remove.
            if (DataViewCanvas != null) DataViewCanvas.RemoveNodes(robot);
        }

        public ExpressionMappingCollection GetExpressionMapping()
        {
            // Unlike RemoveNode, this needs the template applied, because DataViewCanvas is null
            // before then.
            return DataViewCanvas.GetExpressionMapping();
        }
    }

    /// <summary>
    /// The canvas of a data view; robots are dropped on it from the internal toolbox.
    /// </summary>
    public class DataViewCanvas : DiagramCanvas
    {
        public static readonly DependencyProperty IsEnableExpressionProperty = DependencyProperty.Register("IsEnableExpression", typeof(bool), typeof(DataViewCanvas), new FrameworkPropertyMetadata(false));

        public DataViewCanvas()
        {
            // A node's close button raises RemoveRequested, which bubbles up to the canvas. Only
            // DataNode children are removed here, and NodeRemoved runs once for each removal.
            AddHandler(ControlViewNode.RemoveRequestedEvent, new RoutedEventHandler((s, e) =>
            {
                DataNode node = ControlViewNode.RequestingChild<DataNode>(e, this);
                if (node == null) return;
                Children.Remove(node);
                NodeRemoved();
            }));
        }

        public bool IsEnableExpression
        {
            get { return (bool)GetValue(IsEnableExpressionProperty); }
            set { SetValue(IsEnableExpressionProperty, value); }
        }

        /// <summary>
        /// Set by DataView.OnApplyTemplate; Open looks robots up in it, so it must be set before
        /// Open is called.
        /// </summary>
        internal InternalToolbox Toolbox { get; set; }

        private IEnumerable<DataNode> DataNodes
        {
            get { return Nodes.OfType<DataNode>(); }
        }

        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);
            RobotInfo robot = e.Data.GetData(typeof(RobotInfo)) as RobotInfo;
            // A robot appears at most once on the canvas: a drop of a robot already shown (by
            // Equals) is ignored.
            if (robot != null && !DataNodes.Any(n => n.Robot.Equals(robot))) AddNode(new DataNode(robot), e.GetPosition(this));
        }

        public void RemoveNodes(RobotInfo robot)
        {
            foreach (DataNode node in DataNodes.Where(n => n.Robot.Equals(robot)))
            {
                Children.Remove(node);
                NodeRemoved();
            }
        }

        public ExpressionMappingCollection GetExpressionMapping()
        {
            ExpressionMappingCollection mappings = new ExpressionMappingCollection();
            // Parameters with empty expression text are left out, so the result holds only
            // parameters that were given an expression.
            mappings.AddRange(DataNodes.SelectMany(n => n.Mappings).Where(m => !string.IsNullOrEmpty(m.Expression.Text)));
            return mappings;
        }

        public XElement Save()
        {
            // Each node becomes a Node element holding its robot's InstanceID and one Expression
            // per non-empty mapping, keyed by ParameterID. Place is given the element and its
            // node, and Open passes the saved element to PlaceOf to get the position for AddNode.
            return new XElement("DataViewCanvas", DataNodes.Select(n => Place(new XElement("Node", new XAttribute("InstanceID", n.Robot.InstanceID),
                n.Mappings.Where(m => !string.IsNullOrEmpty(m.Expression.Text)).Select(m => new XElement("Expression", new XAttribute("ParameterID", m.ParameterID), m.Expression.Text))), n)));
        }

        /// <summary>
        /// Replaces the nodes with the saved ones whose robot is in the internal toolbox.
        /// </summary>
        public void Open(XElement xElement)
        {
            foreach (DataNode node in DataNodes)
            {
                Children.Remove(node);
            }
            foreach (XElement element in xElement.Elements("Node"))
            {
                // A saved node whose robot is no longer in the toolbox is skipped, and its
                // expressions are dropped. A Node without an InstanceID attribute throws, because
                // casting a null XAttribute to Guid throws.
                RobotInfo robot = Toolbox.Robots.FirstOrDefault(r => r.InstanceID == (Guid)element.Attribute("InstanceID"));
                if (robot == null) continue;
                DataNode node = new DataNode(robot);
                foreach (XElement expression in element.Elements("Expression"))
                {
                    // Expressions are matched to parameters by ParameterID. One whose parameter
                    // the robot no longer reports is ignored, and parameters with no saved
                    // expression keep empty text.
                    ExpressionMapping mapping = node.Mappings.FirstOrDefault(m => m.ParameterID == (Guid)expression.Attribute("ParameterID"));
                    if (mapping != null) mapping.Expression.Text = expression.Value;
                }
                AddNode(node, PlaceOf(element));
            }
        }
    }

    /// <summary>
    /// A robot on the data view: one expression per parameter.
    /// </summary>
    [TemplatePart(Name = "PART_CloseButton", Type = typeof(ButtonBase))]
    public class DataNode : Control
    {
        static DataNode()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DataNode), new FrameworkPropertyMetadata(typeof(DataNode)));
        }

        public DataNode(RobotInfo robot)
        {
            Robot = robot;
            Title = robot.Proxy.GetRobotName();
            // The robot's parameter JSON is deserialized each time a node is built, and a JSON
            // null gives a node with no mappings. Every mapping starts with empty text, which
            // GetExpressionMapping and Save treat as unset.
            Mappings = (JsonConvert.DeserializeObject<Parameters>(robot.Proxy.GetParameters()) ?? new Parameters())
                .Select(p => new ExpressionMapping { Name = p.Name, ParameterID = p.ID, Expression = new Welvarix.FrameBase.Service.Expression { Name = p.Name, Text = string.Empty } }).ToList();
            AddHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler((s, e) =>
            {
                // Only a change in the box that has keyboard focus raises ExpressionUpdated, so
                // text changed in a box without focus raises nothing.
                if (((UIElement)e.OriginalSource).IsKeyboardFocused) RaiseEvent(new RoutedEventArgs(DataView.ExpressionUpdatedEvent));
            }));
        }

        public RobotInfo Robot { get; private set; }

        public string Title { get; private set; }

        public List<ExpressionMapping> Mappings { get; private set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            ButtonBase close = GetTemplateChild("PART_CloseButton") as ButtonBase;
            // The button only asks for removal; the DataViewCanvas handler does the actual
            // removing.
            if (close != null) close.Click += (s, e) => RaiseEvent(new RoutedEventArgs(ControlViewNode.RemoveRequestedEvent));
        }
    }

    /// <summary>
    /// The robots of the flow, to be dragged onto the data view.
    /// </summary>
    public class InternalToolbox : ToolBox
    {
        internal IEnumerable<RobotInfo> Robots
        {
            // Every item's Data must be a RobotInfo, as AddItem makes it, or the cast throws;
            // ToList gives a snapshot.
            get { return Items.OfType<ToolBoxItem>().Select(i => (RobotInfo)i.Data).ToList(); }
        }

        public void AddItem(RobotInfo robot)
        {
            string name = robot.Proxy.GetRobotName();
            // The item shows the robot's name, or its description when the name is null or empty.
            ToolBoxItem item = new ToolBoxItem { Content = string.IsNullOrEmpty(name) ? robot.Proxy.GetRobotDescription() : name, ToolTip = robot.Proxy.GetRobotDescription(), Data = robot };
            DragDropHelper.EnableDragDrop(item, robot, new DragEffects { Normal = DragDropEffects.Copy });
            Items.Add(item);
        }

        public void RemoveItem(RobotInfo robot)
        {
            // ToList copies the matching items first, so Items can be changed inside the loop.
            foreach (ToolBoxItem item in Items.OfType<ToolBoxItem>().Where(i => robot.Equals(i.Data)).ToList())
            {
                Items.Remove(item);
            }
        }

        /// <summary>
        /// The order of the items, by robot instance.
        /// </summary>
        public XElement Save()
        {
            return new XElement("InternalToolbox", Robots.Select(r => new XElement("Item", r.InstanceID)));
        }

        public void Open(XElement xElement)
        {
            List<Guid> order = xElement.Elements("Item").Select(e => (Guid)e).ToList();
            // Items are sorted by their position in the saved order. Casting the index to uint
            // turns -1, for a robot not in the list, into uint.MaxValue, so unsaved robots go
            // last; because OrderBy is stable, they keep their relative order. For example, a
            // saved order B, A applied to items A, B, C gives B, A, C.
            List<ToolBoxItem> items = Items.OfType<ToolBoxItem>().OrderBy(i => (uint)order.IndexOf(((RobotInfo)i.Data).InstanceID)).ToList();
            // The sorted list is built before Clear, because the query reads Items.
            Items.Clear();
            items.ForEach(i => Items.Add(i));
        }
    }

    /// <summary>
    /// Because this class is static, it holds one DataView and one toolbox at a time for the whole
    /// process; both are null until a DataView is templated.
    /// </summary>
    public static class DataViewHelper
    {
        public static DataView DataView { get; set; }
        public static InternalToolbox InternalToolbox { get; set; }
    }
}
