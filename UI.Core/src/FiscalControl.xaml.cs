/*
 * Edits a table through a text box and a check box bound to its first two columns, with a label
 * that is shown only while the check box is ticked. The bindings are made when the control loads
 * rather than in the constructor, and they resolve against the table's default view.
 */
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Controls.Primitives;


namespace QUABEVIK
{
    /// <summary>
    /// Interaction logic for FiscalControl.xaml
    /// </summary>
    public partial class FiscalControl : UserControl
    {
        readonly Modules.Core.POSClient _client;
        readonly string _tabName;

        public FiscalControl(Modules.Core.POSClient client, string tableName)
        {
            InitializeComponent();
            _client = client;
            _tabName = tableName;
            NIPCB.Checked += NIPCB_CheckedChanged;
            NIPCB.Unchecked += NIPCB_CheckedChanged;
        }

        private void NIPCB_CheckedChanged(object sender, RoutedEventArgs e)//on check/uncheck
        {
            // A null IsChecked, the indeterminate state, hides the label just as unchecked does.
            NIPLabel.Visibility = NIPCB.IsChecked != null && NIPCB.IsChecked.Value ? Visibility.Visible : Visibility.Hidden;
        }

        #region Events

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

            CreateForm(_client.dataSet.Tables[_tabName]);

        }

        #endregion


        #region Private methods

        private void CreateForm(DataTable dataTable)
        {
            // Column 0 goes to the text box and column 1 to the check box. With fewer than two
            // columns nothing is bound, but the DataContext is still set.
            if (dataTable.Columns.Count > 1)
            {
                BindNIPTextBox(dataTable.Columns[0].ColumnName);
                BindNIPCheckBox(dataTable.Columns[1].ColumnName);
            }
            DataContext = _client.dataSet.Tables[_tabName].DefaultView;
        }

        private void BindNIPCheckBox(string columnName)
        {
            Binding b = GUIHelper.CreateBinding(_client, columnName, columnName);
            NIPCB.SetBinding(ToggleButton.IsCheckedProperty, b);
        }

        private void BindNIPTextBox(string columnName)
        {
            Binding b = GUIHelper.CreateBinding(_client, columnName, columnName);
            NIPTextBox.SetBinding(TextBox.TextProperty, b);
        }

        #endregion
    }
}
