using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Modules.Core
{
    /// <summary>
    /// Reading a client's tables and their descriptions. Column names are always
    /// "&lt;table&gt;_&lt;field&gt;".
    /// </summary>
    public static partial class DataSetHelper
    {
        public static string GetColumnName(string tableName, string field)
        {
            return tableName + "_" + field;
        }

        /// <summary>
        /// A column of the table's tablesInfo row, or the default when the row or value is missing.
        /// </summary>
        public static T GetTableInfo<T>(DataSet ds, string tableName, string field, T defaultValue)
        {
            DataTable info = ds.Tables[Definition.TablesInfo];
            if (info == null || !info.Columns.Contains(field))
                return defaultValue;
            DataRow[] rows = info.Select("name = '" + tableName.Replace("'", "''") + "'");
            if (rows.Length == 0 || rows[0].IsNull(field))
                return defaultValue;
            return (T)Convert.ChangeType(rows[0][field], typeof(T));
        }

        /// <summary>
        /// A column of the column's columnInfo row, or the default when the row or value is missing.
        /// </summary>
        public static object GetColumnInfo(DataTable columnInfo, string columnName, string field, object defaultValue)
        {
            if (columnInfo == null || !columnInfo.Columns.Contains(field))
                return defaultValue;
            DataRow[] rows = columnInfo.Select("name = '" + columnName.Replace("'", "''") + "'");
            return rows.Length == 0 || rows[0].IsNull(field) ? defaultValue : rows[0][field];
        }

        public static object GetColumnInfo(DataSet ds, string tableName, string columnName, string field, object defaultValue)
        {
            return GetColumnInfo(ds.Tables[Definition.ColumnInfo], columnName, field, defaultValue);
        }

        /// <summary>
        /// The column's display name, or its name when it has none.
        /// </summary>
        public static string GetColumnHeader(DataSet ds, string tableName, string columnName)
        {
            return (string)GetColumnInfo(ds, tableName, columnName, "displayName", columnName);
        }

        /// <summary>
        /// The row's value of the column, or the default when the column is missing or the value empty.
        /// </summary>
        public static object GetValue(string columnName, DataRow row, object defaultValue)
        {
            if (!row.Table.Columns.Contains(columnName) || row.IsNull(columnName))
                return defaultValue;
            return row[columnName];
        }

        /// <summary>
        /// A copy of the table whose first row holds the values of all lists, one after another,
        /// in column order.
        /// </summary>
        public static DataTable MergeListsIntoRow(DataTable table, List<IList<object>> data)
        {
            DataTable result = table.Copy();
            if (result.Rows.Count == 0)
                result.Rows.Add(result.NewRow());
            DataRow row = result.Rows[0];
            int column = 0;
            foreach (object value in data.SelectMany(list => list))
            {
                if (column >= result.Columns.Count)
                    break;
                row[column++] = value ?? DBNull.Value;
            }
            return result;
        }

        /// <summary>
        /// Copies <paramref name="count"/> values from <paramref name="values"/>, starting at
        /// <paramref name="valuesStart"/>, into the row's columns from <paramref name="rowStart"/>.
        /// </summary>
        public static void CopyToRow(this DataRow row, int rowStart, IList<object> values, int valuesStart, int count)
        {
            for (int i = 0; i < count && valuesStart + i < values.Count && rowStart + i < row.Table.Columns.Count; i++)
                row[rowStart + i] = values[valuesStart + i] ?? DBNull.Value;
        }

        /// <summary>Columns of the PLU detail tables that hold the number of a PLU.</summary>
        private static readonly string[] PLUReferences = { "PLUEAN_PLU_id", "PLUZestaw_PLU_id", "PLUZestaw_numer" };

        /// <summary>
        /// The tables merged into each data set in the current go (one read or import of several
        /// tables, each merged once), with the rows added and the PLU numbers given anew.
        /// </summary>
        private static readonly ConditionalWeakTable<DataSet, List<Merged>> Goes = new ConditionalWeakTable<DataSet, List<Merged>>();

        private class Merged
        {
            public string Table;
            public readonly List<DataRow> Rows = new List<DataRow>();
            public readonly Dictionary<object, object> Numbers = new Dictionary<object, object>();
        }

        /// <summary>
        /// Puts the rows of each table of <paramref name="source"/> into the table of the same
        /// name. With <paramref name="overwrite"/> the old rows go; otherwise the rows are added
        /// and a row whose number (an integer first column) is taken gets the next free one. The
        /// PLU detail rows merged in the same go, before or after their PLUs, follow a PLU given
        /// a new number.
        /// </summary>
        public static void MergeDataSets(DataSet source, DataSet destination, bool overwrite)
        {
            List<Merged> go = Goes.GetOrCreateValue(destination);
            foreach (DataTable from in source.Tables)
            {
                DataTable to = destination.Tables[from.TableName];
                if (to == null)
                    continue;
                // A table merged again starts a new go after its earlier merge.
                go.RemoveRange(0, go.FindIndex(m => m.Table == from.TableName) + 1);
                var merged = new Merged { Table = from.TableName };
                if (overwrite)
                    to.Rows.Clear();
                bool numbered = !overwrite && IsNumbered(to);
                foreach (DataRow row in from.Rows)
                {
                    if (row.RowState == DataRowState.Deleted)
                        continue;
                    DataRow added = to.NewRow();
                    foreach (DataColumn column in from.Columns)
                        if (to.Columns.Contains(column.ColumnName))
                            added[column.ColumnName] = row[column];
                    if (numbered && !added.IsNull(0) && to.Select(to.Columns[0].ColumnName + " = " + added[0]).Length > 0)
                    {
                        object number = added[0];
                        added[0] = NextFreeNumber(to);
                        merged.Numbers[number] = added[0];
                    }
                    to.Rows.Add(added);
                    merged.Rows.Add(added);
                }
                foreach (Merged earlier in go)
                {
                    if (merged.Table == "PLUcodes")
                        Renumber(earlier.Rows, merged.Numbers);
                    else if (earlier.Table == "PLUcodes")
                        Renumber(merged.Rows, earlier.Numbers);
                }
                go.Add(merged);
            }
        }

        private static void Renumber(IEnumerable<DataRow> rows, Dictionary<object, object> numbers)
        {
            object number;
            foreach (DataRow row in rows.Where(r => r.RowState != DataRowState.Deleted && r.RowState != DataRowState.Detached))
                foreach (string column in PLUReferences.Where(row.Table.Columns.Contains))
                    if (numbers.TryGetValue(row[column], out number))
                        row[column] = number;
        }

        /// <summary>
        /// Empties the described tables: tables that take new rows lose them, fixed tables keep
        /// their rows with every value set back to its column's default.
        /// </summary>
        public static void ClearTables(DataSet ds, IEnumerable<DataRow> tablesInfo)
        {
            foreach (DataRow info in tablesInfo)
            {
                DataTable table = ds.Tables[info["name"].ToString()];
                if (table == null)
                    continue;
                if (info["canAddRows"].Equals(true))
                {
                    table.Rows.Clear();
                    continue;
                }
                foreach (DataRow row in table.Rows)
                    foreach (DataColumn column in table.Columns)
                        row[column] = column.DefaultValue;
            }
        }

        /// <summary>Tables the device can read, in menu order.</summary>
        public static DataRow[] GetReadableTables(DataSet ds)
        {
            return ds.Tables[Definition.TablesInfo].Select("canReadAll = true", "order");
        }

        /// <summary>Tables the user edits and the device takes, in menu order.</summary>
        public static DataRow[] GetSendableTables(DataSet ds)
        {
            return ds.Tables[Definition.TablesInfo].Select("canSend = true AND readOnly = false", "order");
        }

        /// <summary>Device data the user edits, which a file keeps, in menu order; not the actions.</summary>
        public static DataRow[] GetExportableTables(DataSet ds)
        {
            return ds.Tables[Definition.TablesInfo].Select("readOnly = false AND button <> '' AND (canSend = true OR canReadAll = true)", "order");
        }

        public static int GetRecordCount(DataSet ds, string tableName)
        {
            return ds.Tables[tableName].Rows.Cast<DataRow>().Count(r => r.RowState != DataRowState.Deleted);
        }

        /// <summary>
        /// The table's columns, or the given ones, ordered by their columnInfo "order"; columns
        /// with the same order keep the table's order.
        /// </summary>
        public static List<string> GetSortedColumnNames(DataSet ds, string tableName, IEnumerable<string> columns = null)
        {
            DataTable table = ds.Tables[tableName];
            IEnumerable<string> names = columns ?? table.Columns.Cast<DataColumn>().Select(c => c.ColumnName);
            return names.Where(n => table.Columns.Contains(n))
                .OrderBy(n => (int)GetColumnInfo(ds, tableName, n, "order", int.MaxValue))
                .ThenBy(n => table.Columns.IndexOf(n))
                .ToList();
        }

        public static DataRow[] Select(DataTable table, string filter, string sort)
        {
            return table.Select(filter, sort);
        }

        #region Centring

        /// <summary>
        /// Pads the text with spaces on both sides to <paramref name="width"/>, the extra space
        /// on the right; blank text, and text as wide as that or wider, stays as it is.
        /// </summary>
        public static string AddCenter(this string text, int width)
        {
            if (text.Length >= width || text.Trim(' ').Length == 0)
                return text;
            int left = (width - text.Length) / 2;
            return new string(' ', left) + text + new string(' ', width - text.Length - left);
        }

        /// <summary>
        /// True when the text is what AddCenter makes of its trimmed content at this width.
        /// </summary>
        public static bool IsCentered(string text, int width)
        {
            string content = text.Trim(' ');
            return text.Length == width && content.Length > 0 && content.Length < width && AddCenter(content, width) == text;
        }

        public static string RemoveCenter(this string text)
        {
            return text.Trim(' ');
        }

        #endregion

        #region Numbering

        /// <summary>
        /// Gives a new row the lowest free number when its table is numbered by its first column.
        /// </summary>
        public static void InitializeNewPLURow(this DataRowView row)
        {
            DataTable table = row.DataView.Table;
            if (IsNumbered(table))
                row[0] = NextFreeNumber(table);
        }

        private static bool IsNumbered(DataTable table)
        {
            if (table.Columns.Count == 0)
                return false;
            Type type = table.Columns[0].DataType;
            return type == typeof(int) || type == typeof(long) || type == typeof(short);
        }

        private static int NextFreeNumber(DataTable table)
        {
            var used = new HashSet<long>(table.Rows.Cast<DataRow>()
                .Where(r => r.RowState != DataRowState.Deleted && !r.IsNull(0))
                .Select(r => Convert.ToInt64(r[0])));
            int number = 1;
            while (used.Contains(number))
                number++;
            return number;
        }

        #endregion

        #region Value rules

        /// <summary>
        /// Why the value breaks the column's rules from columnInfo (its "length", and the allowed
        /// "values" when the column lists them), or null when it keeps them.
        /// </summary>
        public static string GetValueError(DataColumn column, object value)
        {
            if (value == null || value == DBNull.Value || column.Table.DataSet == null)
                return null;
            DataSet ds = column.Table.DataSet;
            string text = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            object length = GetColumnInfo(ds, column.Table.TableName, column.ColumnName, "length", null);
            if (length != null && value is string && text.Length > (int)length)
                return string.Format("{0}: tekst dłuższy niż {1} znaków", GetColumnHeader(ds, column.Table.TableName, column.ColumnName), length);
            string values = (string)GetColumnInfo(ds, column.Table.TableName, column.ColumnName, "values", string.Empty);
            if (values.Length > 0 && !values.Split(',').Contains(text))
                return string.Format("{0}: niedozwolona wartość {1}", GetColumnHeader(ds, column.Table.TableName, column.ColumnName), text);
            return null;
        }

        #endregion
    }
}
