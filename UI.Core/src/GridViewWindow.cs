/*
 * Shows a GridViewControl for a table. When the table's info names unique columns, it wraps the
 * control in a MultiUniqueControl with one uniqueness checker per listed column.
 */
using Communication.Core;
using Modules.Core;
using System.Data;
using System.Windows;

namespace QUABEVIK
{
    public class GridViewWindow : MenuWindow
    {
        public GridViewWindow(POSClient client, DeviceVersion deviceVersion, string tableName, Window owner)
            : base(client, deviceVersion, tableName, owner)
        {
            GridViewControl inner = new GridViewControl(client, tableName);
            string uniqueColumn = DataSetHelper.GetTableInfo(client.dataSet, tableName, "uniqueColumn", string.Empty);

            if (!string.IsNullOrEmpty(uniqueColumn))
            {
                // The info value is a comma-separated list. For example, "name,KodKreskowy" yields
                // two entries, and all the parallel arrays below take that length.
                string[] columnNames = uniqueColumn.Split(',');
                IUniqueChecker[] uniqueCheckers = new IUniqueChecker[columnNames.Length];
                DataTable[] checkTables = new DataTable[columnNames.Length];
                string[] fieldNames = new string[columnNames.Length];
                string[][] masterDetails = new string[columnNames.Length][];

                for (int i = 0; i < columnNames.Length; i++)
                {
                    checkTables[i] = client.dataSet.Tables[tableName];
                    fieldNames[i] = DataSetHelper.GetColumnName(tableName, columnNames[i]);
                    // Each pair links the table's first column with the field being checked.
                    masterDetails[i] = new string[] { checkTables[i].Columns[0].ColumnName, fieldNames[i] };

                    // Only KodKreskowy gets a BingoEANUniqueChecker, and every other column gets a
                    // NameUniqueChecker, so in the example index 1 uses the former.
                    uniqueCheckers[i] = columnNames[i] == "KodKreskowy" ? (IUniqueChecker)new BingoEANUniqueChecker(checkTables[i], fieldNames[i]) : new NameUniqueChecker(checkTables[i], fieldNames[i]);
                }

                this.InnerContent = new MultiUniqueControl(client, inner, checkTables, fieldNames, uniqueCheckers, masterDetails);
            }
            else
                this.InnerContent = inner;

        }
    }
}
