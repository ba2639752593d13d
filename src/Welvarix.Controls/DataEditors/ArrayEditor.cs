using System.Windows.Controls;

namespace Welvarix.Controls
{
    public enum ArrayDimension
    {
        oneDimensional,
        twoDimensional,
        threeDimensional
    }

    /// <summary>
    /// Text editor for array values that a table can't show; Value is the raw text.
    /// </summary>
    public class ArrayEditor : TextBox
    {
        public ArrayEditor()
        {
            AcceptsReturn = true;
            TextWrapping = System.Windows.TextWrapping.Wrap;
            MinWidth = 300;
            MinHeight = 150;
        }

        public ArrayDimension Dimension { get; set; }

        public object Value
        {
            get { return Text; }
            set { Text = value == null ? string.Empty : value.ToString(); }
        }
    }
}
