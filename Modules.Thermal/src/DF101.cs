/*
 * Drives the DF printer family on top of the Thermal5V203 client. SendAll and GetAll catch a few
 * table names first and hand every other name to the base routing. These names are PTU, header,
 * Fiscal, status and statusEx. Header lines travel as text with leading "&x" attribute pairs and
 * doubled literal ampersands, and GetHeaderWithoutWidth undoes what SendHeaderWithoutWidth builds.
 * Sale checks cancel the sale only when the device reports DF error 2106.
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
    public class DF101 : Thermal5V203
    {

        public const string DATETIMETABLE = "DateTime";
        public const string PTUTABLE = "PTU";
        public const string HEADERTABLE = "header";
        public const string DAYREPTABLE = "DayRep";
        public const string STATUSTABLE = "status";
        public const string STATUSEXTABLE = "statusEx";
        public const string FISCALTABLE = "Fiscal";

        /// <summary>
        /// HFCOUNT matches the length of HFOPTIONS and HFSYMBOLS, so one flags index covers both
        /// arrays. The send side allows at most HFCOUNT - 2 = 3 attributes per line.
        /// </summary>
        protected const int HFCOUNT = 5;
        protected const char HFESCAPECHAR = '&';
        protected const string HFESCAPESTRING = "&";
        protected const string HFESCAPEDOUBLESTRING = "&&";

        /// <summary>
        /// HFOPTIONS[i] is the column suffix and HFSYMBOLS[i] is the letter after '&amp;' for the
        /// same attribute, for example "bold" and 'b'. The two arrays must keep the same order.
        /// </summary>
        protected readonly string[] HFOPTIONS = { "bold", "center", "verticalStretch", "underline", "italic" };
        protected readonly char[] HFSYMBOLS = { 'b', 'c', 'h', 'u', 'i' };

        #region Thermal base
        public DF101()
        {
            DF101Link link = DF101Link.Create();
            strName = link.Name;
            dataSet = new DataSet();
        }

        public override Link POSLink
        {
            get { return DF101Link.Create(); }
        }


        public override List<CableSchemaDescription> CableSchemas
        {
            get
            {
                return new List<CableSchemaDescription> 
                {   CableSchemaDescription.GetSchema( typeof(DF101),"images.ComboDFKomputer.gif", "Komputer", "Kabel łączący komputer z drukarkami COMBO DF" ),
                };
            }
        }

        public override DeviceVersion[] GetSupportedDevices()
        {
            return POSLink.SupportedDevices;
        }

        /// <summary>
        /// The DF cases run before base.SendAll, so "header" and "Fiscal" never reach the base
        /// packers. The base still routes "SaleCheck" to the virtual SendSaleCheck overridden
        /// below.
        /// </summary>
        protected override CommResult SendAll(DataTable table, string where)
        {
            //Special DF reading
            if (where == PTUTABLE) return SendPTU(table);
            if (where == HEADERTABLE) return SendHeader(table);
            if (where == FISCALTABLE) return SendFiscal(table);

            return base.SendAll(table, where);
        }

        protected override DataTable GetAll(DataTable table, string what)
        {
            //Special DF reading
            if (what == HEADERTABLE) return GetHeader(table);
            // These statusPackRead and statusExPackRead take a table name rather than reply data,
            // so they read from the device themselves instead of using the base GetAll path.
            if (what == STATUSEXTABLE) { return statusExPackRead(table, what); }
            if (what == STATUSTABLE) { return statusPackRead(table, what); }

            return base.GetAll(table, what);
        }
        #endregion

        #region PTU
        protected virtual CommResult SendPTU(DataTable dataTable)
        {
            return SendPTU(dataTable, DateTime.Now);
        }
        /// <summary>
        /// Takes the values of the first row and appends the date as the last field, all in one
        /// list. An empty table throws on Rows[0].
        /// </summary>
        public virtual CommResult SendPTU(DataTable dataTable, DateTime date)
        {
            IList<object> tmp = new List<object>(dataTable.Rows[0].ItemArray);
            tmp.Add(date);
            return Send(ordersSend[PTUTABLE], new List<IList<object>> { tmp });
        }
        #endregion

        #region FiscalOption
        private CommResult SendFiscal(DataTable table)
        {
            // Column 1 is a flag and column 0 is the number, so the row ("1234567890", true)
            // becomes "NIP 1234567890".
            string str = (Convert.ToBoolean(table.Rows[0][1]) ? "NIP " : String.Empty) + table.Rows[0][0].ToString();
            List<object> packet = new List<object> { str };
            return Send(ordersSend[FISCALTABLE], new List<IList<object>> { packet });
        }
        #endregion

        /// <summary>
        /// The base version maps reply fields 7 to 13 onto row 0. This one clears a copy and loads
        /// every reply list through ListToDataTable.
        /// </summary>
        protected override DataTable ptuPackRead(DataTable table, List<IList<object>> data)
        {
            DataTable tmp = table.Copy();
            tmp.Rows.Clear();
            ListToDataTable(data, tmp);
            return tmp;
        }

        /// <summary>
        /// Row 0 goes out as the query parameters. The reply is placed through CopyToRow without
        /// the '?' and decimal-separator handling that the base version does.
        /// </summary>
        protected override DataTable salePLURead(DataTable table, string what)
        {
            List<IList<object>> dataS = new List<IList<object>>();
            dataS.Add(new List<object>(table.Rows[0].ItemArray));
            List<IList<object>> data = Get(ordersReadAll[what], dataS);			
            DataTable tmp = table.Copy();
            tmp.Rows[0].CopyToRow(2, data[0], 0, 2);
            return tmp;
        }



        #region Header
        protected virtual DataTable GetHeader(DataTable intab)
        {
            return GetHeaderWithoutWidth(intab);
        }

        protected virtual DataTable GetHeaderWithoutWidth(DataTable intab)
        {
            // The read sends no parameters and uses only the first reply list, one item per header
            // line. Its rows come from the matching table in dataSet, not from intab.
            List<IList<object>> packet = Get(ordersReadAll[intab.TableName]);
            DataTable tmp = dataSet.Tables[intab.TableName].Copy();
            IList<object> dataCol = packet.First();
            for (int i = 0; i < tmp.Rows.Count; i++)
            {
                bool[] flags = new bool[HFCOUNT];
                for (int j = 0; j < flags.Length; j++) { flags[j] = false; }

                string str = string.Empty;
                // Rows beyond the number of reply items keep empty content and all flags false.
                if (i < dataCol.Count)
                {
                    str = dataCol[i] == null ? string.Empty : dataCol[i].ToString();
                    int index = 0;
                    // Consumes "&x" pairs while x is a known symbol. "&b&cHi && co" sets bold and
                    // center, stops at index 4, and leaves "Hi & co". An unknown letter or "&&"
                    // stops the loop, so "&&x" stays as content and becomes "&x". Input that is
                    // only prefixes, such as "&b", gives empty content.
                    for (; index + 1 < str.Length && str[index] == HFESCAPECHAR; index += 2)
                    {
                        int pos = Array.IndexOf(HFSYMBOLS, str[index + 1]);
                        if (pos <= -1)
                            break;
                        flags[pos] = true;
                    }
                    if (index < str.Length)
                    {
                        str = str.Substring(index).Replace(HFESCAPEDOUBLESTRING,  HFESCAPESTRING);
                    }
                    else
                    {
                        str = string.Empty;
                    }
                }

                DataRow row = tmp.Rows[i];
                row[DataSetHelper.GetColumnName(intab.TableName, "content")] = str;

                for (int j = 0; j < flags.Length; j++)
                {
                    string hfOption = DataSetHelper.GetColumnName(intab.TableName, HFOPTIONS[j]);
                    // Option columns the table lacks are skipped, so a header table may carry only
                    // some of the attributes.
                    if (tmp.Columns.Contains(hfOption)) { row[hfOption] = flags[j]; }
                }
            }

            return tmp;
        }


        protected virtual CommResult SendHeader(DataTable table)
        {
            return SendHeaderWithoutWidth(table);
        }

        protected virtual CommResult SendHeaderWithoutWidth(DataTable table)
        {
            IList<object> dataCol = new List<object>();

            // Only the first row must have content. An empty table passes this check and sends an
            // empty list.
            if (table.Rows.Count > 0 && string.IsNullOrEmpty((string)DataSetHelper.GetValue(DataSetHelper.GetColumnName(table.TableName, "content"), table.Rows[0], string.Empty)))
            {
                return CommResult.GetError("Pierwsza linia nie może być pusta");
            }

            foreach (DataRow row in table.Rows)
            {
                int cnt = 0;
                string str = string.Empty;

                // The prefix is built in HFOPTIONS order, for example bold and center give "&b&c",
                // which the reader parses back.
                for (int i = 0; i < HFOPTIONS.Length; i++)
                {
                    string hfOption = DataSetHelper.GetColumnName(table.TableName, HFOPTIONS[i]);
                    if (table.Columns.Contains(hfOption) && (bool)DataSetHelper.GetValue(hfOption, row, false))
                    {
                        str += HFESCAPESTRING + HFSYMBOLS[i];
                        cnt += 1;
                    }
                }

                // One row with four or more attributes aborts the whole send, and nothing reaches
                // the device.
                if (cnt > HFCOUNT - 2)
                {
                    return CommResult.GetError("Można wybrać co najwyżej trzy atrybuty linii");
                }

                string tmpString = (string)DataSetHelper.GetValue(DataSetHelper.GetColumnName(table.TableName, "content"), row, string.Empty);
                // Literal ampersands are doubled so the reader cannot take them for attribute
                // prefixes. Bold with "A&B" is sent as "&bA&&B".
                str += tmpString.Replace(HFESCAPESTRING, HFESCAPEDOUBLESTRING);
                dataCol.Add(str);
            }

            // All lines go as a single list in one packet.
            return Send(ordersSend[table.TableName], new List<IList<object>> { dataCol }); 
        }
        #endregion

        #region Status and StatusEx
        protected virtual DataTable statusPackRead(DataTable table, string what)
        {
            List<IList<object>> data = Get(ordersReadAll[what]);
            return DataSetHelper.MergeListsIntoRow(table, data);
        }

        protected virtual DataTable statusExPackRead(DataTable table, string what)
        {
            List<IList<object>> data = Get(ordersReadAll[what]);
            // Drops the first item of the fourth reply list before merging, so the reply needs at
            // least four lists.
            data[3].RemoveAt(0);
            return DataSetHelper.MergeListsIntoRow(table, data);
        }
        #endregion

        #region Sell or check PLU with cancel PLU after error
        /// <summary>
        /// On a failed sale the result must be a printer error carrying a DFDeviceStatus with Error
        /// 2106 before "SellCancel" is sent with an empty packet. Any exception from that check or
        /// the cancel is logged, and the original result is always returned.
        /// </summary>
        protected override CommResult SendSaleCheck(string order, DataTable table)
        {
            CommResult cr = SendAll(order, table);
            try
            {
                if (!cr.IsSuccess && cr.Result == CommResultEnum.PrinterOrDrawerError && cr.Status is DFDeviceStatus)
                {
                    if (((DFDeviceStatus)cr.Status).Error == 2106)
                    {
                        POSClient.Log.Warn("Cancelling transaction (plu is blocked)");
                        CommResult cr2 = Send("SellCancel", new List<IList<object>>());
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

    }//class DF101
}
