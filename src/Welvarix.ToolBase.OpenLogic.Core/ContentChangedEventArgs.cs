/*
 * Carries a routed event and its source for content-change notifications, adding nothing to
 * RoutedEventArgs.
 */
namespace Welvarix.ToolBase.OpenLogic.Core
{
    using System.Windows;
    public class ContentChangedEventArgs : RoutedEventArgs
    {
        public ContentChangedEventArgs(RoutedEvent routedEvent, object source)
            : base(routedEvent, source)
        {

        }
    }
}
