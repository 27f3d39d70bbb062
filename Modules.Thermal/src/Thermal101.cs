/*
 * Thermal101 uses the Thermal5V203 behaviour with its own link, name and device list. It keeps
 * SRVInfo and AuthCode out of the inherited tables.
 */
using System.Data;
using System.Collections.Generic;
using Modules.Core;
using Communication.Core;
using Communication.Thermal;

namespace Modules.Thermal
{
    public class Thermal101: Thermal5V203
    {

        #region Thermal base

        public Thermal101()
        {
            Thermal101Link link = Thermal101Link.Create();
            strName = link.Name;
            dataSet = new DataSet();
        }

        public override Link POSLink
        {
            get { return Thermal101Link.Create(); }
        }

        protected override List<string> DontInheritTables
        {
            get
            {
                return new List<string>
                {
                    //Bankovy
                    "SRVInfo", "AuthCode",
                };

            }
        }

        /// <summary>
        /// Unlike the base, no "FV" filter is applied, so every device the link lists is returned.
        /// </summary>
        public override DeviceVersion[] GetSupportedDevices()
        {
            return POSLink.SupportedDevices;
        }
        #endregion

    }//class Thermal101
}
