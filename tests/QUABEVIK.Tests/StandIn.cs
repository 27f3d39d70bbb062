using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Communication.Core;
using DeviceStandIn;
using Modules.Core;

namespace QUABEVIK.Tests
{
    /// <summary>
    /// A socat pty pair with the device stand-in serving its far end.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "puk-" + Guid.NewGuid().ToString("N"));
        private readonly Process socat;
        private readonly CancellationTokenSource stop = new CancellationTokenSource();
        private readonly Thread thread;

        /// <summary>The program's end of the pair.</summary>
        public string Port { get; private set; }

        public StandIn(string deviceFile)
        {
            Directory.CreateDirectory(folder);
            Port = Path.Combine(folder, "puk");
            string far = Path.Combine(folder, "device");
            socat = Process.Start(new ProcessStartInfo("socat",
                string.Format("pty,raw,echo=0,link={0} pty,raw,echo=0,link={1}", Port, far)) { UseShellExecute = false });
            for (int i = 0; i < 100 && !(File.Exists(Port) && File.Exists(far)); i++)
                Thread.Sleep(50);
            var device = new Device(File.Exists(deviceFile) ? deviceFile : Path.Combine(AppContext.BaseDirectory, "devices", deviceFile));
            // A failure of the device shows as a timeout of the test's exchange, not as a crash of the test run.
            thread = new Thread(() =>
            {
                try { device.Serve(far, stop.Token); }
                catch (Exception e) { Console.Error.WriteLine("Device stand-in stopped: " + e); }
            }) { IsBackground = true };
            thread.Start();
        }

        public CommOptions Options
        {
            get { return new CommOptions { PortName = Port, BaudRate = 9600, Timeout = 3000 }; }
        }

        /// <summary>A driver with its definition loaded, talking to this stand-in.</summary>
        public T Client<T>() where T : POSClient
        {
            var client = (T)POSClient.CreatePOSClient(typeof(T), true);
            client.commOptions = Options;
            return client;
        }

        public void Dispose()
        {
            stop.Cancel();
            thread.Join(2000);
            try { socat.Kill(); }
            catch (InvalidOperationException) { }
            socat.Dispose();
            Directory.Delete(folder, true);
        }
    }
}
