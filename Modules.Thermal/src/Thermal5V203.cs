/*
 * Base client for Thermal printers. It maps table names to order names through ordersSend and
 * ordersReadAll, then to dedicated packers and readers, with generic send and ListToDataTable as
 * the fallback. Header lines carry an SO prefix for bold and are padded with AddCenter to the
 * column width from columnInfo, and reading reverses both steps. Sale and FV checks send a cancel
 * order when the printer rejects them. Subclasses override the virtual pieces.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Modules.Core;
using Communication.Core;
using Communication.Thermal;

namespace Modules.Thermal
{
    public class Thermal5V203 : POSClient
    {
        /// <summary>
        /// SO is the ASCII shift-out control character. The header code uses it as a line marker.
        /// </summary>
        public const char SO = '\x0E';
        public const string FISCALTABLE = "Fiscal";

        #region Common Thermal

        public Thermal5V203()
        {
            Thermal5V203Link link = Thermal5V203Link.Create();
            strName = link.Name;
            dataSet = new DataSet();
        }


        public override Link POSLink
        {
            get { return Thermal5V203Link.Create(); }
        }


        public override List<CableSchemaDescription> CableSchemas
        {
            get
            {
                return new List<CableSchemaDescription> 
                {   CableSchemaDescription.GetSchema( typeof(Thermal5V203),"images.ThermalKomputer.gif", "Komputer", "Kabel łączący komputer z drukarkami THERMAL" ),
                };
            }
        }

        public override DeviceVersion[] GetSupportedDevices()
        {
             // Devices whose name contains "FV" are excluded here. Thermal5V203FV returns exactly
             // those.
             return POSLink.SupportedDevices.Where(a => !a.Name.Contains("FV")).ToArray();
        }
        #endregion

        /// <summary>
        /// The named cases are tested in order, and every other table goes to the generic
        /// SendAll(order, table) overload.
        /// </summary>
        protected override CommResult SendAll(DataTable table, string where)
        {
            if (where == "header") return Send(ordersSend[where], headerPackSend(table));
            if (where == "DayRep") return DayRepExecute(ordersSend[where], table);
            if (where == "SaleCheck") return SendSaleCheck(ordersSend[where], table);
            if (where == "FVCheck") return SendFVCheck(ordersSend[where], table);
            if (where == FISCALTABLE) return SendFiscal(table);

            return SendAll(ordersSend[where], table);
        }
        #region Fiscal Check

        protected virtual CommResult SendFVCheck(string order, DataTable table)
        {
           return ExecuteAndCancelOnFailure(order, table, "PLUFVCheckCancel");
        }

        protected virtual CommResult SendSaleCheck(string order, DataTable table)
        {
            return ExecuteAndCancelOnFailure(order, table, "PLUSellCheckCancel");
        }

        /// <summary>
        /// The cancel order is sent only for a printer or drawer error whose status is not
        /// ThermalDeviceStatus or has error code 18. An exception while checking or cancelling is
        /// logged. The original result is always returned, whatever the cancel did.
        /// </summary>
        protected virtual CommResult ExecuteAndCancelOnFailure(string order, DataTable table ,string cancelOrder)
        {
            CommResult cr = SendAll(order, table);
            try
            {
                if (!cr.IsSuccess && cr.Result == CommResultEnum.PrinterOrDrawerError)
                {
                    if (!(cr.Status is ThermalDeviceStatus) || ((ThermalDeviceStatus)cr.Status).ErrorCode == 18)
                        {
                        POSClient.Log.Warn("Cancelling transaction (plu is blocked)");
                        CommResult cr2 = Send(cancelOrder, new List<IList<object>>());
                        POSClient.Log.Info(cr2);
                    }
                }
            }
            catch (Exception e)
            {
                POSClient.Log.Error(e);
            }
            return cr;
        }
        #endregion

        protected virtual CommResult DayRepExecute(string order, DataTable table)
        {
            List<IList<object>> packet = new List<IList<object>>();
            // When the first cell holds a DateTime, "Date" is appended to the order name and the
            // date is sent as the only field. Otherwise the plain order goes with an empty packet.
            if (table.Rows.Count > 0 && table.Rows[0][0] is DateTime)
            {
                DateTime date = (DateTime)table.Rows[0][0];
                packet.Add(new List<object> { date });
                order += "Date";
            }
            return Send(order, packet);
        }

        private CommResult SendFiscal(DataTable table)
        {
            string str = (Convert.ToBoolean(table.Rows[0][1]) ? "NIP " : String.Empty) + table.Rows[0][0].ToString();
            List<object> packet = new List<object> { str };
            return Send(ordersSend[FISCALTABLE], new List<IList<object>> { packet });
        }

        protected override DataTable GetAll(DataTable table, string what)
        {
            //Special Thermal reading
            if (what == "SalePLU")
            {
                return salePLURead(table, what);
            }

            // Every other read sends no parameters.
            List<IList<object>> data = base.Get(ordersReadAll[what]);
            if (what == "statusEx")
            {
                // statusEx drops the fifth item of the second reply list before merging, so that
                // list needs at least five items.
                data[1].RemoveAt(4);
                return DataSetHelper.MergeListsIntoRow(table, data);
            }
            if (what == "status") { return statusPackRead(table, data); }
            if (what == "PTU") { return ptuPackRead(table, data); }
            if (what == "header") { return headerPackRead(table, data); }

            //Default implentation
            DataTable tmp = table.Copy();
            tmp.Rows.Clear();
            ListToDataTable(data, tmp);
            return tmp;
        }


        /// <summary>
        /// Row 0 goes out as the query parameters. Reply field 0 goes into column 2 and field 1, a
        /// quantity, into column 3.
        /// </summary>
        protected virtual DataTable salePLURead(DataTable table, string what)
        {
            List< IList< object>> dataS = new List< IList<object> >();
            dataS.Add(new List<object>(table.Rows[0].ItemArray));
            List< IList< object>> data = Get(ordersReadAll[what], dataS);
            DataTable tmp = table.Copy();

            tmp.Rows[0][2] = data[0][0];
            string qty = data[0][1].ToString();
            tmp.Rows[0][3] = qty == "?" ? 101 : Convert.ToDouble(qty.Replace('.',','));
            return tmp;
        }

        #region Header
        protected virtual List<IList<object>> headerPackSend(DataTable tab)
        {
            List<IList<object>> packet = new List<IList<object>>();
            IList<object> data = new List<object>();
            foreach (DataRow header in tab.Rows)
            {
                bool bold = (Boolean)DataSetHelper.GetValue("header_bold", header, false);
                bool center = (Boolean)DataSetHelper.GetValue("header_center", header, false);
                string str = (string)DataSetHelper.GetValue("header_content", header, String.Empty);
                int maxWidth = (int)DataSetHelper.GetColumnInfo(dataSet.Tables["columnInfo"], "header_content", "length", 0);
                // A line that is both bold and centered is centered to half of maxWidth, for
                // example 20 when maxWidth is 40. headerPackRead tests bold lines against the same
                // half, so the two must change together.
                if (bold & center)
                {
                    str = SO + str.AddCenter(maxWidth / 2);
                }
                else
                {
                    // Bold alone only adds SO, and center alone pads to the full width.
                    if (bold)
                    {
                        str = SO + str;
                    }
                    if (center)
                    {
                        str = str.AddCenter(maxWidth);
                    }
                }
                data.Add(str);
            }
            packet.Add(data);
            return packet;
        }

        protected virtual DataTable ptuPackRead(DataTable table, List<IList<object>> data)
        {
            DataTable tmp = table.Copy();
            IList<object> dataCol = data.First();
            // Reply fields 7 to 13 of the first list fill columns 0 to 6 of row 0, so the list
            // needs at least 14 items.
            for (int i = 7; i < 14; i++)
            {
                tmp.Rows[0][i - 7] = dataCol[i];
            }
            return tmp;
        }

        protected virtual DataTable statusPackRead(DataTable table, List<IList<object>> data)
        {
            DataTable tmp = table.Copy();
            DataRow row = tmp.Rows[0];
            // Bits 4, 2 and 1 of the first list's value set columns 0 to 2. Bits 8, 4, 2 and 1 of
            // the second list's value set columns 3 to 6. A first value of 5 gives true, false,
            // true.
            int val = Convert.ToInt32(data[0][0]);
            row[0] = (val & 4) == 4;
            row[1] = (val & 2) == 2;
            row[2] = (val & 1) == 1;
            val = Convert.ToInt32(data[1][0]);
            row[3] = (val & 8) == 8;
            row[4] = (val & 4) == 4;
            row[5] = (val & 2) == 2;
            row[6] = (val & 1) == 1;

            return tmp;
        }

        protected virtual DataTable headerPackRead(DataTable table, List<IList<object>> header)
        {
            DataTable tmp = table.Copy();
            IList<object> dataCol = header.First();
            for (int i = 0; i < tmp.Rows.Count; i++)
            {
                bool bold = false;
                bool center = false;
                string str = string.Empty;
                int maxWidth = (int)DataSetHelper.GetColumnInfo(dataSet.Tables["columnInfo"], "header_content", "length", 0);
                // Rows beyond the reply count stay empty, not bold and not centered.
                if (i < dataCol.Count)
                {
                    str = (String)dataCol[i];
                    bold = str.Length > 0 && str[0] == SO;
                    if (bold)
                    {
                        str = str.Remove(0, 1);
                        // A bold line is tested for centering against half the width, matching
                        // headerPackSend.
                        center = DataSetHelper.IsCentered(str, maxWidth / 2);
                    }
                    else
                    {
                        center = DataSetHelper.IsCentered(str, maxWidth);
                    }
                    if (center)
                    {
                        str = str.RemoveCenter();
                    }
                }
                tmp.Rows[i]["header_center"] = center;
                tmp.Rows[i]["header_content"] = str;
                tmp.Rows[i]["header_bold"] = bold;
            }

            return tmp;
        }
        #endregion

    }//class Thermal5V203
}
