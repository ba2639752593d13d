using System.Windows.Controls;

namespace Welvarix.Controls
{
    /// <summary>
    /// Hands the dragged row of a parameter grid to a drop target; the base sends nothing.
    /// </summary>
    public class UIDataGridDropData
    {
        protected DataGrid _DataGrid;

        public virtual void SendDragDropData(object sender)
        {
            _DataGrid = sender as DataGrid;
        }

        protected DataGridRow GetDataGridItem(int index)
        {
            return _DataGrid.ItemContainerGenerator.ContainerFromIndex(index) as DataGridRow;
        }
    }
}
