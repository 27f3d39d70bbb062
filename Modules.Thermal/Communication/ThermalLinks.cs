/*
 * Defines the links for a family of fiscal printers, split by protocol. ThermalLink subclasses
 * turn a device error code into a ThermalDeviceStatus, and DFLink subclasses turn it into a
 * DFDeviceStatus. Each concrete link hides its constructor behind a static Create and hands the
 * base Link its own name and a static table of the DeviceVersion entries it serves. Some models
 * and versions appear under both protocols, such as THERMAL FV 3.02 and 4610-1NR FV EJ 2.01. In
 * those cases the ThermalLink entry's second string ends in Th and the DFLink entry's does not.
 */
using Communication.Core;

namespace Communication.Thermal
{
    /// <summary>
    /// The thermal protocol's status: the device's error code, e.g. 18 for a blocked PLU.
    /// </summary>
    public class ThermalDeviceStatus
    {
        /// <summary>
        /// Filled by ThermalLink.CreateStatus with the code it is given, unchanged.
        /// </summary>
        public int ErrorCode { get; set; }
    }

    /// <summary>
    /// The DF protocol's status: the device's error code, e.g. 2106 for a blocked PLU.
    /// </summary>
    public class DFDeviceStatus
    {
        /// <summary>
        /// Filled by DFLink.CreateStatus with the code unchanged. The two status types share no
        /// base type but object, and they name the code differently, so a reader has to test which
        /// type it got.
        /// </summary>
        public int Error { get; set; }
    }

    /// <summary>
    /// Links of the thermal protocol: a device error comes with a ThermalDeviceStatus.
    /// </summary>
    public abstract class ThermalLink : Link
    {
        /// <summary>
        /// The constructor is protected on an abstract class, so only the concrete links below can
        /// build one. The name and devices go straight to Link.
        /// </summary>
        protected ThermalLink(string name, DeviceVersion[] devices)
            : base(name, devices)
        {
        }

        /// <summary>
        /// Returns object, so the status type is what tells the two protocols' errors apart. For
        /// example, code 18 becomes a ThermalDeviceStatus with ErrorCode 18.
        /// </summary>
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
        protected DFLink(string name, DeviceVersion[] devices)
            : base(name, devices)
        {
        }

        /// <summary>
        /// Same shape as ThermalLink.CreateStatus but with the DF type. For example, code 2106
        /// becomes a DFDeviceStatus with Error 2106.
        /// </summary>
        protected override object CreateStatus(int errorCode)
        {
            return new DFDeviceStatus { Error = errorCode };
        }
    }

    /// <summary>
    /// Serves two models at version 2.03, the 5V and its FV variant, under the link name THERMAL.
    /// </summary>
    public class Thermal5V203Link : ThermalLink
    {
        /// <summary>
        /// The two numbers of each entry match the version in its second string, e.g. 2, 3 for
        /// 2.03. The same holds in every table below.
        /// </summary>
        private static readonly DeviceVersion[] Devices =
        {
            new DeviceVersion("THERMAL 5V", "THERMAL 5V 2.03", 2, 3, DeviceType.FiscalPrinter),
            new DeviceVersion("THERMAL 5V FV", "THERMAL 5V FV 2.03", 2, 3, DeviceType.FiscalPrinter),
        };

        /// <summary>
        /// Private, so a link can only be obtained through Create.
        /// </summary>
        private Thermal5V203Link()
            : base("THERMAL", Devices)
        {
        }

        /// <summary>
        /// Returns a new link on every call; nothing here caches it.
        /// </summary>
        public static Thermal5V203Link Create()
        {
            return new Thermal5V203Link();
        }
    }

    /// <summary>
    /// Takes the link name THERMAL 1.01 rather than THERMAL, which Thermal5V203Link already passes.
    /// </summary>
    public class Thermal101Link : ThermalLink
    {
        private static readonly DeviceVersion[] Devices =
        {
            new DeviceVersion("THERMAL", "THERMAL 1.01", 1, 1, DeviceType.FiscalPrinter),
        };

        private Thermal101Link()
            : base("THERMAL 1.01", Devices)
        {
        }

        public static Thermal101Link Create()
        {
            return new Thermal101Link();
        }
    }

    /// <summary>
    /// A single model, THERMAL HS at 4.01. The DFLink ThermalFV302Link lists a different THERMAL HS
    /// FV at 1.01.
    /// </summary>
    public class Thermal401Link : ThermalLink
    {
        private static readonly DeviceVersion[] Devices =
        {
            new DeviceVersion("THERMAL HS", "THERMAL HS 4.01", 4, 1, DeviceType.FiscalPrinter),
        };

        private Thermal401Link()
            : base("THERMAL HS", Devices)
        {
        }

        public static Thermal401Link Create()
        {
            return new Thermal401Link();
        }
    }

    /// <summary>
    /// Temo101Link and Temo102Link both list a device named TEMO. The two differ only in the second
    /// string, the numbers (1, 1 against 1, 2) and the link name.
    /// </summary>
    public class Temo101Link : ThermalLink
    {
        private static readonly DeviceVersion[] Devices =
        {
            new DeviceVersion("TEMO", "TEMO 1.01", 1, 1, DeviceType.FiscalPrinter),
        };

        private Temo101Link()
            : base("TEMO", Devices)
        {
        }

        public static Temo101Link Create()
        {
            return new Temo101Link();
        }
    }

    public class Temo102Link : ThermalLink
    {
        private static readonly DeviceVersion[] Devices =
        {
            new DeviceVersion("TEMO", "TEMO 1.02", 1, 2, DeviceType.FiscalPrinter),
        };

        private Temo102Link()
            : base("TEMO 1.02", Devices)
        {
        }

        public static Temo102Link Create()
        {
            return new Temo102Link();
        }
    }

    /// <summary>
    /// The thermal-protocol counterpart of ThermalFV302Link's THERMAL FV 3.02 entry. It has the
    /// same first string and numbers, but the second string ends in Th.
    /// </summary>
    public class ThermalFV302ThLink : ThermalLink
    {
        private static readonly DeviceVersion[] Devices =
        {
            new DeviceVersion("THERMAL FV", "THERMAL FV 3.02 Th", 3, 2, DeviceType.FiscalPrinter),
        };

        private ThermalFV302ThLink()
            : base("THERMAL FV Th", Devices)
        {
        }

        public static ThermalFV302ThLink Create()
        {
            return new ThermalFV302ThLink();
        }
    }

    /// <summary>
    /// Despite the 101 in its name, this link also serves THERMAL FV 3.03 Th alongside four EJ
    /// models at 1.01.
    /// </summary>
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

        private ThermalFVEJ101ThLink()
            : base("THERMAL FV EJ Th", Devices)
        {
        }

        public static ThermalFVEJ101ThLink Create()
        {
            return new ThermalFVEJ101ThLink();
        }
    }

    public class ThermalAEJ401ThLink : ThermalLink
    {
        /// <summary>
        /// The first and third entries share the first string and the numbers 4, 1. They differ
        /// only in the (XL) ending of the second string.
        /// </summary>
        private static readonly DeviceVersion[] Devices =
        {
            new DeviceVersion("THERMAL A EJ", "THERMAL A EJ 4.01 Th", 4, 1, DeviceType.FiscalPrinter),
            new DeviceVersion("THERMAL A EJ", "THERMAL A EJ 4.02 Th", 4, 2, DeviceType.FiscalPrinter),
            new DeviceVersion("THERMAL A EJ", "THERMAL A EJ 4.01 Th (XL)", 4, 1, DeviceType.FiscalPrinter),
        };

        private ThermalAEJ401ThLink()
            : base("THERMAL A EJ Th", Devices)
        {
        }

        public static ThermalAEJ401ThLink Create()
        {
            return new ThermalAEJ401ThLink();
        }
    }

    public class ThermalAHD201ThLink : ThermalLink
    {
        /// <summary>
        /// Serves two models at different versions, 2.01 and 3.01, under one link name.
        /// </summary>
        private static readonly DeviceVersion[] Devices =
        {
            new DeviceVersion("THERMAL HD A", "THERMAL A HD 2.01 Th", 2, 1, DeviceType.FiscalPrinter),
            new DeviceVersion("THERMAL XL A", "THERMAL A XL 3.01 Th", 3, 1, DeviceType.FiscalPrinter),
        };

        private ThermalAHD201ThLink()
            : base("THERMAL A HD Th", Devices)
        {
        }

        public static ThermalAHD201ThLink Create()
        {
            return new ThermalAHD201ThLink();
        }
    }

    /// <summary>
    /// Thermal-protocol counterpart of three entries in NR4610FVEJ201Link. Its entries carry the
    /// same numbers, with Th added to the second string.
    /// </summary>
    public class NR4610FVEJ201ThLink : ThermalLink
    {
        private static readonly DeviceVersion[] Devices =
        {
            new DeviceVersion("4610-1NR FV EJ", "4610-1NR FV EJ 2.01 Th", 2, 1, DeviceType.FiscalPrinter),
            new DeviceVersion("THERMAL HD FV EJ", "THERMAL HD FV EJ 2.01 Th", 2, 1, DeviceType.FiscalPrinter),
            new DeviceVersion("THERMAL XL2 FV EJ", "THERMAL XL2 FV EJ 3.03 Th", 3, 3, DeviceType.FiscalPrinter),
        };

        private NR4610FVEJ201ThLink()
            : base("NR4610 FV EJ Th", Devices)
        {
        }

        public static NR4610FVEJ201ThLink Create()
        {
            return new NR4610FVEJ201ThLink();
        }
    }

    /// <summary>
    /// Lists THERMAL HS T FV EJ, which no DFLink here serves.
    /// </summary>
    public class ThermalHSTFEJ101ThLink : ThermalLink
    {
        private static readonly DeviceVersion[] Devices =
        {
            new DeviceVersion("THERMAL HS T FV EJ", "THERMAL HS T FV EJ 1.01 Th", 1, 1, DeviceType.FiscalPrinter),
        };

        private ThermalHSTFEJ101ThLink()
            : base("THERMAL HS T FV EJ Th", Devices)
        {
        }

        public static ThermalHSTFEJ101ThLink Create()
        {
            return new ThermalHSTFEJ101ThLink();
        }
    }

    /// <summary>
    /// Serves only COMBO DF 1.01.
    /// </summary>
    public class DF101Link : DFLink
    {
        private static readonly DeviceVersion[] Devices =
        {
            new DeviceVersion("COMBO DF", "COMBO DF 1.01", 1, 1, DeviceType.FiscalPrinter),
        };

        private DF101Link()
            : base("COMBO DF", Devices)
        {
        }

        public static DF101Link Create()
        {
            return new DF101Link();
        }
    }

    /// <summary>
    /// Despite Thermal in its name, this link derives from DFLink, so its errors come back as
    /// DFDeviceStatus.
    /// </summary>
    public class ThermalFV302Link : DFLink
    {
        private static readonly DeviceVersion[] Devices =
        {
            new DeviceVersion("THERMAL FV", "THERMAL FV 3.02", 3, 2, DeviceType.FiscalPrinter),
            new DeviceVersion("THERMAL HS FV", "THERMAL HS 1.01", 1, 1, DeviceType.FiscalPrinter),
        };

        private ThermalFV302Link()
            : base("THERMAL FV", Devices)
        {
        }

        public static ThermalFV302Link Create()
        {
            return new ThermalFV302Link();
        }
    }

    /// <summary>
    /// Also a DFLink. With eight entries it is the widest link here, covering THERMAL FV 3.03 and
    /// 3.04 besides the 1.01 EJ models.
    /// </summary>
    public class ThermalFVEJ101Link : DFLink
    {
        /// <summary>
        /// The XL model's entry puts (XL) after the version in its second string, as
        /// ThermalAEJ401ThLink does.
        /// </summary>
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

        private ThermalFVEJ101Link()
            : base("THERMAL FV EJ", Devices)
        {
        }

        public static ThermalFVEJ101Link Create()
        {
            return new ThermalFVEJ101Link();
        }
    }

    public class NR4610FVEJ201Link : DFLink
    {
        /// <summary>
        /// Each of the two BILET entries shares its first string with an unmarked entry. TEMO HS FV
        /// EJ 2.01 and 2.01 BILET even share the numbers 2, 1.
        /// </summary>
        private static readonly DeviceVersion[] Devices =
        {
            new DeviceVersion("4610-1NR FV EJ", "4610-1NR FV EJ 2.01", 2, 1, DeviceType.FiscalPrinter),
            new DeviceVersion("TEMO HS FV EJ", "TEMO HS FV EJ 2.01", 2, 1, DeviceType.FiscalPrinter),
            new DeviceVersion("TEMO HS FV EJ", "TEMO HS FV EJ 2.01 BILET", 2, 1, DeviceType.FiscalPrinter),
            new DeviceVersion("THERMAL HD FV EJ", "THERMAL HD FV EJ 2.01", 2, 1, DeviceType.FiscalPrinter),
            new DeviceVersion("THERMAL HD FV EJ", "THERMAL HD FV EJ 2.02 BILET", 2, 2, DeviceType.FiscalPrinter),
            new DeviceVersion("THERMAL XL2 FV EJ", "THERMAL XL2 FV EJ 3.03", 3, 3, DeviceType.FiscalPrinter),
        };

        private NR4610FVEJ201Link()
            : base("NR4610 FV EJ", Devices)
        {
        }

        /// <summary>
        /// Returns a new link on every call, like the other Create methods.
        /// </summary>
        public static NR4610FVEJ201Link Create()
        {
            return new NR4610FVEJ201Link();
        }
    }
}
