/*
 * Driver for devices whose name contains "THERMAL XL2". It ties the header table to the printer's
 * paper width. Reading the header writes the width reported by the printer into every row. Sending
 * the header is refused unless the width in the first row matches the printer. Both paths query
 * the printer again through ReadPaperWidth.
 */
using Communication.Thermal;
using System.Linq;
using System.Data;
using Communication.Core;
using Modules.Core;

namespace Modules.Thermal
{
    public class ThermalXl303 : NR4610FVEJ201
    {
        public override DeviceVersion[] GetSupportedDevices()
        {
            return POSLink.SupportedDevices
                .Where(a => a.Name.Contains("THERMAL XL2")).ToArray();
        }

        protected override DataTable GetHeader(DataTable intab)
        {
            return GetHeaderWithWidth(intab);
        }

        protected virtual DataTable GetHeaderWithWidth(DataTable intab)
        {
            int width = ReadPaperWidth();
            DataTable result = base.GetHeader(intab);
            // The width column name is derived from the table name, so the same code serves any
            // header table that has a "width" field.
            string widthColumn = DataSetHelper.GetColumnName(intab.TableName, "width");
            foreach (DataRow r in result.Rows)
            {
                r[widthColumn] = width;
            }
            return result;
        }

        protected override CommResult SendHeader(DataTable table)
        {
            return SendHeaderWithWidth(table);
        }

        protected virtual CommResult SendHeaderWithWidth(DataTable table)
        {
            int printerWidth = ReadPaperWidth();
            string widthColumn = DataSetHelper.GetColumnName(table.TableName, "width");
            // The cast needs a boxed int and throws on DBNull or any other numeric type.
            int selectedWidth = (int)table.Rows[0][widthColumn];
            if (selectedWidth != printerWidth)
            {
                return CommResult.GetError(
                    string.Format(
                    "Wybrana szerokość papieru ({0} znaków) różni się od ustawień drukarki ({1} znaków).\r\nZmień ustawienia i ponów transmisję."
                    , selectedWidth, printerWidth)
                    );
            }

            return base.SendHeader(table);
        }

        protected virtual int ReadPaperWidth()
        {
            // The printer reports a width code. 0 is mapped to 56 characters, and any other value
            // to 40.
            int w = (int)Get("prnwidthget")[0][0];
            return w == 0 ? 56 : 40;
        }
    }
}
