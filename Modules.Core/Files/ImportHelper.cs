using System.Collections;
using System.Data;
using System.Linq;
using Modules.Core;

namespace Misc
{
    /// <summary>
    /// Puts tables read from a file into a client.
    /// </summary>
    public static class ImportHelper
    {
        /// <summary>
        /// Copies the rows of the checked tables of <paramref name="dataSet"/> into the client's
        /// tables of the same names, column by column of the same name. List tables (canAddRows)
        /// get the rows added, a row number already taken replaced by the next free one; fixed
        /// tables have their rows overwritten in order, as far as both have rows. With
        /// <paramref name="checkValid"/> a value the column's rules reject is left out and the cell
        /// keeps its value (the default in an added row).
        /// </summary>
        public static void ImportData(POSClient client, DataSet dataSet, ArrayList checkedTables, bool checkValid)
        {
            foreach (string name in checkedTables)
            {
                DataTable from = dataSet.Tables[name];
                DataTable to = client.dataSet.Tables[name];
                if (from == null || to == null)
                    continue;
                bool list = DataSetHelper.GetTableInfo(client.dataSet, name, "canAddRows", false);
                DataTable added = to.Clone();
                var columns = from.Columns.Cast<DataColumn>().Where(c => to.Columns.Contains(c.ColumnName)).ToList();
                for (int i = 0; i < from.Rows.Count && (list || i < to.Rows.Count); i++)
                {
                    DataRow target = list ? added.NewRow() : to.Rows[i];
                    foreach (DataColumn column in columns)
                    {
                        object value = from.Rows[i][column];
                        if (!checkValid || DataSetHelper.GetValueError(to.Columns[column.ColumnName], value) == null)
                            target[column.ColumnName] = value;
                    }
                    if (list)
                        added.Rows.Add(target);
                }
                if (list)
                {
                    var rows = new DataSet();
                    rows.Tables.Add(added);
                    DataSetHelper.MergeDataSets(rows, client.dataSet, false);
                }
            }
        }
    }
}
