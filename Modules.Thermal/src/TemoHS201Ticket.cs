/*
 * Restricts the NR4610FVEJ201 driver to ticket devices: a device qualifies when its name contains
 * TEMO HS, NIXDORF TH230+ FV EJ or TRIO and its display name contains BILET, because && binds
 * tighter than ||.
 */
using System;
using System.Data;
using System.Linq;
using Communication.Core;

namespace Modules.Thermal
{
#pragma warning disable 1591 // Brak opisu XML
    public class TemoHS201Ticket : NR4610FVEJ201
    {
        public TemoHS201Ticket()
        {
        }

        public override DeviceVersion[] GetSupportedDevices()
        {
            return POSLink.SupportedDevices.Where(a => a.Name.Contains("TEMO HS") && a.DisplayName.Contains("BILET") || a.Name.Contains("NIXDORF TH230+ FV EJ") && a.DisplayName.Contains("BILET") || a.Name.Contains("TRIO") && a.DisplayName.Contains("BILET")).ToArray();
        }
    }
#pragma warning restore 1591 // Brak opisu XML
}
