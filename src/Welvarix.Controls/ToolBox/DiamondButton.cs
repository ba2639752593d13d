using System.Windows;
using System.Windows.Controls.Primitives;

namespace Welvarix.Controls
{
    /// <summary>
    /// Button drawn as a diamond, as a flow chart draws a decision.
    /// </summary>
    public class DiamondButton : ButtonBase
    {
        static DiamondButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DiamondButton), new FrameworkPropertyMetadata(typeof(DiamondButton)));
        }
    }
}
