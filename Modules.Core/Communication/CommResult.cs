namespace Communication.Core
{
    public enum CommResultEnum
    {
        Success,
        /// <summary>The device answered with an error code.</summary>
        PrinterOrDrawerError,
        /// <summary>The port could not be opened or the device did not answer.</summary>
        ConnectionError,
        /// <summary>The program refused the data before anything was sent.</summary>
        ProgramError
    }

    /// <summary>
    /// Outcome of an exchange with the device.
    /// </summary>
    public class CommResult
    {
        public CommResultEnum Result { get; internal set; }

        public bool IsSuccess
        {
            get { return Result == CommResultEnum.Success; }
        }

        /// <summary>The device's error code, 0 when the device reported none.</summary>
        public int ErrorCode { get; internal set; }

        /// <summary>The device status built from its error code by the link, or null.</summary>
        public object Status { get; internal set; }

        /// <summary>The 1-based number of the exchange that failed, or of the last exchange made.</summary>
        public int Exchanges { get; internal set; }

        /// <summary>Text for the user: the device's error description or the program's message.</summary>
        public string Message { get; set; }

        public static CommResult GetSuccess(int exchanges)
        {
            return new CommResult { Result = CommResultEnum.Success, Exchanges = exchanges };
        }

        /// <summary>
        /// A failure found by the program itself, before anything was sent.
        /// </summary>
        public static CommResult GetError(string message)
        {
            return new CommResult { Result = CommResultEnum.ProgramError, Message = message };
        }

        public override string ToString()
        {
            return string.Format("{0} (code {1}, exchange {2}) {3}", Result, ErrorCode, Exchanges, Message);
        }
    }
}
