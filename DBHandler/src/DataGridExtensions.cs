/*
 * Adds a DataGrid extension that finds the visual cell for the grid's current cell, returning null
 * when there is no valid current cell or its visual isn't available.
 */
using System.Windows;
using System.Windows.Controls;
using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;


namespace DBHandler
{
    public static class DataGridExtensions
    {
        /// <summary>
        /// 通过DataGrid的CurrentCell属性获取当前DataGridCell，而绕过获取DataGridRow.
        /// </summary>
        /// <param name="dataGrid">DataGrid实例</param>
        /// <returns>DataGrid当前DataGridCell</returns>
        public static DataGridCell GetCurrentDataGridCell(this DataGrid dataGrid)
        {
            DataGridCellInfo cellInfo = dataGrid.CurrentCell;
            if (!cellInfo.IsValid)
            {
                return null;
            }

            // GetCellContent returns null when the row for this item has not been generated, for
            // example when it is virtualized off-screen.
            FrameworkElement cellContent = cellInfo.Column.GetCellContent(cellInfo.Item);
            if (cellContent == null)
            {
                return null;
            }

            // The content element's parent is expected to be the DataGridCell; the as-cast yields
            // null otherwise.
            return cellContent.Parent as DataGridCell;
        }
    }
}
