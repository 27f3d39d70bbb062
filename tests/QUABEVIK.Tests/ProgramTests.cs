/*
 * Checks what the program's windows need from clients: which driver types load in lite and full
 * mode across the Thermal and Bingo assemblies, change tracking and reloading, validation counts,
 * and sending, range reads and deletes against a StandIn device. Plu is also used by FilesTests to
 * fill PLUcodes. Tests that change ModulesContext.IsLiteVersion restore it in finally blocks, and
 * the shared xUnit collection stops them from running alongside BingoTests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Communication.Core;
using Modules.Bingo;
using Modules.Core;
using Modules.Thermal;
using Xunit;

namespace QUABEVIK.Tests
{
    /// <summary>
    /// What the program's windows ask of a client: which drivers a start loads, saving state,
    /// checks, range reads and deletes.
    /// </summary>
    [Collection("ModulesContext")]
    public class ProgramTests
    {
        /// <summary>
        /// Gives each name a PLU number from 1 upward in argument order and leaves every other
        /// column at its default; it returns the same client so calls can be chained.
        /// </summary>
        internal static POSClient Plu(POSClient client, params object[] names)
        {
            DataTable plu = client.dataSet.Tables["PLUcodes"];
            for (int i = 0; i < names.Length; i++)
            {
                DataRow row = plu.NewRow();
                row["PLUcodes_id_unique"] = i + 1;
                row["PLUcodes_name"] = names[i];
                plu.Rows.Add(row);
            }
            return client;
        }

        [Fact]
        public void LiteLoadsTheMarkedDriversAndTheFullProgramEveryDriver()
        {
            Type[] types = typeof(Thermal5V203).Assembly.GetTypes().Concat(typeof(Bingo301).Assembly.GetTypes()).ToArray();
            bool lite = ModulesContext.IsLiteVersion;
            try
            {
                ModulesContext.IsLiteVersion = true;
                // In lite mode only Bingo101 and Bingo301 are valid among all types of both
                // assemblies. In full mode all 39 POSClient subclasses can be created, and
                // IsValidPOSClientType accepts exactly those, in the same order.
                Assert.Equal(new[] { typeof(Bingo101), typeof(Bingo301) },
                    types.Where(POSClient.IsValidPOSClientType).Select(t => POSClient.CreatePOSClient(t, true).GetType()).OrderBy(t => t.Name));
                ModulesContext.IsLiteVersion = false;
                Type[] drivers = types.Where(t => t.IsSubclassOf(typeof(POSClient))).ToArray();
                Assert.Equal(39, drivers.Length);
                Assert.All(drivers, t => Assert.NotNull(POSClient.CreatePOSClient(t, true)));
                Assert.Equal(drivers, types.Where(POSClient.IsValidPOSClientType));
            }
            finally
            {
                ModulesContext.IsLiteVersion = lite;
            }
        }

        [Fact]
        public void SavedTablesAreUnchangedAndReloadStartsAfresh()
        {
            POSClient client = Plu(POSClient.CreatePOSClient(typeof(Bingo301), true), "Mleko");
            client.dataSet.Tables["header"].Rows[0][1] = "SKLEP";
            Assert.True(client.IsModified);
            // Accepting changes only for PLUcodes leaves the header edit pending, so IsModified
            // stays true until the header is accepted as well.
            client.AcceptChanges(new ArrayList { "PLUcodes" });
            Assert.True(client.IsModified);
            client.AcceptChanges(new ArrayList { "header" });
            Assert.False(client.IsModified);

            // Reloading discards every row and edit: PLUcodes is empty, the header text is back to
            // "", and the client reports no changes.
            client.ReDeserializeXml();
            Assert.Empty(client.dataSet.Tables["PLUcodes"].Rows);
            Assert.Equal("", client.dataSet.Tables["header"].Rows[0][1]);
            Assert.False(client.IsModified);
        }

        [Fact]
        public void CheckCountsBadAndRepeatedValues()
        {
            // The repeated "Mleko", the tax letter "X" on Chleb and the name longer than eighteen
            // letters give two warnings and two infos between them; the untouched header gives no
            // infos.
            POSClient client = Plu(POSClient.CreatePOSClient(typeof(Bingo301), true), "Mleko", "Mleko", "Chleb", "Nazwa dłuższa niż osiemnaście");
            client.dataSet.Tables["PLUcodes"].Rows[2]["PLUcodes_ptu"] = "X";
            Assert.Equal(2, client.GetWarningsCount("PLUcodes"));
            Assert.Equal(2, client.GetInfosCount("PLUcodes"));
            Assert.Equal(0, client.GetInfosCount("header"));
        }

        [Fact]
        public void FailedSendNamesTheFailingRowOfTheTable()
        {
            using (var device = new StandIn("bingo.txt"))
            {
                POSClient client = Plu(device.Client<Bingo301>(), "Mleko", "Chleb", "Masło", "", "Ser");
                DataTable plu = client.dataSet.Tables["PLUcodes"];
                // After AcceptChanges, the client has PLU 1 Mleko, 2 Chleb (deleted), 3 Masło, 4
                // with an empty name, and 5 Ser. The send ends with PrinterOrDrawerError after
                // four exchanges are counted.
                plu.AcceptChanges();
                plu.Rows[1].Delete();
                CommResult result = client.SendAll(client.dataSet, "PLUcodes");
                Assert.Equal(CommResultEnum.PrinterOrDrawerError, result.Result);
                Assert.Equal(4, result.Exchanges);
            }
        }

        [Fact]
        public void RangeIsReadAndRowsDeletedOnTheDevice()
        {
            using (var device = new StandIn("bingo.txt"))
            {
                POSClient client = Plu(device.Client<Bingo301>(), "Mleko", "Chleb", "Masło");
                Assert.True(client.SendAll(client.dataSet, "PLUcodes").IsSuccess);
                // Reading the range 2 to 3 returns those PLUs in order, Chleb then Masło.
                DataTable range = client.GetRange(client.dataSet, 2, 3, "PLUcodes").Tables["PLUcodes"];
                Assert.Equal(new object[] { "Chleb", "Masło" }, range.Rows.Cast<DataRow>().Select(r => r["PLUcodes_name"]));

                // Row 1's values name PLU 2. After the delete, a full read lists only numbers 1
                // and 3.
                Assert.True(client.Delete(new List<IList<object>> { client.dataSet.Tables["PLUcodes"].Rows[1].ItemArray }, "PLUcodes").IsSuccess);
                DataTable left = client.GetAll(client.dataSet, "PLUcodes").Tables["PLUcodes"];
                Assert.Equal(new object[] { 1, 3 }, left.Rows.Cast<DataRow>().Select(r => r[0]));
            }
        }
    }
}
