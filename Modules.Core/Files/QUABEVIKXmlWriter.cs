using System.Collections;
using System.Data;
using Modules.Core;

namespace QUABEVIK
{
    /// <summary>
    /// Writes a .quabevik file: a DataSet XML file with its schema holding the chosen tables, the
    /// columnInfo rows of their columns and, as an extended property, the device's display name.
    /// </summary>
    public static class QUABEVIKXmlWriter
    {
        /// <summary>Extended property of the file's data set that names the device.</summary>
        public const string DeviceProperty = "device";

        public static void WriteToXml(string file, string deviceDisplayName, DataSet dataSet, IEnumerable checkedTables)
        {
            var result = new DataSet("quabevik");
            result.ExtendedProperties[DeviceProperty] = deviceDisplayName;
            DataTable columnInfo = dataSet.Tables[Definition.ColumnInfo].Clone();
            result.Tables.Add(columnInfo);
            foreach (object name in checkedTables)
            {
                result.Tables.Add(dataSet.Tables[name.ToString()].Copy());
                foreach (DataRow row in dataSet.Tables[Definition.ColumnInfo].Select("name LIKE '" + name + "_*'"))
                    columnInfo.ImportRow(row);
            }
            result.WriteXml(file, XmlWriteMode.WriteSchema);
        }
    }
}
