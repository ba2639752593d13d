using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Welvarix.Controls
{
    /// <summary>
    /// Decides which generated columns of a parameter grid are shown: all of them without a list, else those whose header is listed.
    /// </summary>
    public class UIDataGridColumnFilter
    {
        protected string[] _DataGridColumnFilter;

        public virtual void DataGridColumnVisibility(DataGridColumn dataGridColumn)
        {
            if (_DataGridColumnFilter == null || _DataGridColumnFilter.Length == 0
                || _DataGridColumnFilter.Contains(dataGridColumn.Header.ToString()))
                dataGridColumn.Visibility = Visibility.Visible;
        }
    }
}
