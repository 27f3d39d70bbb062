/*
 * Exercises the cash-register drivers found in the assembly of Bingo301. It checks which device
 * lists they report and which tables, menu entries and orders each model carries. It also follows
 * header, PLU, barcode and statistics tables to a StandIn device and back. Clients come either
 * from POSClient.CreatePOSClient, with no device, or from a StandIn through Client<T>. SendAll
 * pushes a named table, and GetAll returns a DataSet holding that table as read from the device. A
 * test that changes ModulesContext.IsLiteVersion puts the earlier value back in a finally block.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Communication.Core;
using Modules.Bingo;
using Modules.Core;
using Xunit;

namespace QUABEVIK.Tests
{
    /// <summary>
    /// The cash register drivers: their devices, definitions and exchanges over the stand-in.
    /// Tests that set ModulesContext.IsLiteVersion share the "ModulesContext" collection.
    /// </summary>
    [Collection("ModulesContext")]
    public class BingoTests
    {
        /// <summary>
        /// IsAssignableFrom gives every type in the assembly that can stand as a POSClient, so the
        /// set is unfiltered; the test below narrows it with IsValidPOSClientType before creating
        /// any client.
        /// </summary>
        private static readonly Type[] Drivers = typeof(Bingo301).Assembly.GetTypes()
            .Where(t => typeof(POSClient).IsAssignableFrom(t)).ToArray();

        [Fact]
        public void EveryDriverListsOwnDevices()
        {
            // The lite flag is saved and cleared because lite mode limits which drivers count as
            // valid; ProgramTests shows lite leaving only Bingo101 and Bingo301.
            bool lite = ModulesContext.IsLiteVersion;
            try
            {
                ModulesContext.IsLiteVersion = false;
                DeviceVersion[][] lists = Drivers.Where(POSClient.IsValidPOSClientType)
                    .Select(t => POSClient.CreatePOSClient(t, true).GetSupportedDevices()).ToArray();
                // With lite mode off, exactly six drivers here are valid, and each must report at
                // least one device.
                Assert.Equal(6, lists.Length);
                Assert.All(lists, Assert.NotEmpty);
                DeviceVersion[] all = lists.SelectMany(d => d).ToArray();
                // Distinct over the flattened lists fails if any DeviceVersion appears twice,
                // whether across drivers or within one list; the next check also forbids two
                // versions that share a DisplayName.
                Assert.Equal(all.Length, all.Distinct().Count());
                Assert.Equal(all.Length, all.Select(d => d.DisplayName).Distinct().Count());
            }
            finally
            {
                ModulesContext.IsLiteVersion = lite;
            }
        }

        [Fact]
        public void Bingo101LeavesOutGroupsAndInspectionBingo201OnlyInspection()
        {
            // Perfekt101 is checked with the two Bingo models. None of the three may have an
            // inspection table, menu entry or read order, and only Bingo201 may have groups in its
            // tables, menu and send orders.
            foreach (Type type in new[] { typeof(Bingo101), typeof(Perfekt101), typeof(Bingo201) })
            {
                POSClient client = POSClient.CreatePOSClient(type, true);
                // Each menu group's Value holds entry names, so flattening gives every entry the
                // menu offers.
                string[] menu = client.Menu.SelectMany(g => g.Value).ToArray();
                Assert.DoesNotContain("inspection", menu);
                Assert.False(client.dataSet.Tables.Contains("inspection") || client.ordersReadAll.ContainsKey("inspection"));
                bool groups = type == typeof(Bingo201);
                Assert.Equal(groups, client.dataSet.Tables.Contains("groups"));
                Assert.Equal(groups, menu.Contains("groups"));
                Assert.Equal(groups, client.ordersSend.ContainsKey("groups"));
            }
        }

        [Fact]
        public void HeaderIsReadBackAsFlagsThenTextsAndAsCentredText()
        {
            using (var device = new StandIn("bingo.txt"))
            {
                // Row 0 is never set, so reading back false and an empty string shows that
                // untouched rows reach the device as well.
                var flags = device.Client<Bingo301>();
                DataTable header = flags.dataSet.Tables["header"];
                // Row 1 holds a flag and a text with Polish letters, so the round trip also checks
                // that these characters survive the exchange.
                header.Rows[1].ItemArray = new object[] { true, "Zażółć" };
                Assert.True(flags.SendAll(flags.dataSet, "header").IsSuccess);
                DataTable read = flags.GetAll(flags.dataSet, "header").Tables["header"];
                Assert.Equal(new object[] { false, "" }, read.Rows[0].ItemArray);
                Assert.Equal(new object[] { true, "Zażółć" }, read.Rows[1].ItemArray);

                // For Bingo101 a leading space the user typed, as in " ul. Polna 1", must read
                // back unchanged. Row 3, with its flag set and empty text, reads back empty
                // content. Row 5, never set, reads back as false and empty.
                var centred = device.Client<Bingo101>();
                header = centred.dataSet.Tables["header"];
                header.Rows[0].ItemArray = new object[] { true, "SKLEP" };
                header.Rows[1].ItemArray = new object[] { false, " ul. Polna 1" };
                header.Rows[3].ItemArray = new object[] { true, "" };
                Assert.True(centred.SendAll(centred.dataSet, "header").IsSuccess);
                read = centred.GetAll(centred.dataSet, "header").Tables["header"];
                Assert.Equal(new object[] { true, "SKLEP" }, read.Rows[0].ItemArray);
                Assert.Equal(new object[] { false, " ul. Polna 1" }, read.Rows[1].ItemArray);
                Assert.Equal("", read.Rows[3]["header_content"]);
                Assert.Equal(new object[] { false, "" }, read.Rows[5].ItemArray);
            }

            // A device that keeps fewer lines than the table has rows: the missing rows are reset.
            string file = Path.GetTempFileName();
            // The device answers HeaderGet with only four values: two flags, then two texts. They
            // fill rows 0 and 1 as pairs, and every later row, such as row 5, is reset to false
            // and an empty string.
            File.WriteAllText(file, "answer HeaderGet\nb1\tb0\tsSKLEP\tsul. Polna 1\n");
            using (var device = new StandIn(file))
                foreach (POSClient client in new POSClient[] { device.Client<Bingo301>(), device.Client<Perfekt101>() })
                {
                    DataTable read = client.GetAll(client.dataSet, "header").Tables["header"];
                    Assert.Equal(new object[] { true, "SKLEP" }, read.Rows[0].ItemArray);
                    Assert.Equal(new object[] { false, "ul. Polna 1" }, read.Rows[1].ItemArray);
                    Assert.Equal(new object[] { false, "" }, read.Rows[5].ItemArray);
                }
            File.Delete(file);
        }

        [Fact]
        public void Ecr101KeysWithoutAFunctionAreValid()
        {
            // Each of the first three rows sets just one of the three middle values. Row 3, with 3
            // in the fifth column and 10.0 in the last, still gives no warning, while row 4, with
            // 9 in the fifth column, adds exactly one.
            POSClient client = POSClient.CreatePOSClient(typeof(ECR101), true);
            DataTable keys = client.dataSet.Tables["keys"];
            keys.Rows.Add(1, 1, 5, 0, 0, 0.0);
            keys.Rows.Add(2, 2, 0, 3, 0, 0.0);
            keys.Rows.Add(3, 3, 0, 0, 3, 10.0);
            Assert.Equal(0, client.GetWarningsCount("keys"));
            keys.Rows.Add(4, 3, 0, 0, 9, 0.0);
            Assert.Equal(1, client.GetWarningsCount("keys"));
        }

        [Fact]
        public void PLUAndBarcodesAreSentRowByRowAndReadBack()
        {
            using (var device = new StandIn("bingo.txt"))
            {
                var client = device.Client<Bingo201>();
                DataTable plu = client.dataSet.Tables["PLUcodes"];
                // Rows are added as 7 then 3, with prices 17.5 and 7.5. The read-back is in number
                // order, so read row 0 matches plu row 1 (PLU 3) and read row 1 matches plu row 0
                // (PLU 7).
                foreach (int number in new[] { 7, 3 })
                {
                    DataRow row = plu.NewRow();
                    row["PLUcodes_id_unique"] = number;
                    row["PLUcodes_name"] = "Towar " + number;
                    row["PLUcodes_price"] = 2.5 * number;
                    plu.Rows.Add(row);
                }
                DataTable ean = client.dataSet.Tables["PLUEAN"];
                foreach (string code in new[] { "5901234123457", "5900000000017" })
                    ean.Rows.Add(null, 7, code);
                Assert.True(client.SendAll(client.dataSet, "PLUcodes").IsSuccess);
                Assert.True(client.SendAll(client.dataSet, "PLUEAN").IsSuccess);

                DataTable read = client.GetAll(client.dataSet, "PLUcodes").Tables["PLUcodes"];
                Assert.Equal(plu.Rows[1].ItemArray, read.Rows[0].ItemArray);
                Assert.Equal(plu.Rows[0].ItemArray, read.Rows[1].ItemArray);
                read = client.GetAll(client.dataSet, "PLUEAN").Tables["PLUEAN"];
                Assert.Equal(ean.Rows.Cast<DataRow>().Select(r => r.ItemArray), read.Rows.Cast<DataRow>().Select(r => r.ItemArray));
            }
        }

        [Fact]
        public void StatisticsReadWithZeroingFillTheStatisticsTable()
        {
            using (var device = new StandIn("bingo.txt"))
            {
                var client = device.Client<Mobile102>();
                // Reading statsZero is merged with overwrite into the client's stats table, which
                // ends with two rows; row 1 is item 2, "Chleb", with 5.0 and 21.5. A plain stats
                // read afterwards finds no rows.
                DataSetHelper.MergeDataSets(client.GetAll(client.dataSet, "statsZero"), client.dataSet, true);
                DataTable stats = client.dataSet.Tables["stats"];
                Assert.Equal(2, stats.Rows.Count);
                Assert.Equal(new object[] { 2, "Chleb", 5.0, 21.5 }, stats.Rows[1].ItemArray);
                Assert.Equal(0, client.GetAll(client.dataSet, "stats").Tables["stats"].Rows.Count);
            }
        }
    }
}
