/*
 * Routed event arguments carrying nothing beyond the event and its source.
 */
using System.Windows;

namespace Welvarix.Controls
{
    public class InformationGridEventArgs : RoutedEventArgs
    {
        public InformationGridEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }
    }
}
