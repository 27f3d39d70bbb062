using System.IO;
using System.Linq;

namespace Communication.Core
{
    /// <summary>
    /// Kinds of device, in the order the device list shows them.
    /// </summary>
    public enum DeviceType
    {
        FiscalPrinter,
        CashRegister
    }

    /// <summary>
    /// One model and firmware version a link can talk to. Instances are compared by reference.
    /// </summary>
    public class DeviceVersion
    {
        public string Name { get; private set; }
        public string DisplayName { get; private set; }
        public int MajorVersion { get; private set; }
        public int MinorVersion { get; private set; }
        public DeviceType DeviceType { get; private set; }

        public DeviceVersion(string name, string displayName, int majorVersion, int minorVersion, DeviceType deviceType)
        {
            Name = name;
            DisplayName = displayName;
            MajorVersion = majorVersion;
            MinorVersion = minorVersion;
            DeviceType = deviceType;
        }

        /// <summary>
        /// The display name made fit for a file name, e.g. "THERMAL HS 1.01" gives "THERMAL_HS_1.01".
        /// </summary>
        public string GetFileName()
        {
            char[] invalid = Path.GetInvalidFileNameChars();
            return new string(DisplayName.Select(c => c == ' ' || invalid.Contains(c) ? '_' : c).ToArray());
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
