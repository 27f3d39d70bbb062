/*
 * Tests of the thermal and DF printer drivers, run against the device that StandIn serves over a
 * socat pty pair, plus one test that loads every driver type of the assembly with no device at
 * all. Each device test builds a StandIn from a device file, gets a driver from Client<T> and
 * talks only through the driver's DataSet. Send writes values into row 0 of a named table and
 * calls SendAll. Read calls GetAll and returns one row's values. Assertions therefore compare
 * whole rows in column order, so a column added to a table changes the expected arrays.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using Communication.Core;
using Communication.Thermal;
using Modules.Core;
using Modules.Thermal;
using Xunit;

namespace QUABEVIK.Tests
{
    /// <summary>
    /// xUnit never runs classes of one collection in parallel with each other, and a test here sets
    /// the static ModulesContext.IsLiteVersion.
    /// </summary>
    [Collection("ModulesContext")]
    public class ThermalTests
    {
        /// <summary>
        /// GetAll re-reads the whole table from the device. The values of the chosen row, row 0
        /// unless another is given, come back in column order.
        /// </summary>
        private static object[] Read(POSClient client, string table, int row = 0)
        {
            return client.GetAll(client.dataSet, table).Tables[table].Rows[row].ItemArray;
        }

        /// <summary>
        /// Overwrites row 0 of the table with the given values in column order, then sends the
        /// whole table and returns SendAll's result unchanged.
        /// </summary>
        private static CommResult Send(POSClient client, string table, params object[] values)
        {
            client.dataSet.Tables[table].Rows[0].ItemArray = values;
            return client.SendAll(client.dataSet, table);
        }

        /// <summary>Sends the lines as the header and checks that they come back as they were.</summary>
        private static void AssertHeaderRoundTrip(POSClient client, params object[][] lines)
        {
            // The header table must already hold at least as many rows as lines are given. The
            // comparison runs over every row of the table by index, including rows not set here.
            DataTable header = client.dataSet.Tables["header"];
            for (int i = 0; i < lines.Length; i++)
                header.Rows[i].ItemArray = lines[i];
            Assert.True(client.SendAll(client.dataSet, "header").IsSuccess);
            DataTable read = client.GetAll(client.dataSet, "header").Tables["header"];
            for (int i = 0; i < header.Rows.Count; i++)
                Assert.Equal(header.Rows[i].ItemArray, read.Rows[i].ItemArray);
        }

        [Fact]
        public void EveryDriverLoadsAndListsDevicesOfItsOwn()
        {
            // Set before any driver is created, so the count and the checks below are taken with
            // the flag off.
            ModulesContext.IsLiteVersion = false;
            // Every type in the assembly of Thermal5V203 that IsValidPOSClientType accepts is
            // created with its definition loaded.
            List<POSClient> clients = typeof(Thermal5V203).Assembly.GetTypes().Where(POSClient.IsValidPOSClientType)
                .Select(t => POSClient.CreatePOSClient(t, true)).ToList();
            // Pins the number of driver types, so adding or removing one means changing 33.
            Assert.Equal(33, clients.Count);
            var listed = new List<DeviceVersion>();
            foreach (POSClient client in clients)
            {
                string name = client.GetType().Name;
                Assert.True(client.GetSupportedDevices().Length > 0, name + " lists no device");
                listed.AddRange(client.GetSupportedDevices());
                Assert.NotNull(client.CableSchemas);
                DataSet ds = client.dataSet;
                // Each table named in tablesInfo must exist in the DataSet and have a send order
                // or a read-all order under its name.
                foreach (DataRow info in ds.Tables["tablesInfo"].Rows)
                {
                    string table = info["name"].ToString();
                    Assert.True(ds.Tables.Contains(table), name + ": no table " + table);
                    Assert.True(client.ordersSend.ContainsKey(table) || client.ordersReadAll.ContainsKey(table), name + ": no order for " + table);
                }
                foreach (DataRow info in ds.Tables["columnInfo"].Rows)
                {
                    string column = info["name"].ToString();
                    // The text before the first underscore names the table, so header_width must
                    // be a column of header. A name with no underscore makes IndexOf return -1 and
                    // Substring throw.
                    Assert.True(ds.Tables[column.Substring(0, column.IndexOf('_'))].Columns.Contains(column), name + ": no column " + column);
                }
            }
            // No device may be listed twice across all drivers, either by equality or by
            // DisplayName.
            Assert.Equal(listed.Count, listed.Distinct().Count());
            Assert.Equal(listed.Count, listed.Select(d => d.DisplayName).Distinct().Count());
            // Every device that a driver's POSLink supports must be listed by some driver's
            // GetSupportedDevices.
            Assert.Empty(clients.SelectMany(c => c.POSLink.SupportedDevices).Except(listed));
        }

        [Fact]
        public void HeaderComesBackInEachForm()
        {
            // Each StandIn is disposed before the next one is made, which ends its socat pair and
            // its device thread.
            using (var dev = new StandIn("thermal.txt"))
            {
                // These two drivers' header rows hold two booleans and then the text.
                AssertHeaderRoundTrip(dev.Client<Thermal5V203>(),
                    new object[] { true, true, "SKLEP" }, new object[] { false, true, "ul. Długa 1" }, new object[] { true, false, "NIP 1" });
                AssertHeaderRoundTrip(dev.Client<Temo101>(),
                    new object[] { true, true, "TEMO" }, new object[] { false, true, "Kraków" }, new object[] { true, false, "Rynek" });
            }
            using (var dev = new StandIn("df.txt"))
            {
                var df = dev.Client<DF101>();
                // A DF101 header row holds five booleans and then the text. The "&" in both lines
                // must come back unchanged.
                AssertHeaderRoundTrip(df,
                    new object[] { true, true, false, true, false, "Sklep & Co" }, new object[] { false, false, true, false, true, "&x" });
                // Refused before anything is sent: four attributes, and an empty first line.
                Assert.Equal(CommResultEnum.ProgramError, Send(df, "header", true, true, true, true, false, "A").Result);
                Assert.Equal(CommResultEnum.ProgramError, Send(df, "header", false, false, false, false, false, "").Result);
                // The refused sends left the device untouched, so the first line of the round trip
                // is still read back at index 5.
                Assert.Equal("Sklep & Co", Read(df, "header")[5]);
            }
        }

        [Fact]
        public void PtuAndStatusAreDecoded()
        {
            using (var dev = new StandIn("thermal.txt"))
            {
                var thermal = dev.Client<Thermal5V203>();
                // The status row comes back as seven booleans, and statusEx as a mix of text,
                // integers and doubles.
                Assert.Equal(new object[] { true, false, true, true, false, false, true }, Read(thermal, "status"));
                Assert.Equal(new object[] { "ABC12345678", 120, 1, 3456, 12, 345.6, 12345.67, 78 }, Read(thermal, "statusEx"));
                Assert.Equal(new object[] { 23.0, 8.0, 5.0, 0.0, 101.0, 100.0, 100.0 }, Read(thermal, "PTU"));
                var rates = new object[] { 23.0, 8.0, 5.0, 0.0, 101.0, 7.0, 100.0 };
                // Only the sixth rate differs from what was read, changed from 100.0 to 7.0, and
                // the whole row must read back as sent.
                Assert.True(Send(thermal, "PTU", rates).IsSuccess);
                Assert.Equal(rates, Read(thermal, "PTU"));
            }
            using (var dev = new StandIn("df.txt"))
            {
                var df = dev.Client<DF101>();
                object[] statusEx = Read(df, "statusEx");
                // The DF statusEx row has 23 columns. Index 3 is a DateTime, and indexes 4 and 22
                // are doubles.
                Assert.Equal(23, statusEx.Length);
                Assert.Equal(new DateTime(2025, 12, 31, 23, 59, 0), statusEx[3]);
                Assert.Equal(1000.5, statusEx[4]);
                Assert.Equal(345.6, statusEx[22]);
                var rates = new object[] { 23.0, 8.0, 5.0, 0.0, 101.0, 7.0, 100.0 };
                df.dataSet.Tables["PTU"].Rows[0].ItemArray = rates;
                // DF rates go through SendPTU with the table and a date rather than through
                // SendAll.
                Assert.True(df.SendPTU(df.dataSet.Tables["PTU"], new DateTime(2025, 6, 1)).IsSuccess);
                Assert.Equal(rates, Read(df, "PTU"));
                // The time read from the DateTime table is handed to CheckTimeWithLocal, which
                // must return an empty collection.
                Assert.Empty(df.CheckTimeWithLocal((DateTime)Read(df, "DateTime")[0]));
            }
        }

        [Fact]
        public void PluSoldWithAnotherRateIsRefusedAndTheSaleCancelled()
        {
            // The sales below run under the pl-PL culture, which writes a comma as the decimal
            // separator.
            CultureInfo.CurrentCulture = new CultureInfo("pl-PL");
            using (var dev = new StandIn("thermal.txt"))
            {
                var thermal = dev.Client<Thermal5V203>();
                // The first sale of Mleko at 23.0 is accepted. The second sale, at 8.0, is
                // refused.
                Assert.True(Send(thermal, "SaleCheck", "Mleko", 23.0, 2.5).IsSuccess);
                CommResult refused = Send(thermal, "SaleCheck", "Mleko", 8.0, 2.5);
                // The driver hands back the refusal, not the result of the cancel it sent after it.
                Assert.Equal(18, ((ThermalDeviceStatus)refused.Status).ErrorCode);
                Assert.Contains("PLU zablokowany", refused.Message);
                // An FVCheck sale of the same name at its first rate, 23.0, is still accepted.
                Assert.True(Send(thermal, "FVCheck", "Mleko", 23.0, 2.5).IsSuccess);
                DataRow plu = thermal.dataSet.Tables["SalePLU"].Rows[0];
                // The query row is filled with the name and zeros. Reading it back yields true and
                // 23.0 for Mleko.
                plu.ItemArray = new object[] { "Mleko", 0.0, false, 0.0 };
                Assert.Equal(new object[] { "Mleko", 0.0, true, 23.0 }, Read(thermal, "SalePLU"));
                plu[0] = "Chleb";
                // Chleb was never sold and comes back with false and 101.0.
                Assert.Equal(new object[] { "Chleb", 0.0, false, 101.0 }, Read(thermal, "SalePLU"));
            }
            using (var dev = new StandIn("df.txt"))
            {
                var df = dev.Client<DF101>();
                Assert.True(Send(df, "SaleCheck", "Mleko", 23.0, 2.5).IsSuccess);
                CommResult refused = Send(df, "SaleCheck", "Mleko", 8.0, 2.5);
                // The DF refusal carries its code in DFDeviceStatus.Error. In the thermal status
                // it is carried in ErrorCode.
                Assert.Equal(2106, ((DFDeviceStatus)refused.Status).Error);
                Assert.Null(df.GetErrorMessage(18)); // the DF list replaces the thermal one
                // A third rate, 5.0, is refused with the same code, this time read from the
                // CommResult itself.
                Assert.Equal(2106, Send(df, "FVCheck", "Mleko", 5.0, 2.5).ErrorCode);
                df.dataSet.Tables["SalePLU"].Rows[0].ItemArray = new object[] { "Mleko", 0.0, false, "" };
                // The DF rate column is text and comes back with two decimals.
                Assert.Equal(new object[] { "Mleko", 0.0, true, "23.00" }, Read(df, "SalePLU"));
            }
        }

        [Fact]
        public void HeaderIsRefusedWhenThePaperWidthDiffers()
        {
            using (var dev = new StandIn("df.txt"))
            {
                // The ThermalHDFVEJ201 driver is served by the df.txt device, whose paper width
                // reads as 40.
                var hd = dev.Client<ThermalHDFVEJ201>();
                DataTable header = hd.dataSet.Tables["header"];
                foreach (DataRow row in header.Rows)
                    row["header_width"] = 56;
                header.Rows[0]["header_content"] = "SKLEP";
                // Every header row now asks for width 56, which differs from the device's 40. The
                // send is refused as ProgramError with a message that names both widths.
                CommResult refused = hd.SendAll(hd.dataSet, "header");
                Assert.Equal(CommResultEnum.ProgramError, refused.Result);
                Assert.Contains("(56 znaków) różni się od ustawień drukarki (40 znaków)", refused.Message);
                // After the refusal the device header is unchanged, with empty text and width 40.
                Assert.Equal(new object[] { false, false, false, false, false, "", 40 }, Read(hd, "header"));
                // After PrnWidth 0 the same header is accepted and reads back with width 56. After
                // PrnWidth 1 it is refused again.
                Assert.True(Send(hd, "PrnWidth", 0).IsSuccess);
                Assert.True(hd.SendAll(hd.dataSet, "header").IsSuccess);
                Assert.Equal(new object[] { false, false, false, false, false, "SKLEP", 56 }, Read(hd, "header"));
                Assert.True(Send(hd, "PrnWidth", 1).IsSuccess);
                Assert.Equal(CommResultEnum.ProgramError, hd.SendAll(hd.dataSet, "header").Result);
            }
        }

        [Fact]
        public void DisplayLinesAreSent()
        {
            using (var dev = new StandIn("thermal.txt"))
            {
                var hs = dev.Client<Thermal401>();
                hs.ordersReadAll["LBDSP"] = "lbdspget"; // what the device kept
                // A value of 31 reads back as 3 with ";3", and a value of 0 reads back as 0 with
                // empty text.
                Assert.True(Send(hs, "LBDSP", 31, "x").IsSuccess);
                Assert.Equal(new object[] { 3, ";3" }, Read(hs, "LBDSP"));
                Assert.True(Send(hs, "LBDSP", 0, "x").IsSuccess);
                Assert.Equal(new object[] { 0, "" }, Read(hs, "LBDSP"));
                Assert.True(Send(hs, "LBDSP", 101, "Linia 1").IsSuccess);
            }
            using (var dev = new StandIn("df.txt"))
            {
                var ej = dev.Client<ThermalFVEJ101>();
                // GetAll for dsp uses the dspget order set here.
                ej.ordersReadAll["dsp"] = "dspget";
                Assert.True(Send(ej, "dsp", 1, 2, "a", "b", "c", "d").IsSuccess);
                // The four texts sent come back empty, while the first two numbers come back as
                // sent.
                Assert.Equal(new object[] { 1, 2, "", "", "", "" }, Read(ej, "dsp"));
                // Second values of 13 and 3 are also accepted by the device.
                Assert.True(Send(ej, "dsp", 1, 13, "a", "b", "c", "d").IsSuccess);
                Assert.True(Send(ej, "dsp", 1, 3, "a", "b", "c", "d").IsSuccess);
            }
        }

        [Fact]
        public void CurrencyAndAutoVatAreReadBack()
        {
            // The same date serves as the currency change date and as the date expected in
            // AutoVat.
            var date = new DateTime(2026, 1, 1);
            using (var dev = new StandIn("thermal.txt"))
            {
                var fv = dev.Client<ThermalFV302Th>();
                Assert.Equal("PLN", Read(fv, "Currency")[0]);
                Assert.True(Send(fv, "Currency", "EUR", date).IsSuccess);
                Assert.Equal(new object[] { "EUR", date }, Read(fv, "Currency"));
                // A second driver talks to the same StandIn, which answers its AutoVat read with
                // ten values.
                var ej = dev.Client<ThermalFVEJ101Th>();
                Assert.Equal(new object[] { true, 23.0, 8.0, 5.0, 0.0, 101.0, 100.0, 100.0, date, false }, Read(ej, "AutoVat"));
            }
            string file = Path.GetTempFileName();
            // This device file is written here and holds only an answer for autovatget.
            File.WriteAllText(file, "answer autovatget\ni0\n");
            using (var dev = new StandIn(file))
            {
                var th = dev.Client<ThermalFV303Th>();
                // AutoVat_A is set locally to 5.0 before the read. Afterwards the first value is
                // false and AutoVat_A keeps 5.0.
                th.dataSet.Tables["AutoVat"].Rows[0]["AutoVat_A"] = 5.0;
                object[] autoVat = Read(th, "AutoVat");
                Assert.Equal(false, autoVat[0]);
                Assert.Equal(5.0, autoVat[1]);
            }
            // Deleted only after the StandIn using the file has been disposed.
            File.Delete(file);
        }
    }
}
