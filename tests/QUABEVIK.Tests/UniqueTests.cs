/*
 * Tests of three uniqueness checkers and of new-row numbering, each on small in-memory tables
 * built by Plu. A checker is given a table and a code column. It keeps its Repeated list in step
 * as rows are added, edited or deleted, so each assertion follows a table change with no call to
 * the checker in between. The master-detail checker also counts codes held in detail tables,
 * matched to master rows by id.
 */
using System.Data;
using Modules.Core;
using Xunit;

namespace QUABEVIK.Tests
{
    public class UniqueTests
    {
        /// <summary>
        /// The columns take the table name plus _id and _code, the same prefix form the checkers
        /// are given.
        /// </summary>
        private static DataTable Plu(string name)
        {
            var table = new DataTable(name);
            table.Columns.Add(name + "_id", typeof(int));
            table.Columns.Add(name + "_code", typeof(string));
            return table;
        }

        [Fact]
        public void RepeatsFollowTheTable()
        {
            DataTable table = Plu("PLUcodes");
            table.Rows.Add(1, "Mleko");
            table.Rows.Add(2, "Chleb");
            var checker = new NameUniqueChecker(table, "PLUcodes_code");
            int changes = 0;
            checker.Repeated.ListChanged += (s, e) => changes++;
            Assert.Empty(checker.Repeated);

            // " Mleko " with spaces counts as a repeat of "Mleko". Repeated holds both rows in
            // table order and raises ListChanged.
            DataRow copy = table.Rows.Add(3, " Mleko ");
            Assert.Equal(new[] { table.Rows[0], copy }, checker.Repeated);
            Assert.True(changes > 0);

            copy["PLUcodes_code"] = "Masło";
            Assert.Empty(checker.Repeated);
            // Giving a second row the code "Masło" makes two repeated rows again. Deleting one of
            // them clears the list.
            table.Rows[1]["PLUcodes_code"] = "Masło";
            Assert.Equal(2, checker.Repeated.Count);
            copy.Delete();
            Assert.Empty(checker.Repeated);
            table.Rows[0]["PLUcodes_code"] = "";
            table.Rows.Add(4, "");
            // Rows with an empty code are not counted as repeats of each other.
            Assert.Empty(checker.Repeated);
        }

        [Fact]
        public void BarcodeOfADetailCountsAsItsMasters()
        {
            DataTable plu = Plu("PLUcodes");
            DataTable ean = Plu("PLUEAN");
            plu.Rows.Add(1, "590001");
            plu.Rows.Add(2, "590002");
            plu.Rows.Add(3, "590003");
            // The detail row with id 2 carries 590003, the code of master row 3, so masters 2 and
            // 3 repeat and master 1 does not.
            ean.Rows.Add(2, "590003");
            var checker = new MasterDetailUniqueChecker<string, string>(plu, "PLUcodes_code", code => code,
                "PLUcodes_id", new[] { ean }, new[] { "PLUEAN_code" }, new[] { "PLUEAN_id" });
            Assert.Equal(2, checker.Repeated.Count);
            Assert.DoesNotContain(plu.Rows[0], checker.Repeated);

            // Id 9 matches no master row, so the detail code no longer counts against any master.
            ean.Rows[0]["PLUEAN_id"] = 9;
            Assert.Empty(checker.Repeated);

            var bingo = new BingoEANUniqueChecker(plu, "PLUcodes_code");
            plu.Rows[0]["PLUcodes_code"] = "0590002";
            // Once the first code becomes "0590002", the Bingo checker counts it as a repeat of
            // "590002".
            Assert.Equal(2, bingo.Repeated.Count);
        }

        [Fact]
        public void NewRowTakesTheLowestFreeNumber()
        {
            DataTable table = Plu("PLUcodes");
            table.Rows.Add(1, "a");
            table.Rows.Add(3, "b");
            DataRowView row = table.DefaultView.AddNew();
            row.InitializeNewPLURow();
            // Ids 1 and 3 are taken, so the new row gets 2, the lowest free number.
            Assert.Equal(2, row[0]);
        }
    }
}
