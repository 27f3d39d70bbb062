// STAND-IN for a real fiscal printer or cash register (see Device.cs): it answers the program's
// links on the far end of a socat pty pair, e.g.
//   socat pty,raw,echo=0,link=/tmp/ttyPUK pty,raw,echo=0,link=/tmp/ttyDEV &
//   dotnet run --project stubs/DeviceStandIn -- /tmp/ttyDEV stubs/DeviceStandIn/devices/thermal.txt
using System;
using System.Threading;

namespace DeviceStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: DeviceStandIn <port> <device file>");
                return 2;
            }
            var stop = new CancellationTokenSource();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Cancel(); };
            new Device(args[1]).Serve(args[0], stop.Token);
            return 0;
        }
    }
}
