/*
 * Adds a "Currency" table to the Thermal401 driver and passes every other table to the base class.
 * Reads and writes are chosen by table name in the GetAll and SendAll overrides. The constructor
 * takes the driver name from a newly created link and starts with an empty DataSet. POSLink builds
 * a new link on every access.
 */
using System.Collections.Generic;
using System.Data;
using Communication.Thermal;
using Communication.Core;
using Modules.Core;

namespace Modules.Thermal
{
    public class ThermalFV302Th : Thermal401
    {
        public ThermalFV302Th()
            : base()
        {
            ThermalFV302ThLink link = ThermalFV302ThLink.Create();
            strName = link.Name;
            dataSet = new DataSet();
        }

        public override Communication.Core.Link POSLink
        {
            get { return ThermalFV302ThLink.Create(); }
        }

        protected override DataTable GetAll(DataTable table, string what)
        {
            switch (what)
            {
                case "Currency":
                    return CurrencyRead(table, what);
            }
            return base.GetAll(table, what);
        }

        protected override CommResult SendAll(DataTable table, string where)
        {
            switch (where)
            {
                case "Currency":
                    return SendCurrency(table);
            }
            return base.SendAll(table, where);
        }

        protected virtual DataTable CurrencyRead(DataTable table, string what)
        {
            // The whole first row goes out as a single parameter list. Only the first value of the
            // first result list is used.
            List<IList<object>> listExecResult =
                Get(ordersReadAll[what],
                    new List<IList<object>>() { new List<object>(table.Rows[0].ItemArray) },
                    null
                    );

            // The copy keeps every other cell of the input. Only the first cell of the first row
            // is overwritten with the value read back.
            DataTable dataTableResult = table.Copy();
            dataTableResult.Rows[0][0] = listExecResult[0][0];

            return dataTableResult;
        }

        protected virtual CommResult SendCurrency(DataTable dataTable)
        {
            // Only the first row is sent, and its columns are swapped: column 1 becomes the first
            // parameter and column 0 the second.
            return Send("CurrSend",
                new List<IList<object>>() { new List<object>() { dataTable.Rows[0].ItemArray[1], dataTable.Rows[0].ItemArray[0] } }
                );
        }
    }
}
