using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Text;

namespace Communication.Core
{
    /// <summary>
    /// The serial line to one family of devices. Open it with the port settings and the client's
    /// encoding, exchange orders, then close it; exchanges are counted from the opening.
    /// </summary>
    public abstract class Link : IDisposable
    {
        private SerialPort port;
        private int exchanges;

        protected Link(string name, DeviceVersion[] supportedDevices)
        {
            Name = name;
            SupportedDevices = supportedDevices;
        }

        public string Name { get; private set; }

        /// <summary>The devices the link talks to; the same instances on every link of a kind.</summary>
        public DeviceVersion[] SupportedDevices { get; private set; }

        /// <summary>
        /// The status object the family hands back with a device error, or null.
        /// </summary>
        protected virtual object CreateStatus(int errorCode)
        {
            return null;
        }

        /// <summary>
        /// Opens the port; returns a failed result when it cannot be opened.
        /// </summary>
        public CommResult Open(CommOptions options, Encoding encoding)
        {
            Close();
            exchanges = 0;
            try
            {
                port = new SerialPort(options.PortName, options.BaudRate)
                {
                    Encoding = encoding,
                    NewLine = Frame.End.ToString(),
                    ReadTimeout = options.Timeout,
                    WriteTimeout = options.Timeout
                };
                port.Open();
                port.DiscardInBuffer();
                return CommResult.GetSuccess(0);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is InvalidOperationException)
            {
                port = null;
                return new CommResult
                {
                    Result = CommResultEnum.ConnectionError,
                    Message = string.Format("Nie można otworzyć portu {0}: {1}", options.PortName, e.Message)
                };
            }
        }

        /// <summary>
        /// Sends one order with its packet and waits for the device's answer.
        /// </summary>
        public CommResult Exchange(string order, IList<IList<object>> packet, out List<IList<object>> answer)
        {
            answer = new List<IList<object>>();
            exchanges++;
            if (port == null)
                return new CommResult { Result = CommResultEnum.ConnectionError, Exchanges = exchanges, Message = "Port nie jest otwarty." };
            string head;
            try
            {
                port.WriteLine(Frame.Encode(order, packet));
                answer = Frame.Decode(port.ReadLine(), out head);
            }
            catch (TimeoutException)
            {
                return new CommResult { Result = CommResultEnum.ConnectionError, Exchanges = exchanges, Message = "Urządzenie nie odpowiada." };
            }
            int code;
            if (!int.TryParse(head, out code))
                return new CommResult { Result = CommResultEnum.ConnectionError, Exchanges = exchanges, Message = "Niezrozumiała odpowiedź urządzenia." };
            if (code != 0)
                return new CommResult { Result = CommResultEnum.PrinterOrDrawerError, ErrorCode = code, Status = CreateStatus(code), Exchanges = exchanges };
            return CommResult.GetSuccess(exchanges);
        }

        public void Close()
        {
            if (port != null)
            {
                port.Dispose();
                port = null;
            }
        }

        public void Dispose()
        {
            Close();
        }
    }
}
