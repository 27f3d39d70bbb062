/*
 * Builds a form for editing one record of a DataTable. Each time the control loads, it sorts the
 * table's columns into buckets by their "sideGroup" setting and wraps each named bucket in a
 * GroupBox. Each column becomes a label plus a bound value control inside a one-row Grid, and a
 * column marked "isSameRow" is appended to the previous row instead. Per-column settings (visible,
 * isDisabled, skipCols, display name) are read from the client's DataSet. The DataContext is set
 * to the table's DefaultView only after every row is built. CreateValueItem is virtual, so
 * subclasses can change how one value control is made while keeping this layout.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using System.Data;

using System.Windows.Data;
using Modules.Core;
using UI.Core;


namespace QUABEVIK
{
    public partial class OneItemListControl : UserControl
    {

        /// <summary>
        /// Source of the DataSet whose table and settings drive the whole form; it is used again on
        /// every Loaded.
        /// </summary>
        protected POSClient client;

        /// <summary>
        /// Name of the table shown; it is used both to find the table and to look up its table and
        /// column settings.
        /// </summary>
        protected string tabName;

        /// <summary>
        /// Taken from the table's "readOnly" setting at construction, false if absent; when true,
        /// value controls made by the base CreateValueItem are disabled.
        /// </summary>
        protected bool readOnly;







        /// <summary>
        /// Width in pixels of every value column, 175 unless changed; it is read while grids are
        /// built, so a change only shows on the next build of the form.
        /// </summary>
        public int DefaultColumnLength
        {
            get { return defaultColumnLength; }
            set
            {
                defaultColumnLength = value;

            }
        }

        private HorizontalAlignment comboBoxAlignment;

        /// <summary>
        /// Alignment given to combo box and check box value controls, while other value controls
        /// stretch; the field starts at Left, the enum's zero value.
        /// </summary>
        public HorizontalAlignment ComboBoxAlignment
        {
            get { return comboBoxAlignment; }
            set
            {
                comboBoxAlignment = value;

            }
        }


        /// <summary>
        /// Only stores its inputs and reads the read-only flag; the table named by tableName must
        /// be in client.dataSet by the time the control loads, because no UI exists before then.
        /// </summary>
        public OneItemListControl(POSClient client, string tableName)
        {
            InitializeComponent();
            this.client = client;
            this.tabName = tableName;
            readOnly = DataSetHelper.GetTableInfo<bool>(client.dataSet, tableName, "readOnly", false);
        }


        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The form is built on Loaded, not in the constructor, so it is rebuilt each time the
            // control is loaded again, on an emptied panel.
            wrapPanel.Children.Clear();
            CreateForm(client, client.dataSet.Tables[tabName]);
        }


        


        /// <summary>
        /// Margin of every value control: 5 pixels on the left, 10 on the right, none above or
        /// below.
        /// </summary>
        protected static readonly Thickness DefaultRightMargin = new Thickness(5, 0, 10, 0);


        protected void SetDefaultValues(UIElement element, bool enabled)
        {

            SetDefaultValues(element, enabled, HorizontalAlignment.Stretch);

        }


        /// <summary>
        /// Centres the element vertically, applies the given horizontal alignment and sets
        /// IsEnabled; it is used for both labels and value controls.
        /// </summary>
        protected void SetDefaultValues(UIElement element, bool enabled, HorizontalAlignment horizontalAlignment)
        {
            element.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            element.SetValue(FrameworkElement.HorizontalAlignmentProperty, horizontalAlignment);
            element.IsEnabled = enabled;
        }




        /// <summary>
        /// Puts the label in row 0 at the second-to-last column, just left of the value column that
        /// follows. Example: a fresh two-column grid puts it in column 0; after a three-column
        /// extension (five columns) it goes into column 3, and the 5-pixel spacer stays empty in
        /// column 2. Math.Max keeps grids with fewer than two columns at column 0.
        /// </summary>
        private TextBlock AddValueLabel(Grid grid, string displayName)
        {
            TextBlock label = GUIHelper.CreateTextBlock(displayName,
                0,
                Math.Max(0, grid.ColumnDefinitions.Count - 2), new Thickness(0, 0, 5, 0), grid);
            label.TextWrapping = TextWrapping.WrapWithOverflow;
            label.TextAlignment = System.Windows.TextAlignment.Right;
            SetDefaultValues(label, true, HorizontalAlignment.Right);

            return label;
        }

        private Grid CreateOneRowGrid(params GridLength[] columns)
        {
            Grid grid = new Grid();
            grid.HorizontalAlignment = HorizontalAlignment.Stretch;
            grid.RowDefinitions.Add(new RowDefinition());
            for (int i = 0; i < columns.Length; i++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = columns[i] });
            }
            return grid;
        }

        /// <summary>
        /// Extends the given grid in place and returns that same grid, so a row can grow to the
        /// right.
        /// </summary>
        private Grid AddColumnsToGrid(Grid grid, params GridLength[] columns)
        {
            for (int i = 0; i < columns.Length; i++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = columns[i] });
            }
            return grid;
        }


        private int defaultColumnLength = 175;

        /// <summary>
        /// Works in two passes. The first keeps each group's columns in sorted order. The second
        /// lays the groups out in dictionary key order, one row at a time.
        /// </summary>
        private void CreateForm(POSClient client, System.Data.DataTable table)
        {
            System.Collections.Generic.Dictionary<string, List<string>> groups = new Dictionary<string, List<string>>();
            foreach (string sortedColumnName in DataSetHelper.GetSortedColumnNames(client.dataSet, table.TableName))
            {
                System.Data.DataColumn column = table.Columns[sortedColumnName];
                // Columns without a sideGroup fall into the "" bucket, which goes straight into
                // wrapPanel without a GroupBox.
                string group = (string)DataSetHelper.GetColumnInfo(client.dataSet, table.TableName, column.ColumnName, "sideGroup", "");

                if (!groups.ContainsKey(group))
                {
                    groups[group] = new List<string>();
                }
                groups[group].Add(column.ColumnName);


            }
            foreach (string group in groups.Keys)
            {
                

                // Rows of a named group go into a vertical WrapPanel inside its GroupBox, so they
                // stack top to bottom.
                WrapPanel parentPanel = wrapPanel;
                if (group != "")
                {
                    GroupBox groupBox = new GroupBox();
                    groupBox.Margin = new Thickness(6, 0, 6, 6);
                    groupBox.Header = group;
                    groupBox.HorizontalAlignment = HorizontalAlignment.Stretch;
                    wrapPanel.Children.Add(groupBox);
                    parentPanel = new WrapPanel();
                    groupBox.Content = parentPanel;
                    parentPanel.Orientation = System.Windows.Controls.Orientation.Vertical;

                }
                
                // Reset for every group, so isSameRow never joins a column to a row belonging to
                // another group.
                Grid lastGrid = null;

                foreach (string columnName in groups[group])
                {
                    Type dataTypeOfColumn = table.Columns[columnName].DataType;
                    bool isSameRow = (bool)DataSetHelper.GetColumnInfo(client.dataSet, table.TableName, columnName, "isSameRow", false);
                    bool isDisabled = (bool)DataSetHelper.GetColumnInfo(client.dataSet, table.TableName, columnName, "isDisabled", false);
                    int skipCols = (int)DataSetHelper.GetColumnInfo(client.dataSet, table.TableName, columnName, "skipCols", 0);
                    bool visible = (bool)DataSetHelper.GetColumnInfo(client.dataSet, table.TableName, columnName, "visible", true);

                    Grid addingToGrid;
                    // A new row starts for a hidden column, for a column without isSameRow, and
                    // for the group's first column. Otherwise the column is added to lastGrid as a
                    // 5-pixel spacer, an 80-pixel label column and a value column.
                    if (!visible || !isSameRow || lastGrid == null)
                    {
                        addingToGrid = CreateOneRowGrid(new GridLength(110), new GridLength(DefaultColumnLength));
                        // Only visible rows become lastGrid, so later isSameRow columns never land
                        // in a hidden row; hidden rows are still added, collapsed, with their
                        // bound control.
                        if (visible)
                        {
                            // isDisabled on the column that starts a row disables the whole grid,
                            // including columns appended later through isSameRow.
                            addingToGrid.IsEnabled = !isDisabled;
                            addingToGrid.Margin = new Thickness(6, 0, 6, 6);
                            lastGrid = addingToGrid;
                        }
                        else
                        {
                            addingToGrid.Visibility = System.Windows.Visibility.Collapsed;
                        }
                        parentPanel.Children.Add(addingToGrid);
                    }
                    else
                    {
                        addingToGrid = AddColumnsToGrid(lastGrid, new GridLength(5), new GridLength(80), new GridLength(DefaultColumnLength));
                    }
                    // Adds skipCols empty spacer/label/value triples. The label and value then go
                    // into the last triple, leaving the earlier slots blank. Example: on a fresh
                    // row with skipCols 1, columns 0 and 1 stay empty and the field sits in
                    // columns 3 and 4.
                    if (skipCols > 0)
                    {
                        for (int i = 0; i < skipCols; i++)
                        {
                            AddColumnsToGrid(addingToGrid, new GridLength(5), new GridLength(80), new GridLength(DefaultColumnLength));
                        }
                        // Children[Count-2] is the child just before the last one; for a row
                        // started here, that is the row above it.
                        if (parentPanel.Children.Count > 1 && parentPanel.Children[parentPanel.Children.Count - 2] is Grid)
                        {
                            Grid previousGrid = parentPanel.Children[parentPanel.Children.Count - 2] as Grid;
                            // Copies widths from the previous sibling grid over the range just
                            // added, so the skipped slots match the row above. Example: with
                            // skipCols 1 on a fresh row there are 2+3=5 columns; j runs from
                            // max(0, 5-3-3)=0 up to min(2, prev-1). A GroupBox as the previous
                            // child leaves the widths as they are.
                            for (
                                int j = Math.Max(0, addingToGrid.ColumnDefinitions.Count - (skipCols * 3) - 3);
                                j < Math.Min(addingToGrid.ColumnDefinitions.Count - 3, previousGrid.ColumnDefinitions.Count - 1); j++)
                            {
                                addingToGrid.ColumnDefinitions[j].Width = previousGrid.ColumnDefinitions[j].Width;
                            }

                        }
                    }

                    string displayName = columnName;
                    // The first columnInfo row whose name matches supplies the label text; single
                    // quotes are doubled so the filter expression stays valid, and with no match
                    // the raw column name is shown.
                    DataRow[] foundRows = client.dataSet.Tables["columnInfo"].Select("name LIKE '" + displayName.Replace("'", "''") + "'");
                    if (foundRows.Length != 0)
                    {
                        displayName = foundRows[0]["displayName"].ToString();
                    }

                    AddValueLabel(addingToGrid, displayName);
                    CreateValueItem(client, table, columnName, dataTypeOfColumn, isDisabled, addingToGrid);

                }
            }
            // Set last, so every binding created above resolves against the table's DefaultView.
            this.DataContext = client.dataSet.Tables[tabName].DefaultView;
        }

        /// <summary>
        /// Gets a bound control from GUIHelper, enabled only if the column is not disabled and the
        /// table is not read-only. The control goes into the grid's last column, whose width is
        /// then adjusted by type: bool columns drop the DefaultColumnLength width.
        /// </summary>
        protected virtual void CreateValueItem(POSClient client, DataTable table, string columnName, Type columnType, bool isDisabled, Grid grid)
        {
            Binding binding = GUIHelper.CreateBinding(client, table.TableName, columnName, columnName);
            FrameworkElement element = GUIHelper.CreateControl(client, table, columnType, binding, columnName, !isDisabled && !readOnly, DefaultRightMargin);

            if (element is System.Windows.Controls.ComboBox || element is System.Windows.Controls.CheckBox)
            {
                SetDefaultValues(element, !isDisabled && !readOnly, ComboBoxAlignment);
            }
            else
                SetDefaultValues(element, !isDisabled && !readOnly, HorizontalAlignment.Stretch);


            GUIHelper.AddToGrid(element, 0, grid.ColumnDefinitions.Count - 1, grid);
            if (columnType.Equals(typeof(bool)))
            {
                grid.ColumnDefinitions[grid.ColumnDefinitions.Count - 1].Width = new GridLength();
                return;
            }
            // Int columns shown as plain controls and every double column get a 100-pixel value
            // column; int columns shown as a ComboBox or DatePicker keep DefaultColumnLength.
            if (((columnType.Equals(typeof(int)) && !(element is System.Windows.Controls.ComboBox) && !(element is DatePicker)) || columnType.Equals(typeof(double))))

            {
                grid.ColumnDefinitions[grid.ColumnDefinitions.Count - 1].Width = new GridLength(100);
                return;
            }


        }

       




    }
}
