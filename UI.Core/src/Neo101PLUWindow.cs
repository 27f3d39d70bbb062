/*
 * Shows a window for one PLU table whose content is a two-tab control built from static
 * definitions. One tab covers plain PLU codes (typ "0") with extra barcodes kept in "PLUEAN". The
 * other covers sets (typ "1") with their contents in "PLUZestaw". The static constructor builds
 * the definitions once through `TabDefinition.UpdateColumnNames`. Each instance then calls
 * `CreateContent`, which adds name and barcode uniqueness checks around the tabs when the table's
 * info names a unique column.
 */
using System.Windows;
using Communication.Core;
using Modules.Core;

namespace QUABEVIK
{
    /// <summary>
    /// Windows with content adjusted to <c>Neo101</c> device.
    /// </summary>
    public class Neo101PLUWindow : MenuWindow
    {
        /// <summary>
        /// Definition of all tables
        /// </summary>
        private static readonly TabDefinition[] Def;

        /// <summary>
        /// Makes content of Window
        /// </summary>
        protected virtual FrameworkElement CreateContent(POSClient client, string tableName, TabDefinition[] definitions)
        {
            // The tabs are always built; they are returned as they are unless uniqueness checks
            // apply.
            var tabControl = new TabbedControl(client, client.dataSet, definitions);
            // An empty or missing "uniqueColumn" entry skips the uniqueness wrapping entirely.
            string uniqueColumn = DataSetHelper.GetTableInfo(client.dataSet, tableName, "uniqueColumn", string.Empty);
            if (!string.IsNullOrEmpty(uniqueColumn))
            {
                string nameColumn = DataSetHelper.GetColumnName(tableName, uniqueColumn);
                string idUniqueColumn = DataSetHelper.GetColumnName(tableName, "id_unique");
                string codeColumn = DataSetHelper.GetColumnName(tableName, "KodKreskowy");
                // Names are checked for uniqueness within the main table alone.
                var nameChecker = new NameUniqueChecker(client.dataSet.Tables[tableName], nameColumn);
                // Barcodes are checked in the main table's code column keyed by its unique id, and
                // also in "PLUEAN" rows linked back through "PLU_id".
                var barcodeChecker = new MasterDetailUniqueChecker<string, string>(
                    client.dataSet.Tables[tableName], codeColumn, (val) => val.ToString(),
                    idUniqueColumn, new[] { client.dataSet.Tables["PLUEAN"] }, new[] { DataSetHelper.GetColumnName("PLUEAN", "KodKreskowy") },
                    new[] { DataSetHelper.GetColumnName("PLUEAN", "PLU_id") });

                // The arrays run in parallel: index 0 pairs the table, name column, name checker
                // and key columns; index 1 does the same for barcodes. The same table appears
                // twice for that reason.
                return new MultiUniqueControl(client, tabControl, new[] { client.dataSet.Tables[tableName], client.dataSet.Tables[tableName] },
                                                             new[] {nameColumn, codeColumn }, new IUniqueChecker[] { nameChecker, barcodeChecker },
                                                             new[] { new[] {idUniqueColumn, nameColumn }, new[] { idUniqueColumn, codeColumn } }
                    );
            }
            return tabControl;
        }

        /// <summary>
        /// Standard constructor.
        /// </summary>
        public Neo101PLUWindow(POSClient client, DeviceVersion deviceVersion, string tableName, Window owner)
            : base(client, deviceVersion, tableName, owner)
        {
            // `CreateContent` is virtual, so an override in a further derived class runs here
            // before that class's own constructor body.
            InnerContent = CreateContent(client, tableName, Def);
        }

        static Neo101PLUWindow()
        {
            // Both definitions read "PLUcodes" and are told apart only by the value of "typ".
            var plu1 = new TabDefinition()
                           {
                               Name = "Kody PLU",
                               TableName = "PLUcodes",
                               TypeFieldName = "typ",
                               TypeFieldValue = "0",
                               IncludedFields = new[]
                                                    {
                                                        "id_unique", "name", "KodKreskowy", "minMagazyn", "ptu",
                                                        "price", "packNr", "jmNr", "constPrice", "rabat", "groupNR",
                                                        "rabat_flaga", "plu_formatIlosci"
                                                    },
                               DependentTab = new DependentTable()
                                                  {
                                                      Name = "Kody dodatkowe",
                                                      masterField = "id_unique",
                                                      detailField = "PLU_id",
                                                      detailTable = "PLUEAN",
                                                      IncludedFields = new[] {"KodKreskowy"}
                                                  }
                           };

            var plu2 = new TabDefinition()
            {
                Name = "Zestawy",
                TableName = "PLUcodes",
                TypeFieldName = "typ",
                TypeFieldValue = "1",
                IncludedFields = new[] { "id_unique", "name", "KodKreskowy", "minMagazyn", "rabat", "groupNR", "rabat_flaga" },
                DependentTab =
                new DependentTable
                {
                    Name = "Zawartość zestawu",
                    masterField = "id_unique",
                    detailField = "PLU_id",
                    detailTable = "PLUZestaw",
                    IncludedFields = new[] { "numer", "ilosc", "cena" }
                }
            };
            var all = new[]
                          {
                              plu1,
                              plu2
                          };
            // `Def` holds what `UpdateColumnNames` returns for both definitions, not the raw
            // definitions built above.
            Def = TabDefinition.UpdateColumnNames(all);
        }
    }
}
