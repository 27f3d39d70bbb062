using Communication.Core;

namespace Communication.Thermal
{
    /// <summary>
    /// The thermal protocol's status: the device's error code, e.g. 18 for a blocked PLU.
    /// </summary>
    public class ThermalDeviceStatus
    {
        public int ErrorCode { get; set; }
    }

    /// <summary>
    /// The DF protocol's status: the device's error code, e.g. 2106 for a blocked PLU.
    /// </summary>
    public class DFDeviceStatus
    {
        public int Error { get; set; }
    }

    /// <summary>
    /// Links of the thermal protocol: a device error comes with a ThermalDeviceStatus.
    /// </summary>
    public abstract class ThermalLink : Link
    {
        protected override object CreateStatus(int errorCode)
        {
            return new ThermalDeviceStatus { ErrorCode = errorCode };
        }
    }

    /// <summary>
    /// Links of the DF protocol: a device error comes with a DFDeviceStatus.
    /// </summary>
    public abstract class DFLink : Link
    {
        protected override object CreateStatus(int errorCode)
        {
            return new DFDeviceStatus { Error = errorCode };
        }
    }

    public class Thermal5V203Link : ThermalLink
    {
        private static readonly DeviceVersion[] Devices =
        {
        };

        public static Thermal5V203Link Create()
        {
            return new Thermal5V203Link();
        }

        public override string Name
        {
            get { return "THERMAL"; }
        }

        public override DeviceVersion[] SupportedDevices
        {
            get { return Devices; }
        }
    }

    public class Thermal101Link : ThermalLink
    {
        private static readonly DeviceVersion[] Devices =
        {
        };

        public static Thermal101Link Create()
        {
            return new Thermal101Link();
        }

        public override string Name
        {
            get { return "THERMAL 1.01"; }
        }

        public override DeviceVersion[] SupportedDevices
        {
            get { return Devices; }
        }
    }

    public class Thermal401Link : ThermalLink
    {
        private static readonly DeviceVersion[] Devices =
        {
        };

        public static Thermal401Link Create()
        {
            return new Thermal401Link();
        }

        public override string Name
        {
            get { return "THERMAL HS"; }
        }

        public override DeviceVersion[] SupportedDevices
        {
            get { return Devices; }
        }
    }

    public class Temo101Link : ThermalLink
    {
        private static readonly DeviceVersion[] Devices =
        {
        };

        public static Temo101Link Create()
        {
            return new Temo101Link();
        }

        public override string Name
        {
            get { return "TEMO"; }
        }

        public override DeviceVersion[] SupportedDevices
        {
            get { return Devices; }
        }
    }

    public class Temo102Link : ThermalLink
    {
        private static readonly DeviceVersion[] Devices =
        {
        };

        public static Temo102Link Create()
        {
            return new Temo102Link();
        }

        public override string Name
        {
            get { return "TEMO 1.02"; }
        }

        public override DeviceVersion[] SupportedDevices
        {
            get { return Devices; }
        }
    }

    public class ThermalFV302ThLink : ThermalLink
    {
        private static readonly DeviceVersion[] Devices =
        {
        };

        public static ThermalFV302ThLink Create()
        {
            return new ThermalFV302ThLink();
        }

        public override string Name
        {
            get { return "THERMAL FV Th"; }
        }

        public override DeviceVersion[] SupportedDevices
        {
            get { return Devices; }
        }
    }

    public class ThermalFVEJ101ThLink : ThermalLink
    {
        private static readonly DeviceVersion[] Devices =
        {
        };

        public static ThermalFVEJ101ThLink Create()
        {
            return new ThermalFVEJ101ThLink();
        }

        public override string Name
        {
            get { return "THERMAL FV EJ Th"; }
        }

        public override DeviceVersion[] SupportedDevices
        {
            get { return Devices; }
        }
    }

    public class ThermalAEJ401ThLink : ThermalLink
    {
        private static readonly DeviceVersion[] Devices =
        {
        };

        public static ThermalAEJ401ThLink Create()
        {
            return new ThermalAEJ401ThLink();
        }

        public override string Name
        {
            get { return "THERMAL A EJ Th"; }
        }

        public override DeviceVersion[] SupportedDevices
        {
            get { return Devices; }
        }
    }

    public class ThermalAHD201ThLink : ThermalLink
    {
        private static readonly DeviceVersion[] Devices =
        {
        };

        public static ThermalAHD201ThLink Create()
        {
            return new ThermalAHD201ThLink();
        }

        public override string Name
        {
            get { return "THERMAL A HD Th"; }
        }

        public override DeviceVersion[] SupportedDevices
        {
            get { return Devices; }
        }
    }

    public class NR4610FVEJ201ThLink : ThermalLink
    {
        private static readonly DeviceVersion[] Devices =
        {
        };

        public static NR4610FVEJ201ThLink Create()
        {
            return new NR4610FVEJ201ThLink();
        }

        public override string Name
        {
            get { return "NR4610 FV EJ Th"; }
        }

        public override DeviceVersion[] SupportedDevices
        {
            get { return Devices; }
        }
    }

    public class ThermalHSTFEJ101ThLink : ThermalLink
    {
        private static readonly DeviceVersion[] Devices =
        {
        };

        public static ThermalHSTFEJ101ThLink Create()
        {
            return new ThermalHSTFEJ101ThLink();
        }

        public override string Name
        {
            get { return "THERMAL HS T FV EJ Th"; }
        }

        public override DeviceVersion[] SupportedDevices
        {
            get { return Devices; }
        }
    }

    public class DF101Link : DFLink
    {
        private static readonly DeviceVersion[] Devices =
        {
        };

        public static DF101Link Create()
        {
            return new DF101Link();
        }

        public override string Name
        {
            get { return "DF"; }
        }

        public override DeviceVersion[] SupportedDevices
        {
            get { return Devices; }
        }
    }

    public class ThermalFV302Link : DFLink
    {
        private static readonly DeviceVersion[] Devices =
        {
        };

        public static ThermalFV302Link Create()
        {
            return new ThermalFV302Link();
        }

        public override string Name
        {
            get { return "THERMAL FV"; }
        }

        public override DeviceVersion[] SupportedDevices
        {
            get { return Devices; }
        }
    }

    public class ThermalFVEJ101Link : DFLink
    {
        private static readonly DeviceVersion[] Devices =
        {
        };

        public static ThermalFVEJ101Link Create()
        {
            return new ThermalFVEJ101Link();
        }

        public override string Name
        {
            get { return "THERMAL FV EJ"; }
        }

        public override DeviceVersion[] SupportedDevices
        {
            get { return Devices; }
        }
    }

    public class NR4610FVEJ201Link : DFLink
    {
        private static readonly DeviceVersion[] Devices =
        {
        };

        public static NR4610FVEJ201Link Create()
        {
            return new NR4610FVEJ201Link();
        }

        public override string Name
        {
            get { return "NR4610 FV EJ"; }
        }

        public override DeviceVersion[] SupportedDevices
        {
            get { return Devices; }
        }
    }
}
