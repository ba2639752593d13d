/*
 * Turns any element into a drag source. EnableDragDrop keeps a per-element Payload in an attached
 * property and hooks two preview mouse handlers once. The button-down handler records where the
 * press began, and the move handler starts DragDrop.DoDragDrop once the pointer has moved far
 * enough while the left button stays down. Both handlers read the same Payload, so later calls
 * only swap the item, data and effects.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Welvarix.Controls
{
    /// <summary>
    /// Makes an element a drag source: once the left button has moved past the system drag
    /// distance, the payload is dragged with the given effects.
    /// </summary>
    public static class DragDropHelper
    {
        /// <summary>
        /// Per-source state. Start is the press point in root coordinates, and is null when no
        /// press is being tracked.
        /// </summary>
        private class Payload
        {
            public DependencyObject Item;
            public object Data;
            public DragEffects Effects;
            public Point? Start;
        }

        private static readonly DependencyProperty PayloadProperty =
            DependencyProperty.RegisterAttached("Payload", typeof(Payload), typeof(DragDropHelper));

        public static void EnableDragDrop(FrameworkElement source, object data, DragEffects effects)
        {
            EnableDragDrop(source, source, data, effects);
        }

        /// <summary>
        /// The drag is started from item (when it is an element, else from source). A repeated
        /// call only replaces the payload.
        /// </summary>
        public static void EnableDragDrop(FrameworkElement source, object item, object data, DragEffects effects)
        {
            if (source == null) return;
            Payload payload = (Payload)source.GetValue(PayloadProperty);
            // Handlers are attached only when the payload is first created, so repeated calls
            // never add a second pair.
            if (payload == null)
            {
                payload = new Payload();
                source.SetValue(PayloadProperty, payload);
                source.PreviewMouseLeftButtonDown += Source_PreviewMouseLeftButtonDown;
                source.PreviewMouseMove += Source_PreviewMouseMove;
            }
            payload.Item = item as DependencyObject ?? source;
            payload.Data = data;
            payload.Effects = effects;
        }

        private static void Source_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Payload payload = (Payload)((DependencyObject)sender).GetValue(PayloadProperty);
            payload.Start = e.GetPosition(null);
        }

        private static void Source_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            Payload payload = (Payload)((DependencyObject)sender).GetValue(PayloadProperty);
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                payload.Start = null;
                return;
            }
            Point position = e.GetPosition(null);
            // A press that began elsewhere but is still held takes the current point as its start.
            if (payload.Start == null)
            {
                payload.Start = position;
                return;
            }
            // The drag begins when either axis reaches its system minimum. With a minimum of 4 on
            // both axes, a move of 3 right and 5 down starts it.
            if (Math.Abs(position.X - payload.Start.Value.X) < SystemParameters.MinimumHorizontalDragDistance
                && Math.Abs(position.Y - payload.Start.Value.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }
            // Cleared before DoDragDrop, which blocks until the drop ends, so the next move does
            // not start another drag.
            payload.Start = null;
            // Without effects, only Copy is allowed.
            DragDropEffects allowed = payload.Effects != null ? payload.Effects.Normal : DragDropEffects.Copy;
            DragDrop.DoDragDrop(payload.Item, new DataObject(payload.Data), allowed);
        }
    }

    public class DragEffects
    {
        public DragDropEffects Normal { get; set; }
    }
}
