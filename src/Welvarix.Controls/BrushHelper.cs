using System.Windows.Media;

namespace Welvarix.Controls
{
    public static class BrushHelper
    {
        /// <summary>
        /// Frozen brush from an "AARRGGBB" hex string, so it can serve as a shared property default.
        /// </summary>
        public static Brush CreateSolidColorBrush(string argb)
        {
            var brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#" + argb));
            brush.Freeze();
            return brush;
        }
    }
}
