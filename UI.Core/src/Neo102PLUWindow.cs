/*
 * Sets up the PLU editing window: a static constructor builds three tab definitions that all read
 * the PLUcodes table, each filtered by a different value of its typ column, and CreateContent
 * turns them into a tabbed editor. When the table info names a unique column, the tabbed editor is
 * wrapped in a MultiUniqueControl that checks names and barcodes for duplicates, and the result
 * becomes the window's InnerContent.
 */
using Modules.Core;
using Communication.Core;

namespace QUABEVIK
{
    public class Neo102PLUWindow : MenuWindow
    {
        /// <summary>
        /// Shared by every instance and filled once by the static constructor.
        /// </summary>
        private static readonly TabDefinition[] Def;

        static Neo102PLUWindow()
        {
            // Tabs appear in array order, and each is a filtered view of the same PLUcodes rows.
            TabDefinition[] definitions = new TabDefinition[3];
            
            // Covers rows with typ 0; their extra barcodes live in PLUEAN rows whose PLU_id
            // matches the master id_unique.
            definitions[0] = new TabDefinition
            {
                Name = "Kody PLU",
                TableName = "PLUcodes",
                TypeFieldName = "typ",
                TypeFieldValue = "0",
                IncludedFields = new string[] { "id_unique", "name", "KodKreskowy", "minMagazyn", "ptu", "price", "packNr", "jmNr", "constPrice", "rabat", "groupNR", "rabat_flaga", "plu_formatIlosci", "notatnik" },
                DependentTab = new DependentTable
                    {
                        Name = "Kody dodatkowe",
                        masterField = "id_unique",
                        detailField = "PLU_id",
                        detailTable = "PLUEAN",
                        IncludedFields = new string[] { "KodKreskowy" }
                    }
            };
            
            // Covers rows with typ 1; their contents come from PLUZestaw, linked the same way
            // through PLU_id.
            definitions[1] = new TabDefinition
            {
                Name = "Zestawy",
                TableName = "PLUcodes",
                TypeFieldName = "typ",
                TypeFieldValue = "1",
                IncludedFields = new string[] { "id_unique", "name", "KodKreskowy", "minMagazyn", "rabat", "groupNR", "rabat_flaga", "notatnik" },
                DependentTab = new DependentTable
                    {
                        Name = "Zawartość zestawu",
                        masterField = "id_unique",
                        detailField = "PLU_id",
                        detailTable = "PLUZestaw",
                        IncludedFields = new string[] { "numer", "ilosc", "cena" }
                    }
            };
            // Covers rows with typ 2, which get no detail grid.
            definitions[2] = new TabDefinition
            {
                Name = "ePLU",
                TableName = "PLUcodes",
                TypeFieldName = "typ",
                TypeFieldValue = "2",
                IncludedFields = new string[] { "id_unique", "name", "KodKreskowy", "minMagazyn", "ptu", "jmNr", "ePLUNr", "rabat", "groupNR", "rabat_flaga", "notatnik" },
                DependentTab = null
            };
            
            // Def holds whatever UpdateColumnNames returns.
            Def = TabDefinition.UpdateColumnNames(definitions);
        }

        protected virtual System.Windows.FrameworkElement CreateContent(POSClient client, string tableName, TabDefinition[] definitions)
        {
            TabbedControl tabbedContent = new TabbedControl(client, client.dataSet, definitions);
            // With no uniqueColumn entry, the default empty string skips all checks and the bare
            // tabbed control is returned.
            string unique = DataSetHelper.GetTableInfo<string>(client.dataSet, tableName, "uniqueColumn", string.Empty);

            if (!string.IsNullOrEmpty(unique))
            {
                // Column names are resolved through DataSetHelper rather than used as written.
                string mainFieldName = DataSetHelper.GetColumnName(tableName, unique);
                string primaryKeyName = DataSetHelper.GetColumnName(tableName, "id_unique");
                string barcodeFieldName = DataSetHelper.GetColumnName(tableName, "KodKreskowy");

                NameUniqueChecker nameChecker = new NameUniqueChecker(client.dataSet.Tables[tableName], mainFieldName);
                // A barcode counts as taken if it appears in the master barcode column or in
                // PLUEAN's KodKreskowy; PLU_id ties each PLUEAN row to its owner's id_unique, and
                // values are compared in their string form.
                MasterDetailUniqueChecker<string, string> barcodeChecker = new MasterDetailUniqueChecker<string,string>(
                        client.dataSet.Tables[tableName], barcodeFieldName, delegate(string x) { return x.ToString(); },
                        primaryKeyName, new System.Data.DataTable[] { client.dataSet.Tables["PLUEAN"] },
                        new string[] { DataSetHelper.GetColumnName("PLUEAN", "KodKreskowy") },
                        new string[] { DataSetHelper.GetColumnName("PLUEAN", "PLU_id") });

                // The arrays are parallel: index 0 covers the unique name column and index 1 the
                // barcode column, both on the same table, each paired with the key and field
                // columns listed at the same index.
                return new MultiUniqueControl(client, tabbedContent,
                    new System.Data.DataTable[] { client.dataSet.Tables[tableName], client.dataSet.Tables[tableName] },
                    new string[] { mainFieldName, barcodeFieldName },
                    new IUniqueChecker[] { nameChecker, barcodeChecker },
                    new string[][] {
                        new string[] { primaryKeyName, mainFieldName },
                        new string[] { primaryKeyName, barcodeFieldName }
                    }
                );
            }

            return tabbedContent;
        }
        public Neo102PLUWindow(POSClient client, DeviceVersion deviceVersion, string tableName, System.Windows.Window owner)
            : base(client, deviceVersion, tableName, owner)
        {
            // CreateContent is virtual and runs here, after the base constructor, so an override
            // sees the static Def, but the body of any derived constructor has not run yet.
            InnerContent = CreateContent(client, tableName, Def);
        }

    }
}
