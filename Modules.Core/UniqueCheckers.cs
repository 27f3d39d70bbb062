using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace Modules.Core
{
    /// <summary>
    /// Finds the rows of a table whose value in a column repeats another row's.
    /// </summary>
    public interface IUniqueChecker
    {
        /// <summary>The repeated rows, grouped by value; kept current as the table changes.</summary>
        BindingList<DataRow> Repeated { get; }
    }

    /// <summary>
    /// A control that checks its tables for repeated values.
    /// </summary>
    public interface IContainsUniqueChecker
    {
        IEnumerable<IUniqueChecker> GetCheckers();
    }

    /// <summary>
    /// Collects the values of the watched tables and lists the master rows that share a value,
    /// again whenever a row is added, changed or deleted.
    /// </summary>
    public abstract class UniqueChecker : IUniqueChecker, IDisposable
    {
        private readonly DataTable[] tables;

        public BindingList<DataRow> Repeated { get; private set; }

        protected UniqueChecker(params DataTable[] tables)
        {
            this.tables = tables;
            Repeated = new BindingList<DataRow>();
            foreach (DataTable table in tables)
            {
                table.RowChanged += Table_Changed;
                table.RowDeleted += Table_Changed;
                table.TableCleared += Table_Cleared;
            }
        }

        /// <summary>
        /// Each value with the master row it belongs to; empty values are left out.
        /// </summary>
        protected abstract IEnumerable<KeyValuePair<object, DataRow>> Values();

        protected static IEnumerable<DataRow> Live(DataTable table)
        {
            return table.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted && r.RowState != DataRowState.Detached);
        }

        protected static bool IsEmpty(object value)
        {
            return value == null || value == DBNull.Value || value.ToString().Trim().Length == 0;
        }

        private void Table_Changed(object sender, DataRowChangeEventArgs e)
        {
            Refresh();
        }

        private void Table_Cleared(object sender, DataTableClearEventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// Lists the repeated rows again; subclasses call it once their fields are set.
        /// </summary>
        protected void Refresh()
        {
            List<DataRow> repeated = Values()
                .GroupBy(v => v.Key)
                .Where(g => g.Count() > 1)
                .SelectMany(g => g.Select(v => v.Value).Distinct())
                .Distinct()
                .ToList();
            Repeated.RaiseListChangedEvents = false;
            Repeated.Clear();
            foreach (DataRow row in repeated)
                Repeated.Add(row);
            Repeated.RaiseListChangedEvents = true;
            Repeated.ResetBindings();
        }

        public void Dispose()
        {
            foreach (DataTable table in tables)
            {
                table.RowChanged -= Table_Changed;
                table.RowDeleted -= Table_Changed;
                table.TableCleared -= Table_Cleared;
            }
        }
    }

    /// <summary>
    /// Repeated values of one column, compared as trimmed text.
    /// </summary>
    public class NameUniqueChecker : UniqueChecker
    {
        private readonly DataTable table;
        private readonly string column;

        public NameUniqueChecker(DataTable table, string column)
            : base(table)
        {
            this.table = table;
            this.column = column;
            Refresh();
        }

        protected override IEnumerable<KeyValuePair<object, DataRow>> Values()
        {
            return Live(table).Where(r => !IsEmpty(r[column]))
                .Select(r => new KeyValuePair<object, DataRow>(r[column].ToString().Trim(), r));
        }
    }

    /// <summary>
    /// Repeated values of a master column, where the values of detail tables count as the values
    /// of the master row whose id their id column holds. Values are compared after the conversion.
    /// </summary>
    public class MasterDetailUniqueChecker<T1, T2> : UniqueChecker
    {
        private readonly DataTable table;
        private readonly string column;
        private readonly Func<T1, T2> convert;
        private readonly string idColumn;
        private readonly DataTable[] detailTables;
        private readonly string[] detailColumns;
        private readonly string[] detailIdColumns;

        public MasterDetailUniqueChecker(DataTable table, string column, Func<T1, T2> convert)
            : this(table, column, convert, null, new DataTable[0], new string[0], new string[0])
        {
        }

        public MasterDetailUniqueChecker(DataTable table, string column, Func<T1, T2> convert, string idColumn,
            DataTable[] detailTables, string[] detailColumns, string[] detailIdColumns)
            : base(new[] { table }.Concat(detailTables).ToArray())
        {
            this.table = table;
            this.column = column;
            this.convert = convert;
            this.idColumn = idColumn;
            this.detailTables = detailTables;
            this.detailColumns = detailColumns;
            this.detailIdColumns = detailIdColumns;
            Refresh();
        }

        protected override IEnumerable<KeyValuePair<object, DataRow>> Values()
        {
            var values = Live(table).Where(r => !IsEmpty(r[column]))
                .Select(r => new KeyValuePair<object, DataRow>(convert((T1)r[column]), r)).ToList();
            Dictionary<object, DataRow> masters = detailTables.Length == 0 ? null
                : Live(table).GroupBy(m => m[idColumn]).ToDictionary(g => g.Key, g => g.First());
            for (int i = 0; i < detailTables.Length; i++)
            {
                foreach (DataRow detail in Live(detailTables[i]).Where(r => !IsEmpty(r[detailColumns[i]])))
                {
                    DataRow master;
                    if (masters.TryGetValue(detail[detailIdColumns[i]], out master))
                        values.Add(new KeyValuePair<object, DataRow>(convert((T1)detail[detailColumns[i]]), master));
                }
            }
            return values.Where(v => !IsEmpty(v.Key));
        }
    }

    /// <summary>
    /// Repeated barcodes of a Bingo PLU list; leading zeros do not count, so "0590123" and
    /// "590123" are the same code.
    /// </summary>
    public class BingoEANUniqueChecker : MasterDetailUniqueChecker<string, string>
    {
        public BingoEANUniqueChecker(DataTable table, string column)
            : base(table, column, code => code.Trim().TrimStart('0'))
        {
        }
    }
}
