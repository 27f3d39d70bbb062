/*
 * Moves PLU and header tables between clients through files. The QUABEVIK XML writer and the
 * matching importer from DataImporterFactory carry tables, and ImportHelper.ImportData copies them
 * onto the same model or another. The text, CSV and PDF writers are checked on their output.
 * Clients are built with no device and filled directly through their DataSets. With checkValid
 * true, a value the target model cannot hold is emptied; with false, imported rows are appended
 * unchanged under new numbers.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using Importers;
using Misc;
using Modules.Bingo;
using Modules.Core;
using UglyToad.PdfPig;
using Xunit;

namespace QUABEVIK.Tests
{
    public class FilesTests
    {
        private static POSClient Client<T>() where T : POSClient
        {
            return POSClient.CreatePOSClient(typeof(T), true);
        }

        private static void Import(IDataImporter reader, POSClient client, bool checkValid)
        {
            // Only the header and PLUcodes tables are copied from the file's DataSet into the
            // client.
            ImportHelper.ImportData(client, reader.DataSet, new ArrayList { "header", "PLUcodes" }, checkValid);
        }

        [Fact]
        public void FileCarriesTablesToSameAndOtherDevice()
        {
            POSClient source = Client<Bingo201>();
            DataTable plu = source.dataSet.Tables["PLUcodes"];
            // The second name, "Bułka pszenna z makiem i serem", runs well past eighteen letters,
            // which matters once the file is imported into Bingo101.
            plu.Rows.Add(1, "0", "Chleb", "5900000000001", 2.0, "A", 1.5);
            plu.Rows.Add(2, "0", "Bułka pszenna z makiem i serem", "", 0.0, "B", 0.8);
            source.dataSet.Tables["header"].Rows[0]["header_content"] = "Sklep Żaba";
            source.dataSet.Tables["header"].Rows[0]["header_verticalStretch"] = true;
            string file = Path.GetTempFileName();
            QUABEVIKXmlWriter.WriteToXml(file, "BINGO 2.01", source.dataSet, new ArrayList { "header", "PLUcodes" });

            // The importer is chosen by its file-filter key ending in "|*.quabevik"; after
            // reading, Name holds the device name the writer stored.
            IDataImporter reader = DataImporterFactory.GetImporterList().Single(i => i.Key.EndsWith("|*.quabevik")).Value;
            reader.ImportFile(file);
            Assert.Equal("BINGO 2.01", reader.Name);

            POSClient same = Client<Bingo201>();
            Import(reader, same, true);
            Assert.Equal(plu.Rows.Cast<DataRow>().Select(r => r.ItemArray),
                same.dataSet.Tables["PLUcodes"].Rows.Cast<DataRow>().Select(r => r.ItemArray));
            Assert.Equal(source.dataSet.Tables["header"].Rows[0].ItemArray, same.dataSet.Tables["header"].Rows[0].ItemArray);

            // Bingo101 has no stock column nor stretch flag, and takes PLU names of 18 letters only.
            POSClient other = Client<Bingo101>();
            // For each table present in both the file and the target, the result lists by display
            // name the columns that carry over (goodColumns) and those the target lacks
            // (badColumns). The header loses its stretch flag, and PLUcodes loses "Stan
            // minimalny".
            DataTable tables = DataSetHelper.InitializeTablesToImport(reader.DataSet, other.dataSet);
            Assert.Equal(new[] { "header", "PLUcodes" }, tables.Rows.Cast<DataRow>().Select(r => r["name"]));
            Assert.Equal("Treść", tables.Rows[0]["goodColumns"]);
            Assert.Equal("Podwójna wysokość", tables.Rows[0]["badColumns"]);
            Assert.Equal("Stan minimalny", tables.Rows[1]["badColumns"]);
            Import(reader, other, true);
            DataTable imported = other.dataSet.Tables["PLUcodes"];
            // Only the first six values are compared. The file's 2.0 has no column in Bingo101, so
            // the values after it shift left, and the over-long name of PLU 2 is emptied because
            // checkValid is true.
            Assert.Equal(new object[] { 1, "0", "Chleb", "5900000000001", "A", 1.5 }, imported.Rows[0].ItemArray.Take(6));
            Assert.Equal(new object[] { 2, "0", "", "", "B", 0.8 }, imported.Rows[1].ItemArray.Take(6));
            Assert.Equal(new object[] { false, "Sklep Żaba" }, other.dataSet.Tables["header"].Rows[0].ItemArray);

            // Importing again with checkValid false appends both rows under the next numbers, 3
            // and 4, and keeps the long name intact.
            Import(reader, other, false);
            Assert.Equal(new object[] { 3, "Chleb", 4, "Bułka pszenna z makiem i serem" },
                imported.Rows.Cast<DataRow>().Skip(2).SelectMany(r => new[] { r[0], r[2] }));
        }

        [Fact]
        public void RenumberedPluKeepsItsBarcodesAndSetContents()
        {
            // Both clients number their PLUs 1 to 3. In the file, PLU 3 (Mleko) has a barcode and,
            // with PLU 2, makes up set 1; the local PLU 3 has its own barcode.
            POSClient file = ProgramTests.Plu(Client<Bingo201>(), "Chleb", "Masło", "Mleko");
            file.dataSet.Tables["PLUEAN"].Rows.Add(1, 3, "5900000000017");
            file.dataSet.Tables["PLUZestaw"].Rows.Add(1, 3, 2, 1.0);
            POSClient local = ProgramTests.Plu(Client<Bingo201>(), "Woda", "Sok", "Ser żółty");
            local.dataSet.Tables["PLUEAN"].Rows.Add(1, 3, "5900000000024");

            // As the read window lists them, by caption: "Kody dodatkowe", "Kody PLU", "Zawartość zestawów".
            ImportHelper.ImportData(local, file.dataSet, new ArrayList { "PLUEAN", "PLUcodes", "PLUZestaw" }, true);
            // Imported PLUs are renumbered after the local 1 to 3, so Mleko becomes 6 and Masło 5.
            // The imported barcode and set follow them, giving 6 and 5, while the local barcode
            // stays on 3, even though PLUEAN is listed before PLUcodes.
            Assert.Equal(6, local.dataSet.Tables["PLUcodes"].Select("PLUcodes_name = 'Mleko'")[0][0]);
            Assert.Equal(new object[] { 3, 6 }, local.dataSet.Tables["PLUEAN"].Rows.Cast<DataRow>().Select(r => r["PLUEAN_PLU_id"]));
            Assert.Equal(new object[] { 6, 5 }, local.dataSet.Tables["PLUZestaw"].Rows[0].ItemArray.Skip(1).Take(2));
        }

        [Fact]
        public void WritersSaveVisibleColumnsWithDisplayNames()
        {
            // The pl-PL culture writes 2.5 as "2,5". In the comma-separated CSV below, that value
            // must therefore be quoted.
            CultureInfo.CurrentCulture = new CultureInfo("pl-PL");
            POSClient client = Client<Bingo301>();
            var device = client.GetSupportedDevices()[0];
            DataTable plu = client.dataSet.Tables["PLUcodes"];
            plu.Rows.Add(1, "0", "Zażółć gęślą", "", "A", 2.5);
            plu.Rows.Add(2, "0", "Chleb \"Wiejski\"", "", "B", 3.0);
            string file = Path.GetTempFileName();

            new QUABEVIKTextWriter(client).WriteSelected(file, device, client.dataSet, plu);
            string[] lines = File.ReadAllLines(file);
            Assert.Equal("BINGO 3.01 - Kody PLU", lines[0]);
            Assert.StartsWith("Nr PLU  Nazwa            Kod kreskowy  PTU  Cena  Nr opakowania", lines[2]);
            Assert.StartsWith("1       Zażółć gęślą                   A    2,5   0", lines[3]);

            new NPSCSVWriter(client, ";").WriteSelected(file, device, client.dataSet, plu);
            lines = File.ReadAllLines(file);
            Assert.Equal("Nr PLU;Nazwa;Kod kreskowy;PTU;Cena;Nr opakowania;Nr jednostki miary;Cena stała;Rabat/narzut [%];Nr grupy;Rabat/narzut;Format ilości", lines[0]);
            // Embedded quotes are doubled and the field is wrapped in quotes. 3.0 is written as 3,
            // and the boolean column as False.
            Assert.Equal("2;\"Chleb \"\"Wiejski\"\"\";;B;3;0;0;False;0;0;0;0", lines[2]);
            new NPSCSVWriter(client, ",").WriteSelected(file, device, client.dataSet, plu);
            Assert.Equal("1,Zażółć gęślą,,A,\"2,5\",0,0,False,0,0,0,0", File.ReadAllLines(file)[1]);

            plu.Rows[0]["PLUcodes_KodKreskowy"] = "5900000000017";
            // Only the first row is passed to the PDF writer, so the second row's "Wiejski" must
            // not appear in the text extracted from page 1.
            new QUABEVIKPdfWriter(client).WriteSelected(file, device, client.dataSet, plu, plu.Rows.Cast<DataRow>().Take(1).ToList());
            using (PdfDocument pdf = PdfDocument.Open(file))
            {
                string text = string.Join(" ", pdf.GetPage(1).GetWords().Select(w => w.Text));
                Assert.StartsWith("BINGO 3.01 - Kody PLU Nr PLU Nazwa", text);
                Assert.Contains("1 Zażółć gęślą 5900000000017 A 2,5", text);
                Assert.DoesNotContain("Wiejski", text);
            }
        }
    }
}
