namespace Communication.Core
{
    /// <summary>
    /// Serial port settings chosen in the configuration window.
    /// </summary>
    public class CommOptions
    {
        public string PortName { get; set; }
        public int BaudRate { get; set; }
        /// <summary>How long to wait for the device's answer, in milliseconds.</summary>
        public int Timeout { get; set; }

        public CommOptions()
        {
            PortName = "COM1";
            BaudRate = 9600;
            Timeout = 5000;
        }
    }
}
