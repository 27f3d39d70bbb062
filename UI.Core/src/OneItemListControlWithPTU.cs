/*
 * Shows each double column as a 90-pixel editable combo box, left-aligned and offering entries
 * that GUIHelper.PopulateDictionary builds from fixed display and value strings. Every other
 * column type goes through the base CreateValueItem. The combo's Text is bound to the column, so
 * typed text goes through the binding as well.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Modules.Core;
using System.Data;

namespace QUABEVIK
{
    public class OneItemListControlWithPTU : OneItemListControl
    {
        public OneItemListControlWithPTU(POSClient client, string tableName) : base(client, tableName) { }

        /// <summary>
        /// Unlike the base method, this path leaves the value column's width as set by the layout,
        /// and only readOnly decides IsEnabled. A column that starts a disabled row is still
        /// disabled through its grid.
        /// </summary>
        protected override void  CreateValueItem(POSClient client, DataTable table, string columnName, Type columnType, bool isDisabled, Grid grid)
        {

            if (columnType != typeof(double))
            {
                base.CreateValueItem(client, table, columnName, columnType, isDisabled, grid);
                return;
            }


            string displayValProps = "ZW,--";
            string valuesProps = "101,100";

            Binding binding = GUIHelper.CreateBinding(client, table.TableName, columnName, columnName);
            Dictionary<string, string> dictionary = GUIHelper.PopulateDictionary(displayValProps, valuesProps);


            ComboBox combo = GUIHelper.CreateComboBox(null, dictionary, "Key", "Value", DefaultRightMargin);

            // Text search is off, so typed text is not replaced by automatic selection of a
            // matching entry.
            combo.IsTextSearchEnabled = false;
            combo.SetBinding(ComboBox.TextProperty, binding);

            combo.Width = 90;
            combo.IsEditable = true;

            SetDefaultValues(combo, !readOnly, HorizontalAlignment.Left);


            GUIHelper.AddToGrid(combo, 0, grid.ColumnDefinitions.Count - 1, grid);


        }
    }
}
