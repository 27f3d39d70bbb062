/*
 * Builds a form with one editable combo box per column of the table, stacked in stackPanel. Each
 * combo offers display/value pairs from that column's columnInfo row, or a built-in default pair.
 * Everything happens on Loaded: two header texts get a prefix from the table's own columnInfo
 * entry, then one two-column grid per column is added. The DataContext is set to the table's
 * DefaultView at the end, so the bindings resolve.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Modules.Core;
using System.Collections.Generic;
using System.Data;

namespace QUABEVIK
{
    /// <summary>
    /// Interaction logic for PTUControl.xaml
    /// </summary>
    public partial class PTUControl : UserControl
    {

        private POSClient client;


        private string tabName;
        /// <summary>
        /// Taken from the table's "readOnly" setting, false if absent; when true every combo box is
        /// disabled.
        /// </summary>
        private bool readOnly;

        private static readonly Thickness DefaultRightMargin = new Thickness(5, 0, 10, 0);








        public PTUControl(POSClient client, string tableName)
        {
            InitializeComponent();
            this.client = client;
            this.tabName = tableName;
            readOnly = DataSetHelper.GetTableInfo<bool>(client.dataSet, tableName, "readOnly", false);
        }


        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            
            // The table itself is looked up by name in columnInfo, and only a row with a non-empty
            // displayVal is used to prefix the two texts.
            DataRow[] nameRows = client.dataSet.Tables["columnInfo"].Select("name LIKE '" + tabName.Replace("'", "''") + "' AND " +
                   "displayVal" + " <> ''");
            if (nameRows.Length != 0)
            {


                // Entry 0 labels "released" and the last entry labels "inactive", as in the
                // default list "ZW,--".
                string[] displayVal = nameRows[0]["displayVal"].ToString().Split(',');
                // The prefix goes before whatever text the block already holds.
                txtReleased.Text = displayVal[0] + txtReleased.Text;
                txtInactive.Text = displayVal[displayVal.Length - 1] + txtInactive.Text;
            }
            else
            {
                // Without such a row, the fallback uses the first and last entries of the default
                // list that AddComboBox uses.
                txtReleased.Text = "ZW" + txtReleased.Text;
                txtInactive.Text = "--" + txtInactive.Text;
            }

            CreateForm(client.dataSet.Tables[tabName]);
        }



        /// <summary>
        /// Unlike the grouped form, this shows every column in the table's own column order, with
        /// no sorting, grouping or visibility settings.
        /// </summary>
        private void CreateForm(DataTable table)
        {
            for (int i = 0; i < table.Columns.Count; ++i)
            {
                string name = table.Columns[i].ColumnName;

                string displayName = name;

                DataRow[] foundRows = client.dataSet.Tables["columnInfo"].Select("name LIKE '" + displayName.Replace("'", "''") + "'");
                if (foundRows.Length != 0)
                {
                    displayName = foundRows[0]["displayName"].ToString();
                }



                Grid grid = new Grid();


                grid.ColumnDefinitions.Add(new ColumnDefinition());
                grid.ColumnDefinitions.Add(new ColumnDefinition());

                grid.Margin = new Thickness(5, 5, 5, 5);

                grid.SetValue(Grid.ColumnProperty, 0);
                stackPanel.Children.Add(grid);



                AddValueLabel(grid, displayName);
                Binding binding = CreateBinding(name);

                // Passes foundRows, so the combo's entries come from the same columnInfo row that
                // named the label.
                AddComboBox(grid, binding, foundRows, readOnly);


            }
            this.DataContext = client.dataSet.Tables[tabName].DefaultView;
        }



        /// <summary>
        /// Uses GUIHelper's two-argument overload, which passes no table name.
        /// </summary>
        private Binding CreateBinding(string columnName)
        {

            return GUIHelper.CreateBinding(client, columnName, columnName);
        }

        /// <summary>
        /// Custom entries replace the default strings only when the row has both displayVal and
        /// values non-empty; otherwise both defaults are kept together.
        /// </summary>
        private ComboBox AddComboBox(Grid grid, Binding binding, DataRow[] names, bool readOnly)
        {

            string displayValProps = "ZW,--";
            string valuesProps = "101,100";


            if (names.Length != 0 && !string.IsNullOrEmpty(names[0]["displayVal"].ToString()) && !string.IsNullOrEmpty(names[0]["values"].ToString()))
            {
                displayValProps = names[0]["displayVal"].ToString();
                valuesProps = names[0]["values"].ToString();
            }

            Dictionary<string, string> dictionary = GUIHelper.PopulateDictionary(displayValProps, valuesProps);


            ComboBox combo = GUIHelper.CreateComboBox(null, dictionary, "Key", "Value", 0, 1, DefaultRightMargin, grid);

            combo.IsTextSearchEnabled = false;
            combo.SetBinding(ComboBox.TextProperty, binding);

            combo.Width = 90;
            combo.IsEditable = true;


            // The readOnly parameter hides the field of the same name; the value passed in decides
            // whether the combo is enabled.
            SetDefaultValues(combo, !readOnly, HorizontalAlignment.Left);



            return combo;

        }



        /// <summary>
        /// The label always takes column 0 of row 0, right-aligned next to the combo box.
        /// </summary>
        private TextBlock AddValueLabel(Grid grid, string displayName)
        {
            TextBlock label = GUIHelper.CreateTextBlock(displayName, 0, 0, new Thickness(0, 0, 5, 0), grid);
            label.TextAlignment = System.Windows.TextAlignment.Right;
            SetDefaultValues(label, true, HorizontalAlignment.Right);

            return label;
        }


        private void SetDefaultValues(UIElement element, bool enabled, HorizontalAlignment horizontalAlignment)
        {
            element.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            element.SetValue(FrameworkElement.HorizontalAlignmentProperty, horizontalAlignment);
            element.IsEnabled = enabled;
        }


    }
}
