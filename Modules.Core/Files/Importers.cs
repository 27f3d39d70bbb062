using System;
using System.Collections.Generic;
using System.Data;
using QUABEVIK;

namespace Importers
{
    /// <summary>
    /// Reads a data file into tables shaped like a client's, for File &gt; Read and File &gt; Import.
    /// </summary>
    public interface IDataImporter
    {
        /// <summary>Display name of the device the file came from, or null when the file does not tell.</summary>
        string Name { get; }

        /// <summary>The tables read by <see cref="ImportFile"/>.</summary>
        DataSet DataSet { get; }

        void ImportFile(string file);
    }

    /// <summary>
    /// Reads a .quabevik file written by <see cref="QUABEVIKXmlWriter"/>.
    /// </summary>
    public class QUABEVIKXmlReader : IDataImporter
    {
        public string Name { get; private set; }

        public DataSet DataSet { get; private set; }

        public void ImportFile(string file)
        {
            var dataSet = new DataSet();
            dataSet.ReadXml(file, XmlReadMode.ReadSchema);
            Name = Convert.ToString(dataSet.ExtendedProperties[QUABEVIKXmlWriter.DeviceProperty]);
            DataSet = dataSet;
        }

        /// <summary>
        /// Adds the reader under its entry of the open file dialog's filter ("description|pattern").
        /// </summary>
        public static void AddToDictionary(Dictionary<string, IDataImporter> importers)
        {
            importers["Pliki QUABEVIK (*.quabevik)|*.quabevik"] = new QUABEVIKXmlReader();
        }
    }

    public static class DataImporterFactory
    {
        /// <summary>
        /// Every importer the program has, keyed by its file dialog filter entry.
        /// </summary>
        public static Dictionary<string, IDataImporter> GetImporterList()
        {
            var importers = new Dictionary<string, IDataImporter>();
            QUABEVIKXmlReader.AddToDictionary(importers);
            return importers;
        }
    }
}
