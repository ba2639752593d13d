using System;
using Welvarix.FrameBase.Service;
using Welvarix.ToolBase.OpenGUI.WpfDesign.Designer.Services;

namespace Welvarix.ToolBase.OpenGUI.WpfDesign.Designer.Controls
{
    /// <summary>
    /// One robot parameter as a row of the parameter-binding grid; DataType holds the display name.
    /// </summary>
    public class GuiParametersBindingItemData
    {
        public Guid ID { get; set; }
        public string Name { get; set; }
        public string ParameterName { get; set; }
        public ParameterAccessMode AccessMode { get; set; }
        public object DefaultValue { get; set; }
        public string Description { get; set; }
        public ParameterDirection Direction { get; set; }
        public object Value { get; set; }
        public bool IsShowInForm { get; set; }
        public bool IsTemporary { get; set; }
        public ParameterMode ParameterMode { get; set; }
        public string ParameterCode { get; set; }
        public string DataType { get; set; }
    }

    /// <summary>
    /// A parameter row with the tool that places it on the form.
    /// </summary>
    public class GuiParametersBindingData
    {
        public GuiParametersBindingItemData GuiParametersBindingItemData { get; set; }

        public CreateComponentTool CreateComponentTool { get; set; }
    }
}
