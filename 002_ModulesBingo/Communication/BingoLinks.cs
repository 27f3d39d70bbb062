using Communication.Core;

namespace Communication.Bingo
{
    public class Bingo101Link : Link
    {
        private static readonly DeviceVersion[] Devices =
        {
            new DeviceVersion("BINGO STD", "BINGO STD 1.01", 1, 1, DeviceType.CashRegister),
            new DeviceVersion("ECR", "ECR 1.01", 1, 1, DeviceType.CashRegister)
        };

        public static Bingo101Link Create()
        {
            return new Bingo101Link();
        }

        public override string Name
        {
            get { return "BINGO 1.01"; }
        }

        public override DeviceVersion[] SupportedDevices
        {
            get { return Devices; }
        }
    }

    public class Bingo201Link : Link
    {
        private static readonly DeviceVersion[] Devices =
        {
            new DeviceVersion("BINGO", "BINGO 2.01", 2, 1, DeviceType.CashRegister)
        };

        public static Bingo201Link Create()
        {
            return new Bingo201Link();
        }

        public override string Name
        {
            get { return "BINGO 2.01"; }
        }

        public override DeviceVersion[] SupportedDevices
        {
            get { return Devices; }
        }
    }

    public class Bingo301Link : Link
    {
        private static readonly DeviceVersion[] Devices =
        {
            new DeviceVersion("BINGO", "BINGO 3.01", 3, 1, DeviceType.CashRegister)
        };

        public static Bingo301Link Create()
        {
            return new Bingo301Link();
        }

        public override string Name
        {
            get { return "BINGO 3.01"; }
        }

        public override DeviceVersion[] SupportedDevices
        {
            get { return Devices; }
        }
    }

    public class Mobile102Link : Link
    {
        private static readonly DeviceVersion[] Devices =
        {
            new DeviceVersion("MOBILE", "MOBILE 1.02", 1, 2, DeviceType.CashRegister)
        };

        public static Mobile102Link Create()
        {
            return new Mobile102Link();
        }

        public override string Name
        {
            get { return "MOBILE 1.02"; }
        }

        public override DeviceVersion[] SupportedDevices
        {
            get { return Devices; }
        }
    }

    public class Perfekt101Link : Link
    {
        private static readonly DeviceVersion[] Devices =
        {
            new DeviceVersion("PERFEKT", "PERFEKT 1.01", 1, 1, DeviceType.CashRegister)
        };

        public static Perfekt101Link Create()
        {
            return new Perfekt101Link();
        }

        public override string Name
        {
            get { return "PERFEKT 1.01"; }
        }

        public override DeviceVersion[] SupportedDevices
        {
            get { return Devices; }
        }
    }
}
