/*
 * Binds a DataEditors to a parameter form through IUIParametersBindingData. Value and DefaultValue
 * both read and write the control's Text, with null stored as "", and DataTypes passes through to
 * DataType.
 */
using System;
using Welvarix.FrameBase.Service;

namespace Welvarix.Controls
{
    /// <summary>
    /// Array editor of a parameter form: a DataEditors whose text is the parameter value.
    /// </summary>
    public class ArrayEditorControl : DataEditors, IUIParametersBindingData
    {
        public string UIParameterName
        {
            get { return "ArrayEditorControl"; }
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
            get { return Text; }
            set { Text = value == null ? string.Empty : value.ToString(); }
        }

        public DataTypes DataTypes
        {
            get { return DataType; }
            set { DataType = value; }
        }
    }
}
