using System.Collections.Generic;
using System.Reflection;
using Communication.Core;

namespace Modules.Core
{
    /// <summary>
    /// The client that serves each loaded device.
    /// </summary>
    public static class POSClientFactory
    {
        private static readonly Dictionary<DeviceVersion, POSClient> Clients = new Dictionary<DeviceVersion, POSClient>();

        public static void RegisterPosClient(POSClient client, DeviceVersion device)
        {
            lock (Clients)
                Clients[device] = client;
        }
    }

    /// <summary>
    /// The assemblies of the loaded drivers, which hold their pictures.
    /// </summary>
    public static class ImageResolver
    {
        private static readonly List<Assembly> Assemblies = new List<Assembly>();

        public static void RegisterClient(POSClient client)
        {
            lock (Assemblies)
            {
                if (!Assemblies.Contains(client.GetType().Assembly))
                    Assemblies.Add(client.GetType().Assembly);
            }
        }
    }
}
