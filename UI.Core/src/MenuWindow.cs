/*
 * Shows one device table inside a window with Send, Save, Read and Delete menus. The menus are
 * built on Loaded from that table's flags in the client's "tablesInfo" table. Every action works
 * on the shared `_client.dataSet`. Send and Delete get their rows from the inner content through
 * `ISelectionEnabled`, and the window passes that interface's calls on to the content. After a
 * partial send or delete, the client's `Exchanges` count decides which leading rows are
 * unselected, deleted locally or navigated to. Reads merge the returned data set into the shared
 * one, after asking whether to overwrite or append.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Communication.Core;
using Microsoft.Win32;
using Modules.Core;
using UI.Core;

namespace QUABEVIK
{
    /// <summary>
    /// Window with menu & its content placeholder.
    /// </summary>
    /// <remarks>
    /// The UI for the window is defined in MenuWindow.xaml.
    /// </remarks>
    public partial class MenuWindow : Window, ISelectionEnabled
    {
        /// <summary>
        /// Read-only after construction; every send, read, delete and export goes through this
        /// client and its `dataSet`.
        /// </summary>
        private readonly POSClient _client;
        /// <summary>
        /// Key into both `_client.dataSet.Tables` and the "name" column of "tablesInfo", so it must
        /// match a table name there.
        /// </summary>
        private readonly string _tableName;
        /// <summary>
        /// Backing field for `InnerContent`; set it only through the property so the placeholder
        /// stays in step.
        /// </summary>
        private FrameworkElement _innerContent;

        public DeviceVersion DeviceVersion { get; set; }

        /// <summary>
        /// POS client.
        /// </summary>
        public POSClient Client
        {
            get { return _client; }
        }

        /// <summary>
        /// Name of the table managed by this window.
        /// </summary>
        public string TableName
        {
            get { return _tableName; }
        }

        /// <summary>
        /// Content placeholder.
        /// </summary>
        public FrameworkElement InnerContent
        {
            get { return _innerContent; }
            protected set
            {
                _innerContent = value;
                // Writing the field alone would leave the old control on screen, so the
                // placeholder's content is replaced here too.
                contentPlaceholder.Content = value;
            }
        }

        /// <summary>
        /// Maind menu
        /// </summary>
        public Menu MainMenu
        {
            get { return Menu; }
        }

        /// <summary>
        /// True only when the content implements `ISelectionEnabled` and also reports support; null
        /// content or content without the interface gives false.
        /// </summary>
        protected bool ContentSelectable
        {
            get
            {
                var sel = _innerContent as ISelectionEnabled;
                return sel != null && sel.IsSelectionSupported;
            }
        }

        protected MenuWindow(POSClient client, DeviceVersion deviceVersion, string tableName, Window owner)
        {
            InitializeComponent();
            // Caps the window at the desktop work area so content-driven sizing cannot push it
            // past the screen.
            MaxWidth = SystemParameters.WorkArea.Width;
            MaxHeight = SystemParameters.WorkArea.Height;
            Owner = owner;
            _client = client;
            _tableName = tableName;
            // `InnerContent` is not set here; derived constructors and the public constructor
            // assign it after this runs, before `Loaded` builds the menus.
            DeviceVersion = deviceVersion;
        }

        /// <summary>
        /// Standard constructor.
        /// </summary>
        /// <param name="content">Inner content placed on the window.</param>
        public MenuWindow(FrameworkElement content, Window owner, POSClient client, DeviceVersion deviceVersion, string tableName)
            : this(client, deviceVersion, tableName, owner)
        {
            // Must be set before the window loads, because `CreateMenuItems` checks the content's
            // selection support only once.
            InnerContent = content;
        }

        /// <summary>
        /// Creates menu's items.
        /// </summary>
        protected virtual void CreateMenuItems()
        {
            // Looks up this table's capability row in "tablesInfo"; only the first match is used.
            DataRow[] rows = _client.dataSet.Tables["tablesInfo"].Select("name like '" + _tableName + "'");
            // Without a capability row nothing is added or disabled, so the menus keep their state
            // from the XAML.
            if (rows.Length == 0) return;
            DataRow r = rows[0];
            MenuItem item;
            // Flags are compared with `Equals(true)`, so a DBNull or false value both count as
            // "not allowed".
            if (r["canSend"].Equals(true))
            {
                item = new MenuItem { Header = "Wyślij wszystkie" };
                item.AddHandler(MenuItem.ClickEvent, new RoutedEventHandler(SendAllMenuItem_Click));
                menuSend.Items.Add(item);
                // The send-selected entry appears only if the content supports selection when the
                // menu is built; later content changes do not add it.
                if (ContentSelectable)
                {
                    item = new MenuItem { Header = "Wyślij zaznaczone" };
                    item.AddHandler(MenuItem.ClickEvent, new RoutedEventHandler(SendSelectedMenuItem_Click));
                    menuSend.Items.Add(item);
                }
            }
            // An empty Send menu stays visible but disabled, unlike Save, which is also collapsed.
            menuSend.IsEnabled = menuSend.Items.Count > 0;
            if (r["canTextExport"].Equals(true) || r["canPDFExport"].Equals(true) || r["canCSVExport"].Equals(true))
            {
                if (r["canTextExport"].Equals(true))
                {
                    item = new MenuItem { Header = "Zapisz do pliku tekstowego" };
                    item.AddHandler(MenuItem.ClickEvent, new RoutedEventHandler(TextExportAllMenuItem_Click));
                    menuSave.Items.Add(item);
                }
                if (r["canCSVExport"].Equals(true))
                {
                    item = new MenuItem { Header = "Zapisz do pliku CSV" };
                    item.AddHandler(MenuItem.ClickEvent, new RoutedEventHandler(CSVExportAllMenuItem_Click));
                    menuSave.Items.Add(item);
                }
                if (r["canPDFExport"].Equals(true))
                {
                    item = new MenuItem { Header = "Eksportuj do PDF" };
                    item.AddHandler(MenuItem.ClickEvent, new RoutedEventHandler(PDFExportAllMenuItem_Click));
                    menuSave.Items.Add(item);
                }
            }
            menuSave.IsEnabled = menuSave.Items.Count > 0;
            // Save is hidden entirely when none of the three export flags is set.
            menuSave.Visibility = menuSave.Items.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            if (r["canReadAll"].Equals(true))
            {
                item = new MenuItem { Header = "Odczytaj wszystkie" };
                item.AddHandler(MenuItem.ClickEvent, new RoutedEventHandler(ReadAllMenuItem_Click));
                menuRead.Items.Add(item);
            }
            // The Read menu gets no enable/visibility update, so with neither read flag it stays
            // as the XAML defines it.
            if (r["canReadRange"].Equals(true))
            {
                item = new MenuItem { Header = "Odczytaj zakres" };
                item.AddHandler(MenuItem.ClickEvent, new RoutedEventHandler(ReadRangeMenuItem_Click));
                menuRead.Items.Add(item);
            }

            // Only the interface is required here, not `IsSelectionSupported`; the click handler
            // rechecks `ContentSelectable` and does nothing if it is false.
            if (r["canDelete"].Equals(true) && _innerContent is ISelectionEnabled)
            {
                item = new MenuItem { Header = "Usuń zaznaczone" };
                item.AddHandler(MenuItem.ClickEvent, new RoutedEventHandler(DeleteMenuItem_Click));
                menuDel.Items.Add(item);
            }
            else
            {
                menuDel.IsEnabled = false;
            }
        }

        /// <summary>
        /// Export all to PDF file
        /// </summary>
        protected virtual void ExportToPdfFile(DataTable tabToSend)
        {
            // An empty table only shows an information box; no dialog opens and no file is
            // written.
            if (tabToSend.Rows.Count == 0)
            {
                MessageBox.Show("Brak danych do zapisu.", "Informacja", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            // Suggested name is the device file name plus the current date, for example
            // "X_05-03-2024".
            var saveFileDialog = new SaveFileDialog
                                     {
                                         FileName = string.Format("{0}_{1}",DeviceVersion.GetFileName(), DateTime.Now.ToString("dd-MM-yyyy")),
                                         DefaultExt = ".pdf",
                                         Filter = "Pliki PDF (*.pdf)|*.pdf"
                                     };
            if (saveFileDialog.ShowDialog() == true)
            {
                string filename = saveFileDialog.FileName;
                // The check is case-sensitive, so a name ending in ".PDF" still gets ".pdf"
                // appended.
                if (!filename.EndsWith(".pdf"))
                {
                    filename += ".pdf";
                }
                try
                {
                    // Any exception from writing or from launching the viewer below is caught and
                    // shown, and the file may already exist if only the launch failed.
                    ExportToPdfFile(tabToSend, filename);

                    // Asks the shell to open the new file with the application registered for
                    // PDFs.
                    var psi = new ProcessStartInfo(filename) {Verb = "open"};
                    new Process {StartInfo = psi}.Start();
                }
                catch (Exception ex)
                {
                    GUIHelper.ShowFailureInfo(this, string.Format("Bład w czasie eksportu pliku.{0}{1}", Environment.NewLine, ex.Message));
                    return;
                }
            }
        }

        /// <summary>
        /// Exports datatable to PDF file 
        /// </summary>
        /// <param name="tabToSend">table to export</param>
        /// <param name="filename">filename to write</param>        
        private void ExportToPdfFile(DataTable tabToSend, string filename)
        {
            // Rows come from the window's own `GetAllRows`, which leaves the list empty when the
            // content is not selectable; `tabToSend` gives the table and the list gives the rows.
            var rows = new List<DataRowView>();
            GetAllRows(rows);
            var writer = new QUABEVIKPdfWriter(_client);
            // The `DataRowView`s are unwrapped to their underlying `DataRow`s before writing.
            writer.WriteSelected(filename, DeviceVersion, _client.dataSet, tabToSend, rows.Select(rowView => rowView.Row).ToList());
        }

        /// <summary>
        /// Export all to text file
        /// </summary>
        protected virtual void ExportToTextFile(DataTable tabToSend)
        {
            if (tabToSend.Rows.Count == 0)
            {
                MessageBox.Show("Brak danych do zapisu.", "Informacja", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            var saveFileDialog = new SaveFileDialog
            {
                FileName = string.Format("{0}_{1}", DeviceVersion.GetFileName(), DateTime.Now.ToString("dd-MM-yyyy")),
                DefaultExt = ".txt",
                Filter = string.Format("Plik tekstowy {0} (*.txt)|*.txt", ModulesContext.ApplicationName)
            };
            if (saveFileDialog.ShowDialog() == true)
            {
                string filename = saveFileDialog.FileName;
                if (!filename.EndsWith(".txt"))
                {
                    filename += ".txt";
                }
                // The writer is created outside the try, so only `WriteSelected` failures are
                // caught and reported.
                var writer = new QUABEVIKTextWriter(_client);
                try
                {
                    writer.WriteSelected(filename, DeviceVersion, _client.dataSet, tabToSend);
                }
                catch (Exception ex)
                {
                    GUIHelper.ShowFailureInfo(this, string.Format("Bład w czasie zapisu pliku.{0}{1}", Environment.NewLine, ex.Message));
                    return;
                }
            }
        }

        /// <summary>
        /// Export all to CSV file
        /// </summary>
        protected virtual void ExportToCSVFile(DataTable tabToSend)
        {
            if (tabToSend.Rows.Count == 0)
            {
                MessageBox.Show("Brak danych do zapisu.", "Informacja", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            var saveFileDialog = new SaveFileDialog
            {
                FileName = string.Format("{0}_{1}", DeviceVersion.GetFileName(), DateTime.Now.ToString("dd-MM-yyyy")),
                DefaultExt = ".txt",
                Filter = "Plik CSV (oddzielany średnikami)|*.csv|Plik CSV (oddzielany przecinkami)|*.csv"
            };
            if (saveFileDialog.ShowDialog() == true)
            {
                string filename = saveFileDialog.FileName;
                if (!filename.EndsWith(".csv"))
                {
                    filename += ".csv";
                }
                // `FilterIndex` is 1-based: the first filter (semicolon-separated) gives ";", and
                // the second, or any other index, gives ",".
                var writer = new NPSCSVWriter(_client, saveFileDialog.FilterIndex == 1 ? ";" : ",");
                try
                {
                    writer.WriteSelected(filename, DeviceVersion, _client.dataSet, tabToSend);
                }
                catch (Exception ex)
                {
                    GUIHelper.ShowFailureInfo(this, string.Format("Bład w czasie zapisu pliku.{0}{1}", Environment.NewLine, ex.Message));
                    return;
                }
            }
        }

        private void TextExportAllMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The "all" export handlers pass the whole live table from the shared data set, not a
            // copy or the content's view of it.
            ExportToTextFile(_client.dataSet.Tables[TableName]);
        }

        private void CSVExportAllMenuItem_Click(object sender, RoutedEventArgs e)
        {
            ExportToCSVFile(_client.dataSet.Tables[TableName]);
        }

        private void PDFExportAllMenuItem_Click(object sender, RoutedEventArgs e)
        {
            ExportToPdfFile(_client.dataSet.Tables[TableName]);
        }

        /// <summary>
        /// Window loaded event handler.
        /// Creates menu's items.
        /// </summary>
        protected virtual void Window_Loaded(object sender, RoutedEventArgs e)
        {
            CreateMenuItems();
            // Switching to manual sizing keeps the size reached so far, so later content changes
            // do not resize the window.
            SizeToContent = SizeToContent.Manual;
            // Centres horizontally in the work area using the laid-out width; for example, a
            // 1920-wide area and an 800-wide window give Left = 560. Top is left unchanged.
            Left = (SystemParameters.WorkArea.Width - ActualWidth)/2;
        }

        /// <summary>
        /// All records send event handler.
        /// </summary>
        private void SendAllMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // An empty live table only shows a message; nothing is sent.
            if (_client.dataSet.Tables[_tableName].Rows.Count > 0)
            {
                DataTable tabToSend = _client.dataSet.Tables[_tableName];
                if (ContentSelectable)
                {
                    // With selectable content the rows are taken in the order the content returns
                    // them, and that list is kept so a failure can be mapped back to a row.
                    var rows = new List<DataRowView>();
                    ((ISelectionEnabled) _innerContent).GetAllRows(rows);
                    // `Clone` copies the schema without data, giving an empty table with the same
                    // columns, into which the rows are imported one by one.
                    tabToSend = tabToSend.Clone();
                    tabToSend.Clear();
                    foreach (var dataRowView in rows)
                    {
                        tabToSend.ImportRow(dataRowView.Row);
                    }
                    Send(true, tabToSend, rows);
                }
                else
                {
                    // Without selectable content the live table itself is sent and no row list is
                    // passed, so a failure cannot move the cursor.
                    Send(true, tabToSend, null);
                }
            }
            else
                MessageBox.Show("Brak rekordów w bazie.", "Informacja", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// Selected records send event handler.
        /// </summary>
        private void SendSelectedMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (!ContentSelectable)
                return;
            // Selected rows are imported into an empty copy of the table's schema, so only they
            // are sent, in selection order.
            List<DataRowView> rows = ((ISelectionEnabled) _innerContent).GetSelectedRows();
            if (rows.Count > 0)
            {
                DataTable tabToSend = _client.dataSet.Tables[_tableName].Copy();
                // `Copy` brought the data along, so the rows are cleared before the selected ones
                // are imported.
                tabToSend.Rows.Clear();

                foreach (var dataRowView in rows)
                {
                    tabToSend.ImportRow(dataRowView.Row);
                }
                Send(false, tabToSend, rows);
            }
            else
                MessageBox.Show("Proszę zaznaczyć pozycje do wysłania.", "Informacja", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// `all` chooses whether a partial failure also unselects the leading rows; `rowsToSend`
        /// may be null, and then no navigation happens.
        /// </summary>
        private void Send(bool all, DataTable tabToSend, List<DataRowView> rowsToSend)
        {
            try
            {
                CommResult rs = _client.SendSelected(_client.dataSet, tabToSend, _tableName);
                // Both helpers receive the result and choose for themselves whether to show
                // anything.
                GUIHelper.ShowMessageOnFailure(this, rs);
                GUIHelper.ShowMessageOnSuccess(this, rs, _client.dataSet, _tableName, "onSend");
                var selector = _innerContent as ISelectionEnabled;
                // Cursor handling runs only on a failure after at least one exchange, and only
                // when the content implements the selection interface.
                if (selector != null && !rs.IsSuccess && rs.Exchanges > 0)
                {
                    if (!all)
                    {
                        // With Exchanges = 3, the first two selected rows are unselected. This
                        // happens only for a selected send, so the selection keeps what was not
                        // done.
                        selector.UnselectRows(rs.Exchanges - 1);
                    }
                    if (rowsToSend != null)
                    {
                        // With Exchanges = 3 the cursor moves to `rowsToSend[2]`. This assumes the
                        // list holds at least `Exchanges` entries.
                        selector.GoToRow(rowsToSend[rs.Exchanges - 1].Row);
                    }
                }
            }
            catch (Exception ex)
            {
                GUIHelper.ShowFailureInfo(this, ex.Message);
            }
        }

        /// <summary>
        /// The caller maps the answer to the merge: Yes overwrites, No appends, Cancel merges
        /// nothing.
        /// </summary>
        private MessageBoxResult AskOverwrite(int records)
        {
            return MessageBox.Show(String.Format("Pobranych pozycji z kasy: {0}\nCzy nadpisać istniejące dane w programie? \nTak aby nadpisać \nNie aby dodać. \n\nUWAGA! Powtarzającym się rekordom zostaną nadane nowe numery.", records), "Pytanie", MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
        }

        /// <summary>
        /// Read all records event handler.
        /// </summary>
        protected virtual void ReadAllMenuItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Reads into a separate data set that is merged into the shared one below.
                DataSet ds = _client.GetAll(_client.dataSet, _tableName);
                DataTable tab = ds.Tables[_tableName];
                MessageBoxResult result = MessageBoxResult.Yes;
                // The question is asked only if the local table already has rows and the table's
                // "canAddRows" info is true (true when absent); otherwise the result stays Yes and
                // data is overwritten.
                if (_client.dataSet.Tables[_tableName].Rows.Count > 0 && DataSetHelper.GetTableInfo(_client.dataSet, TableName, "canAddRows", true))
					result = AskOverwrite(tab.Rows.Count);
                if (result == MessageBoxResult.Yes)
                    DataSetHelper.MergeDataSets(ds, _client.dataSet, true);
                else if (result == MessageBoxResult.No)
                    DataSetHelper.MergeDataSets(ds, _client.dataSet, false);

				// Shown whatever the merge choice, even after Cancel.
				GUIHelper.ShowSuccessInfo(this, _client.dataSet, _tableName, "onRead");
            }
            catch (Exception ex)
            {
                GUIHelper.ShowFailureInfo(this, ex.Message);
            }
        }

        private void ReadRangeMenuItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The range dialog is owned by this window; closing it without confirming ends the
                // read before any request.
                var view = new SetRange {Owner = this};

                if (view.ShowDialog() != true)
                    return;

                // The range bounds come from the dialog's `MRange` after it closes with true.
                DataSet ds = _client.GetRange(_client.dataSet, view.MRange.iFrom, view.MRange.iTo, _tableName);
                DataTable tab = ds.Tables[_tableName];
                MessageBoxResult result = MessageBoxResult.Yes;
                // Unlike a full read, any existing local rows trigger the overwrite question,
                // without checking "canAddRows".
                if (_client.dataSet.Tables[_tableName].Rows.Count > 0)
					result = AskOverwrite(tab.Rows.Count);
                if (result == MessageBoxResult.Yes)
                    DataSetHelper.MergeDataSets(ds, _client.dataSet, true);
                else if (result == MessageBoxResult.No)
                    DataSetHelper.MergeDataSets(ds, _client.dataSet, false);
            }
            catch (Exception ex)
            {
                GUIHelper.ShowFailureInfo(this, ex.Message);
            }
        }

        /// <summary>
        /// Delete records event handler.
        /// </summary>
        private void DeleteMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (!ContentSelectable)
            {
                return;
            }
            // Each row is sent as a list of its column values, in column order.
            var tabToDelete = new List<IList<object>>();
            List<DataRowView> rows = ((ISelectionEnabled) _innerContent).GetSelectedRows();
            if (rows.Count == 0)
            {
                return;
            }
            // The confirmation comes before any request, and declining leaves everything
            // unchanged.
            if (MessageBox.Show("Czy na pewno usunąć zaznaczone pozycje?", "Pytanie", MessageBoxButton.YesNo,
                                MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return;
            }
            try
            {
                foreach (var dataRowView in rows)
                {
                    // A new list is made from `ItemArray`, so the request holds the values and not
                    // the row.
                    tabToDelete.Add(new List<object>(dataRowView.Row.ItemArray));
                }
                var commResult = _client.Delete(tabToDelete, _tableName);
                if (commResult.IsSuccess)
                {
                    // The content is disabled and hidden while rows are removed, and the finally
                    // block restores it even if removal throws.
                    InnerContent.IsEnabled = false;
                    InnerContent.Visibility = Visibility.Hidden;
                    try
                    {
                        // When every row in the table was selected, the table is cleared through
                        // `DataSetHelper.ClearTables` instead of deleting rows one at a time.
                        if (rows.Count == _client.dataSet.Tables[TableName].Rows.Count)
                        {
                            // The matching info rows come from a copy of "tablesInfo", so they
                            // belong to a separate table whatever `ClearTables` does to the shared
                            // one.
                            var tableInfo = _client.dataSet.Tables["tablesInfo"].Copy().Select("name = '" + _tableName + "'");
                            DataSetHelper.ClearTables(_client.dataSet, tableInfo);
                        }
                        else
                        {
                            foreach (var drv in rows)
                            {
                                // `DataRowView.Delete` marks each row deleted in the shared table.
                                drv.Delete();
                            }
                        }
                    }
                    finally
                    {
                        InnerContent.IsEnabled = true;
                        InnerContent.Visibility = Visibility.Visible;
                    }
                    GUIHelper.ShowSuccessInfo(this, _client.dataSet, _tableName, "onDelete");
                }
                else
                {
                    // On a partial failure, rows the device handled before the failing exchange
                    // are also removed locally.
                    if (commResult.Exchanges > 0)
                    {
                        // With 10 selected rows and Exchanges = 4, rows 0–2 are deleted; with
                        // Exchanges = 1 none are. `Math.Min` keeps the index inside the list.
                        for (int i = 0; i < Math.Min(rows.Count, commResult.Exchanges - 1); i++)
                        {
                            rows[i].Delete();
                        }
                    }
                    GUIHelper.ShowMessageOnFailure(this, commResult);
                }
            }

            catch (Exception ex)
            {
                GUIHelper.ShowFailureInfo(this, ex.Message);
            }
        }

        #region ISelectionEnabled Members

        /// <summary>
        /// Gets the list of all selected <see cref="DataRowView"/>.
        /// </summary>
        /// <returns>Returns list of selected <see cref="DataRowView"/>.</returns>
        public List<DataRowView> GetSelectedRows()
        {
            // Each `ISelectionEnabled` member forwards to the content when it supports selection,
            // and otherwise returns an empty or false result or does nothing.
            if (ContentSelectable)
                return ((ISelectionEnabled)InnerContent).GetSelectedRows();
            else
                return new List<DataRowView>();
        }

        /// <summary>
        /// Returns <code>true</code> if selection related methods are supported on <see cref="InnerContent"/>; otherwise <code>false</code>.
        /// </summary>
        public bool IsSelectionSupported
        {
            // Forwards only when `ContentSelectable` is true; otherwise false.
            get { return ContentSelectable ? ((ISelectionEnabled)InnerContent).IsSelectionSupported : false; }
        }

        /// <summary>
        /// Toggles the checkboxes of first <code>count</code> elements from the top of the list to unchecked.
        /// </summary>
        /// <param name="count">Specifies the number of first check boxes to uncheck.</param>
        public void UnselectRows(int count)
        {
            // Does nothing when the content does not support selection.
            if (ContentSelectable)
                ((ISelectionEnabled)InnerContent).UnselectRows(count);
        }

        /// <summary>
        /// Moves the selection to the specifed row in <see cref="InnerContent"/>.
        /// </summary>
        /// <param name="row">Row to be selected.</param>
        /// <returns>Returns <code>true</code> if operation was successful; otherwise <code>false</code>.</returns>
        public bool GoToRow(DataRow row)
        {
            // Returns false without trying when the content does not support selection.
            return ContentSelectable ? ((ISelectionEnabled)InnerContent).GoToRow(row) : false;
        }

        /// <summary>
        /// Gets all the rows in the list.
        /// </summary>
        /// <param name="list">The list to be filled in.</param>
        public void GetAllRows(List<DataRowView> list)
        {
            // Leaves the caller's list untouched when the content does not support selection.
            if (ContentSelectable)
                ((ISelectionEnabled)InnerContent).GetAllRows(list);
        }

        #endregion

        private void menuCheck_Click(object sender, RoutedEventArgs e)
        {
            // Counts records, warnings and info notes for this table and shows all three in one
            // message box.
            int recordCount = Modules.Core.DataSetHelper.GetRecordCount(_client.dataSet, _tableName);
            int warningsCount = _client.GetWarningsCount(_tableName);
            int infoCount = _client.GetInfosCount(_tableName);
            MessageBox.Show(this, String.Format("Liczba rekordów: {0}\n\rLiczba błędnych wartości: {1}\n\rLiczba uwag: {2}", recordCount, warningsCount, infoCount), "Stan bazy", MessageBoxButton.OK, MessageBoxImage.Information);
        }
    }
}
