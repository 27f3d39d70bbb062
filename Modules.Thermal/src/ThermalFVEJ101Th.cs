/*
 * Extends the ThermalFV302Th driver with an electronic-journal status read and an "AutoVat" read.
 * Its supported-device filter excludes fewer models than ThermalFVEJ101's, so XL and HD devices
 * stay in.
 */
using System.Linq;
using Communication.Thermal;
using Communication.Core;
using Modules.Core;
using System.Data;
using System.Collections.Generic;

namespace Modules.Thermal
{
    public class ThermalFVEJ101Th : ThermalFV302Th
    {
        public ThermalFVEJ101Th() : base()
        {
            ThermalFVEJ101ThLink link = ThermalFVEJ101ThLink.Create();
            strName = link.Name;
            dataSet = new DataSet();
        }

        public override Communication.Core.Link POSLink
        {
            get { return ThermalFVEJ101ThLink.Create(); }
        }

        public override DeviceVersion[] GetSupportedDevices()
        {
            // "TH230+ FV EJ" also matches names containing "NIXDORF TH230+ FV EJ".
            return POSLink.SupportedDevices
                .Where(a =>
                    !a.Name.Contains("TH230+ FV EJ") &&
                    !a.Name.Contains("TEMO HS FV EJ") &&
                    !a.Name.Contains("4610-1NR FV EJ") &&
                    !a.DisplayName.Contains("THERMAL FV 3.03") &&
                    !a.DisplayName.Contains("THERMAL FV 3.04")
                ).ToArray();
        }

        protected override DataTable GetAll(DataTable table, string what)
        {
            switch (what)
            {
                case "statusEJ":
                    return DataSetHelper.MergeListsIntoRow(table, Get(ordersReadAll[what]));
                case "AutoVat":
                    return AutoVatRead(table, what);

            }

            return base.GetAll(table, what);
        }

        /// <summary>
        /// The first row of the input is sent as the parameter list. Only the first result list is
        /// examined.
        /// </summary>
        protected virtual DataTable AutoVatRead(DataTable table, string what)
        {
            List<IList<object>> paramList = new List<IList<object>>();
            paramList.Add(new List<object>(table.Rows[0].ItemArray));

            List<IList<object>> execResult = Get(ordersReadAll[what], paramList);

            IList<object> listResult = execResult[0];
            DataTable result = table.Copy();
            DataRow row = result.Rows[0];


            // Column 0 of the copy is set to whether the result has more than nine elements. If it
            // does, the values from the second result element onward are copied into the row from
            // column 1. Otherwise the other columns keep the input values.
            if (listResult.Count > 9)
            {
                row[0] = true;
                DataSetHelper.CopyToRow(row, 1, listResult, 1, 9);
            }
            else
            {
                row[0] = false;
            }

            return result;
        }
    }
}
