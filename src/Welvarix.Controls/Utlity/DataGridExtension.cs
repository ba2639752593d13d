using System.Windows.Controls;

namespace Welvarix.Controls.Utlity
{
    public static class DataGridExtension
    {
        /// <summary>
        /// True when a row of the grid has a validation error; rows not yet realized are generated first.
        /// </summary>
        public static bool HasError(this DataGrid dataGrid)
        {
            if (dataGrid == null)
                return false;
            for (int i = 0; i < dataGrid.Items.Count; i++)
            {
                var row = dataGrid.ItemContainerGenerator.ContainerFromIndex(i) as DataGridRow;
                if (row == null)
                {
                    dataGrid.UpdateLayout();
                    row = dataGrid.ItemContainerGenerator.ContainerFromIndex(i) as DataGridRow;
                }
                if (row != null && Validation.GetHasError(row))
                    return true;
            }
            return false;
        }
    }
}
