using System.Windows;

namespace Welvarix.Controls
{
    /// <summary>
    /// Carries no data beyond the routed event and source; raised when the inner input box loses
    /// focus.
    /// </summary>
    public class WatermarkTextBoxEventArgs : RoutedEventArgs
    {
        public WatermarkTextBoxEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }
    }
}
