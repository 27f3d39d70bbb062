/*
 * A dialog that lists tables as checkboxes and returns the user's choice. The constructors copy
 * the table-info rows and hide the import-only options when not importing. The import overloads
 * add a source banner, show the open-all option or set a filter. On load, the filter decides which
 * rows become checkboxes. A row is kept only if the device's display name fits its availableIn and
 * notAvailableIn patterns, and each kept box is followed by column-compatibility text when that
 * info exists. OK collects the checked names and the three option flags, which callers read
 * through the properties after a true dialog result.
 */
using System;
using System.Collections;
using System.Data;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using Communication.Core;
using Modules.Core;

namespace QUABEVIK
{
    public partial class TablesCheckWindow : Window
    {
        /// <summary>
        /// Read only in Window_Loaded, so it must be set before the window is shown.
        /// </summary>
        public String labelTxt = "";

        private DataTable tabsInfo;
        private ArrayList checkedTables;

        private bool clearTables;
        private bool checkValid;
        private bool openAll;
        /// <summary>
        /// State of the select-all toggle, also used as the initial state of each new checkbox;
        /// false until btnCheckAll_Click flips it.
        /// </summary>
        private bool check;

        /// <summary>
        /// The default "readOnly" matches none of the named filters in Window_Loaded, so it selects
        /// the default query.
        /// </summary>
        private string tabFilter = "readOnly";
        private string fromClient = "";
        private string toClient = "";
        private POSClient client;
        private DeviceVersion deviceVersion;

        public TablesCheckWindow(POSClient client, DeviceVersion deviceVersion, DataTable tableInfos, Boolean import, string from, string to) : this(client, deviceVersion, tableInfos, import)
        {
            // An empty or null source name is shown as "Nieznana". The banner below appears only
            // when source and target differ.
            fromClient = String.IsNullOrEmpty(from) ? "Nieznana" : from;
            toClient = to;

            if (import)
            {
                if (this.fromClient != this.toClient)
                {
                    TextBlock fromTB = new TextBlock();
                    fromTB.VerticalAlignment = VerticalAlignment.Center;
                    fromTB.HorizontalAlignment = HorizontalAlignment.Center;
                    fromTB.FontWeight = FontWeights.UltraBold;
                    fromTB.FontSize = 13;
                    fromTB.TextWrapping = TextWrapping.WrapWithOverflow;
                    fromTB.Margin = new Thickness(0, 5, 0, 5);
                    fromTB.Text = "Import danych z " + fromClient + " do " + toClient;
                    fromTB.SetValue(Grid.RowProperty, 0);
                    MainGrid.Children.Add(fromTB);
                }
                cbOpenAll.Content = "Otwórz okna po imporcie";
                cbOpenAll.Visibility = Visibility.Visible;
            }
        }

        public TablesCheckWindow(POSClient client, DeviceVersion deviceVersion, DataTable tableInfos, bool import, string filter) : this(client, deviceVersion, tableInfos, import)
        {
            tabFilter = filter;
            // Only the read filter shows the open-all option here. This comparison ignores case,
            // while Window_Loaded compares filters exactly.
            if (import && String.Equals("read", tabFilter, StringComparison.OrdinalIgnoreCase))
                cbOpenAll.Visibility = Visibility.Visible;
        }

        public TablesCheckWindow(POSClient client, DeviceVersion deviceVersion, DataTable tableInfos, Boolean import)
        {
            InitializeComponent();

            // Copy gives the window its own table, so the caller's table-info table is not changed
            // through it.
            tabsInfo = tableInfos.Copy();
            checkedTables = new ArrayList();
            this.client = client;
            this.deviceVersion = deviceVersion;

            if (!import)
            {
                cbClearTables.Visibility = Visibility.Collapsed;
                cbCheckValid.Visibility = Visibility.Collapsed;
                // Collapsing both grid rows removes the space left by the hidden import options.
                clearTabRow.Height = new GridLength(0);
                importInfoRow.Height = new GridLength(0);
            }
            // Leaves 400 units of the work-area height for the rest of the dialog around the
            // checkbox panel.
            CheckBoxes.MaxHeight = SystemParameters.WorkArea.Height - 400;
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            DataRow[] dataRows;
            if (tabFilter == "read")
                dataRows = DataSetHelper.GetReadableTables(client.dataSet);
            else if (tabFilter == "send")
                dataRows = DataSetHelper.GetSendableTables(client.dataSet);
            else if (tabFilter == "export")
                dataRows = DataSetHelper.GetExportableTables(client.dataSet);
            else
                dataRows = tabsInfo.Select("readOnly <> 'True' AND button <> ''", "button");
            LabelText.Text = labelTxt;
            foreach (DataRow row in dataRows)
            {
                CheckBox cb = new CheckBox();
                cb.IsChecked = check;
                cb.Margin = new Thickness(10, 2, 0, 2);
                // The table name becomes the element name, which btnOK_Click collects, so it must
                // be a valid WPF element name.
                cb.Name = row["name"].ToString();
                cb.Content = row["button"].ToString();
                if (tabFilter == "send" && !client.OverrideNonFisalOrders)
                {
                    // true.Equals matches only a boxed bool true; DBNull or any other value leaves
                    // the caption unchanged.
                    if (true.Equals(row["notInFiscal"]))
                    {
                        cb.Content = cb.Content + "   (tylko niefiskalna)";
                    }
                }

                // A missing column, or DBNull turned into null by the as cast, counts as no
                // restriction.
                string availableIn = row.Table.Columns.Contains("availableIn") ? row["availableIn"] as string : String.Empty;
                string notAvailableIn = row.Table.Columns.Contains("notAvailableIn") ? row["notAvailableIn"] as string : String.Empty;

                // Both patterns are regular expressions that may match anywhere in DisplayName.
                // The row is kept when availableIn is empty or matches, and notAvailableIn is
                // empty or does not match.
                if ((String.IsNullOrEmpty(availableIn) || Regex.IsMatch(deviceVersion.DisplayName, availableIn)) &&
                    (String.IsNullOrEmpty(notAvailableIn) || !Regex.IsMatch(deviceVersion.DisplayName, notAvailableIn)))
                {
                    CheckBoxes.Children.Add(cb);
                    // The test is on the columns of tabsInfo. The expander goes into the same
                    // panel right after its checkbox.
                    if (tabsInfo.Columns.Contains("goodColumns") && tabsInfo.Columns.Contains("badColumns"))
                    {
                        Expander expander = new Expander();
                        expander.Header = "Informacje o zgodności kolumn";
                        expander.Width = 370;
                        expander.Margin = new Thickness(25, 10, 0, 5);
                        Grid grid = new Grid();
                        grid.Margin = new Thickness(5, 0, 0, 0);
                        grid.RowDefinitions.Add(new RowDefinition());
                        grid.RowDefinitions.Add(new RowDefinition());
                        // An empty column list leaves its grid row without text.
                        if (row["goodColumns"].ToString() != "")
                        {
                            TextBlock goodBlock = new TextBlock();
                            goodBlock.TextWrapping = TextWrapping.WrapWithOverflow;
                            goodBlock.Margin = new Thickness(0, 5, 0, 5);
                            goodBlock.Width = 350;
                            goodBlock.Text = "Kolumny, które zostaną zaimportowane:\n" + row["goodColumns"].ToString();
                            goodBlock.SetValue(Grid.RowProperty, 0);
                            grid.Children.Add(goodBlock);
                        }
                        if (row["badColumns"].ToString() != "")
                        {
                            TextBlock badBlock = new TextBlock();
                            badBlock.TextWrapping = TextWrapping.WrapWithOverflow;
                            badBlock.Margin = new Thickness(0, 5, 0, 5);
                            badBlock.MaxWidth = 350;
                            badBlock.Text = "Kolumny, które nie zostaną zaimportowane:\n" + row["badColumns"].ToString();
                            badBlock.SetValue(Grid.RowProperty, 1);
                            grid.Children.Add(badBlock);
                        }
                        expander.Content = grid;
                        CheckBoxes.Children.Add(expander);
                    }
                }
            }
        }


        public ArrayList CheckedTables
        {
            get { return checkedTables; }
        }

        public Boolean ClearTables
        {
            get
            {
                return clearTables;
            }
        }

        public Boolean CheckValid
        {
            get
            {
                return checkValid;
            }
        }

        public Boolean OpenAll
        {
            get
            {
                return openAll;
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.clearTables = (bool) cbClearTables.IsChecked;
            this.checkValid = (bool)cbCheckValid.IsChecked;
            this.openAll = (bool)cbOpenAll.IsChecked;
            // Expanders share the panel with the checkboxes and are skipped by the type test.
            // Names are collected in display order.
            foreach (Object o in CheckBoxes.Children)
            {
                if (o is CheckBox)
                {
                    CheckBox cb = (CheckBox)o;
                    if (cb.IsChecked == true)
                        checkedTables.Add(cb.Name);
                }
            }
            // With nothing checked the dialog stays open, and since nothing was added, the list is
            // still empty on the next attempt.
            if (checkedTables.Count < 1)
            {
                MessageBox.Show("Proszę zaznaczyć przynajmniej jedną tabelę.", 
                    "Informacja", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            // In a dialog opened with ShowDialog, setting DialogResult closes it and makes that
            // call return true.
            this.DialogResult = true;
        }

        private void btnCheckAll_Click(object sender, RoutedEventArgs e)
        {
            // The toggle applies to every checkbox at once, whatever their individual states, and
            // the button caption switches to the opposite action.
            check = !check;
            foreach (Object o in CheckBoxes.Children)
            {
                if (o is CheckBox)
                {
                    CheckBox cb = (CheckBox)o;
                    cb.IsChecked = check;
                }
            }
            if (check == true)
                btnCheckAll.Content = "Odznacz wszystko";
            else
                btnCheckAll.Content = "Zaznacz wszystko";
        }
    }
}
