/*
 * Column filter for the parameter grid. It fixes seven header names. For each column passed in
 * whose header matches one of those names, it makes the column visible and replaces the header
 * with localized text.
 */
using Welvarix.Controls;
using System.Windows.Controls;
using System.Windows;
using Welvarix.Controls.ResourcesLanguage;

namespace Welvarix.ToolBase.OpenGUI.Controls
{
    public class GuiParametersDataGridColumnFilter : UIDataGridColumnFilter
    {
        public GuiParametersDataGridColumnFilter()
        {
            _DataGridColumnFilter = GetDataGridColumnFilter();
        }

        private string[] GetDataGridColumnFilter()
        {
            return new string[] { "ParameterName", "AccessMode", "DefaultValue", "Description", "Direction", "Value", "DataType" };
        }

        /// <summary>
        /// overrides DataGrid show column
        /// </summary>
        /// <param name="dataGridColumn"></param>
        public override void DataGridColumnVisibility(DataGridColumn dataGridColumn)
        {
            // With a null or empty filter, the column is left untouched. Columns that match no
            // name are not hidden here; they keep whatever visibility they had.
            if (this._DataGridColumnFilter == null || this._DataGridColumnFilter.Length == 0) return;
            foreach (string value in _DataGridColumnFilter)
            {
                // The match uses Header.ToString(). After a column has been localized, a second
                // call matches only if the localized text still equals the key.
                if (dataGridColumn.Header.ToString() == value)
                {
                    dataGridColumn.Visibility = Visibility.Visible;
                    dataGridColumn.Header = WelvarixLanguageHelper.GetCurrentLanguageValue("Welvarix.ToolBase.OpenGUI.Controls", value);
                }
            }
        }
    }
}
