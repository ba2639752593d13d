/*
 * Makes the selected row of a parameter grid draggable onto the designer. SendDragDropData takes
 * the row at the grid's selected index, gives it a GuiDataGridRowHeader if it has none, and wraps
 * the row's GuiParametersBindingItemData in a CreateComponentTool. It then stores that tool on the
 * header and registers the header as a copy drag source. Moving the mouse over the header sets the
 * stored tool as the current designer tool. It uses the current document when one is open and
 * otherwise the current design surface.
 */
using System;
using System.Windows.Controls;
using Welvarix.Controls;
using System.Windows;
using System.Windows.Input;
using Welvarix.ToolBase.OpenGUI.Core;
using Welvarix.ToolBase.OpenGUI.WpfDesign.Designer.ParameterBinding;
using Welvarix.ToolBase.OpenGUI.WpfDesign.Designer.Controls;
using Welvarix.ToolBase.OpenGUI.WpfDesign.Designer.Services;
using Welvarix.ToolBase.OpenGUI.WpfDesign;

namespace Welvarix.ToolBase.OpenGUI.Controls
{
	public class GuiUIDataGridDropData : Welvarix.Controls.UIDataGridDropData
	{

        public override void SendDragDropData(object sender)
        {
            // The direct cast means the sender must be a DataGrid; any other sender throws
            // InvalidCastException.
            DataGrid dataGrid = (DataGrid)sender;
            base._DataGrid = dataGrid;
            DataGridRow item = GetDataGridItem(dataGrid.SelectedIndex);
            // When no row container comes back, nothing is wired.
            if (item == null) return;
            // The later casts assume the header is a GuiDataGridRowHeader. Each call also adds one
            // more MouseMove subscription to that header.
            if (item.Header == null)
            {
                item.Header = new GuiDataGridRowHeader()
                {
                    Visibility = Visibility.Visible,
                };
            }
            (item.Header as GuiDataGridRowHeader).MouseMove += new System.Windows.Input.MouseEventHandler(GuiUIDataGridDropData_MouseMove);
            GuiParametersBindingItemData itemData = item.Item as GuiParametersBindingItemData;
            // Rows whose item is not binding item data keep the header and handler but get no
            // tool, so the move handler exits at its null check.
            if (itemData == null) return;
            GuiParametersBindingData evalBindData = new GuiParametersBindingData();
            evalBindData.GuiParametersBindingItemData = itemData;
            // The tool carries both the item type and this row's item instance.
            CreateComponentTool createComponentTool = new CreateComponentTool(typeof(GuiParametersBindingItemData), itemData);
            evalBindData.CreateComponentTool = createComponentTool;
            // Only the first binding data is kept on the header. Later calls build a new tool, but
            // the header keeps the old one, while the drag registration below receives the new
            // one.
            if (((GuiDataGridRowHeader)item.Header).GuiParametersBindingData == null)
            {
                ((GuiDataGridRowHeader)item.Header).GuiParametersBindingData = evalBindData;
            }

            DragDropHelper.EnableDragDrop(item.Header as FrameworkElement, item, createComponentTool
                , new DragEffects()
                {
                    Normal = DragDropEffects.Copy
                });
        }

        /// <summary>
        /// Selects the tool stored on the hovered header.
        /// </summary>
        void GuiUIDataGridDropData_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (sender == null) return;
            GuiDataGridRowHeader gridHeader = sender as GuiDataGridRowHeader;
            if (gridHeader == null) return;
            if (gridHeader.GuiParametersBindingData == null) return;
            var evalData = gridHeader.GuiParametersBindingData;
            if (evalData != null)
            {
                // An open document takes priority; the design surface is only the fallback.
                if (Shell.Instance.CurrentDocument != null)
                {
                    Shell.Instance.CurrentDocument.DesignContext.Services.Tool.CurrentTool = evalData.CreateComponentTool;
                }
                else
                {
                    if (Shell.Instance.CurrentDesignSurface != null)
                    {
                        if (Shell.Instance.CurrentDesignSurface.DesignContext != null)
                        {
                            // An exception while setting the tool on the surface is swallowed, and
                            // the tool stays unchanged.
                            try
                            {
                                Shell.Instance.CurrentDesignSurface.DesignContext.Services.Tool.CurrentTool = evalData.CreateComponentTool;

                            }
                            catch (Exception)
                            {
                                return;
                            }
                        }
                    }
                }
            }
        }
    }
	}
