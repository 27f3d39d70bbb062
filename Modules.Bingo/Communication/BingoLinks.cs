/*
 * Declares one serial link per device family and firmware version, each passing its name and the
 * device versions it talks to into the Link base. Every class keeps one pattern: a static device
 * table, a private constructor, and a Create factory as the only way to get an instance.
 */
using Communication.Core;

namespace Communication.Bingo
{
    public class Bingo101Link : Link
    {
        /// <summary>
        /// Static, so every Bingo101Link hands back the same DeviceVersion objects, which compare
        /// by reference; both entries are version 1.1 cash registers under two names.
        /// </summary>
        private static readonly DeviceVersion[] Devices =
        {
            new DeviceVersion("BINGO STD", "BINGO STD 1.01", 1, 1, DeviceType.CashRegister),
            new DeviceVersion("ECR", "ECR 1.01", 1, 1, DeviceType.CashRegister)
        };

        private Bingo101Link()
            : base("BINGO 1.01", Devices)
        {
        }

        /// <summary>
        /// The new link has no port yet; Exchange returns a ConnectionError until Open succeeds.
        /// </summary>
        public static Bingo101Link Create()
        {
            return new Bingo101Link();
        }
    }

    public class Bingo201Link : Link
    {
        private static readonly DeviceVersion[] Devices =
        {
            new DeviceVersion("BINGO", "BINGO 2.01", 2, 1, DeviceType.CashRegister)
        };

        private Bingo201Link()
            : base("BINGO 2.01", Devices)
        {
        }

        public static Bingo201Link Create()
        {
            return new Bingo201Link();
        }
    }

    public class Bingo301Link : Link
    {
        private static readonly DeviceVersion[] Devices =
        {
            new DeviceVersion("BINGO", "BINGO 3.01", 3, 1, DeviceType.CashRegister)
        };

        private Bingo301Link()
            : base("BINGO 3.01", Devices)
        {
        }

        public static Bingo301Link Create()
        {
            return new Bingo301Link();
        }
    }

    public class Mobile102Link : Link
    {
        /// <summary>
        /// Minor version 2 matches the ".02" in the display name.
        /// </summary>
        private static readonly DeviceVersion[] Devices =
        {
            new DeviceVersion("MOBILE", "MOBILE 1.02", 1, 2, DeviceType.CashRegister)
        };

        private Mobile102Link()
            : base("MOBILE 1.02", Devices)
        {
        }

        public static Mobile102Link Create()
        {
            return new Mobile102Link();
        }
    }

    public class Perfekt101Link : Link
    {
        private static readonly DeviceVersion[] Devices =
        {
            new DeviceVersion("PERFEKT", "PERFEKT 1.01", 1, 1, DeviceType.CashRegister)
        };

        private Perfekt101Link()
            : base("PERFEKT 1.01", Devices)
        {
        }

        public static Perfekt101Link Create()
        {
            return new Perfekt101Link();
        }
    }
}
