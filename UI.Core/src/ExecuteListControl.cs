/*
 * Builds in code a read-only DataGrid over one table of the client's DataSet, with a button docked
 * above it. The button asks the client for that table and merges the answer into the same DataSet.
 * Because the grid is bound to the table's DefaultView, it shows the merged rows.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Modules.Core;

namespace QUABEVIK
{
    /// <summary>
    /// A table the device keeps (e.g. the registration review): its rows, read-only, and a button
    /// that reads them from the device in place of the rows shown.
    /// </summary>
    public class ExecuteListControl : UserControl
    {
        private readonly POSClient client;
        private readonly string tableName;

        public ExecuteListControl(POSClient client, string tableName)
        {
            this.client = client;
            this.tableName = tableName;

            var grid = new DataGrid();
            GUIHelper.SetDataGridProperties(grid, client.dataSet, tableName);
            grid.IsReadOnly = true;
            // Columns are generated from the table's sorted column names.
            GUIHelper.GenerateColumns(client, client.dataSet.Tables[tableName], grid,
                DataSetHelper.GetSortedColumnNames(client.dataSet, tableName).ToArray());
            grid.ItemsSource = client.dataSet.Tables[tableName].DefaultView;

            // The caption comes from the table's executeButtonCaption info; if that is empty, the
            // button falls back to Odczytaj.
            string caption = DataSetHelper.GetTableInfo(client.dataSet, tableName, "executeButtonCaption", string.Empty);
            var button = new Button
            {
                Content = string.IsNullOrEmpty(caption) ? "Odczytaj" : caption,
                HorizontalAlignment = HorizontalAlignment.Left,
                Margin = new Thickness(5),
                Padding = new Thickness(10, 3, 10, 3)
            };
            button.Click += Read_Click;
            // Docking the button at the top lets the grid, the last child, fill the rest of the
            // panel.
            DockPanel.SetDock(button, Dock.Top);
            Content = new DockPanel { Children = { button, grid } };
        }

        private void Read_Click(object sender, RoutedEventArgs e)
        {
            // Looked up at click time, since the constructor runs before the control is placed in
            // any window.
            Window owner = Window.GetWindow(this);
            try
            {
                DataSetHelper.MergeDataSets(client.GetAll(client.dataSet, tableName), client.dataSet, true);
                GUIHelper.ShowSuccessInfo(owner, client.dataSet, tableName, "onRead");
            }
            catch (Exception ex)
            {
                // Any exception from the read or the merge is shown with its message instead of
                // being thrown.
                GUIHelper.ShowFailureInfo(owner, ex.Message);
            }
        }
    }
}
