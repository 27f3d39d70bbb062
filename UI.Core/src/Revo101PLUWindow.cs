/*
 * Builds the PLU editing window from three tab definitions over PLUcodes, prepared once in the
 * static constructor. The instance constructor hands them to CreateContent, which creates a
 * TabbedControl. When the table info sets a unique column, CreateContent wraps it in a
 * MultiUniqueControl with a name checker and a barcode checker.
 */
using Communication.Core;
using Modules.Core;
using System;
using System.Data;
using System.Windows;

namespace QUABEVIK
{
    /// <summary>
    /// Logika tła Okna głównego podprogramu wprowadzania asortymentu towarów w PLU
    /// </summary>
    public class Revo101PLUWindow : MenuWindow
    {
        /// <summary>
        /// Shared by all instances. The static constructor sets it and then replaces it with the
        /// array returned by UpdateColumnNames before any instance exists.
        /// </summary>
        private static readonly TabDefinition[] Def;

        /// <summary>
        /// This is called from the constructor, so an override runs before any derived constructor
        /// body and must not rely on fields that body sets.
        /// </summary>
        protected virtual FrameworkElement CreateContent(POSClient client, string tableName, TabDefinition[] definitions)
        {
            TabbedControl inner = new TabbedControl(client, client.dataSet, definitions);
            string uniqueColumn = DataSetHelper.GetTableInfo(client.dataSet, tableName, "uniqueColumn", string.Empty);

            if (!string.IsNullOrEmpty(uniqueColumn))
            {
                // Here the info value is used as one column name and is not split on commas.
                string nameFieldName = DataSetHelper.GetColumnName(tableName, uniqueColumn);
                string idFieldName = DataSetHelper.GetColumnName(tableName, "id_unique");
                string barcodeFieldName = DataSetHelper.GetColumnName(tableName, "KodKreskowy");

                NameUniqueChecker nameChecker = new NameUniqueChecker(client.dataSet.Tables[tableName], nameFieldName);
                // The barcode checker receives the main table's barcode and id fields, plus PLUEAN
                // as its single detail table with its KodKreskowy and PLU_id columns.
                MasterDetailUniqueChecker<string, string> barcodeChecker = new MasterDetailUniqueChecker<string, string>(client.dataSet.Tables[tableName], barcodeFieldName, new Func<string,string>((string a) => { return a.ToString(); }), idFieldName, new DataTable[] { client.dataSet.Tables["PLUEAN"] }, new string[] { DataSetHelper.GetColumnName("PLUEAN", "KodKreskowy") }, new string[] { DataSetHelper.GetColumnName("PLUEAN", "PLU_id") });

                // The arrays are parallel: index 0 checks the name and index 1 the barcode, both
                // on the same table, each paired with the id field.
                return new MultiUniqueControl(client, inner, new DataTable[] { client.dataSet.Tables[tableName], client.dataSet.Tables[tableName] }, new string[] { nameFieldName, barcodeFieldName },
                    new IUniqueChecker[] { nameChecker, barcodeChecker }, new string[][] { new string[] { idFieldName, nameFieldName }, new string[] { idFieldName, barcodeFieldName } });
            }
            else
                return inner;
        }

        public Revo101PLUWindow(POSClient client, DeviceVersion deviceVersion, string tableName, Window owner)
            : base(client, deviceVersion, tableName, owner)
        {
            InnerContent = CreateContent(client, tableName, Def);
        }

        static Revo101PLUWindow()
        {
            // The tabs show PLUcodes rows whose typ is 0, 1 or 3. The first two add a detail tab
            // joined from id_unique to PLU_id in PLUEAN or PLUZestaw, and the third has none.
            Def = new TabDefinition[] 
            { 
            new TabDefinition
                {
                    Name = "Kody PLU",
                    TableName = "PLUcodes",
                    TypeFieldName = "typ",
                    TypeFieldValue = "0",
                    IncludedFields = new string[] { "id_unique", "name", "KodKreskowy", "minMagazyn", "ptu", "price", "packNr", "jmNr", "constPrice", "rabat", "groupNR", "rabat_flaga", "plu_formatIlosci", "notatnik"},
                    DependentTab = new DependentTable
                        { Name = "Kody dodatkowe", masterField = "id_unique", detailField = "PLU_id", detailTable = "PLUEAN", IncludedFields = new string[] { "KodKreskowy" }}
                },
            new TabDefinition
                {
                    Name = "Zestawy",
                    TableName = "PLUcodes",
                    TypeFieldName = "typ",
                    TypeFieldValue = "1",
                    IncludedFields = new string[] { "id_unique", "name", "KodKreskowy", "minMagazyn", "rabat", "groupNR", "rabat_flaga", "notatnik"},
                    DependentTab = new DependentTable
                        { Name = "Zawartość zestawu", masterField = "id_unique", detailField = "PLU_id", detailTable = "PLUZestaw", IncludedFields = new string[] { "numer", "ilosc", "cena" }}
                },
            new TabDefinition
                {
                    Name = "Wielopaki",
                    TableName = "PLUcodes",
                    TypeFieldName = "typ",
                    TypeFieldValue = "3",
                    IncludedFields = new string[] { "id_unique", "name", "KodKreskowy", "minMagazyn", "ptu", "PLUNr", "wielopakIlosc", "price", "packNr", "jmNr", "constPrice", "rabat", "groupNR", "rabat_flaga", "notatnik"},
                    DependentTab = null
                }
            };

            // This runs last so the field names above pass through UpdateColumnNames before any
            // instance constructor reads Def.
            Def = TabDefinition.UpdateColumnNames(Def);
        }
    }
}
