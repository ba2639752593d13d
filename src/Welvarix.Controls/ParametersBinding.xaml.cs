#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

#endregion

namespace Welvarix.Controls
{
    public partial class ParametersBinding
    {
        public DataGridAutoColumnEventHandler OnDataGridAutoColumn;

        public ParametersBinding()
        {
            InitializeComponent();

            AddMoveEvent(dg_Binding, dg_Binding.Name, "message");

            OnDataGridAutoColumn += DataGrid_AutoColumn;
        }

        /// <summary>
        /// The shorter overloads fill in a new base UIDataGridColumnFilter and UIDataGridDropData.
        /// </summary>
        public void InitDataGrid<T>(ObservableCollection<T> list)
        {
            this.InitDataGrid(list, new UIDataGridColumnFilter());
        }

        public void InitDataGrid<T>(ObservableCollection<T> list, UIDataGridColumnFilter pDataGridColumnFilter)
        {
            this.InitDataGrid(list, pDataGridColumnFilter, new UIDataGridDropData());
        }

        public void InitDataGridSource()
        {
            dg_Binding.ItemsSource = null;
        }

        public void InitDataGrid<T>(ObservableCollection<T> list, UIDataGridColumnFilter pDataGridColumnFilter, UIDataGridDropData uIDataGridDropData)
        {
            ParametersDataGridColumnFilter = pDataGridColumnFilter;
            UIDataGridDropData = uIDataGridDropData;

            // An empty list clears the source, just as null does.
            if (list == null || list.Count == 0)
            {
                dg_Binding.ItemsSource = null;
            }
            else
            {
                dg_Binding.ItemsSource = list;
            }

            dg_Binding.CanUserAddRows = false;
            dg_Binding.CanUserDeleteRows = false;

            ChangeColumns();

            // Taken from the runtime type of the first row, so a list declared with a base type
            // records the derived type; an empty or null list gives object.
            ItemSourceType = list == null || list.Count == 0 ? typeof(object) : list[0].GetType();
        }


        private void ChangeColumns()
        {
            DataGridColumn pColumnToRemove = null;

            DataGridColumn tColumnToRemove = null;

            if (dg_Binding.Columns == null || dg_Binding.Columns.Count == 0)
                return;

            for (var ii = 0; ii < dg_Binding.Columns.Count; ii++)
            {
                var column = dg_Binding.Columns[ii];
                if (column.SortMemberPath == "ParameterName")
                {
                    pColumnToRemove = column;
                }

                if (column.SortMemberPath == "DataType")
                {
                    tColumnToRemove = column;
                }

                if (pColumnToRemove != null && tColumnToRemove != null)
                    break;
            }

            // Both columns are removed before inserting, so the end index used for the type column
            // is counted without it. Example: with 4 columns, name goes to index 0 and type to
            // index 3. A column the item type lacks is not inserted.
            dg_Binding.Columns.Remove(pColumnToRemove);
            dg_Binding.Columns.Remove(tColumnToRemove);
            if (pColumnToRemove != null) dg_Binding.Columns.Insert(0, pColumnToRemove);
            if (tColumnToRemove != null) dg_Binding.Columns.Insert(dg_Binding.Columns.Count, tColumnToRemove);
        }

        #region Common Methods

        protected Type ItemSourceType { get; set; }

        protected UIDataGridColumnFilter ParametersDataGridColumnFilter { get; set; }

        protected UIDataGridDropData UIDataGridDropData { get; set; }

        public List<T> GetDataGridItemsSource<T>()
        {
            // Returns a copy of the rows, or null when the source holds no rows of T.
            return dg_Binding.ItemsSource is IEnumerable<T> s ? new List<T>(s) : null;
        }

        public void DataGridClear()
        {
            try
            {
                dg_Binding.ItemsSource = null;
            }
            catch (Exception)
            {
            }
        }

        public void DataGridRefresh()
        {
            try
            {
                dg_Binding.Items.Refresh();
            }
            catch (Exception)
            {
            }
        }

        private void AddMoveEvent(UIElement ui, String uiName, String message)
        {
            ui.PreviewMouseMove += ui_PreviewMouseMove;
        }

        /// <summary>
        /// Fires on every mouse move while the left button is down, so the drop helper may be
        /// called many times during one drag.
        /// </summary>
        private void ui_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                GetDataGridDataItem(sender);
            }
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            // When the grid shows exactly one row of any type other than
            // GuiParametersBindingItemData, the press is marked handled while it tunnels. Handlers
            // further down the tree that ignore handled events then do not see it.
            if (dg_Binding.Items.Count == 1)
            {
                if (dg_Binding.Items[0].GetType().Name != "GuiParametersBindingItemData")
                {
                    e.Handled = true;
                }
            }
        }

        private void GetDataGridDataItem(object sender)
        {
            // Without a drop helper, mouse drags do nothing.
            if (UIDataGridDropData != null)
            {
                UIDataGridDropData.SendDragDropData(sender);
            }
        }

        /// <summary>
        /// Forwards to the delegate so callers can replace or add column shaping.
        /// </summary>
        private void dg_Binding_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            OnDataGridAutoColumn(sender, e);
        }

        /// <summary>
        /// Virtual, so a derived control can override column shaping; it passes the control's own
        /// Resources for the template lookups.
        /// </summary>
        public virtual void DataGrid_AutoColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            DataGridAutoHelper.DataGridAutoGetDataGridColumn(e, ItemSourceType, Resources,
                ParametersDataGridColumnFilter);
        }

        public delegate void DataGridAutoColumnEventHandler(object sender, DataGridAutoGeneratingColumnEventArgs e);

        #endregion
    }
}
