using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace Modules.Core
{
    /// <summary>
    /// Loads a driver's definition: the DataSet XML files (each with the schema of its device
    /// tables) embedded as "Definitions.&lt;class name&gt;.xml" in the assemblies of the class
    /// and its base classes. Besides the device tables a definition fills the description
    /// tables below, whose schema is common to all.
    /// </summary>
    internal static class Definition
    {
        public const string TablesInfo = "tablesInfo";
        public const string ColumnInfo = "columnInfo";
        public const string Orders = "orders";
        public const string Errors = "errors";

        private static readonly string[] DescriptionTables = { TablesInfo, ColumnInfo, Orders, Errors };

        public static bool IsDescription(string tableName)
        {
            return Array.IndexOf(DescriptionTables, tableName) >= 0;
        }

        /// <summary>
        /// An empty data set holding the description tables.
        /// </summary>
        public static DataSet Create()
        {
            var ds = new DataSet("definition");
            DataTable t = ds.Tables.Add(TablesInfo);
            AddColumns(t, typeof(string), "name", "button", "windowType", "menu");
            AddColumn(t, "order", typeof(int), 0);
            AddColumns(t, typeof(bool), false, "readOnly", "canAddRows", "canSend", "canReadAll", "canReadRange",
                "canDelete", "canTextExport", "canCSVExport", "canPDFExport", "notInFiscal");
            AddColumns(t, typeof(string), "availableIn", "notAvailableIn", "uniqueColumn");
            AddColumn(t, "sideGroupWidth", typeof(int), null);
            AddColumns(t, typeof(string), "sendButtonCaption", "readButtonCaption", "executeButtonCaption",
                "onSend", "onRead", "onDelete");

            t = ds.Tables.Add(ColumnInfo);
            AddColumns(t, typeof(string), "name", "displayName");
            AddColumn(t, "length", typeof(int), null);
            AddColumn(t, "order", typeof(int), 0);
            AddColumn(t, "visible", typeof(bool), true);
            AddColumns(t, typeof(bool), false, "isDisabled", "isSameRow", "onSide", "main");
            AddColumn(t, "skipCols", typeof(int), 0);
            AddColumns(t, typeof(string), "sideGroup", "displayVal", "values", "tooltip", "dependsOn", "dependVal",
                "groupName", "displayImg");

            t = ds.Tables.Add(Orders);
            AddColumns(t, typeof(string), "name", "send", "read", "delete");

            t = ds.Tables.Add(Errors);
            AddColumn(t, "code", typeof(int), null);
            AddColumn(t, "message", typeof(string), null);
            return ds;
        }

        private static void AddColumns(DataTable table, Type type, params string[] names)
        {
            AddColumns(table, type, null, names);
        }

        private static void AddColumns(DataTable table, Type type, object defaultValue, params string[] names)
        {
            foreach (string name in names)
                AddColumn(table, name, type, defaultValue);
        }

        private static void AddColumn(DataTable table, string name, Type type, object defaultValue)
        {
            DataColumn column = table.Columns.Add(name, type);
            if (defaultValue != null)
                column.DefaultValue = defaultValue;
        }

        /// <summary>
        /// Loads the definitions along the chain of <paramref name="clientType"/>, from its first
        /// base class below POSClient to the class itself. Tables that a base class defines and
        /// <paramref name="dontInherit"/> names are left out; the class's own are all taken, and a
        /// later definition of a table replaces an earlier one.
        /// </summary>
        public static DataSet Load(Type clientType, ICollection<string> dontInherit)
        {
            var chain = new List<Type>();
            for (Type t = clientType; t != null && t != typeof(POSClient); t = t.BaseType)
                chain.Insert(0, t);

            DataSet result = Create();
            foreach (Type type in chain)
            {
                DataSet definition = Read(type);
                if (definition != null)
                    Merge(result, definition, type == clientType ? new List<string>() : dontInherit);
            }
            FillDefaults(result);
            result.AcceptChanges();
            return result;
        }

        private static DataSet Read(Type type)
        {
            using (Stream stream = type.Assembly.GetManifestResourceStream("Definitions." + type.Name + ".xml"))
            {
                if (stream == null)
                    return null;
                DataSet ds = Create();
                ds.ReadXml(stream, XmlReadMode.ReadSchema);
                return ds;
            }
        }

        private static void Merge(DataSet target, DataSet definition, ICollection<string> skip)
        {
            foreach (DataTable table in definition.Tables)
            {
                if (IsDescription(table.TableName) || skip.Contains(table.TableName))
                    continue;
                if (target.Tables.Contains(table.TableName))
                {
                    target.Tables.Remove(table.TableName);
                    foreach (DataRow row in target.Tables[ColumnInfo].Select("name LIKE '" + table.TableName + "_*'"))
                        row.Delete();
                }
                target.Tables.Add(table.Copy());
            }
            MergeRows(target.Tables[TablesInfo], definition.Tables[TablesInfo], "name", name => skip.Contains(name));
            MergeRows(target.Tables[ColumnInfo], definition.Tables[ColumnInfo], "name",
                name => name.IndexOf('_') > 0 && skip.Contains(name.Substring(0, name.IndexOf('_'))));
            MergeRows(target.Tables[Orders], definition.Tables[Orders], "name", name => skip.Contains(name));
            // A family's error list replaces the one it inherits.
            if (definition.Tables[Errors].Rows.Count > 0)
                target.Tables[Errors].Clear();
            MergeRows(target.Tables[Errors], definition.Tables[Errors], "code", name => false);
            target.AcceptChanges();
        }

        /// <summary>
        /// Copies the rows of <paramref name="source"/> into <paramref name="target"/>, replacing
        /// the rows with the same key.
        /// </summary>
        private static void MergeRows(DataTable target, DataTable source, string key, Func<string, bool> skip)
        {
            foreach (DataRow row in source.Rows)
            {
                string value = row[key].ToString();
                if (skip(value))
                    continue;
                foreach (DataRow old in target.Select(key + " = '" + value.Replace("'", "''") + "'"))
                    old.Delete();
                target.ImportRow(row);
            }
        }

        /// <summary>
        /// Cells left out in the XML take their column's default value.
        /// </summary>
        private static void FillDefaults(DataSet ds)
        {
            foreach (DataTable table in ds.Tables)
                foreach (DataColumn column in table.Columns)
                    if (column.DefaultValue != DBNull.Value)
                        foreach (DataRow row in table.Rows)
                            if (row.RowState != DataRowState.Deleted && row.IsNull(column))
                                row[column] = column.DefaultValue;
        }
    }
}
