/*
 * Driver for ThermalFV302-family printers that are not in the excluded model list. It adds an
 * electronic-journal status read ("statusEJ") and display output ("dsp") on top of the base table
 * dispatch. SendDsp turns a one-row table into one of three display orders, depending on the line
 * selector in column 1. Like the other drivers, it takes its name from a fresh link and starts
 * with an empty DataSet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Communication.Thermal;
using Communication.Core;
using Modules.Core;

namespace Modules.Thermal
{
    public class ThermalFVEJ101 : ThermalFV302
    {
        public ThermalFVEJ101()
            : base()
        {
            ThermalFVEJ101Link link = ThermalFVEJ101Link.Create();
            strName = link.Name;
            dataSet = new DataSet();
        }

        public override Link POSLink
        { 
            get { return ThermalFVEJ101Link.Create(); }
        }

        /// <summary>
        /// A new list is built on every read, holding a single cable schema that points at the
        /// Thermal5V203 type.
        /// </summary>
        public override List<CableSchemaDescription> CableSchemas
        {
            get { return new List<CableSchemaDescription>() 
            {
                CableSchemaDescription.GetSchema(
                typeof(Thermal5V203),
                "images.ThermalKomputer.gif",
                "Komputer",
                "Kabel łączący komputer z drukarkami THERMAL"
                )
            }; }
        }

        public override DeviceVersion[] GetSupportedDevices()
        {
            // A device is dropped if its Name or DisplayName contains any of these substrings.
            // string.Contains is case-sensitive, so the spelling must match exactly.
            return POSLink.SupportedDevices
                .Where(a => !a.Name.Contains("TEMO HS FV EJ") && 
                    !a.Name.Contains("NIXDORF TH230+ FV EJ") && 
                    !a.Name.Contains("4610-1NR FV EJ") &&
                    !a.DisplayName.Contains("THERMAL FV 3.03") &&
                    !a.DisplayName.Contains("THERMAL FV 3.04") &&
                    !a.DisplayName.Contains("(XL") &&
                    !a.Name.Contains("THERMAL HD FV EJ")
                ).ToArray();
        }

        protected override DataTable GetAll(DataTable table, string what)
        {
            switch (what)
            {
                case "statusEJ":
                    // The status read takes no parameters, and its result lists are merged into
                    // the given table.
                    return DataSetHelper.MergeListsIntoRow(table, Get(ordersReadAll[what]));
            }
            return base.GetAll(table, what);
        }

        protected override CommResult SendAll(DataTable table, string where)
        {
            switch (where)
            {
                case "dsp":
                    // The order looked up for "dsp" is only used when the line selector is 0–2.
                    // Every other selector replaces it inside SendDsp.
                    return SendDsp(ordersSend[where], table);
            }
            return base.SendAll(table, where);
        }

        private CommResult SendDsp(string order, DataTable table)
        {
            List<IList<object>> lst = new List<IList<object>>();
            List<object> paramLst = new List<object>();
            DataRow row = table.Rows[0];
            // Column 0 is the service flag and becomes the first parameter for every order.
            // Convert.ToInt32 throws on DBNull or on text that is not a number.
            int service = Convert.ToInt32(row[0]);
            paramLst.Add(service);
            int currentLineNumber = Convert.ToInt32(row[1]); //Numer linii, w którą wstawiamy komunikat

            switch (currentLineNumber)
            {
                case 0:
                case 1:
                case 2:
                    paramLst.Add(currentLineNumber);
                    break;

                // Selectors 10–13 write one display line. The line index is the selector minus 10,
                // and the text comes from the column two above that index. For example, 12 sends
                // index 2 with the text in column 4.
                case 10:
                case 11:
                case 12:
                case 13:
                    order = "dsptxtline";
                    paramLst.Add(currentLineNumber - 10);
                    paramLst.Add(row[currentLineNumber - 8].ToString());
                    break;

                // Any other selector sends full text through "dsptxt". It joins columns 2–3 with
                // "\n" when the service is 0, otherwise columns 2–5.
                default:
                    order = "dsptxt";
                    if (service == 0)
                    {
                        paramLst.Add(string.Format("{0}\n{1}", row[2], row[3]));
                    }
                    else
                    {
                        paramLst.Add(string.Format("{0}\n{1}\n{2}\n{3}", row[2], row[3], row[4], row[5]));
                    }
                    break;
            }
            lst.Add(paramLst);
            return Send(order, lst);
        }
    }
}
