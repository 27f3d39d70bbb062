/*
 * A PLU-code editing window. A static single-tab definition selects rows of the PLUcodes table
 * whose typ field is "0", and the constructor passes it to CreateContent, whose result becomes the
 * window's InnerContent. When the table's info names a unique column, the tabbed editor is wrapped
 * in a MultiUniqueControl that checks both that column and the KodKreskowy column; otherwise the
 * tabbed editor is used as is.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Communication.Core;
using Modules.Core;

namespace QUABEVIK
{
    public class Bingo302PLUWindow : MenuWindow
    {
        /// <summary>
        /// Only one tab is defined, and it has no dependent detail table.
        /// </summary>
        private static readonly TabDefinition[] Def = TabDefinition.UpdateColumnNames(
            new TabDefinition[]
            {
                new TabDefinition
                { 
                    Name = "Kody PLU",
                    TableName = "PLUcodes",
                    TypeFieldName = "typ",
                    TypeFieldValue = "0",
                    IncludedFields = new String[]{ "id_unique","name","KodKreskowy","ptu","price","packNr","jmNr","constPrice","rabat","groupNR","rabat_flaga","plu_formatIlosci" },
                    DependentTab = null
                }
            });

        protected virtual FrameworkElement CreateContent(POSClient client, string tableName, TabDefinition[] definitions)
        {
            var tabbedControl = new TabbedControl(client, client.dataSet, definitions);
            // Reads the "uniqueColumn" entry of the table's info. With the String.Empty default, a
            // table lacking this entry gets no uniqueness wrapping.
            var uniqueColumnName = DataSetHelper.GetTableInfo(client.dataSet, tableName, "uniqueColumn", String.Empty);

            if (!String.IsNullOrEmpty(uniqueColumnName))
            {
                var uniqueColumn = DataSetHelper.GetColumnName(tableName, uniqueColumnName);
                var uniqueColumnId = DataSetHelper.GetColumnName(tableName, "id_unique");
                var uniqueColumnIdEAN = DataSetHelper.GetColumnName(tableName, "KodKreskowy");

                var nameUniqueChecker = new NameUniqueChecker(client.dataSet.Tables[tableName], uniqueColumn);
                // The barcode checker gets only the main table, its barcode column and a
                // value-to-string selector; no detail tables are passed to it.
                var eanUniqueChecker = new MasterDetailUniqueChecker<string, string>(client.dataSet.Tables[tableName], uniqueColumnIdEAN, a => a.ToString());

                // The table, column, checker and column-pair arrays line up by position. Index 0
                // is the check on the named unique column and index 1 the barcode check, each
                // paired with id_unique.
                return new MultiUniqueControl(
                    client, tabbedControl,
                    new[] { client.dataSet.Tables[tableName], client.dataSet.Tables[tableName] },
                    new[] { uniqueColumn, uniqueColumnIdEAN },
                    new IUniqueChecker[] { nameUniqueChecker, eanUniqueChecker },
                    new[] { new[] { uniqueColumnId, uniqueColumn }, new[] { uniqueColumnId, uniqueColumnIdEAN } });
            }

            return tabbedControl;
        }

        public Bingo302PLUWindow(POSClient client, DeviceVersion deviceVersion, string tableName, Window owner)
            : base(client, deviceVersion, tableName, owner)
        {
            this.InnerContent = CreateContent(client, tableName, Def);
        }
    }
}
