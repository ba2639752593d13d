using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;
using Welvarix.Controls;

namespace Welvarix.ToolBase.OpenLogic.SDK
{
    /// <summary>
    /// A canvas of nodes (the Control children) that the mouse moves; it reports node changes.
    /// </summary>
    public class DiagramCanvas : Canvas
    {
        private Control moving;
        private Point grip;
        private Point pressed;
        private bool moved;

        public DiagramCanvas()
        {
            Background = Brushes.Transparent;
            AllowDrop = true;
        }

        public event VisionNodeMovingEventHandle NodeMoving;
        public event VisionNodeEventHandle ConnectionRemove;
        public event VisionNodeEventHandle NodeAdd;
        public event VisionNodeEventHandle NodeConnectEnd;
        public event VisionNodeEventHandle NodeRemove;
        public event VisionNodeEventHandle ConnectionUpdated;

        /// <summary>
        /// The nodes top to bottom, then left to right: the order of the flow.
        /// </summary>
        protected IEnumerable<Control> Nodes
        {
            get { return Children.OfType<Control>().OrderBy(GetTop).ThenBy(GetLeft).ToList(); }
        }

        /// <summary>
        /// A point below every node, where a node without a drop point goes.
        /// </summary>
        protected Point NextFreePoint
        {
            get { return new Point(20, Children.OfType<Control>().Select(n => GetTop(n) + n.ActualHeight + 20).DefaultIfEmpty(20).Max()); }
        }

        protected void AddNode(Control node, Point at)
        {
            SetLeft(node, at.X);
            SetTop(node, at.Y);
            Children.Add(node);
            node.SizeChanged += (s, e) => OnNodesChanged();
            OnNodesChanged();
            Raise(NodeAdd);
        }

        protected void NodeRemoved()
        {
            OnNodesChanged();
            Raise(ConnectionRemove);
            Raise(NodeRemove);
        }

        protected virtual void OnNodesChanged()
        {
        }

        protected void Raise(VisionNodeEventHandle handler)
        {
            if (handler != null) handler(this, new VisionNodeEventArgs());
        }

        protected static XElement Place(XElement node, UIElement element)
        {
            node.SetAttributeValue("Left", GetLeft(element));
            node.SetAttributeValue("Top", GetTop(element));
            return node;
        }

        protected static Point PlaceOf(XElement node)
        {
            return new Point((double)node.Attribute("Left"), (double)node.Attribute("Top"));
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            DependencyObject d = e.OriginalSource as DependencyObject;
            while (d != null && Parent(d) != this)
            {
                d = Parent(d);
            }
            moving = d as Control;
            if (moving == null) return;
            grip = e.GetPosition(moving);
            pressed = e.GetPosition(this);
            moved = false;
            CaptureMouse();
            e.Handled = true;
        }

        private static DependencyObject Parent(DependencyObject d)
        {
            return d is Visual ? VisualTreeHelper.GetParent(d) : LogicalTreeHelper.GetParent(d);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (moving == null) return;
            Point p = e.GetPosition(this);
            // Capturing the mouse raises a move of its own: a node moves only once the mouse has left the point pressed.
            if (!moved && p == pressed) return;
            moved = true;
            SetLeft(moving, Math.Max(0, p.X - grip.X));
            SetTop(moving, Math.Max(0, p.Y - grip.Y));
            OnNodesChanged();
            if (NodeMoving != null) NodeMoving(this, new VisionNodeMovingEventArgs());
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (moving == null) return;
            moving = null;
            ReleaseMouseCapture();
            if (!moved) return;
            Raise(NodeConnectEnd);
            Raise(ConnectionUpdated);
        }

        /// <summary>
        /// Asks for the room the nodes take, so that a scroll viewer around the canvas can scroll to all of them.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            base.MeasureOverride(constraint);
            Size size = new Size();
            foreach (Control node in Children.OfType<Control>())
            {
                size.Width = Math.Max(size.Width, GetLeft(node) + node.DesiredSize.Width);
                size.Height = Math.Max(size.Height, GetTop(node) + node.DesiredSize.Height);
            }
            return size;
        }
    }
}
