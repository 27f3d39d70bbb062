/*
 * KeysControl shows one table of the client's data set in masterGrid and builds a side panel of
 * editors for columns whose meaning depends on the value of another column. At construction it
 * reads the columnInfo rows. For each main column that other columns depend on, MakeMainGroup
 * builds one GroupBox per listed value, and MakeSubGroup builds one tab per value for a second
 * level of dependants. When the selected row changes, dataGrid_SelectionChanged finds the group
 * for the row's main-case value, resets fields that no longer apply and shows the group.
 * SubGroupHandler switches the shared subTab when the sub-case editor changes. The dictionaries,
 * subTab and both case column names are filled once by the constructor and then read by these
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using Modules.Core;

namespace QUABEVIK
{
    /// <summary>
    /// Interaction logic for KeysControl.xaml
    /// </summary>
    public partial class KeysControl : UserControl, ISelectionEnabled
    {
        /// <summary>
        /// Left and right margin given to every editor that AddControl creates.
        /// </summary>
        private static readonly Thickness DefaultRightMargin = new Thickness(5, 0, 10, 0);

        private POSClient client;
        private string tabName;
        /// <summary>
        /// Holds the last main column in columnInfo order that has dependants. It stays empty when
        /// there is none, and dataGrid_SelectionChanged checks for that.
        /// </summary>
        private string _mainCaseColName = "";
        /// <summary>
        /// SubGroupHandler uses this name to find the columns whose dependsOn names the sub-case
        /// column.
        /// </summary>
        private string _subCaseColName = "";
        /// <summary>
        /// Maps one main-case value, taken from an entry of a dependVal list, to the GroupBox of
        /// editors shown for that value.
        /// </summary>
        private Dictionary<string, GroupBox> mainGroups;
        /// <summary>
        /// Maps a sub-case value to its TabItem. Each key is also the tab's header, which
        /// SubGroupHandler matches against the entered value.
        /// </summary>
        private Dictionary<string, TabItem> subGroups;
        private TabControl subTab;

        public KeysControl(POSClient client, string tableName)
        {
            // InitializeComponent must run first because masterGrid, sidePanel and the resources
            // come from the XAML. The dictionaries must exist before InitializeControl fills them.
            InitializeComponent();
            mainGroups = new Dictionary<string, GroupBox>();
            subGroups = new Dictionary<string, TabItem>();
            this.client = client;
            this.tabName = tableName;
            InitializeControl(client, client.dataSet);
        }

        private void InitializeControl(POSClient client, DataSet dataSet)
        {
            GUIHelper.SetDataGridProperties(masterGrid, dataSet, tabName);

            // In a DataTable filter, % is the wildcard, so 'tab_%' selects the rows of this
            // table's columns. The rows are sorted by the order column, so grid columns appear in
            // that order.
            foreach (DataRow dep in DataSetHelper.Select(dataSet.Tables["columnInfo"], "name LIKE '" + tabName + "_%' AND main = 'True'", "order"))
            {
                // LostFocus pushes the edited value to the row when the cell loses focus, not on
                // every keystroke.
                var binding = new Binding(dep["name"].ToString())
                {
                    UpdateSourceTrigger = UpdateSourceTrigger.LostFocus
                };

                var type = dataSet.Tables[tabName].Columns[dep["name"].ToString()].DataType;
                var column = GUIHelper.CreateColumn(client, type, dep["displayName"].ToString(), binding, dep["name"].ToString(), masterGrid);

                // These are the columns whose dependsOn is this main column, sorted by dependVal.
                DataRow[] mainDepends = DataSetHelper.Select(dataSet.Tables["columnInfo"], "name LIKE '" + tabName + "_%' AND dependsOn = '" + dep["name"] + "'", "dependVal");
                if (mainDepends.Length != 0)
                {
                    if (column is DataGridComboBoxColumn)
                    {
                        (column as DataGridComboBoxColumn).EditingElementStyle = (Style)Resources["ComboBoxColumn"];
                    }
                    // If several main columns have dependants, the last one wins this name, but
                    // the groups of all of them go into the same mainGroups.
                    _mainCaseColName = dep["name"].ToString();
                    MakeMainGroup(mainDepends, dataSet);
                }
            }

            // The selected row becomes the DataContext of the side panel, so the editors built
            // below show and edit that row.
            var b = new Binding("SelectedItem");
            b.ElementName = "masterGrid";
            sidePanel.SetBinding(FrameworkElement.DataContextProperty, b);

            // DataTable's IListSource list is its DefaultView, a DataView. GoToRow and GetAllRows
            // depend on this.
            masterGrid.ItemsSource = ((IListSource)client.dataSet.Tables[tabName]).GetList();
            masterGrid.RowValidationRules.Add(new RowDataInfoValidationRule(client.dataSet.Tables[tabName]));
        }

        private void MakeMainGroup(DataRow[] mainDepends, DataSet dataSet)
        {
            // A value's GroupBox takes the groupName of the first dependant that creates it. Later
            // dependants with the same value only add rows to it.
            string header = "";
            foreach (DataRow dep in mainDepends)
            {
                header = dep["groupName"].ToString();
                bool subGroupExists = false;
                // These are the columns that depend on this dependant, which makes it the sub-case
                // column.
                DataRow[] subDepends = DataSetHelper.Select(dataSet.Tables["columnInfo"], "name LIKE '" + tabName + "_%' AND dependsOn = '" + dep["name"] + "'", "dependVal");

                if (subDepends.Length != 0)
                {
                    subGroupExists = true;
                    // The last dependant with its own dependants wins. Only one sub-case column
                    // and one subTab are kept, and subGroups holds the sub-groups of that
                    // dependant alone, which its own TabControl takes.
                    _subCaseColName = dep["name"].ToString();
                    subGroups.Clear();
                    MakeSubGroup(subDepends, dataSet);

                    // The tab control has no border and a transparent background, so it blends
                    // into the group.
                    TabControl tab = new TabControl();
                    tab.BorderThickness = new Thickness(0);
                    tab.Background = new SolidColorBrush(Colors.Transparent);

                    //Pierwsza pusta (TabItem), dzięki aktualnemu obejściu jakby nie wybrać żadnego w comboboxie nie będzie pokazana zakładka (wynika to z obsługi wybierania TabCasov)
                    TabItem tabClear = new TabItem();
                    // The blank tab sits at index 0. SubGroupHandler selects that index when no
                    // sub-case value matches, which shows nothing.
                    tabClear.Header = "tabClear";
                    // An empty ControlTemplate makes a tab's header render nothing. There is no
                    // visible tab strip, and only the selected content shows, chosen from code.
                    ControlTemplate tcClear = new ControlTemplate();
                    tabClear.Template = tcClear;
                    tab.Items.Add(tabClear);

                    foreach (TabItem tabSub in subGroups.Values)
                    {
                        tab.Items.Add(tabSub);
                    }
                    subTab = tab;
                }

                // dependVal is a comma-separated list. For example, "A,B" puts this editor into
                // group A and group B, each with its own grid. Entries are not trimmed, so "A, B"
                // yields the key " B".
                var values = dep["dependVal"].ToString();
                foreach (var subKey in values.Split(','))
                {
                    var grid = CreateSimpleGrid();
                    AddValueLabel(grid, dep["displayName"].ToString());
                    var relationship = GUIHelper.CreateBinding(client, tabName, dep["name"].ToString(), dep["name"].ToString());
                    // Passing subGroupExists hooks SubGroupHandler to this editor, so editing the
                    // sub-case value switches the tab.
                    AddControl(grid, relationship, dep["name"].ToString(), false, subGroupExists);

                    AddToMainGroup(mainGroups, subKey, header, grid);
                    // A UIElement can have only one logical parent, so every key's group gets a
                    // holder of this subTab, which takes it when its group is shown.
                    if(subDepends.Length!=0) AddToMainGroup(mainGroups, subKey, header, new ContentControl { Tag = subTab });
                }
            }
        }

        /// <summary>
        /// For each sub-dependant and each value in its dependVal list, this builds a labelled
        /// editor and files it into the TabItem keyed by that value.
        /// </summary>
        private void MakeSubGroup(DataRow[] subDepends, DataSet dataSet)
        {
            foreach (DataRow subDep in subDepends)
            {
                var values = subDep["dependVal"].ToString();
                foreach (var subKey in values.Split(','))
                {
                    var grid = CreateSimpleGrid();
                    AddValueLabel(grid, subDep["displayName"].ToString());
                    var relationship = GUIHelper.CreateBinding(client, tabName, subDep["name"].ToString(), subDep["name"].ToString());
                    AddControl(grid, relationship, subDep["name"].ToString(), false, false);

                    AddToSubGroup(subGroups, subKey, subKey, grid);
                }
            }
        }

        /// <summary>
        /// Creates a value's group on first use. Later calls append to its StackPanel in call
        /// order, so the editor row comes before the tab holder.
        /// </summary>
        private void AddToMainGroup(Dictionary<string, GroupBox> mainGroups, string key, string header, UIElement grid)
        {
            if (mainGroups.ContainsKey(key))
            {
                var stackPanel = mainGroups[key].Content as StackPanel;
                if (stackPanel != null)
                {
                    stackPanel.Children.Add(grid);
                }
            }
            else
            {
                var group = new GroupBox();
                group.Header = header;
                var stackPanel = new StackPanel();
                stackPanel.Children.Add(grid);
                group.Content = stackPanel;
                mainGroups.Add(key, group);
            }
        }

        /// <summary>
        /// Works like AddToMainGroup but builds header-less TabItems whose header text is the key
        /// itself.
        /// </summary>
        private void AddToSubGroup(Dictionary<string, TabItem> subGroups, string key, string header, Grid grid)
        {
            if (subGroups.ContainsKey(key))
            {
                var stackPanel = subGroups[key].Content as StackPanel;
                if (stackPanel != null)
                {
                    stackPanel.Children.Add(grid);
                }
            }
            else
            {
                var group = new TabItem();
                group.Header = header;
                ControlTemplate tc = new ControlTemplate();
                group.Template = tc;
                var stackPanel = new StackPanel();
                stackPanel.Children.Add(grid);
                group.Content = stackPanel;
                subGroups.Add(key, group);
            }
        }

        /// <summary>
        /// The two star columns split the width 2 : 3.5, label on the left and editor on the right.
        /// For example, 220 px gives 80 px and 140 px.
        /// </summary>
        private Grid CreateSimpleGrid()
        {
            return new Grid
            {
                Margin = new Thickness(5, 2, 5, 4),
                ColumnDefinitions =
                {
                    new ColumnDefinition
                    {
                        Width = new GridLength(2, GridUnitType.Star)
                    },
                    new ColumnDefinition
                    {
                        Width = new GridLength(3.5, GridUnitType.Star)
                    },
                }
            };
        }

        /// <summary>
        /// The label goes in column 0, right-aligned, with 5 px before the editor.
        /// </summary>
        private void AddValueLabel(Grid grid, string displayName)
        {
            var control = GUIHelper.CreateTextBlock(displayName, 0, 0, new Thickness(0, 0, 5, 0), grid);
            control.TextAlignment = TextAlignment.Right;
            SetDefaultValues(control, true, HorizontalAlignment.Right);
        }

        /// <summary>
        /// The editor type follows the data type of the table column. The editor is placed in
        /// column 1, next to the label.
        /// </summary>
        private void AddControl(Grid grid, Binding binding, string columnName, bool readOnly, bool subGroup)
        {
            var type = client.dataSet.Tables[tabName].Columns[columnName].DataType;
            var control = GUIHelper.CreateControl(client, client.dataSet.Tables[tabName], type, binding, columnName, !readOnly, DefaultRightMargin);
            // Only the editor of the sub-case column gets these hooks. The event depends on the
            // editor kind: Checked, TextChanged or SelectionChanged.
            if (subGroup)
            {
                if (control is CheckBox)
                {
                    (control as CheckBox).Checked += SubGroupHandler;
                }
                if (control is TextBox)
                {
                    (control as TextBox).TextChanged += SubGroupHandler;
                }
                if (control is ComboBox)
                {
                    (control as ComboBox).SelectionChanged += SubGroupHandler;
                }
            }
            SetDefaultValues(control, !readOnly);
            GUIHelper.AddToGrid(control, 0, 1, grid);
        }

        private void SetDefaultValues(UIElement element, bool enabled)
        {
            SetDefaultValues(element, enabled, HorizontalAlignment.Stretch);
        }

        /// <summary>
        /// Centres the element vertically and sets its enabled state. Labels pass Right alignment;
        /// editors stretch.
        /// </summary>
        private void SetDefaultValues(UIElement element, bool enabled, HorizontalAlignment horizontalAlignment)
        {
            element.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
            element.SetValue(HorizontalAlignmentProperty, horizontalAlignment);
            element.IsEnabled = enabled;
        }

        /// <summary>
        /// Runs on every edit of the sub-case editor. It resets sub-dependent fields that do not
        /// apply to the new value, then selects the matching tab. If no tab matches, it resets all
        /// of them and selects the blank tab. A checkbox passes no value, so subCaseValue stays empty there.
        /// </summary>
        private void SubGroupHandler(object src, EventArgs e)
        {
            // This acts only when exactly one real row is selected, not the new-row placeholder.
            if (masterGrid.SelectedItems.Count == 1 && !masterGrid.SelectedItem.Equals(CollectionView.NewItemPlaceholder))
            {
                var dataRowView = masterGrid.SelectedItem as DataRowView;
                if (dataRowView != null)
                {
                    var subCaseValue = "";
                    if (src is TextBox && ((TextBox)src).Text != null)
                    {
                        subCaseValue = ((TextBox)src).Text;
                    }
                    if (src is ComboBox && ((ComboBox)src).SelectedItem != null)
                    {
                        // Combo items are string pairs, and their Value is matched against the
                        // subGroups keys. For example, choosing an item whose Value is "2" selects
                        // the tab headed "2".
                        KeyValuePair<string, string> kvp = (KeyValuePair<string, string>)((ComboBox)src).SelectedItem;
                        subCaseValue = kvp.Value;
                    }
                    if (subGroups.ContainsKey(subCaseValue))
                    {
                        // A LIKE with no wildcard acts as equality here. It selects only the
                        // columns that depend on the sub-case column.
                        foreach (DataRow dr in client.dataSet.Tables["columnInfo"].Select("name LIKE '" + tabName + "_%' AND dependsOn LIKE '" + _subCaseColName + "'"))
                        {
                            // For example, with dependVal "1,3" and a value of "2", CheckValue is
                            // false, so that column is reset to its default.
                            if (!CheckValue(dr["dependVal"].ToString(), subCaseValue))
                            {
                                ClearRowView(dataRowView, dr["name"].ToString());
                            }
                        }

                        // The tab is found by its header, since every header equals its subGroups
                        // key.
                        for (int i = 0; i < subTab.Items.Count; i++)
                        {
                            if ((subTab.Items[i] as TabItem).Header.ToString() == subCaseValue)
                            {
                                subTab.SelectedIndex = i;
                                return;
                            }
                        }
                    }
                    else
                    {
                        // For an unknown or empty value, every sub-dependant field is reset.
                        foreach (DataRow dr in client.dataSet.Tables["columnInfo"].Select("name LIKE '" + tabName + "_%' AND dependsOn LIKE '" + _subCaseColName + "'"))
                        {
                            ClearRowView(dataRowView, dr["name"].ToString());
                        }
                        subTab.SelectedIndex = 0;
                        return;
                    }
                }
            }
            else
            {
                // When there is no single real row, the blank tab is shown.
                subTab.SelectedIndex = 0;
            }
        }

        private void dataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Without a main column that has dependants there is no case column and no side panel.
            if (masterGrid.SelectedItems.Count == 1 && !masterGrid.SelectedItem.Equals(CollectionView.NewItemPlaceholder) && _mainCaseColName != "")
            {
                var dataRowView = masterGrid.SelectedItem as DataRowView;
                if (dataRowView != null)
                {
                    DataRow row = dataRowView.Row;

                    // The cell value is turned into a string. DBNull gives "", which is a key only
                    // if some dependVal list has an empty entry, such as "A,".
                    if (mainGroups.ContainsKey(row[_mainCaseColName].ToString()))
                    {
                        var group = mainGroups[row[_mainCaseColName].ToString()];
                        // If the same group is already shown, for example after moving between
                        // cells of one row, nothing is reset or rebuilt.
                        if (!IfAlreadyShown(group))
                        {
                            foreach (DataRow dr in client.dataSet.Tables["columnInfo"].Select("name LIKE '" + tabName + "_%' AND dependsOn <> ''"))
                            {
                                // Columns that depend on the sub-case column are skipped here.
                                // Their dependVal lists hold sub-case values, not main-case
                                // values, and SubGroupHandler handles them.
                                if (client.dataSet.Tables["columnInfo"].Select("name = '" + dr["name"] + "' AND dependsOn='" + _subCaseColName + "'").Length == 0)
                                {
                                    if (!CheckValue(dr["dependVal"].ToString(), row[_mainCaseColName].ToString()))
                                    {
                                        ClearRowView(dataRowView, dr["name"].ToString());
                                    }
                                }
                            }

                            sidePanel.Children.Clear();
                            sidePanel.Children.Add(group);
                            // The one subTab is moved into this group's holder. First it is
                            // detached from the holder that showed it before, because it can have
                            // only one parent.
                            foreach (ContentControl holder in ((StackPanel)group.Content).Children.OfType<ContentControl>())
                            {
                                var shared = (TabControl)holder.Tag;
                                if (shared.Parent is ContentControl)
                                    ((ContentControl)shared.Parent).Content = null;
                                holder.Content = shared;
                            }
                        }
                    }
                    else
                    {
                        // A value with no group resets every dependent column of the table and
                        // empties the panel.
                        foreach (DataRow dr in client.dataSet.Tables["columnInfo"].Select("name LIKE '" + tabName + "_%' AND dependsOn <> ''"))
                        {
                            ClearRowView(dataRowView, dr["name"].ToString());
                        }
                        sidePanel.Children.Clear();
                    }
                }
            }
            else
            {
                sidePanel.Children.Clear();
            }
        }

        /// <summary>
        /// Writes the column's DefaultValue, or DBNull when that is null, into the selected row.
        /// </summary>
        private void ClearRowView(DataRowView rowView, string columnName)
        {
            var defaultVal = rowView.DataView.Table.Columns[columnName].DefaultValue;
            if (defaultVal == null)
            {
                rowView[columnName] = DBNull.Value;
            }
            else
            {
                rowView[columnName] = defaultVal;
            }
        }

        /// <summary>
        /// The fallback new GroupBox never equals a stored group. An empty panel or a non-group
        /// first child therefore counts as not shown.
        /// </summary>
        private bool IfAlreadyShown(GroupBox group)
        {
            GroupBox groupBox = new GroupBox();
            if (sidePanel.Children != null && sidePanel.Children.Count > 0 && sidePanel.Children[0] is GroupBox)
            {
                groupBox = (sidePanel.Children[0] as GroupBox);
            }
            // Compares the groups themselves: the groups of several case values of one dependant
            // share one header string.
            if (groupBox != group)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// The comparison is exact and case-sensitive against each comma-separated entry. For
        /// example, "A,B" matches "B" but not "b" or " B".
        /// </summary>
        private bool CheckValue(string dependValues, string value)
        {
            var valueInTable = false;
            foreach (var singleValue in dependValues.Split(','))
            {
                if (singleValue.Equals(value))
                    valueInTable = true;
            }
            return valueInTable;
        }

        private void dataGrid_CurrentCellChanged(object sender, EventArgs e)
        {
            if (e != null)
            {
                // This re-runs the selection logic with null arguments, which
                // dataGrid_SelectionChanged does not read.
                dataGrid_SelectionChanged(null, null);
            }
        }

        private void dataGridCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An edit is committed only when the change comes from an open drop-down. The chosen
            // value then reaches the row at once, not when the cell is left.
            if (e != null && ((ComboBox)sender).IsDropDownOpen)
            {
                masterGrid.CommitEdit();
            }
        }
        public List<DataRowView> GetSelectedRows()
        {
            // The capacity counts the placeholder too. The loop then skips the placeholder, so the
            // list may hold one fewer item than that.
            var ret = new List<DataRowView>(masterGrid.SelectedItems.Count);

            foreach (var o in masterGrid.SelectedItems)
            {
                if (!CollectionView.NewItemPlaceholder.Equals(o))
                {
                    ret.Add(o as DataRowView);
                }
            }

            return ret;
        }
        public void UnselectRows(int count)
        {
            GUIHelper.DeselectRows(masterGrid, count);
        }
        public bool GoToRow(DataRow row)
        {
            // This returns false without scrolling when ItemsSource is not a DataView.
            return masterGrid.ItemsSource is DataView && GUIHelper.ScrollToRow(masterGrid, row);
        }

        public void GetAllRows(List<DataRowView> list)
        {
            // Rows are appended to the caller's list in the view's current sort and filter order.
            if (masterGrid.ItemsSource is DataView)
            {
                foreach (DataRowView rowView in (DataView)masterGrid.ItemsSource)
                {
                    list.Add(rowView);
                }
            }
        }

        public bool IsSelectionSupported
        {
            get { return true; }
        }
    }
}
