/*
 * Hosts one tab per TabDefinition, each holding an ExpandedMasterDetail built from that
 * definition, and forwards grid and selection queries to those tabs. GetSelectedRows and
 * UnselectRows act only on the selected tab. GoToRow, GetAllRows and GetMasterGrids visit the tabs
 * in the order they were created. TabDefinition.UpdateColumnNames rewrites field names in a
 * definition and its dependent table in place.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using System.Data;

using Modules.Core;
using UI.Core;


namespace QUABEVIK
{
    /// <summary>
    /// Interaction logic for TabbedControl.xaml
    /// </summary>
    public partial class TabbedControl : UserControl, IUniqueEnabled, ISelectionEnabled
    {
        /// <summary>
        /// Tab contents in creation order, kept alongside tabControl.Items so the forwarding
        /// methods can reach every tab and not only the selected one.
        /// </summary>
        List<FrameworkElement> content = new List<FrameworkElement>();
        /// <summary>
        /// All tabs are built here, one per entry of def, in array order.
        /// </summary>
        public TabbedControl(POSClient client, DataSet dataSet, TabDefinition[] def)
        {
            InitializeComponent();
            GenerateTabs(client, dataSet, def);
        }




        private void GenerateTabs(POSClient client, DataSet dataSet, TabDefinition[] def)
        {
            
            foreach (TabDefinition tabDef in def)
            {
                GenerateTab(client, dataSet, tabDef);
            }
        }

        private void GenerateTab(POSClient client, DataSet dataSet, TabDefinition tab)
        {
            TabItem item = new TabItem();
            tabControl.Items.Add(item);
            item.Header = tab.Name;

            ExpandedMasterDetail control = new ExpandedMasterDetail(client, dataSet, tab);
            item.Content = control;

            content.Add(control);


        }

        /// <summary>
        /// Appends to the caller's list without clearing it; the grids come out in tab order.
        /// </summary>
        public void  GetMasterGrids(List<DataGrid> masterGrids)
        {
            foreach (IUniqueEnabled element in content.OfType<IUniqueEnabled>())
            {
                element.GetMasterGrids(masterGrids);
            }
        }

        #region ISelectionEnabled Members

        /// <summary>
        /// Returns an empty list, not null, when the selected tab's content does not support
        /// selection or nothing is selected.
        /// </summary>
        public List<DataRowView> GetSelectedRows()
        {
            ISelectionEnabled selection = tabControl.SelectedContent as ISelectionEnabled;
            if (selection != null)
            {
                return selection.GetSelectedRows();
            }
            return new List<DataRowView>();

        }

        /// <summary>
        /// Reports true whatever the tabs contain.
        /// </summary>
        public bool IsSelectionSupported
        {
            get
            {
                return true;
            }
        }

        public void UnselectRows(int count)
        {
            ISelectionEnabled selection = tabControl.SelectedContent as ISelectionEnabled;
            if (selection != null)
            {
                selection.UnselectRows(count);
            }
        }

        /// <summary>
        /// Stops at the first tab whose content accepts the row, so later tabs are not asked;
        /// returns false when none does.
        /// </summary>
        public bool GoToRow(DataRow row)
        {
            foreach (FrameworkElement item in content)
            {
                ISelectionEnabled selection = item as ISelectionEnabled;
                if (selection != null)
                {
                    if (selection.GoToRow(row))
                        return true;
                }
            }

            return false;
            
        }

        /// <summary>
        /// Adds the rows of every tab to the caller's list, in tab order.
        /// </summary>
        public void GetAllRows(List<DataRowView> list)
        {
            foreach (FrameworkElement item in content)
            {
                ISelectionEnabled selection = item as ISelectionEnabled;
                if (selection != null)
                {
                    selection.GetAllRows(list);
                }
            }
        }

        #endregion
    }
    /// <summary>
    /// Describes one tab: its header Name, the source TableName, a TypeFieldName/TypeFieldValue
    /// pair, the fields shown, and an optional dependent table.
    /// </summary>
    public class TabDefinition
    {
        public string Name;
        public string TableName;
        public string TypeFieldName;
        public string TypeFieldValue;
        public string[] IncludedFields;

        public DependentTable DependentTab;
        public static TabDefinition[] UpdateColumnNames(TabDefinition[] definitions)
        {
            foreach (var item in definitions)
            {
                UpdateColumnNames(item);
            }
            return definitions;
        }
        /// <summary>
        /// Overwrites the definition's fields in place, so an IncludedFields array shared with
        /// other definitions changes for them too. IncludedFields must be non-null, and
        /// DependentTab may be null. masterField is resolved against the definition's table, while
        /// detailField and the dependent table's IncludedFields are resolved against detailTable.
        /// </summary>
        public static TabDefinition UpdateColumnNames(TabDefinition definition)
        {
            definition.TypeFieldName = DataSetHelper.GetColumnName(definition.TableName, definition.TypeFieldName);
            for (int i = 0; i < definition.IncludedFields.Length; i++)
            {
                definition.IncludedFields[i] = DataSetHelper.GetColumnName(definition.TableName, definition.IncludedFields[i]);
            }
            DependentTable dependentTable = definition.DependentTab;
            if (dependentTable != null)
            {
                dependentTable.detailField = DataSetHelper.GetColumnName(dependentTable.detailTable, dependentTable.detailField);
                dependentTable.masterField = DataSetHelper.GetColumnName(definition.TableName, dependentTable.masterField);
                for (int i = 0; i < dependentTable.IncludedFields.Length; i++)
                {
                    dependentTable.IncludedFields[i] = DataSetHelper.GetColumnName(dependentTable.detailTable, dependentTable.IncludedFields[i]);
                }
            }

            return definition;
        }
    }
    /// <summary>
    /// Links a detail table to the definition's table through masterField and detailField;
    /// IncludedFields lists the detail columns shown.
    /// </summary>
    public class DependentTable
    {
        public string Name;

        public string masterField;
        public string detailTable;
        public string detailField;
        public string[] IncludedFields;

    }
}
