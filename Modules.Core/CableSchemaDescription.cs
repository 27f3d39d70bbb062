using System;
using System.IO;

namespace Modules.Core
{
    /// <summary>
    /// A cable the device needs: the tab label, its description and the schema picture.
    /// </summary>
    public class CableSchemaDescription
    {
        public string Label { get; set; }
        public string Description { get; set; }
        /// <summary>The picture's bytes, or null when the cable has none.</summary>
        public byte[] Image { get; set; }

        /// <summary>
        /// Reads the picture embedded under <paramref name="resource"/> in the assembly of
        /// <paramref name="type"/>.
        /// </summary>
        public static CableSchemaDescription GetSchema(Type type, string resource, string label, string description)
        {
            using (Stream stream = type.Assembly.GetManifestResourceStream(resource))
            {
                if (stream == null)
                    throw new FileNotFoundException("Brak schematu kabla " + resource, resource);
                var image = new MemoryStream();
                stream.CopyTo(image);
                return new CableSchemaDescription { Label = label, Description = description, Image = image.ToArray() };
            }
        }
    }
}
