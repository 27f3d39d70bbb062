/*
 * Thermal HS printers use the Thermal5V203 behaviour with their own link and cable schema. The one
 * change is that the "LBDSP" table is rewritten by SendLbDsp before it is sent.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Collections;
using Modules.Core;
using Communication.Core;
using Communication.Thermal;

namespace Modules.Thermal
{
    public class Thermal401: Thermal5V203
    {
        #region Thermal base

        public Thermal401()
        {
            Thermal401Link link = Thermal401Link.Create();
            strName = link.Name;
            dataSet = new DataSet();
        }

        public override Link POSLink
        {
            get { return Thermal401Link.Create(); }
        }

        public override List<CableSchemaDescription> CableSchemas
        {
            get
            {
                return new List<CableSchemaDescription> 
                {   CableSchemaDescription.GetSchema( typeof(Thermal401),"images.ThermalHSKomputer.gif", "Komputer", "Kabel łączący komputer z drukarkami THERMAL HS" ),
                };
            }
        }

        public override DeviceVersion[] GetSupportedDevices()
        {
            return POSLink.SupportedDevices;
        }
        #endregion

        protected override CommResult SendAll(DataTable table, string where)
        {
            if (where == "LBDSP") return SendLbDsp(ordersSend[where], table);

            return base.SendAll(table, where);
        }

        private CommResult SendLbDsp(string order, DataTable table)
        {
            List<IList<object>> packet = new List<IList<object>>();
            // Row 0 holds the line number in column 0 and the parameter text in column 1.
            int line = Convert.ToInt32(table.Rows[0][0]);
            string param = table.Rows[0][1].ToString();

            switch (line)
            {
                case 31:
                case 32:
                    line = 3;
                    param = ";3";
                    break;
                case 101:
                case 102:
                    order = "LBDSPLINE";
                    break;
                case 2:
                    break;
                case 5:
                    break;
                default:
                    param = string.Empty;
                    break;
            }

            // One list of two fields, line then parameter, is sent.
            packet.Add(new List<object> { line, param });
            return Send(order, packet);
        }
    }
}
