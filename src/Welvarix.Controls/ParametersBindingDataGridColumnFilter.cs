/*
 * Column filter for the parameter grid that reveals only the ParameterName, DefaultValue,
 * Direction and DataType columns. A column whose header text equals one of these names becomes
 * visible and sortable and gets a localized header, and DataType is also made read-only.
 */
#region

using System.Windows;
using System.Windows.Controls;
using Welvarix.Controls.ResourcesLanguage;

#endregion

namespace Welvarix.Controls
{
    public class ParametersBindingDataGridColumnFilter : UIDataGridColumnFilter
    {
        public ParametersBindingDataGridColumnFilter()
        {
            _DataGridColumnFilter = GetDataGridColumnFilter();
        }

        private string[] GetDataGridColumnFilter()
        {
            return new[] {"ParameterName", "DefaultValue", "Direction", "DataType"};
        }


        public override void DataGridColumnVisibility(DataGridColumn dataGridColumn)
        {
            if (_DataGridColumnFilter == null || _DataGridColumnFilter.Length == 0)
                return;

            // Compares against the header before it is replaced here, so the header must still
            // hold the raw property name when this is called.
            foreach (var name in _DataGridColumnFilter)
                if (dataGridColumn.Header.ToString() == name)
                {
                    dataGridColumn.Visibility = Visibility.Visible;
                    if (name == "DataType")
                    {
                        dataGridColumn.IsReadOnly = true;
                    }
                    dataGridColumn.CanUserSort = true;
                    dataGridColumn.Header = WelvarixLanguageHelper.GetCurrentLanguageValue("Welvarix.ToolBase.OpenGUI.Controls", name);
                }
        }
    }
}
