/*
 * Driver for devices whose name contains "THERMAL XL2". It keeps the rest of the NR4610FVEJ201Th
 * behaviour unchanged.
 */
using Communication.Thermal;
using System.Linq;
using System.Data;
using Communication.Core;
using Modules.Core;

namespace Modules.Thermal
{
    public class ThermalXl303Th : NR4610FVEJ201Th
    {
        public override DeviceVersion[] GetSupportedDevices()
        {
            return POSLink.SupportedDevices
                .Where(a => a.Name.Contains("THERMAL XL2")).ToArray();
        }
    }
}
