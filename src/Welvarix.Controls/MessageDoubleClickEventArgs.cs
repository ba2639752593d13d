/*
 * Routed event arguments for a grid double-click, carrying the Information item that was current,
 * or null if it was not an Information.
 */
using System.Windows;

namespace Welvarix.Controls
{
    public class MessageDoubleClickEventArgs : RoutedEventArgs
    {        
        Information _information;
        public Information Message
        {
            get { return _information; }
            set { _information = value; }
        }

        public MessageDoubleClickEventArgs(RoutedEvent routedEvent, object source)    : base(routedEvent, source)
        {
        }
    }
}
