/*
 * DF101 variant with its own link. It adds a "Currency" read, reuses the Thermal5V203 cable schema
 * and leaves out the "THERMAL HS 1.01" device.
 */
using System.Data;
using System.Linq;
using System.Collections.Generic;
using Modules.Core;
using Communication.Core;
using Communication.Thermal;

namespace Modules.Thermal
{
    public class ThermalFV302 : DF101
    {
        public ThermalFV302()
        {
            ThermalFV302Link link = ThermalFV302Link.Create();
            strName = link.Name;
            dataSet = new DataSet();
        }
        public override Link POSLink
        {
            get { return ThermalFV302Link.Create(); }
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
            return POSLink.SupportedDevices.Where(device => device.DisplayName != "THERMAL HS 1.01").ToArray();
        }

        #region Override

        protected override DataTable GetAll(DataTable table, string what)
        {
            // "Currency" is handled before DF101 and base routing see the name.
            if (what == "Currency") { return CurrencyRead(table, what); }       
            return base.GetAll(table, what);
        }
        #endregion

        /// <summary>
        /// Row 0 goes out as the query parameters. Only reply field 0 is written, into column 0,
        /// and the other columns keep their values. An empty table throws on Rows[0].
        /// </summary>
        protected virtual DataTable CurrencyRead(DataTable table, string what)
        {
            List<IList<object>> dataS = new List<IList<object>>();
            dataS.Add(new List<object>(table.Rows[0].ItemArray));
            List<IList<object>> data = Get(ordersReadAll[what], dataS);
            DataTable tmp = table.Copy();

            tmp.Rows[0][0] = data[0][0];
            return tmp;
        }
    }

}
