/*
 * Tests of UpdateHelper against a local HttpListener. The listener serves an application
 * description with a chosen version and a small setup.cmd file. A test creates a temporary
 * application folder that holds its own description file, or none. It then checks loading both
 * descriptions, the version comparison and the download. The listener is disposed at the end of
 * each using block.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using ApplicationUpdate;
using Xunit;

namespace QUABEVIK.Tests
{
    public class UpdateTests
    {
        /// <summary>
        /// The description names its version and setup.cmd as the update file, which Serve answers
        /// with the body "update".
        /// </summary>
        private static string Description(string version)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><ApplicationDescription><Version>" + version
                + "</Version><UpdateFile>setup.cmd</UpdateFile></ApplicationDescription>";
        }

        /// <summary>
        /// A null version leaves the folder without a description file.
        /// </summary>
        private static string AppFolder(string version)
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            if (version != null)
                File.WriteAllText(Path.Combine(folder, ApplicationDescription.FileName), Description(version));
            return folder;
        }

        /// <summary>
        /// Binds port 0 so the system picks a free port, reads the port number and releases it for
        /// the listener.
        /// </summary>
        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>Serves the description and "update" as setup.cmd at the returned listener's address.</summary>
        private static HttpListener Serve(string version, out string address)
        {
            // HttpListener prefixes must end with a slash, so the address is kept without one and
            // the slash is added here.
            address = "http://127.0.0.1:" + FreePort() + "/upd";
            var listener = new HttpListener();
            listener.Prefixes.Add(address + "/");
            listener.Start();
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context = listener.GetContext();
                    // A request whose path ends in /setup.cmd gets "update". Any other request
                    // gets the description.
                    byte[] body = Encoding.UTF8.GetBytes(context.Request.Url.AbsolutePath.EndsWith("/setup.cmd") ? "update" : Description(version));
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            });
            return listener;
        }

        [Theory]
        [InlineData("1.2", true)]
        [InlineData("1.1", false)]
        public void NeedsUpdateOnlyForNewerServerVersion(string serverVersion, bool need)
        {
            string address;
            using (Serve(serverVersion, out address))
            {
                ApplicationDescription current, server;
                Assert.True(UpdateHelper.LoadDescriptions(AppFolder("1.1.0.0"), address, out current, out server));
                Assert.Equal(new Version(1, 1, 0, 0), current.Version);
                Assert.Equal(need, UpdateHelper.NeedUpdate(current, server));
                // DownloadUpdate returns the path of a file holding the served setup.cmd body.
                Assert.Equal("update", File.ReadAllText(UpdateHelper.DownloadUpdate(address + "/", server)));
            }
        }

        [Fact]
        public void FalseWhenEitherDescriptionCannotBeHad()
        {
            ApplicationDescription current, server;
            // Nothing listens on the fresh port, so the server side fails. The local "1.0" is
            // still loaded and read as 1.0.0.0.
            Assert.False(UpdateHelper.LoadDescriptions(AppFolder("1.0"), "http://127.0.0.1:" + FreePort(), out current, out server));
            Assert.Equal(new Version(1, 0, 0, 0), current.Version);
            string address;
            using (Serve("1.2", out address))
                Assert.False(UpdateHelper.LoadDescriptions(AppFolder(null), address, out current, out server));
        }
    }
}
