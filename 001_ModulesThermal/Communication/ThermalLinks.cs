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
            new DeviceVersion("THERMAL 5V", "THERMAL 5V 2.03", 2, 3, DeviceType.FiscalPrinter),
            new DeviceVersion("THERMAL 5V FV", "THERMAL 5V FV 2.03", 2, 3, DeviceType.FiscalPrinter),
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
            new DeviceVersion("THERMAL", "THERMAL 1.01", 1, 1, DeviceType.FiscalPrinter),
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
            new DeviceVersion("THERMAL HS", "THERMAL HS 4.01", 4, 1, DeviceType.FiscalPrinter),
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
            new DeviceVersion("TEMO", "TEMO 1.01", 1, 1, DeviceType.FiscalPrinter),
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
            new DeviceVersion("TEMO", "TEMO 1.02", 1, 2, DeviceType.FiscalPrinter),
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
            new DeviceVersion("THERMAL FV", "THERMAL FV 3.02 Th", 3, 2, DeviceType.FiscalPrinter),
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
            new DeviceVersion("THERMAL FV EJ", "THERMAL FV EJ 1.01 Th", 1, 1, DeviceType.FiscalPrinter),
            new DeviceVersion("THERMAL FV", "THERMAL FV 3.03 Th", 3, 3, DeviceType.FiscalPrinter),
            new DeviceVersion("TEMO HS FV EJ", "TEMO HS FV EJ 1.01 Th", 1, 1, DeviceType.FiscalPrinter),
            new DeviceVersion("NIXDORF TH230+ FV EJ", "NIXDORF TH230+ FV EJ 1.01 Th", 1, 1, DeviceType.FiscalPrinter),
            new DeviceVersion("4610-1NR FV EJ", "4610-1NR FV EJ 1.01 Th", 1, 1, DeviceType.FiscalPrinter),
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
            new DeviceVersion("THERMAL A EJ", "THERMAL A EJ 4.01 Th", 4, 1, DeviceType.FiscalPrinter),
            new DeviceVersion("THERMAL A EJ", "THERMAL A EJ 4.02 Th", 4, 2, DeviceType.FiscalPrinter),
            new DeviceVersion("THERMAL A EJ", "THERMAL A EJ 4.01 Th (XL)", 4, 1, DeviceType.FiscalPrinter),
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
            new DeviceVersion("THERMAL HD A", "THERMAL A HD 2.01 Th", 2, 1, DeviceType.FiscalPrinter),
            new DeviceVersion("THERMAL XL A", "THERMAL A XL 3.01 Th", 3, 1, DeviceType.FiscalPrinter),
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
            new DeviceVersion("4610-1NR FV EJ", "4610-1NR FV EJ 2.01 Th", 2, 1, DeviceType.FiscalPrinter),
            new DeviceVersion("THERMAL HD FV EJ", "THERMAL HD FV EJ 2.01 Th", 2, 1, DeviceType.FiscalPrinter),
            new DeviceVersion("THERMAL XL2 FV EJ", "THERMAL XL2 FV EJ 3.03 Th", 3, 3, DeviceType.FiscalPrinter),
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
            new DeviceVersion("THERMAL HS T FV EJ", "THERMAL HS T FV EJ 1.01 Th", 1, 1, DeviceType.FiscalPrinter),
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
            new DeviceVersion("COMBO DF", "COMBO DF 1.01", 1, 1, DeviceType.FiscalPrinter),
        };

        public static DF101Link Create()
        {
            return new DF101Link();
        }

        public override string Name
        {
            get { return "COMBO DF"; }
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
            new DeviceVersion("THERMAL FV", "THERMAL FV 3.02", 3, 2, DeviceType.FiscalPrinter),
            new DeviceVersion("THERMAL HS FV", "THERMAL HS 1.01", 1, 1, DeviceType.FiscalPrinter),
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
            new DeviceVersion("THERMAL FV EJ", "THERMAL FV EJ 1.01", 1, 1, DeviceType.FiscalPrinter),
            new DeviceVersion("THERMAL FV", "THERMAL FV 3.03", 3, 3, DeviceType.FiscalPrinter),
            new DeviceVersion("THERMAL FV", "THERMAL FV 3.04", 3, 4, DeviceType.FiscalPrinter),
            new DeviceVersion("NIXDORF TH230+ FV EJ", "NIXDORF TH230+ FV EJ 1.01", 1, 1, DeviceType.FiscalPrinter),
            new DeviceVersion("4610-1NR FV EJ", "4610-1NR FV EJ 1.01", 1, 1, DeviceType.FiscalPrinter),
            new DeviceVersion("TEMO HS FV EJ", "TEMO HS FV EJ 1.01", 1, 1, DeviceType.FiscalPrinter),
            new DeviceVersion("THERMAL HD FV EJ", "THERMAL HD FV EJ 1.01", 1, 1, DeviceType.FiscalPrinter),
            new DeviceVersion("THERMAL XL FV EJ", "THERMAL FV EJ 1.01 (XL)", 1, 1, DeviceType.FiscalPrinter),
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
            new DeviceVersion("4610-1NR FV EJ", "4610-1NR FV EJ 2.01", 2, 1, DeviceType.FiscalPrinter),
            new DeviceVersion("TEMO HS FV EJ", "TEMO HS FV EJ 2.01", 2, 1, DeviceType.FiscalPrinter),
            new DeviceVersion("TEMO HS FV EJ", "TEMO HS FV EJ 2.01 BILET", 2, 1, DeviceType.FiscalPrinter),
            new DeviceVersion("THERMAL HD FV EJ", "THERMAL HD FV EJ 2.01", 2, 1, DeviceType.FiscalPrinter),
            new DeviceVersion("THERMAL HD FV EJ", "THERMAL HD FV EJ 2.02 BILET", 2, 2, DeviceType.FiscalPrinter),
            new DeviceVersion("THERMAL XL2 FV EJ", "THERMAL XL2 FV EJ 3.03", 3, 3, DeviceType.FiscalPrinter),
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
