/*
 * Shows a table as an editable master grid limited to one type value. When the tab definition has
 * a dependent table, it also shows a detail grid inside an expander, and the detail grid's rows
 * are filtered to the master row that is selected. Master selection changes made while the
 * expander is open, and the expander opening, both run MasterSelectionChange. That method rebuilds
 * the detail view's RowFilter from the selected row's master field and enables or disables the
 * detail grid. New rows in each grid are prefilled so they stay inside their view's filter, and a
 * copy command writes the current cell's value into the other selected rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Modules.Core;
using UI.Core;

namespace QUABEVIK
{
    /// <summary>
    /// Interaction logic for ExpandedMasterDetail.xaml
    /// </summary>
    public partial class ExpandedMasterDetail : UserControl, IUniqueEnabled, ISelectionEnabled
    {
        /// <summary>
        /// Created once in the static constructor and shared by all instances; the CanExecute
        /// handler below decides when it may run for a given control.
        /// </summary>
        public static RoutedUICommand CopyCell { get; private set; }

        /// <summary>
        /// Holds the table's rows that match the type filter; it backs the master grid and the
        /// empty check made before new detail rows are keyed.
        /// </summary>
        private DataView masterView;
        /// <summary>
        /// Stays null when the tab has no dependent table; every path that reads it is reached only
        /// when hasDetailView is true.
        /// </summary>
        private DataView detailView;
        private bool hasDetailView;
        private POSClient client;
        /// <summary>
        /// Holds the last key written into the detail filter. After the first SetFilter call it is
        /// never null, and new detail rows take it as their link value.
        /// </summary>
        private object filterValue;
        /// <summary>
        /// masterField is read from the selected master row, and detailField is the detail column
        /// compared against that value.
        /// </summary>
        private string detailField, masterField;
        /// <summary>
        /// Together with typeFieldValue, decides which rows of the table this control shows; both
        /// are set before masterView's filter is built.
        /// </summary>
        private String typeFieldName;
        private Object typeFieldValue;

        public DataView MasterView
        {
            get { return masterView; }
        }
        public DataView DetailView
        {
            get { return detailView; }
        }
        public bool HasDetailView
        {
            get { return hasDetailView; }
        }
        public POSClient Client
        {
            get { return client; }
        }

        /// <param name="tabDefinition">If tabDefinintion.DependentTab is null then there will be no detail view on the left.</param>
        public ExpandedMasterDetail(POSClient client, DataSet dataSet, TabDefinition tabDefinition)
        {
            InitializeComponent();
            // Must follow InitializeComponent, because InitializeControl uses masterGrid,
            // detailGrid and the expander defined in the XAML.
            InitializeControl(client, dataSet, tabDefinition);
        }

        static ExpandedMasterDetail()
        {
            CopyCell = new RoutedUICommand("Kopiuj do innych wierszy", "CopyCells", typeof(ExpandedMasterDetail));
        }

        #region Initializing
        /// <summary>
        /// The master grid is set up first. The selection handler is attached only after the detail
        /// view exists, because the handler filters that view.
        /// </summary>
        private void InitializeControl(POSClient client, DataSet dataSet, TabDefinition tabDefinition)
        {
            this.client = client;
            InitializeMainGrid(client, dataSet, tabDefinition);
            if (tabDefinition.DependentTab == null)
            {
                // With no detail table, detailView stays null and the expander is disabled and
                // shrunk to zero width.
                hasDetailView = false;
                HideDetailTab();
            }
            else
            {
                hasDetailView = true;
                InitializeDetailGrid(client, dataSet, tabDefinition);
                LinkMasterGrid(dataSet, tabDefinition);
            }
        }

        /// <summary>
        /// Links grids so that they properly redraw details.
        /// </summary>
        private void LinkMasterGrid(DataSet dataSet, TabDefinition tabDefinition)
        {
            // Each master selection change reaches MasterSelectionChange through this handler,
            // which first checks whether the expander is open.
            this.masterGrid.SelectionChanged += new SelectionChangedEventHandler(masterGrid_SelectionChanged);
        }

        /// <summary>
        /// Builds the detail RowFilter from a master key. A null or DBNull key becomes -1 for Int32
        /// columns and an empty string otherwise, so the expression always has a literal to
        /// compare. Int32 values go in unquoted, and other values are wrapped in single quotes with
        /// inner quotes doubled. For example, 42 on an Int32 column gives "&lt;detailField&gt; =
        /// 42", and a'b on a string column gives "&lt;detailField&gt; = 'a''b'".
        /// </summary>
        private void SetFilter(Object value)
        {
            Type columnType = detailView.Table.Columns[detailField].DataType;
            if ((value == null) || (value is DBNull))
            {
                if (typeof(Int32).Equals(columnType))
                {
                    filterValue = -1;
                }
                else
                {
                    filterValue = "";
                }
            }
            else
            {
                filterValue = value;
            }
            // Only Int32 is checked, so every other column type, numeric or not, takes the quoted
            // branch.
            if (typeof(Int32).Equals(columnType))
            {
                detailView.RowFilter = detailField + " = " + this.filterValue.ToString();
            }
            else
            {
                detailView.RowFilter = detailField + " = '" + this.filterValue.ToString().Replace("'", "''") + "'";
            }
        }

        private void masterGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A collapsed expander ignores selection changes; expander_Expanded catches up when it
            // opens.
            if (expander.IsExpanded)
            {
                MasterSelectionChange();
            }
        }

        private void MasterSelectionChange()
        {
            if (!HasDetailView)
            {
                return;
            }
            // With no selection, or with a selected item that is not a data row such as the
            // new-row placeholder, the filter falls back to the empty-key value and the detail
            // grid is disabled, so no detail row can be edited without a master.
            if ((masterGrid.SelectedItems.Count == 0) || (!(masterGrid.SelectedItem is DataRowView)))
            {
                SetFilter(null);
                EnableDetails(false);
                return;
            }
            // When several rows are selected, WPF's SelectedItem is the first item of the
            // selection, and only that row drives the detail filter.
            DataRowView dataRowView = (DataRowView)masterGrid.SelectedItem;
            SetFilter(dataRowView[masterField]);
            EnableDetails(true);
        }

        private void EnableDetails(Boolean enable)
        {
            detailGrid.IsEnabled = enable;
        }

        /// <summary>
        /// A width of zero hides the expander while leaving it in the layout.
        /// </summary>
        private void HideDetailTab()
        {
            expander.IsEnabled = false;
            expander.Width = 0;
        }

        private void InitializeDetailGrid(POSClient client, DataSet dataSet, TabDefinition tabDefinition)
        {
            GUIHelper.SetDataGridProperties(detailGrid, dataSet, tabDefinition.TableName);

            DependentTable dependentTab = tabDefinition.DependentTab;
            detailField = dependentTab.detailField;
            masterField = dependentTab.masterField;
            DataTable dataTable = dataSet.Tables[dependentTab.detailTable];
            detailDescription.Text = dependentTab.Name;

            detailView = new DataView(dataTable);
            // Applies the empty-key filter before any selection exists, which also sets
            // filterValue.
            SetFilter(null);

            GenerateDetailColumns(client, dataTable, tabDefinition);

            detailGrid.InitializingNewItem += new InitializingNewItemEventHandler(detailGrid_InitializingNewItem);
            detailGrid.ItemsSource = detailView;
            // Each grid validates its rows against its own table through
            // RowDataInfoValidationRule.
            detailGrid.RowValidationRules.Add(new RowDataInfoValidationRule(dataTable));
        }

        

        /// <summary>
        /// Gives a new detail row the current master key, so the row stays inside the detail filter
        /// after it is committed.
        /// </summary>
        private void detailGrid_InitializingNewItem(object sender, InitializingNewItemEventArgs e)
        {
            if (!(e.NewItem is DataRowView)) {
                return;
            }
            // Skipped when the master view has no rows. Because the detail grid is disabled until
            // a master row is selected, this normally runs with a real key.
            if ((this.masterView.Count == 0) || (this.filterValue == null))
            {
                return;
            }
            ((DataRowView)e.NewItem)[this.detailField] = this.filterValue;
        }

        private void GenerateDetailColumns(POSClient client, DataTable table, TabDefinition tabDefinition)
        {
            // The column list is read from client.dataSet, not from the dataSet argument, and is
            // limited to the dependent tab's included fields in the order DataSetHelper sorts
            // them.
            String[] columns = DataSetHelper.GetSortedColumnNames(client.dataSet, table.TableName, tabDefinition.DependentTab.IncludedFields).ToArray();
            GUIHelper.GenerateColumns(client, table, detailGrid, columns);
        }

        private void InitializeMainGrid(POSClient client, DataSet dataSet, TabDefinition tabDefinition)
        {
            GUIHelper.SetDataGridProperties(masterGrid, dataSet, tabDefinition.TableName);
            typeFieldName = tabDefinition.TypeFieldName;
            typeFieldValue = tabDefinition.TypeFieldValue;

            DataTable dataTable = dataSet.Tables[tabDefinition.TableName];
            masterView = new DataView(dataTable);
            // Only rows whose type column equals typeFieldValue are shown, and the value is always
            // compared as a quoted string.
            masterView.RowFilter = typeFieldName + " = '" + typeFieldValue + "'";
            GenerateMasterColumns(client, dataTable, tabDefinition);

            masterGrid.InitializingNewItem += new InitializingNewItemEventHandler(masterGrid_InitializingNewItem);
            masterGrid.ItemsSource = masterView;
            masterGrid.RowValidationRules.Add(new RowDataInfoValidationRule(dataTable));
        }

        private void masterGrid_InitializingNewItem(object sender, InitializingNewItemEventArgs e)
        {
            if (!(e.NewItem is DataRowView))
                return;
            DataRowView newRow = (DataRowView)e.NewItem;
            // Stamps the type value so the new row passes masterView's filter and stays visible
            // after it is committed; InitializeNewPLURow then runs on the row.
            newRow[typeFieldName] = typeFieldValue;
            newRow.InitializeNewPLURow();
        }

        private void GenerateMasterColumns(POSClient client, DataTable table, TabDefinition tabDefinition)
        {
            String[] columns = DataSetHelper.GetSortedColumnNames(client.dataSet, table.TableName, tabDefinition.IncludedFields).ToArray();
            GUIHelper.GenerateColumns(client, table, masterGrid, columns);
        }
        #endregion
        #region Events
        /// <summary>
        /// On opening, refreshes the detail filter for whatever was selected while the expander was
        /// collapsed.
        /// </summary>
        private void expander_Expanded(object sender, RoutedEventArgs e)
        {
            MasterSelectionChange();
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
            // The capacity is the raw selection count; the new-row placeholder is skipped, so the
            // result can be one shorter.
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

        /// <summary>
        /// Returns false when the grid isn't bound to a DataView; otherwise GUIHelper.ScrollToRow
        /// decides the result.
        /// </summary>
        public bool GoToRow(DataRow row)
        {
            if (!(masterGrid.ItemsSource is DataView))
                return false;
            return GUIHelper.ScrollToRow(masterGrid, row);
        }

        /// <summary>
        /// Enumerates the grid's DataView, so only rows that pass the type filter are appended to
        /// the caller's list.
        /// </summary>
        public void GetAllRows(List<DataRowView> list)
        {
            if (masterGrid.ItemsSource is DataView)
            {
                foreach (DataRowView d in ((DataView)masterGrid.ItemsSource))
                    list.Add(d);
            }
        }

        public bool IsSelectionSupported
        {
            get {
                return true; 
            }
        }
        #endregion

        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                // Copying needs at least two selected rows and a current row that is a data row.
                e.CanExecute = this.masterGrid.SelectedItems.Count > 1;
                if (!e.CanExecute)
                    return;
                DataRowView selected = this.masterGrid.CurrentItem as DataRowView;
                if (selected == null)
                {
                    e.CanExecute = false;
                    return;
                }
                String columnName = this.masterGrid.CurrentCell.Column.SortMemberPath;//do not use Header - it's just the label
                // A unique column can't hold the same value in several rows, so the command is
                // disabled there.
                e.CanExecute = !selected.Row.Table.Columns[columnName].Unique;
            }
            catch
            {
                // Any failure, such as no current cell or a column name missing from the table,
                // disables the command instead of throwing.
                e.CanExecute = false;
            }
        }

        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                DataGridColumn column = this.masterGrid.CurrentCell.Column;
                DataRowView selected = this.masterGrid.CurrentItem as DataRowView;
                if (selected == null)
                    return;
                String columnName = column.SortMemberPath;
                // The source value is the current row's cell in the current column.
                Object currentValue = selected[columnName];
                foreach (DataRowView r in GetSelectedRows())
                {
                    // The current row is skipped by reference comparison; every other selected
                    // data row receives the value.
                    if (r != selected)
                    {
                        r.Row[columnName] = currentValue;
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is reported in a message box; rows updated before the failure keep
                // their new value.
                MessageBox.Show(ex.Message, "Błąd", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
