using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Communication.Core;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Modules.Core;

namespace QUABEVIK
{
    /// <summary>
    /// Base of the writers that save a table as its window shows it: the visible columns in their
    /// order, headed by their display names.
    /// </summary>
    public abstract class TableWriter
    {
        /// <summary>
        /// The headers of the table's visible columns, then the texts of the rows' values in them
        /// (rows deleted in the editor left out).
        /// </summary>
        protected static List<string[]> GetLines(DataSet ds, DataTable table, IEnumerable<DataRow> rows)
        {
            List<string> columns = DataSetHelper.GetSortedColumnNames(ds, table.TableName)
                .Where(c => true.Equals(DataSetHelper.GetColumnInfo(ds, table.TableName, c, "visible", true)))
                .ToList();
            var lines = new List<string[]> { columns.Select(c => DataSetHelper.GetColumnHeader(ds, table.TableName, c)).ToArray() };
            lines.AddRange(rows.Where(r => r.RowState != DataRowState.Deleted)
                .Select(r => columns.Select(c => Convert.ToString(r[c], CultureInfo.CurrentCulture)).ToArray()));
            return lines;
        }

        /// <summary>The device's name followed by the table's menu caption, when it has one.</summary>
        protected static string GetTitle(DeviceVersion device, DataSet ds, DataTable table)
        {
            string caption = DataSetHelper.GetTableInfo(ds, table.TableName, "button", string.Empty);
            return caption.Length > 0 ? device.DisplayName + " - " + caption : device.DisplayName;
        }
    }

    /// <summary>
    /// Saves a table as a text file: the device and table on top, then the columns aligned with spaces.
    /// </summary>
    public class QUABEVIKTextWriter : TableWriter
    {
        public QUABEVIKTextWriter(POSClient client)
        {
            // The writer needs nothing of the client: the data set comes with each call.
        }

        public void WriteSelected(string file, DeviceVersion device, DataSet ds, DataTable table)
        {
            List<string[]> lines = GetLines(ds, table, table.Rows.Cast<DataRow>());
            int[] widths = lines[0].Select((c, i) => lines.Max(l => l[i].Length)).ToArray();
            var text = new StringBuilder(GetTitle(device, ds, table)).AppendLine().AppendLine();
            foreach (string[] line in lines)
                text.AppendLine(string.Join("  ", line.Select((t, i) => t.PadRight(widths[i]))).TrimEnd());
            File.WriteAllText(file, text.ToString(), Encoding.UTF8);
        }
    }

    /// <summary>
    /// Saves a table as a CSV file (RFC 4180): a line of headers, then a line a row.
    /// </summary>
    public class NPSCSVWriter : TableWriter
    {
        private readonly string _separator;

        public NPSCSVWriter(POSClient client, string separator)
        {
            _separator = separator;
        }

        public void WriteSelected(string file, DeviceVersion device, DataSet ds, DataTable table)
        {
            var text = new StringBuilder();
            foreach (string[] line in GetLines(ds, table, table.Rows.Cast<DataRow>()))
                text.Append(string.Join(_separator, line.Select(Quote))).Append("\r\n");
            File.WriteAllText(file, text.ToString(), Encoding.UTF8);
        }

        /// <summary>A field holding the separator, a quote or a line break goes in quotes, its quotes doubled.</summary>
        private string Quote(string field)
        {
            if (field.IndexOf(_separator, StringComparison.Ordinal) < 0 && field.IndexOfAny(new[] { '"', '\r', '\n' }) < 0)
                return field;
            return "\"" + field.Replace("\"", "\"\"") + "\"";
        }
    }

    /// <summary>
    /// Saves rows of a table as a PDF file with a table under the device's name. It uses the
    /// standard Helvetica in the CP1250 encoding, which has the Polish letters and needs no font
    /// file.
    /// </summary>
    public class QUABEVIKPdfWriter : TableWriter
    {
        public QUABEVIKPdfWriter(POSClient client)
        {
            // The writer needs nothing of the client: the data set comes with each call.
        }

        public void WriteSelected(string file, DeviceVersion device, DataSet ds, DataTable table, List<DataRow> rows)
        {
            List<string[]> lines = GetLines(ds, table, rows);
            var font = new Font(BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1250, BaseFont.NOT_EMBEDDED), 9);
            var bold = new Font(BaseFont.CreateFont(BaseFont.HELVETICA_BOLD, BaseFont.CP1250, BaseFont.NOT_EMBEDDED), 9);
            var pdfTable = new PdfPTable(lines[0].Length) { WidthPercentage = 100, HeaderRows = 1, SpacingBefore = 10 };
            // Each column as wide as its longest text, header or value; where that is wider than the
            // page, the headers wrap between their words, and the values stay whole.
            Func<bool, float[]> widths = words => lines[0].Select((c, i) => lines.Skip(1).Select(l => l[i])
                .Concat(words ? c.Split(' ') : new[] { c }).Max(t => bold.BaseFont.GetWidthPoint(t, 9)) + 4).ToArray();
            pdfTable.SetWidths(widths(false).Sum() > PageSize.A4.Rotate().Width - 60 ? widths(true) : widths(false));
            for (int i = 0; i < lines.Count; i++)
                foreach (string text in lines[i])
                    pdfTable.AddCell(new Phrase(text, i == 0 ? bold : font));

            using (var stream = new FileStream(file, FileMode.Create))
            {
                var document = new Document(PageSize.A4.Rotate(), 30, 30, 30, 30);
                PdfWriter.GetInstance(document, stream);
                document.Open();
                document.Add(new Paragraph(GetTitle(device, ds, table), new Font(bold.BaseFont, 12)));
                document.Add(pdfTable);
                document.Close();
            }
        }
    }
}
