/*
 * MultiUniqueControl wraps an inner content element and adds an expander holding one read-only
 * grid per IUniqueChecker, each listing that checker's Repeated items. The shorter constructors
 * build arrays and pass them to the full constructor, which pairs tables, column names, checkers
 * and display columns by index. Any change in a Repeated list recounts the expander header.
 * Selection calls are passed on to the inner content when it supports selection, and
 * double-clicking a repeated row asks that content to go to the row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Modules.Core;
using UI.Core;

namespace QUABEVIK
{
    /// <summary>
    /// Interaction logic for MultiUniqueControl.xaml
    /// </summary>
    public partial class MultiUniqueControl : UserControl, ISelectionEnabled, IContainsUniqueChecker
    {
        /// <summary>
        /// Setting the property also puts the element into contentPlaceholder, so the field and the
        /// shown content stay the same.
        /// </summary>
        public FrameworkElement InnerContent
        {
            get
            {
                return innerContent;
            }
            protected set
            {
                innerContent = value;
                contentPlaceholder.Content = value;
            }
        }

        /// <summary>
        /// {0} is filled with the total count of repeated items across all checkers.
        /// </summary>
        public string ExpanderFormat = "Powtarzające się elementy ({0})";

        private List<IUniqueChecker> uniqueCheckers = new List<IUniqueChecker>();

        private List<DataGrid> grids = new List<DataGrid>();

        private List<DataGrid> uniqueGrids = new List<DataGrid>();


        private FrameworkElement innerContent;

        /// <summary>
        /// The displayed columns are the table's first column plus the check column, or only the
        /// check column when it is first. For example, with columns [Id, Name], checking Name shows
        /// Id and Name, while checking Id shows only Id.
        /// </summary>
        public MultiUniqueControl(POSClient client, FrameworkElement content, DataTable checkTable, string checkColumnName)
            : this(client, content, checkTable, checkColumnName, checkTable.Columns[0].ColumnName == checkColumnName
                ? new[] {checkColumnName}
                : new[] {checkTable.Columns[0].ColumnName, checkColumnName})
        {
        }

        /// <summary>
        /// A NameUniqueChecker is made only when the table has the column. Otherwise the checker
        /// array is empty and no grid is built.
        /// </summary>
        public MultiUniqueControl(POSClient client, FrameworkElement content, DataTable checkTable, string checkColumnName,
            string[] displayedColumns)
            : this(client, content, new[] {checkTable}, new[] {checkColumnName},
                checkTable.Columns.Contains(checkColumnName) ? new IUniqueChecker[] {new NameUniqueChecker(checkTable, checkColumnName)} : new IUniqueChecker[0],
                new[] {displayedColumns})
        {
        }

        public MultiUniqueControl(POSClient client, FrameworkElement content, DataTable[] checkTables,
            string[] checkColumnNames, IUniqueChecker[] checkers, string[][] displayedColumns)
        {
            InitializeComponent();
            InnerContent = content;

            bool used = false;
            // The loop runs to the shortest of the four arrays. For example, two tables and one
            // checker yield one grid.
            for (int i = 0; i < Math.Min(checkTables.Length, Math.Min(checkers.Length, Math.Min(checkColumnNames.Length, displayedColumns.Length))); i++)
            {
                DataTable checkTable = checkTables[i];
                string checkColumnName = checkColumnNames[i];
                string[] dispColumns = displayedColumns[i];
                IUniqueChecker checker = checkers[i];

                uniqueCheckers.Add(checker);

                AddUniqueDataGrid(checker, client, checkTable, dispColumns);
                used = true;
            }

            // The master grids are only collected here. Nothing in this class reads them.
            if (used)
            {
                if (content is IUniqueEnabled)
                {
                    ((IUniqueEnabled)content).GetMasterGrids(grids);
                }
                SetExpanderHeader();
            }
            else
            {
                // With no checker, the expander is collapsed to zero height and disabled, and its
                // header is never set.
                bottomExpander.Height = 0;
                bottomExpander.IsEnabled = false;
            }
        }

        private DataGrid CreateDataGrid()
        {
            var grid = new DataGrid
            {
                AutoGenerateColumns = false,
                IsReadOnly = true,
                SelectionUnit = DataGridSelectionUnit.FullRow,
                SelectionMode = DataGridSelectionMode.Single,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch
            };

            // The first grid gets a 10* column, and each later grid gets a 1* spacer before its
            // own 10* column. Two grids give 10*, 1*, 10*, with the grids in columns 0 and 2.
            if (gridUnique.ColumnDefinitions.Count > 0)
            {
                gridUnique.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            }
            gridUnique.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) });
            grid.SetValue(Grid.ColumnProperty, gridUnique.ColumnDefinitions.Count - 1);
            gridUnique.Children.Add(grid);
            uniqueGrids.Add(grid);
            return grid;
        }

        private void AddUniqueDataGrid(IUniqueChecker checker, POSClient client, DataTable checkTable, string[] dispColumns)
        {
            var grid = CreateDataGrid();
            grid.ItemsSource = checker.Repeated;
            // The header count is refreshed whenever this checker's Repeated list changes.
            checker.Repeated.ListChanged += Repeated_ListChanged;
            // Each binding path is the column name in brackets, such as "[Name]", which indexes
            // the item by that column.
            GUIHelper.GenerateColumns(client, checkTable, grid, dispColumns, dispColumns.Select(a => "[" + a + "]").ToArray());
            grid.MouseDoubleClick += uniqueDataGrid_MouseDoubleClick;
        }

        private void Repeated_ListChanged(object sender, ListChangedEventArgs e)
        {
            SetExpanderHeader();
        }

        private void SetExpanderHeader()
        {
            var sum = 0;
            foreach (var uniqueChecker in uniqueCheckers)
            {
                sum += uniqueChecker.Repeated.Count;
            }
            bottomExpander.Header = String.Format(ExpanderFormat, sum);
        }

        private string[] ColumnNamesToNumber(string[] displayedColumns, DataTable checkTable)
        {
            var nums = new string[displayedColumns.Length];
            for (int i = 0; i < displayedColumns.Length; i++)
            {
                // Each entry becomes the column's index in brackets. IndexOf yields -1 for a name
                // the table lacks.
                nums[i] = "[" + checkTable.Columns.IndexOf(displayedColumns[i]) + "]";
            }
            return nums;
        }

        void uniqueDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is DataGrid)) return;
            var dataGrid = (DataGrid)sender;
            // Navigation happens only when exactly one row is selected; the result of GoToRow is
            // not used.
            if (dataGrid.SelectedItems.Count != 1) return;
            var row = (DataRow)dataGrid.SelectedItems[0];
            GoToRow(row);
        }

        public List<DataRowView> GetSelectedRows()
        {
            // Without selection support, an empty list is returned instead.
            if (IsSelectionSupported)
            {
                return ((ISelectionEnabled) innerContent).GetSelectedRows();
            }

            return new List<DataRowView>();
        }

        public void UnselectRows(int count)
        {
            if (IsSelectionSupported)
            {
                ((ISelectionEnabled) innerContent).UnselectRows(count);
            }
        }

        public bool GoToRow(DataRow row)
        {
            return IsSelectionSupported && ((ISelectionEnabled) innerContent).GoToRow(row);
        }

        public void GetAllRows(List<DataRowView> list)
        {
            if (IsSelectionSupported)
            {
                ((ISelectionEnabled) innerContent).GetAllRows(list);
            }
        }

        public bool IsSelectionSupported
        {
            // Selection is supported only when the inner content implements ISelectionEnabled and
            // itself reports support.
            get { return innerContent is ISelectionEnabled && ((ISelectionEnabled) innerContent).IsSelectionSupported; }
        }

        public IEnumerable<IUniqueChecker> GetCheckers()
        {
            // A copy is returned, so callers cannot change the control's own list of checkers.
            return new List<IUniqueChecker>(uniqueCheckers);
        }
    }
}
