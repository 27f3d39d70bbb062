/*
 * Shows a whole table in a data grid and moves columns marked onSide in the columnInfo table out
 * of the grid into an editing panel beside it. The panel's DataContext is bound to the grid's
 * SelectedItem, so its editors show and change the selected row, and the panel is enabled only
 * when exactly one existing row is selected. Side fields without a group each get a labelled row.
 * Fields that share a sideGroup become text boxes in a GroupBox, laid out two per row below the
 * ungrouped fields. A copy command writes the current cell's value into the other selected rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using QUABEVIK.CustomControls;
using Modules.Core;
using UI.Core;
using System.ComponentModel;

namespace QUABEVIK
{
    /// <summary>
    /// Interaction logic for GridViewControl.xaml
    /// </summary>
    public partial class GridViewControl : UserControl, IUniqueEnabled, ISelectionEnabled
    {
        /// <summary>
        /// Number of text boxes per row inside each group box; it is also the column span of each
        /// group box in sideGrid, which has two columns.
        /// </summary>
        protected const int COLUMNS_IN_GROUP = 2;

        /// <summary>
        /// Built in code rather than XAML and filled by InitializeMainGrid; it is placed into
        /// GridData only when the table has side columns.
        /// </summary>
        Grid sideGrid;
        POSClient client;
        string tabName;

        public static RoutedUICommand CopyCell { get; private set; }

        public GridViewControl(POSClient client, string tableName)
        {
            InitializeComponent();

            this.client = client;
            // tabName must be set before InitializeControl, because InitializeMainGrid reads the
            // field.
            this.tabName = tableName;
            this.sideGrid = new Grid();
            // Stays disabled until dataGrid_SelectionChanged sees a single real row.
            this.sideGrid.IsEnabled = false;
            InitializeControl(client, client.dataSet);
        }
        static GridViewControl()
        {
            // Shared by all instances of this control, with this type as the owner.
            CopyCell = new RoutedUICommand("Kopiuj do innych wierszy", "CopyCells", typeof(GridViewControl));
        }

        private void InitializeControl(POSClient client, DataSet dataSet)
        {

            InitializeMainGrid(client, dataSet);

        }

        #region Main Grid

        private void InitializeMainGrid(POSClient client, DataSet dataSet)
        {
            GUIHelper.SetDataGridProperties(masterGrid, dataSet, tabName);
            DataTable dataTable = dataSet.Tables[tabName];

            // Binds by element name to masterGrid's SelectedItem. The same binding is reused for
            // each group's inner grid, so every side editor follows the selected row.
            Binding b = new Binding("SelectedItem");
            b.ElementName = "masterGrid";

            sideGrid.SetBinding(FrameworkElement.DataContextProperty, b);
            sideGrid.Margin = new Thickness(4, 4, 4, 4);

            ColumnDefinition gridLengthCol1 = new ColumnDefinition();
            // A default GridLength is Auto, so the label column sizes to its widest label and the
            // editor column takes the rest.
            gridLengthCol1.Width = new GridLength();
            sideGrid.ColumnDefinitions.Add(gridLengthCol1);
            sideGrid.ColumnDefinitions.Add(new ColumnDefinition());

            // The side panel is added only if columnInfo has an onSide row whose name matches the
            // pattern built from the table name. Its width comes from the table info value
            // sideGroupWidth, or 200 when that value is unset, and GridData gets a star column for
            // the grid and a fixed column for the panel.
            if (client.dataSet.Tables["columnInfo"].Select("name like '" + tabName + "_%' AND onSide= 'True'").Length != 0)
            {
                int newWidth = DataSetHelper.GetTableInfo(dataSet, tabName, "sideGroupWidth", 200);
                GridData.ColumnDefinitions.Add(new ColumnDefinition());
                ColumnDefinition gridLengthCol2 = new ColumnDefinition();
                gridLengthCol2.Width = new GridLength(newWidth);
                GridData.ColumnDefinitions.Add(gridLengthCol2);
                sideGrid.SetValue(Grid.ColumnProperty, 1);
                GridData.Children.Add(sideGrid);
            }


            // Next free row in sideGrid. Ungrouped fields use it first and the group boxes
            // continue from it, so the groups always sit below the ungrouped fields.
            int sideCounter = 0;

            // Maps each group name to an ArrayList of that group's text boxes, kept in column sort
            // order.
            Hashtable sideGroups = new Hashtable(10);

            foreach (string name in DataSetHelper.GetSortedColumnNames(client.dataSet, dataTable.TableName))
            {
                DataColumn column = dataTable.Columns[name];

                string columnDisplayName = column.ColumnName;
                // Looks up columnInfo by the bare column name; the display name falls back to the
                // column name when no row matches.
                DataRow[] infos = client.dataSet.Tables["columnInfo"].Select("name = '" + column.ColumnName + "'");
                if (infos.Length > 0)
                {
                    columnDisplayName = infos[0]["displayName"].ToString();
                }
                string toolTip = DataSetHelper.GetColumnInfo(client.dataSet, dataTable.TableName, name, "tooltip", null) as String;
                Binding binding = GUIHelper.CreateBinding(client, dataTable.TableName, column.ColumnName, column.ColumnName);

                // onSide must be the boxed Boolean true; DBNull or any other value leaves the
                // column in the main grid.
                if (infos.Length > 0 && infos[0]["onSide"].Equals(true))
                {
                    // An empty sideGroup marks a standalone field: it gets a 25-pixel row with a
                    // right-aligned label in column 0 and the editor in column 1.
                    if (infos[0]["sideGroup"].ToString() == "")
                    {
                        RowDefinition sideRow = new RowDefinition();
                        sideRow.Height = new GridLength(25);
                        sideGrid.RowDefinitions.Add(sideRow);
                        TextBlock tempTextBlock = GUIHelper.CreateTextBlock(columnDisplayName, sideCounter, 0, new Thickness(0,0,5,0), sideGrid);
                        tempTextBlock.HorizontalAlignment = HorizontalAlignment.Right;
                        tempTextBlock.VerticalAlignment = VerticalAlignment.Center;

                        // The editor is chosen in this order: a combo box when displayVal is set,
                        // with pairs built by GUIHelper.PopulateDictionary from displayVal and
                        // values; a check box for Boolean columns; otherwise a text box.
                        if (infos[0]["displayVal"].ToString() != "")
                        {
                            Dictionary<string, string> tempDictionary = GUIHelper.PopulateDictionary(infos[0]["displayVal"].ToString(), infos[0]["values"].ToString());
                            ComboBox comboBox = GUIHelper.CreateComboBox(binding, tempDictionary, "Key", "Value", sideCounter, 1, new Thickness(2, 0, 2, 0), sideGrid);
                            comboBox.Height = 23;
                        }
                        else if (typeof(Boolean).Equals(column.DataType))
                        {
                            CheckBox checkbox = GUIHelper.CreateCheckBox(binding, sideCounter, 1, new Thickness(2, 2, 2, 2), sideGrid);
                            checkbox.VerticalAlignment = VerticalAlignment.Center;
                        }
                        else
                        {
                            GUIHelper.CreateTextBox(column.DataType, binding, sideCounter, 1, new Thickness(2, 2, 2, 2), sideGrid, toolTip);
                        }
                        sideCounter++;
                    }
                    else
                    {
                        // Grouped fields are always text boxes created without a grid position,
                        // and the display name goes into the tooltip because they get no label.
                        TextBox textBox = GUIHelper.CreateTextBox(column.DataType, binding, new Thickness(6, 2, 6, 2), toolTip);
                        textBox.HorizontalAlignment = HorizontalAlignment.Stretch;
                        textBox.ToolTip = columnDisplayName;
                        // The first text box of a group creates that group's list.
                        if (sideGroups[infos[0]["sideGroup"].ToString()] != null)
                        {
                            ((ArrayList)sideGroups[infos[0]["sideGroup"]]).Add(textBox);
                        }
                        else
                        {
                            ArrayList arrayList = new ArrayList();
                            arrayList.Add(textBox);
                            sideGroups.Add(infos[0]["sideGroup"].ToString(), arrayList);
                        }
                    }
                }
                else
                {
                    GUIHelper.CreateColumn(client, column.DataType, columnDisplayName, binding, column.ColumnName, masterGrid);
                }
            }

            // The keys are copied first. Hashtable order isn't defined, so the order of the group
            // boxes need not follow column order.
            string[] keys = new string[sideGroups.Count];
            sideGroups.Keys.CopyTo(keys, 0);
            foreach (string key in keys)
            {
                RowDefinition sideRow = new RowDefinition();
                sideRow.Height = new GridLength();
                sideGrid.RowDefinitions.Add(sideRow);

                GroupBox tempGroup = new GroupBox();
                tempGroup.Header = key;
                // Each group box takes the next sideGrid row and spans both of its columns.
                tempGroup.SetValue(Grid.RowProperty, sideCounter++);
                tempGroup.SetValue(Grid.ColumnSpanProperty, COLUMNS_IN_GROUP);

                Grid tempGridForGroup = new Grid();

                for (int columnIndex = 0; columnIndex < COLUMNS_IN_GROUP; columnIndex++)
                {
                    tempGridForGroup.ColumnDefinitions.Add(new ColumnDefinition());
                }

                tempGridForGroup.RowDefinitions.Add(new RowDefinition());
                tempGridForGroup.SetBinding(FrameworkElement.DataContextProperty, b);

                int index = 0;
                int rowIndex = 0;
                foreach (object textBoxObj in (ArrayList)sideGroups[key])
                {
                    // Starts a new inner row every COLUMNS_IN_GROUP boxes. For example, five boxes
                    // with indexes 0 to 4 land at row and column (0,0), (0,1), (1,0), (1,1) and
                    // (2,0); rows are added at indexes 2 and 4, giving three rows.
                    if ((index != 0) && (index % COLUMNS_IN_GROUP == 0))
                    {
                        tempGridForGroup.RowDefinitions.Add(new RowDefinition());
                        rowIndex++;
                        sideRow.Height = new GridLength();
                    }
                    TextBox textBox = (TextBox)textBoxObj;
                    textBox.SetValue(Grid.ColumnProperty, index % COLUMNS_IN_GROUP);
                    textBox.SetValue(Grid.RowProperty, rowIndex);
                    // Fixed at 23, the same height given to combo boxes in the ungrouped rows.
                    textBox.SetValue(HeightProperty, 23.0);
                    tempGridForGroup.Children.Add(textBox);
                    index++;
                }
                tempGroup.Content = tempGridForGroup;
                sideGrid.Children.Add(tempGroup);
            }

            // For a DataTable, IListSource.GetList returns its DefaultView, so the DataView checks
            // in GoToRow and GetAllRows pass.
            masterGrid.ItemsSource = ((IListSource)client.dataSet.Tables[tabName]).GetList();
            masterGrid.RowValidationRules.Add(new RowDataInfoValidationRule(dataTable));
            masterGrid.InitializingNewItem += new InitializingNewItemEventHandler(masterGrid_InitializingNewItem);
        }

        private void masterGrid_InitializingNewItem(object sender, InitializingNewItemEventArgs e)
        {
            // Only data rows go through InitializeNewPLURow; no other field is set here.
            if (!(e.NewItem is DataRowView))
                return;
            ((DataRowView)e.NewItem).InitializeNewPLURow();
        }



        #endregion


        #region GridEvents

        private void dataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Requires exactly one selected item that isn't the new-row placeholder, so the side
            // editors always act on a single existing row.
            if ((masterGrid.SelectedItems.Count == 1) && (masterGrid.SelectedItem != CollectionView.NewItemPlaceholder))
                sideGrid.IsEnabled = true;
            else
                sideGrid.IsEnabled = false;
        }

        #endregion


        #region IUniqueEnabled Members

        /// <summary>
        /// Appends to the caller's list instead of returning a new one.
        /// </summary>
        public void GetMasterGrids(List<DataGrid> masterGrids)
        {
            masterGrids.Add(this.masterGrid);
        }

        #endregion

        /// <summary>
        /// Gets all activated lines
        /// </summary>
        public List<DataRowView> GetSelectedRows()
        {
            // The capacity is the raw selection count; the placeholder is skipped, so the result
            // can be one shorter.
            List<DataRowView> result = new List<DataRowView>(this.masterGrid.SelectedItems.Count);
            foreach (object item in this.masterGrid.SelectedItems)
            {
                if (CollectionView.NewItemPlaceholder.Equals(item))
                {
                    continue;
                }
                result.Add(item as DataRowView);
            }
            return result;
        }

        #region ISelectionEnabled Members

        public void UnselectRows(int count)
        {
            GUIHelper.DeselectRows(this.masterGrid, count);
        }

        public bool GoToRow(DataRow row)
        {
            if (!(masterGrid.ItemsSource is DataView))
                return false;
            return GUIHelper.ScrollToRow(masterGrid, row);
        }

        public void GetAllRows(List<DataRowView> list)
        {
            // Enumerates the grid's DataView and appends every row it exposes to the caller's
            // list.
            if (masterGrid.ItemsSource is DataView)
            {
                foreach(DataRowView d in ((DataView)masterGrid.ItemsSource))
                    list.Add(d);
            }
        }

        public bool IsSelectionSupported
        {
            get { return true; }
        }
        #endregion

        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled purely by the number of selected items, which must be more than one; a
            // selected placeholder counts toward that number.
            e.CanExecute = this.masterGrid.SelectedItems.Count > 1;
        }

        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DataGridColumn column = this.masterGrid.CurrentCell.Column;
            DataRowView selected = this.masterGrid.CurrentItem as DataRowView;
            if (selected == null)
                return;
            // SortMemberPath holds the bound data column's name, which is used to read the value
            // and write the other rows.
            String columnName = column.SortMemberPath;
            Object currentValue = selected[columnName];
            foreach (DataRowView r in GetSelectedRows())
            {
                // The current row is skipped by reference comparison; every other selected data
                // row receives the value.
                if (r != selected)
                {
                    r.Row[columnName] = currentValue;
                }
            }
        }

    }
}
