/*
 * Tests the static DataSetHelper on a DataSet built by hand in Tables(). Its tablesInfo and
 * columnInfo tables describe the other tables: flags decide which tables can be read, sent or
 * exported, and order values sort both tables and columns. The tests also cover the
 * AddCenter/RemoveCenter string extensions, merging read data into a DataSet, and clearing tables.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Modules.Core;
using Xunit;

namespace QUABEVIK.Tests
{
    public class DataSetHelperTests
    {
        /// <summary>
        /// The four flags are set in column order readOnly, canAddRows, canSend, canReadAll.
        /// "hidden" has no button and no flags set. header_content defaults to "" while header_bold
        /// has no default, which ClearingEmptiesListsAndResetsFixedTables relies on.
        /// </summary>
        private static DataSet Tables()
        {
            var ds = new DataSet();
            DataTable info = ds.Tables.Add("tablesInfo");
            info.Columns.Add("name");
            info.Columns.Add("button");
            info.Columns.Add("order", typeof(int));
            foreach (string flag in new[] { "readOnly", "canAddRows", "canSend", "canReadAll" })
                info.Columns.Add(flag, typeof(bool));
            info.Rows.Add("status", "Status", 3, true, false, false, true);
            info.Rows.Add("plu", "PLU", 2, false, true, true, true);
            info.Rows.Add("header", "Nagłówek", 1, false, false, true, false);
            info.Rows.Add("hidden", null, 4, false, false, false, false);
            info.Rows.Add("report", "Raport", 5, false, false, false, false);
            DataTable columns = ds.Tables.Add("columnInfo");
            columns.Columns.Add("name");
            columns.Columns.Add("order", typeof(int));
            columns.Rows.Add("plu_name", 1);
            columns.Rows.Add("plu_id", 2);
            DataTable plu = ds.Tables.Add("plu");
            plu.Columns.Add("plu_id", typeof(int));
            plu.Columns.Add("plu_name");
            plu.Columns.Add("plu_price", typeof(double));
            plu.Rows.Add(1, "Mleko", 2.5);
            plu.Rows.Add(2, "Chleb", 4.0);
            DataTable header = ds.Tables.Add("header");
            header.Columns.Add("header_content").DefaultValue = "";
            header.Columns.Add("header_bold", typeof(bool));
            header.Rows.Add("Sklep", true);
            return ds;
        }

        [Fact]
        public void CentringRoundTrips()
        {
            // "Sklep" takes 5 of 10 places, and the 5 spaces split as 2 before and 3 after.
            // IsCentered rejects left-aligned text, a different width and an all-blank string.
            // Text longer than the width comes back unchanged.
            string centred = "Sklep".AddCenter(10);
            Assert.Equal("  Sklep   ", centred);
            Assert.True(DataSetHelper.IsCentered(centred, 10));
            Assert.Equal("Sklep", centred.RemoveCenter());
            Assert.False(DataSetHelper.IsCentered("Sklep     ", 10));
            Assert.False(DataSetHelper.IsCentered(centred, 12));
            Assert.Equal("Za długi tekst", "Za długi tekst".AddCenter(5));
            Assert.False(DataSetHelper.IsCentered("          ", 10));
        }

        [Fact]
        public void MergeOverwritesOrAppendsWithNewNumbers()
        {
            DataSet ds = Tables();
            var read = new DataSet();
            read.Tables.Add(ds.Tables["plu"].Clone());
            read.Tables[0].Rows.Add(2, "Masło", 7.0);

            // With false, the read row is appended under a new number, 3, even though its id 2
            // already exists. With true, the table is replaced by the read rows, leaving only
            // Masło with id 2.
            DataSetHelper.MergeDataSets(read, ds, false);
            Assert.Equal(new object[] { 1, 2, 3 }, ds.Tables["plu"].Rows.Cast<DataRow>().Select(r => r[0]));
            Assert.Equal("Masło", ds.Tables["plu"].Rows[2]["plu_name"]);

            DataSetHelper.MergeDataSets(read, ds, true);
            Assert.Single(ds.Tables["plu"].Rows);
            Assert.Equal(2, ds.Tables["plu"].Rows[0][0]);
        }

        [Fact]
        public void ListsMergeIntoOneRow()
        {
            DataSet ds = Tables();
            var data = new List<IList<object>> { new List<object> { "Kiosk" }, new List<object> { null, "extra" } };
            // A clone is passed, so the original header keeps "Sklep". The merged row takes
            // "Kiosk" from the first list, and its second column stays null although the second
            // list offers "extra".
            DataTable merged = DataSetHelper.MergeListsIntoRow(ds.Tables["header"].Clone(), data);
            Assert.Single(merged.Rows);
            Assert.Equal("Kiosk", merged.Rows[0][0]);
            Assert.True(merged.Rows[0].IsNull(1));
            Assert.Equal("Sklep", ds.Tables["header"].Rows[0][0]);
        }

        [Fact]
        public void ClearingEmptiesListsAndResetsFixedTables()
        {
            DataSet ds = Tables();
            // 'missing' has no tablesInfo row, so only plu and header are selected. The plu rows
            // are removed; the header keeps its single row, reset to the column default "" for
            // content and null for bold, which has no default.
            DataSetHelper.ClearTables(ds, ds.Tables["tablesInfo"].Select("name IN ('plu', 'header', 'missing')"));
            Assert.Empty(ds.Tables["plu"].Rows);
            Assert.Single(ds.Tables["header"].Rows);
            Assert.Equal("", ds.Tables["header"].Rows[0]["header_content"]);
            Assert.True(ds.Tables["header"].Rows[0].IsNull("header_bold"));
        }

        [Fact]
        public void TablesAreChosenByTheirFlags()
        {
            DataSet ds = Tables();
            string[] Names(DataRow[] rows) => rows.Select(r => (string)r["name"]).ToArray();
            // Readable tables are those with canReadAll (plu, status), and sendable ones those
            // with canSend (header, plu). Each result is ordered by the order column: header 1,
            // plu 2, status 3. Export picks the same pair here.
            Assert.Equal(new[] { "plu", "status" }, Names(DataSetHelper.GetReadableTables(ds)));
            Assert.Equal(new[] { "header", "plu" }, Names(DataSetHelper.GetSendableTables(ds)));
            Assert.Equal(new[] { "header", "plu" }, Names(DataSetHelper.GetExportableTables(ds)));
        }

        [Fact]
        public void ColumnsSortByTheirOrder()
        {
            DataSet ds = Tables();
            // Columns listed in columnInfo come first by their order (plu_name 1, plu_id 2), and
            // plu_price, which has no entry, comes last. A filter list drops unknown names such as
            // plu_none but keeps the columnInfo order rather than the list's.
            Assert.Equal(new[] { "plu_name", "plu_id", "plu_price" }, DataSetHelper.GetSortedColumnNames(ds, "plu"));
            Assert.Equal(new[] { "plu_name", "plu_price" }, DataSetHelper.GetSortedColumnNames(ds, "plu", new[] { "plu_price", "plu_name", "plu_none" }));
        }
    }
}
