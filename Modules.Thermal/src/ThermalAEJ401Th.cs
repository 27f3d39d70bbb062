/*
 * An electronic-journal variant built on ThermalFVEJ101Th with its own link and name. Its
 * supported devices are those with MinorVersion at most 1 whose display name does not contain
 * "(XL".
 */
using System.Data;
using System.Linq;
using Modules.Core;
using Communication.Core;
using Communication.Thermal;

namespace Modules.Thermal
{
    public class ThermalAEJ401Th : ThermalFVEJ101Th
    {
        public ThermalAEJ401Th()
        {
            ThermalAEJ401ThLink link = ThermalAEJ401ThLink.Create();
            strName = link.Name;
            dataSet = new DataSet();
        }
        public override Link POSLink
        {
            get { return ThermalAEJ401ThLink.Create(); }
        }

        public override DeviceVersion[] GetSupportedDevices()
        {
            return POSLink.SupportedDevices.Where(a => a.MinorVersion <= 1 && !a.DisplayName.Contains("(XL")).ToArray();
        }
    }
}
