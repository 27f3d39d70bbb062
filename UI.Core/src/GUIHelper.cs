using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Communication.Core;
using Modules.Core;
using QUABEVIK.CustomControls;

namespace QUABEVIK
{
    /// <summary>
    /// Message boxes, and the editors and grid columns the windows build from a table's columnInfo.
    /// </summary>
    public static class GUIHelper
    {
        #region Messages

        public static void ShowFailureInfo(Window owner, string message)
        {
            MessageBox.Show(owner, message, "Błąd", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static MessageBoxResult ShowFailureInfoWithYesNoButtons(Window owner, string message)
        {
            return MessageBox.Show(owner, message, "Błąd", MessageBoxButton.YesNo, MessageBoxImage.Error);
        }

        /// <summary>
        /// Shows the result's message when the exchange failed; nothing on success.
        /// </summary>
        public static void ShowMessageOnFailure(Window owner, CommResult result)
        {
            if (!result.IsSuccess)
                ShowFailureInfo(owner, string.IsNullOrEmpty(result.Message) ? "Operacja zakończona niepowodzeniem." : result.Message);
        }

        /// <summary>
        /// Shows the table's message for the action (tablesInfo onSend, onRead or onDelete) when
        /// the exchange succeeded.
        /// </summary>
        public static void ShowMessageOnSuccess(Window owner, CommResult result, DataSet dataSet, string tableName, string messageField)
        {
            if (result.IsSuccess)
                ShowSuccessInfo(owner, dataSet, tableName, messageField);
        }

        /// <summary>
        /// Shows the table's message for an action that succeeded, when the table has one.
        /// </summary>
        public static void ShowSuccessInfo(Window owner, DataSet dataSet, string tableName, string messageField)
        {
            string message = DataSetHelper.GetTableInfo(dataSet, tableName, messageField, string.Empty);
            if (!string.IsNullOrEmpty(message))
                MessageBox.Show(owner, message, "Informacja", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// The version of the running program (the exe).
        /// </summary>
        public static string GetProgramVersion()
        {
            return (Assembly.GetEntryAssembly() ?? typeof(GUIHelper).Assembly).GetName().Version.ToString();
        }

        #endregion

        #region Bindings

        /// <summary>
        /// A binding to a column of the table the column name starts with ("&lt;table&gt;_...").
        /// </summary>
        public static Binding CreateBinding(POSClient client, string columnName, string path)
        {
            return CreateBinding(client, columnName.Substring(0, Math.Max(0, columnName.IndexOf('_'))), columnName, path);
        }

        /// <summary>
        /// A binding to a column of a row (a DataRowView by the column name, or by "[column]"),
        /// converting in the current culture and checking the column's rules from columnInfo.
        /// </summary>
        public static Binding CreateBinding(POSClient client, string tableName, string columnName, string path)
        {
            var binding = new Binding(path) { ConverterCulture = CultureInfo.CurrentCulture, ValidatesOnExceptions = true };
            DataTable table = client.dataSet.Tables[tableName];
            if (table != null && table.Columns.Contains(columnName))
                binding.ValidationRules.Add(new ColumnValueRule(table.Columns[columnName]));
            return binding;
        }

        /// <summary>
        /// The column's rules from columnInfo on an edited value.
        /// </summary>
        private class ColumnValueRule : ValidationRule
        {
            public readonly DataColumn Column;

            public ColumnValueRule(DataColumn column)
            {
                Column = column;
            }

            public override ValidationResult Validate(object value, CultureInfo cultureInfo)
            {
                string error = DataSetHelper.GetValueError(Column, value);
                return error == null ? ValidationResult.ValidResult : new ValidationResult(false, error);
            }
        }

        private static object Info(DataSet dataSet, string columnName, string field, object defaultValue)
        {
            return DataSetHelper.GetColumnInfo(dataSet.Tables["columnInfo"], columnName, field, defaultValue);
        }

        #endregion

        #region Editors

        public static void AddToGrid(UIElement element, int row, int column, Grid grid)
        {
            Grid.SetRow(element, row);
            Grid.SetColumn(element, column);
            grid.Children.Add(element);
        }

        public static TextBlock CreateTextBlock(string text, int row, int column, Thickness margin, Grid grid)
        {
            var textBlock = new TextBlock { Text = text, Margin = margin };
            AddToGrid(textBlock, row, column, grid);
            return textBlock;
        }

        public static CheckBox CreateCheckBox(Binding binding, int row, int column, Thickness margin, Grid grid)
        {
            CheckBox checkBox = CreateCheckBox(binding, margin);
            AddToGrid(checkBox, row, column, grid);
            return checkBox;
        }

        private static CheckBox CreateCheckBox(Binding binding, Thickness margin)
        {
            var checkBox = new CheckBox { Margin = margin };
            checkBox.SetBinding(ToggleButton.IsCheckedProperty, binding);
            return checkBox;
        }

        /// <summary>
        /// A combo box of the dictionary's pairs; the binding, when given, takes the selected value.
        /// </summary>
        public static ComboBox CreateComboBox(Binding binding, Dictionary<string, string> items, string displayMemberPath, string selectedValuePath, Thickness margin)
        {
            var comboBox = new ComboBox { ItemsSource = items, DisplayMemberPath = displayMemberPath, SelectedValuePath = selectedValuePath, Margin = margin };
            if (binding != null)
                comboBox.SetBinding(Selector.SelectedValueProperty, binding);
            return comboBox;
        }

        public static ComboBox CreateComboBox(Binding binding, Dictionary<string, string> items, string displayMemberPath, string selectedValuePath, int row, int column, Thickness margin, Grid grid)
        {
            ComboBox comboBox = CreateComboBox(binding, items, displayMemberPath, selectedValuePath, margin);
            AddToGrid(comboBox, row, column, grid);
            return comboBox;
        }

        /// <summary>
        /// A text box whose text is at most the bound column's columnInfo length, numbers aligned
        /// right, with the tooltip when there is one.
        /// </summary>
        public static TextBox CreateTextBox(Type type, Binding binding, Thickness margin, string toolTip)
        {
            ColumnValueRule rule = binding.ValidationRules.OfType<ColumnValueRule>().FirstOrDefault();
            var textBox = new TextBox { Margin = margin };
            if (rule != null)
                textBox.MaxLength = (int)Info(rule.Column.Table.DataSet, rule.Column.ColumnName, "length", 0);
            TypeCode code = Type.GetTypeCode(type);
            if (code >= TypeCode.SByte && code <= TypeCode.Decimal)
                textBox.TextAlignment = TextAlignment.Right;
            if (!string.IsNullOrEmpty(toolTip))
                textBox.ToolTip = toolTip;
            textBox.SetBinding(TextBox.TextProperty, binding);
            return textBox;
        }

        public static TextBox CreateTextBox(Type type, Binding binding, int row, int column, Thickness margin, Grid grid, string toolTip)
        {
            TextBox textBox = CreateTextBox(type, binding, margin, toolTip);
            AddToGrid(textBox, row, column, grid);
            return textBox;
        }

        /// <summary>
        /// The editor of a column: a combo box when columnInfo lists displayVal (with values), a
        /// DatePicker for dates, a check box for flags and a text box otherwise.
        /// </summary>
        public static FrameworkElement CreateControl(POSClient client, DataTable table, Type type, Binding binding, string columnName, bool enabled, Thickness margin)
        {
            DataSet dataSet = client.dataSet;
            string displayVal = (string)Info(dataSet, columnName, "displayVal", string.Empty);
            FrameworkElement element;
            if (displayVal.Length > 0)
            {
                element = CreateComboBox(binding, PopulateDictionary(displayVal, (string)Info(dataSet, columnName, "values", string.Empty)), "Key", "Value", margin);
            }
            else if (type == typeof(DateTime))
            {
                element = new DatePicker { Margin = margin };
                element.SetBinding(DatePicker.SelectedDateProperty, binding);
            }
            else if (type == typeof(bool))
            {
                element = CreateCheckBox(binding, margin);
            }
            else
            {
                element = CreateTextBox(type, binding, margin, (string)Info(dataSet, columnName, "tooltip", null));
            }
            element.IsEnabled = enabled;
            return element;
        }

        /// <summary>
        /// Pairs the comma-separated display texts with the values at the same places (with the
        /// texts themselves when there are no values).
        /// </summary>
        public static Dictionary<string, string> PopulateDictionary(string displayVals, string values)
        {
            string[] names = displayVals.Split(',');
            string[] vals = string.IsNullOrEmpty(values) ? names : values.Split(',');
            var result = new Dictionary<string, string>();
            for (int i = 0; i < Math.Min(names.Length, vals.Length); i++)
                result[names[i]] = vals[i];
            return result;
        }

        #endregion

        #region Grids

        /// <summary>
        /// Sets a grid up for the table by its tablesInfo; the callers add the columns. Rows are
        /// added and deleted only in a table that takes new rows and is not read-only.
        /// </summary>
        public static void SetDataGridProperties(DataGrid grid, DataSet dataSet, string tableName)
        {
            bool readOnly = DataSetHelper.GetTableInfo(dataSet, tableName, "readOnly", false);
            bool canAddRows = !readOnly && DataSetHelper.GetTableInfo(dataSet, tableName, "canAddRows", false);
            grid.AutoGenerateColumns = false;
            grid.IsReadOnly = readOnly;
            grid.CanUserAddRows = canAddRows;
            grid.CanUserDeleteRows = canAddRows;
            grid.SelectionMode = DataGridSelectionMode.Extended;
            grid.SelectionUnit = DataGridSelectionUnit.FullRow;
        }

        /// <summary>
        /// Adds a column of the same kind as CreateControl's editor, headed by the header and sorted
        /// by the column name; hidden when columnInfo visible is false, read-only when isDisabled.
        /// </summary>
        public static DataGridColumn CreateColumn(POSClient client, Type type, string header, Binding binding, string columnName, DataGrid grid)
        {
            DataSet dataSet = client.dataSet;
            string displayVal = (string)Info(dataSet, columnName, "displayVal", string.Empty);
            DataGridColumn column;
            if (displayVal.Length > 0)
            {
                column = new DataGridComboBoxColumn
                {
                    ItemsSource = PopulateDictionary(displayVal, (string)Info(dataSet, columnName, "values", string.Empty)),
                    DisplayMemberPath = "Key",
                    SelectedValuePath = "Value",
                    SelectedValueBinding = binding
                };
            }
            else if (type == typeof(DateTime))
            {
                column = new DataGridDateColumn { Binding = binding };
            }
            else if (type == typeof(bool))
            {
                column = new DataGridCheckBoxColumn { Binding = binding };
            }
            else
            {
                var style = new Style(typeof(TextBox), DataGridTextColumn.DefaultEditingElementStyle);
                style.Setters.Add(new Setter(TextBox.MaxLengthProperty, Info(dataSet, columnName, "length", 0)));
                column = new DataGridTextColumn { Binding = binding, EditingElementStyle = style };
            }
            column.Header = header;
            column.SortMemberPath = columnName;
            column.IsReadOnly = (bool)Info(dataSet, columnName, "isDisabled", false);
            if (!(bool)Info(dataSet, columnName, "visible", true))
                column.Visibility = Visibility.Collapsed;
            grid.Columns.Add(column);
            return column;
        }

        /// <summary>
        /// Adds a column for each of the table's columns named, bound by the column names.
        /// </summary>
        public static void GenerateColumns(POSClient client, DataTable table, DataGrid grid, string[] columns)
        {
            GenerateColumns(client, table, grid, columns, columns);
        }

        /// <summary>
        /// Adds a column for each of the table's columns named, bound by the path at the same place.
        /// </summary>
        public static void GenerateColumns(POSClient client, DataTable table, DataGrid grid, string[] columns, string[] paths)
        {
            for (int i = 0; i < columns.Length; i++)
            {
                CreateColumn(client, table.Columns[columns[i]].DataType,
                    DataSetHelper.GetColumnHeader(client.dataSet, table.TableName, columns[i]),
                    CreateBinding(client, table.TableName, columns[i], paths[i]), columns[i], grid);
            }
        }

        /// <summary>
        /// Unselects the first <paramref name="count"/> selected rows, in selection order.
        /// </summary>
        public static void DeselectRows(DataGrid grid, int count)
        {
            foreach (DataRowView row in grid.SelectedItems.OfType<DataRowView>().Take(count).ToList())
                grid.SelectedItems.Remove(row);
        }

        /// <summary>
        /// Selects the grid's item of the row and scrolls to it; false when the grid does not list it.
        /// </summary>
        public static bool ScrollToRow(DataGrid grid, DataRow row)
        {
            DataRowView item = grid.Items.OfType<DataRowView>().FirstOrDefault(view => view.Row == row);
            if (item == null)
                return false;
            grid.SelectedItem = item;
            grid.ScrollIntoView(item);
            return true;
        }

        #endregion
    }
}
