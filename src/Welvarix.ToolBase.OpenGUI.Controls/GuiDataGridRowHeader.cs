/*
 * A data-grid row header that also holds its row's parameter binding data. GuiUIDataGridDropData
 * attaches this header and reads the data back to select the row's creation tool.
 */
using System.Windows.Controls.Primitives;
using Welvarix.ToolBase.OpenGUI.WpfDesign.Designer.Controls;

namespace Welvarix.ToolBase.OpenGUI.Controls
{
    public class GuiDataGridRowHeader : DataGridRowHeader
    {
        public GuiDataGridRowHeader()
            : base()
        {

        }

        private GuiParametersBindingData _GuiParametersBindingData;

        public GuiParametersBindingData GuiParametersBindingData
        {
            get { return _GuiParametersBindingData; }
            set { _GuiParametersBindingData = value; }
        }
    }
}
