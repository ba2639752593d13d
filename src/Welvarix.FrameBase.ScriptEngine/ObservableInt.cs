/*
 * Holds one int as a WPF dependency property named Value, so it can take part in bindings; it is
 * registered without metadata, so its default is 0.
 */
using System.Windows;

namespace Welvarix.FrameBase.ScriptEngine
{
    public class ObservableInt : DependencyObject
    {
        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(
                "Value",
                typeof(int),
                typeof(ObservableInt),
                null);
    }

}
