using System.Data;
using System.Linq;

namespace Modules.Core
{
    public static partial class DataSetHelper
    {
        /// <summary>
        /// The destination's tablesInfo rows of the tables both data sets hold, each with
        /// "goodColumns" (display names of the columns both tables have, which an import copies)
        /// and "badColumns" (the source's other columns, which it leaves out).
        /// </summary>
        public static DataTable InitializeTablesToImport(DataSet source, DataSet destination)
        {
            DataTable info = destination.Tables[Definition.TablesInfo];
            DataTable result = info.Clone();
            result.Columns.Add("goodColumns", typeof(string));
            result.Columns.Add("badColumns", typeof(string));
            foreach (DataRow row in info.Rows)
            {
                string name = row["name"].ToString();
                DataTable from = source.Tables[name];
                DataTable to = destination.Tables[name];
                if (from == null || to == null)
                    continue;
                DataRow added = result.Rows.Add(row.ItemArray);
                var columns = from.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList();
                added["goodColumns"] = string.Join(", ", columns.Where(to.Columns.Contains).Select(c => GetColumnHeader(destination, name, c)));
                added["badColumns"] = string.Join(", ", columns.Where(c => !to.Columns.Contains(c)).Select(c => GetColumnHeader(source, name, c)));
            }
            return result;
        }
    }
}
