using System;
using System.IO;
using System.Xml.Linq;

namespace ApplicationUpdate
{
    /// <summary>
    /// The plainest description of a program: its version and the file the update consists of
    /// (the installer fetched from the update server's address). Read from ApplicationDescription.xml:
    /// <c>&lt;ApplicationDescription&gt;&lt;Version&gt;1.0.0.0&lt;/Version&gt;&lt;UpdateFile&gt;setup.exe&lt;/UpdateFile&gt;&lt;/ApplicationDescription&gt;</c>.
    /// </summary>
    public class ApplicationDescription
    {
        /// <summary>The description's file name, beside the exe and at the update server's address.</summary>
        public const string FileName = "ApplicationDescription.xml";

        /// <summary>The version; parts left out count as 0, so 1.1 equals 1.1.0.0.</summary>
        public Version Version { get; private set; }

        /// <summary>The file name of the update, relative to the update server's address.</summary>
        public string UpdateFile { get; private set; }

        internal static ApplicationDescription Load(Stream stream)
        {
            XElement root = XDocument.Load(stream).Root;
            Version version = Version.Parse((string)root.Element("Version"));
            return new ApplicationDescription
            {
                Version = new Version(version.Major, version.Minor, Math.Max(version.Build, 0), Math.Max(version.Revision, 0)),
                UpdateFile = (string)root.Element("UpdateFile")
            };
        }
    }
}
