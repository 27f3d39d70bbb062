/*
 * Keeps only the devices whose name contains "FV", which the base Thermal5V203 leaves out.
 * Everything else, including the link, is inherited.
 */
using System;
using System.Linq;
using Modules.Core;
using Communication.Core;
using Communication.Thermal;

namespace Modules.Thermal
{
   public class Thermal5V203FV : Thermal5V203
    {
       public override DeviceVersion[] GetSupportedDevices()
        {
            return POSLink.SupportedDevices.Where(a => a.Name.Contains("FV")).ToArray();
        }
    }
}
