/*
 * A Grid with a 120-wide label column and a text box column at least 150 wide, bound to a
 * parameter form through IUIParametersBindingData. Value and DefaultValue share the text box text,
 * with null becoming "", so reading either gives the current string. DataTypes is only stored,
 * defaulting to String, and the text is never checked against it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Welvarix.FrameBase.Service;

namespace Welvarix.Controls
{
    /// <summary>
    /// A label and a text box on one line; the text box holds the parameter value.
    /// </summary>
    public class WelvarixCustomTextboxLabel : Grid, IUIParametersBindingData
    {
        private readonly TextBlock textBlock = new TextBlock();
        private readonly TextBox textBox = new TextBox();
        private DataTypes dataTypes = DataTypes.String;

        public WelvarixCustomTextboxLabel()
        {
            ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(120) });
            ColumnDefinitions.Add(new ColumnDefinition() { MinWidth = 150 });
            textBlock.VerticalAlignment = VerticalAlignment.Center;
            textBlock.TextTrimming = TextTrimming.CharacterEllipsis;
            // Only the text box is moved to column 1; the text block stays in column 0 by default.
            SetColumn(textBox, 1);
            Children.Add(textBlock);
            Children.Add(textBox);
        }

        public string WelvarixCustomTextBlockText
        {
            get { return textBlock.Text; }
            set { textBlock.Text = value; }
        }

        public string UIParameterName
        {
            get { return "WelvarixCustomTextboxLabel"; }
            // The name is fixed, and the setter ignores what it is given.
            set { }
        }

        public Guid UITagID
        {
            // Tag must hold a Guid, or its text form, before this is read; otherwise parsing
            // throws.
            get { return Guid.Parse(this.Tag.ToString()); }
            set { this.Tag = value; }
        }

        public object DefaultValue
        {
            get { return Value; }
            set { Value = value; }
        }

        public object Value
        {
            get { return textBox.Text; }
            set { textBox.Text = value == null ? string.Empty : value.ToString(); }
        }

        public DataTypes DataTypes
        {
            get { return dataTypes; }
            set { dataTypes = value; }
        }
    }
}
