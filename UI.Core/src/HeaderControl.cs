using System.Data;
using System.Linq;
using System.Windows.Controls;
using Modules.Core;

namespace QUABEVIK
{
    /// <summary>
    /// The receipt header lines: each line's flags and its text, edited in the table's rows.
    /// Columns marked isDisabled are left out, as in HDHeaderControl.
    /// </summary>
    public class HeaderControl : UserControl
    {
        public HeaderControl(POSClient client, string tableName)
        {
            DataTable table = client.dataSet.Tables[tableName];
            var grid = new DataGrid { CanUserSortColumns = false };
            GUIHelper.SetDataGridProperties(grid, client.dataSet, tableName);
            string[] columns = DataSetHelper.GetSortedColumnNames(client.dataSet, tableName)
                .Where(name => !(bool)DataSetHelper.GetColumnInfo(client.dataSet, tableName, name, "isDisabled", false))
                .ToArray();
            GUIHelper.GenerateColumns(client, table, grid, columns);
            grid.ItemsSource = table.DefaultView;
            grid.RowValidationRules.Add(new RowDataInfoValidationRule(table));
            Content = grid;
        }
    }
}
