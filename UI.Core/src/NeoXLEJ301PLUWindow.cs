/*
 * A PLU-code editing window that splits the PLUcodes table into three tabs by the typ field and
 * attaches detail tables to two of them. The constructor hands the static definitions to
 * CreateContent. When the table's info names a unique column, CreateContent wraps the tabbed
 * editor in a MultiUniqueControl that checks that column and the KodKreskowy column. The barcode
 * checker is also given the PLUEAN detail table. Without that entry, the plain tabbed editor
 * becomes the InnerContent.
 */
using System;
using System.Data;
using System.Windows;

using Modules.Core;

namespace QUABEVIK
{
    public class NeoXLEJ301PLUWindow : MenuWindow
    {
        /// <summary>
        /// All three tabs read the same PLUcodes table and differ only by typ: "0" for Kody PLU,
        /// "1" for Zestawy, "3" for Wielopaki. A row's typ therefore decides which tab shows it,
        /// and rows with any other typ appear in none.
        /// </summary>
        private static readonly TabDefinition[] Def = TabDefinition.UpdateColumnNames(
            new TabDefinition[]
            {
                new TabDefinition
                { 
                    // The detail tables, PLUEAN here and PLUZestaw for Zestawy, are joined to the
                    // master row through PLU_id matching the master's id_unique.
                    Name = "Kody PLU",
                    TableName = "PLUcodes",
                    TypeFieldName = "typ",
                    TypeFieldValue = "0",
                    IncludedFields = new String[]{ "id_unique","name","KodKreskowy","minMagazyn","ptu","price","packNr","jmNr","constPrice","rabat","groupNR","rabat_flaga","plu_formatIlosci","notatnik" },
                    DependentTab = new DependentTable
                    {
                        Name = "Kody dodatkowe",
                        masterField = "id_unique",
                        detailField = "PLU_id",
                        detailTable = "PLUEAN",
                        IncludedFields = new string[]{ "KodKreskowy", "priceActive", "price" },
                    }
                },
                new TabDefinition
                { 
                    Name = "Zestawy",
                    TableName = "PLUcodes",
                    TypeFieldName = "typ",
                    TypeFieldValue = "1",
                    IncludedFields = new String[]{ "id_unique","name","KodKreskowy","minMagazyn","rabat","groupNR","rabat_flaga","notatnik" },
                    DependentTab = new DependentTable
                    {
                        Name = "Zawartość zestawu",
                        masterField = "id_unique",
                        detailField = "PLU_id",
                        detailTable = "PLUZestaw",
                        IncludedFields = new string[]{ "numer", "ilosc", "cena" },
                    }
                },
                new TabDefinition
                { 
                    Name = "Wielopaki",
                    TableName = "PLUcodes",
                    TypeFieldName = "typ",
                    TypeFieldValue = "3",
                    IncludedFields = new String[]{ "id_unique","name","KodKreskowy","minMagazyn","ptu","PLUNr","wielopakIlosc","price","packNr","jmNr","constPrice","rabat","groupNR","rabat_flaga","notatnik" },
                    DependentTab = null
                }
            });

        protected virtual FrameworkElement CreateContent(POSClient client, string tableName, TabDefinition[] definitions)
        {
            var tabbedControl = new TabbedControl(client, client.dataSet, definitions);
            // Reads the "uniqueColumn" entry of the table's info. The String.Empty default means
            // that without it no uniqueness checks are set up.
            var uniqueColumnName = DataSetHelper.GetTableInfo(client.dataSet, tableName, "uniqueColumn", String.Empty);

            if (!String.IsNullOrEmpty(uniqueColumnName))
            {
                var uniqueColumn = DataSetHelper.GetColumnName(tableName, uniqueColumnName);
                var uniqueColumnId = DataSetHelper.GetColumnName(tableName, "id_unique");
                var uniqueColumnIdEAN = DataSetHelper.GetColumnName(tableName, "KodKreskowy");

                var nameUniqueChecker = new NameUniqueChecker(client.dataSet.Tables[tableName], uniqueColumn);
                // After the main table, column and selector, the checker receives the master id
                // column and three arrays with one entry each. The arrays name the PLUEAN detail
                // table, its barcode column and its column holding the master id.
                var eanUniqueChecker = new MasterDetailUniqueChecker<string, string>(client.dataSet.Tables[tableName], uniqueColumnIdEAN, a => a.ToString(),
                    uniqueColumnId, new DataTable[] { client.dataSet.Tables["PLUEAN"] }, new string[] { DataSetHelper.GetColumnName("PLUEAN", "KodKreskowy") }, new string[] { DataSetHelper.GetColumnName("PLUEAN", "PLU_id") });

                // The arrays line up by position. Entry 0 pairs the named unique column with
                // id_unique, and entry 1 pairs KodKreskowy with id_unique. The same table is
                // passed twice because both checks run on it.
                return new MultiUniqueControl(
                    client, tabbedControl,
                    new[] { client.dataSet.Tables[tableName], client.dataSet.Tables[tableName] },
                    new[] { uniqueColumn, uniqueColumnIdEAN },
                    new IUniqueChecker[] { nameUniqueChecker, eanUniqueChecker },
                    new[] { new[] { uniqueColumnId, uniqueColumn }, new[] { uniqueColumnId, uniqueColumnIdEAN } });
            }

            return tabbedControl;
        }

        public NeoXLEJ301PLUWindow(POSClient client, Communication.Core.DeviceVersion deviceVersion, string tableName, Window owner)
            : base(client, deviceVersion, tableName, owner)
        {
            this.InnerContent = CreateContent(client, tableName, Def);
        }
    }
}
