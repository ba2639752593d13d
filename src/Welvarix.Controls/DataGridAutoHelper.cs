/*
 * Shapes each column that a WPF DataGrid auto-generates from an item property, and is called from
 * the grid's AutoGeneratingColumn handler. Every column starts hidden, and only the passed filter
 * can make it visible. DateTime properties and string DataType properties are swapped for template
 * columns taken from the given resources, and bool properties produce no column.
 */
#region

using System;
using System.Windows;
using System.Windows.Controls;
using Welvarix.Controls.ResourcesLanguage;

#endregion

namespace Welvarix.Controls
{
    public class DataGridAutoHelper
    {
        public static void DataGridAutoGetDataGridColumn(DataGridAutoGeneratingColumnEventArgs e,
            Type itemSourceType, ResourceDictionary res, UIDataGridColumnFilter parametersDataGridColumnFilter)
        {
            // Stays hidden unless the filter's DataGridColumnVisibility call below recognizes the
            // header.
            e.Column.Visibility = Visibility.Hidden;
            if (e.Column.Header.ToString() == "Name")
            {
                e.Column.Header = e.PropertyName;
            }

            parametersDataGridColumnFilter.DataGridColumnVisibility(e.Column);

            // Replacing e.Column discards the visibility and header the filter set on the
            // generated column, so the new template column keeps WPF's default Visible.
            if (e.PropertyType == typeof(DateTime))
            {
                var column = new DataGridTemplateColumn
                {
                    Header = e.PropertyName,
                    CellTemplate = (DataTemplate) res["dueDateCellTemplate"],
                    CellEditingTemplate = (DataTemplate) res["dueDateCellEditingTemplate"],
                    SortMemberPath = e.PropertyName
                };

                e.Column = column;
            }

            if (e.PropertyType == typeof(bool)) e.Cancel = true;

            if (e.PropertyName == "DataType" && e.PropertyType == typeof(string))
            {
                var column = new DataGridTemplateColumn
                {
                    Header = WelvarixLanguageHelper.GetCurrentLanguageValue("Welvarix.ToolBase.OpenGUI.Controls", e.PropertyName),
                    CellTemplate = (DataTemplate) res["DataTypesColumn"],
                    CellEditingTemplate = (DataTemplate) res["DataTypesColumn"],
                    SortMemberPath = e.PropertyName
                };

                e.Column = column;
            }
            else if (e.PropertyName == "DefaultValue")
            {
                e.Column.Width = 125;
            }
        }
    }
}
