using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using log4net;

namespace ApplicationUpdate
{
    /// <summary>
    /// Reads the installed and the update server's descriptions and fetches the update.
    /// </summary>
    public static class UpdateHelper
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

        /// <summary>
        /// Reads the description in <paramref name="appFolder"/> and the one at
        /// <c>&lt;updateServer&gt;/ApplicationDescription.xml</c>. Returns false (and logs why) when either
        /// cannot be had; <paramref name="current"/> is still set when only the server's failed.
        /// </summary>
        public static bool LoadDescriptions(string appFolder, string updateServer, out ApplicationDescription current, out ApplicationDescription server)
        {
            current = null;
            server = null;
            try
            {
                using (Stream stream = File.OpenRead(Path.Combine(appFolder, ApplicationDescription.FileName)))
                    current = ApplicationDescription.Load(stream);
                using (Stream stream = Http.GetStreamAsync(GetAddress(updateServer, ApplicationDescription.FileName)).GetAwaiter().GetResult())
                    server = ApplicationDescription.Load(stream);
                return true;
            }
            catch (Exception ex)
            {
                Log.Warn("Update descriptions cannot be loaded", ex);
                return false;
            }
        }

        /// <summary>True only when the server's version is newer than the installed one.</summary>
        public static bool NeedUpdate(ApplicationDescription current, ApplicationDescription server)
        {
            return server.Version > current.Version;
        }

        /// <summary>
        /// Fetches the server's <see cref="ApplicationDescription.UpdateFile"/> into a new temporary folder
        /// and returns the file's path. Throws when it cannot be fetched.
        /// </summary>
        public static string DownloadUpdate(string updateServer, ApplicationDescription server)
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, Path.GetFileName(server.UpdateFile));
            File.WriteAllBytes(file, Http.GetByteArrayAsync(GetAddress(updateServer, server.UpdateFile)).GetAwaiter().GetResult());
            return file;
        }

        private static string GetAddress(string updateServer, string file)
        {
            return updateServer.TrimEnd('/') + "/" + file;
        }
    }
}
