/*
 * Drives a WPF main menu for a data editor that holds one POSClient per supported DeviceVersion.
 * LoadComponents fills two parallel lists from plugin assemblies, and _iPOSClient selects the
 * current entry in both. Each command asks the user to tick tables in a TablesCheckWindow, then
 * reads, imports, exports, sends, receives or clears data in CurrentClient.dataSet, whose
 * "tablesInfo" table describes the others. CreateMenu builds submenus from that description, and
 * ShowWindow opens or reuses one hidden-on-close window per table. Changing device closes those
 * windows and rebuilds the menu, and update checks run once on a background worker.
 */
namespace UI.Core
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls;
    using log4net;
    using Communication.Core;
    using Importers;
    using Misc;
    using Modules.Core;
    using QUABEVIK;
    using ApplicationUpdate;

    /// <summary>
    /// Holds the state behind the menu commands; LoadComponents must run before any member that
    /// reads CurrentClient or CurrentDevice, since both index the lists it creates.
    /// </summary>
    public class MainMenuImplementation
    {
        protected static readonly ILog Log = LogManager.GetLogger(
            MethodInfo.GetCurrentMethod().DeclaringType);

        private readonly IMainMenu _mainMenu;
        /// <summary>
        /// Top-level menu items inserted by CreateMenu, kept so that a device change can remove
        /// exactly these from the menu.
        /// </summary>
        private List<MenuItem> _menuItems;
        /// <summary>
        /// Clients in the same order as DeviceVersions, so one index serves both lists; a client
        /// that supports several devices appears once per device.
        /// </summary>
        private List<POSClient> _components;
        /// <summary>
        /// Index into _components and DeviceVersions, changed only through SetOptions from the
        /// settings window and 0 until then.
        /// </summary>
        private int _iPOSClient;
        /// <summary>
        /// Last communication options taken from a ConfigWindow; null until SetCommOptions runs.
        /// </summary>
        private CommOptions _commOptions;
        private Microsoft.Win32.OpenFileDialog _importDialog;
        private Microsoft.Win32.OpenFileDialog _openDialog;

        public List<DeviceVersion> DeviceVersions { get; private set; }

        public POSClient CurrentClient
        {
            // Fails if LoadComponents has not filled the list or the index lies outside it.
            get { return _components[_iPOSClient]; }
        }

        public DeviceVersion CurrentDevice
        {
            // Uses the same index as CurrentClient, so the two describe the same selection.
            get { return DeviceVersions[_iPOSClient]; }
        }

        public CommOptions Options
        {
            get { return _commOptions; }
        }

        protected Microsoft.Win32.OpenFileDialog ImportDialog
        {
            // Created on first access and reused afterwards, so the import dialog and the read
            // dialog each keep their own settings, such as FilterIndex and FileName, between uses.
            get { return _importDialog ?? (_importDialog = CreateOpenFileDialog()); }
        }

        protected Microsoft.Win32.OpenFileDialog OpenDialog
        {
            get { return _openDialog ?? (_openDialog = CreateOpenFileDialog()); }
        }

        /// <summary>
        /// Only stores the menu host; clients are loaded later by LoadComponents.
        /// </summary>
        public MainMenuImplementation(IMainMenu mainMenu)
        {
            _mainMenu = mainMenu;
        }

        /// <summary>
        /// Shared body of ReadData and ImportData. The import flag only chooses which cached dialog
        /// to show, while the caller's dictionary supplies both the filter entries and the
        /// importers. Each key is used as a filter entry, so it has to be in the dialog's
        /// "description|pattern" form for FilterIndex to line up with the keys.
        /// </summary>
        private void ReadData(Dictionary<string, IDataImporter> dataImporters, bool import)
        {
            // Set up the open file dialog with the appropriate data import file types
            var dialog = import ? ImportDialog : OpenDialog;
            // Copying the keys to an array fixes their order, so the same position is used to
            // build the filter and to look up the chosen importer.
            var importers = new string[dataImporters.Keys.Count];
            dataImporters.Keys.CopyTo(importers, 0);           

            dialog.Filter = String.Join("|", importers);

            // Show the dialog for selecting a file. If the user selected a file, parse it
            bool? result = dialog.ShowDialog();
            // Cancelling or closing the dialog yields false or null, and nothing is read.
            if (result != true) return;

            //Current client
            POSClient client = CurrentClient;

            //Get selected filename and parse the file
            string filename = dialog.FileName;

            Log.InfoFormat("Start importing from: {0}", filename);

            // FilterIndex is 1-based: with two importer keys and the second filter chosen,
            // FilterIndex is 2 and importers[1] selects the importer.
            IDataImporter dataImporter = dataImporters[importers[dialog.FilterIndex - 1]];
            dataImporter.ImportFile(filename);
            string title = dataImporter.Name;
            DataSet datasetToImport = dataImporter.DataSet;
            // Builds a description table of the imported tables matched against the client's data
            // set; its readOnly column decides which tables can be taken over.
            DataTable tablesToImport = DataSetHelper.InitializeTablesToImport(datasetToImport, client.dataSet);

            // Only tables not flagged readOnly count; when none remain, the user is told and the
            // data set is left unchanged.
            if (tablesToImport.Select("readOnly <> 'True'").Length < 1)
            {
                Log.Info("No tables to import.");   
                MessageBox.Show("Brak tabel do wczytania w wybranym pliku.",
                     "Informacja", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            // Create a window for choosing which parsed tables to use
            TablesCheckWindow tableCheckWindow = new TablesCheckWindow(
                client, CurrentDevice, tablesToImport, true, title, CurrentDevice.DisplayName)
            {
                Owner = _mainMenu.Window,
                Title = "Import",
                labelTxt = "Zaznacz tabele, które chcesz importować:"
            };
            // The user ticks tables and options here; the window's ClearTables and OpenAll values
            // steer the steps below.
            result = tableCheckWindow.ShowDialog();

            //Import selected data
            if (result == true)
            {
                // Works on a copy of tablesInfo, so the description rows handed to ClearTables
                // belong to the copy rather than the live table.
                DataTable infoTable = client.dataSet.Tables["tablesInfo"].Copy();

                if (tableCheckWindow.ClearTables)
                {
                    DataRow[] tablesInfoRow = new DataRow[tableCheckWindow.CheckedTables.Count];
                    int rowNo = 0;
                    foreach (string tableName in tableCheckWindow.CheckedTables)
                    {
                        // get description of table with name = tableName
                        DataRow[] tableInfo = infoTable.Select("name = '" + tableName + "'");
                        // Takes the first description row for each ticked name; each ticked name
                        // is expected to have a row in tablesInfo.
                        tablesInfoRow[rowNo++] = tableInfo[0];
                    }

                    // Runs before ImportData, so the ticked tables are emptied before the imported
                    // data is written into them.
                    DataSetHelper.ClearTables(client.dataSet, tablesInfoRow);
                }

                // Copies the ticked tables from the imported set into the client's data set,
                // passing the window's CheckValid choice along.
                ImportHelper.ImportData(
                    client,
                    datasetToImport,
                    tableCheckWindow.CheckedTables,
                    tableCheckWindow.CheckValid);

                // check if open all window
                if (tableCheckWindow.OpenAll)
                {
                    // Opens or brings forward one editor window per imported table, captioned with
                    // its Button value from tablesInfo.
                    foreach (string tableName in tableCheckWindow.CheckedTables)
                    {
                        string windowCaption = DataSetHelper.GetTableInfo(client.dataSet, tableName, "Button", string.Empty);
                        ShowWindow(windowCaption, tableName);
                    }
                }
            }
            Log.Info("Importing finished.");
        }
        /// <summary>
        /// Finds an owned window by title and shows it again, or else creates one of the windowType
        /// named in tablesInfo for this table. Because closing only hides these windows, the title
        /// lookup also finds hidden ones. Returns null when the type name cannot be resolved.
        /// </summary>
        public Window ShowWindow(string header, string name)
        {
            Window window =
                _mainMenu.Window.OwnedWindows
                         .Cast<Window>()
                         .FirstOrDefault(theWindow => theWindow.Title == header);

            if (window != null)
            {
                // Restored before Show and Focus so the window comes back at normal size.
                if (window.WindowState == WindowState.Minimized)
                {
                    window.WindowState = WindowState.Normal;
                }
                window.Show();
                window.Focus();

                return window;
            }

            string windowTypeName = DataSetHelper.GetTableInfo<string>(
                CurrentClient.dataSet, name, "windowType", string.Empty);
            Type type = TypeResolver.FindUIType(windowTypeName);
            if (type != null)
            {
                // Window types take either (POSClient, string, Window) or (POSClient,
                // DeviceVersion, string, Window); the three-argument constructor is chosen when it
                // exists, otherwise the device is passed as well.
                object[] parameters =
                    type.GetConstructor(
                        new[] { typeof(POSClient), typeof(string), typeof(Window) }) != null
                        ? new object[] { CurrentClient, name, _mainMenu.Window }
                        : new object[] { CurrentClient, CurrentDevice, name, _mainMenu.Window };

                var newWindow = (Window)Activator.CreateInstance(type, parameters);
                newWindow.Title = header;
                newWindow.ShowInTaskbar = false;
                newWindow.Owner = _mainMenu.Window;
                // The Closing handler turns a close into a hide, which keeps the window among
                // OwnedWindows for later reuse by title.
                newWindow.Closing += ChildWindow_Closing;
                newWindow.Show();            

                return newWindow;
            }

            return null;
        }

        /// <summary>
        /// Cancels every close of a child window and hides it instead, then returns focus to the
        /// owner; ShowSettingsWindow detaches this handler before it really closes the windows.
        /// </summary>
        protected void ChildWindow_Closing(object sender, CancelEventArgs e)
        {
            var window = sender as Window;

            if (window == null) return;

            e.Cancel = true;
            window.Hide();

            if (window.Owner != null) window.Owner.Focus();
        }

        /// <summary>
        /// Order matters: the comm options are taken first, then the index moves to the chosen
        /// device, so CurrentClient below is already the new client that receives the encoding and
        /// the options.
        /// </summary>
        public void SetOptions(ConfigWindow confWind)
        {
            SetCommOptions(confWind);
            _iPOSClient = confWind.iPOSClient;
            CurrentClient.encoding = confWind.encoding;
            CurrentClient.commOptions = _commOptions;
        }

        /// <summary>
        /// Copies only the communication options; the device index and the encoding stay as they
        /// are.
        /// </summary>
        public void SetCommOptions(ConfigWindow confWind)
        {
            _commOptions = confWind.commOptions;
        }

        /// <summary>
        /// Settings shared by both open dialogs: the chosen file and its path must exist, and a
        /// missing extension is added.
        /// </summary>
        private static Microsoft.Win32.OpenFileDialog CreateOpenFileDialog()
        {
            return new Microsoft.Win32.OpenFileDialog
            {
                CheckFileExists = true,
                CheckPathExists = true,
                AddExtension = true
            };
        }

        /// <summary>
        /// Reads a data file using only the importers that QUABEVIKXmlReader adds to the
        /// dictionary; any exception is logged and shown, so none leaves this method.
        /// </summary>
        public void ReadData()
        {
            var dataImporters = new Dictionary<string, IDataImporter>();
            QUABEVIKXmlReader.AddToDictionary(dataImporters);

            try
            {
                ReadData(dataImporters, false);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                GUIHelper.ShowFailureInfo(_mainMenu.Window, "Wczytywanie danych zakończone niepowodzeniem.");
            }
        }

        /// <summary>
        /// Like ReadData, but with every importer from DataImporterFactory and with the import
        /// dialog; the failure message also carries the exception text.
        /// </summary>
        public void ImportData()
        {
            Dictionary<string, IDataImporter> dataImporters = DataImporterFactory.GetImporterList();

            try
            {
                ReadData(dataImporters, true);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                GUIHelper.ShowFailureInfo(_mainMenu.Window, "Import danych zakończony niepowodzeniem.\r\n" + ex.Message);
            }
        }

        /// <summary>
        /// Shows the settings window and, if the user confirms, either applies new settings to the
        /// same device or switches device. A switch happens only when AskSaveChanges returns false,
        /// that is, when nothing was modified, the user declined to save, or the save succeeded;
        /// otherwise the old device stays and the window's changes are not committed.
        /// </summary>
        public void ShowSettingsWindow()
        {
            // Set up and show the dialog for selecting the options
            var window = new ConfigWindow(DeviceVersions, true, false)
            {
                Owner = _mainMenu.Window
            };

            bool? result = window.ShowDialog();
            if (result != true) return;

            // Devices are compared by DisplayName, so choosing another entry with the same name
            // counts as the same device.
            string deviceName = CurrentDevice.DisplayName;

            //Set the selected device
            if (DeviceVersions[window.iPOSClient].DisplayName != deviceName)
            {
                if (!AskSaveChanges())
                {
                    window.CommitChanges();

                    // Close all windows
                    foreach (Window childWindow in _mainMenu.Window.OwnedWindows)
                    {
                        // The hide-on-close handler is removed first; otherwise Close would be
                        // cancelled and the windows would only be hidden.
                        childWindow.Closing -= ChildWindow_Closing;
                        childWindow.Close();
                    }

                    // Clear online menu
                    foreach (MenuItem item in _menuItems)
                    {
                        // Removes only the items that CreateMenu added, leaving the fixed menu
                        // entries in place.
                        _mainMenu.Menu.Items.Remove(item);
                    }

                    // Reload data editor program for the newly selected device
                    _components[window.iPOSClient].ReDeserializeXml();

                    //New device - refresh options
                    SetOptions(window);
                    //New client - recreate menu tabs
                    CreateMenu();
                }
            }
            else
            {
                // New setting for current device
                SetOptions(window);
                window.CommitChanges();
            }
        }

        /// <summary>
        /// Builds one top-level menu per group in CurrentClient.Menu, keeps only tables whose
        /// tablesInfo row allows the current device, and records the added groups in _menuItems.
        /// </summary>
        public void CreateMenu()
        {
            _menuItems = new List<MenuItem>();

            foreach (var menuGroup in CurrentClient.Menu)
            {
                var newMenuItem = new MenuItem { Header = menuGroup.Key };
                //The submenu is populated only by items present in the current tablesInfo
                foreach (var tableName in menuGroup.Value)
                {
                    // The first row with this name is used; every table listed in the menu must
                    // have a row in tablesInfo.
                    DataRow[] tableInfos = CurrentClient.dataSet.Tables["tablesInfo"].Select("name = '" + tableName + "'");

                    string availableIn = tableInfos[0]["availableIn"] as string;
                    string notAvailableIn = tableInfos[0]["notAvailableIn"] as string;
                    // availableIn and notAvailableIn are regular expressions matched against the
                    // device's DisplayName, and an empty value means no restriction. For example,
                    // availableIn "^A" with notAvailableIn "B$" keeps the table for "A1" but drops
                    // it for "AB" and for "C1".
                    if (string.IsNullOrEmpty(availableIn) || Regex.IsMatch(CurrentDevice.DisplayName, availableIn))
                    {
                        if (string.IsNullOrEmpty(notAvailableIn) || !Regex.IsMatch(CurrentDevice.DisplayName, notAvailableIn))
                        {
                            var item = new MenuItem { Header = tableInfos[0]["button"], Name = tableName };
                            item.Click += MenuItem_Click;
                            newMenuItem.Items.Add(item);

                            continue;                            
                        }
                    }
                    Log.DebugFormat("Skipping menu {0} for device {1}", tableName, CurrentDevice.DisplayName);
                }

                // Groups left without items are not added at all.
                if (newMenuItem.Items.Count > 0)
                {
                    // Inserted before the last two items already on the menu, so those stay at the
                    // end; with five items present, the new group lands at index 3.
                    _mainMenu.Menu.Items.Insert(_mainMenu.Menu.Items.Count - 2, newMenuItem);
                    _menuItems.Add(newMenuItem);
                }
            }

            // cabels menu enable
            List<CableSchemaDescription> cableSchemas = CurrentClient.CableSchemas;
            // The cable schemas entry is enabled only when the client has at least one schema.
            _mainMenu.CableSchemas.IsEnabled = cableSchemas != null && cableSchemas.Count > 0;
        }

        /// <summary>
        /// Each table item carries its table name in Name and its caption in Header, which become
        /// ShowWindow's name and title.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            var item = sender as MenuItem;
            if (item == null) return;
            
            ShowWindow(item.Header.ToString(), item.Name);
        }

        /// <summary>
        /// Returns true when the caller should stop: the user cancelled, or chose to save and
        /// ExportData did not save. Returns false without asking when the client is unmodified.
        /// </summary>
        public bool AskSaveChanges()
        {
            if (CurrentClient.IsModified)
            {
                // ask to save data and check it
                MessageBoxResult result =
                    MessageBox.Show(
                            _mainMenu.Window,
                            "Czy przed wyjściem z programu chcesz zapisać dane?",
                            "Wyjście",
                            MessageBoxButton.YesNoCancel,
                            MessageBoxImage.Question);

                // && binds tighter than ||, so this reads as Cancel, or Yes with a failed export;
                // a No answer falls through to false.
                if (result == MessageBoxResult.Cancel || result == MessageBoxResult.Yes && !ExportData())
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Lets the user tick tables and pick a file, writes those tables together with the device
        /// name, then accepts their changes in the client. Returns true only when a file was
        /// written; cancelling either window returns false.
        /// </summary>
        public bool ExportData()
        {
            Window window = _mainMenu.Window;
            POSClient client = CurrentClient;
            DeviceVersion deviceVersion = CurrentDevice;

            //set properties of window
            TablesCheckWindow tableCheckWindow = new TablesCheckWindow(client, deviceVersion, client.dataSet.Tables["tablesInfo"], false, "export") { Owner = window, Title = "Zapis", labelTxt = "Zaznacz tabele które chcesz zapisać:" };
            bool? result = tableCheckWindow.ShowDialog();

            //check if ok
            if (result == true)
            {
                var dialog = new Microsoft.Win32.SaveFileDialog()
                                     {
                                         // Generated file name is for example: Nazwa_16-10-2009, so we don't have to remember names for devices
                                         FileName = string.Format("{0}_{1}", deviceVersion.GetFileName(), DateTime.Now.ToString("dd-MM-yyyy")),
                                         DefaultExt = ".quabevik",
                                         Filter = "Pliki QUABEVIK (*.quabevik)|*.quabevik"
                                     };

                result = dialog.ShowDialog();
                //if file selected, save data
                if (result == true)
                {
                    string fileName = dialog.FileName;
                    // The extension is appended when the user types a name without ".quabevik"; the
                    // check is case-sensitive.
                    if (!fileName.EndsWith(".quabevik"))
                    {
                        fileName += ".quabevik";
                    }
                    QUABEVIKXmlWriter.WriteToXml(fileName, deviceVersion.DisplayName, client.dataSet, tableCheckWindow.CheckedTables);

                    // Reached only after the write returned, so tables are marked as accepted only
                    // once they are in the file.
                    client.AcceptChanges(tableCheckWindow.CheckedTables);

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Scans the program folder for Modules.*.dll plugin files, loads each on a thread pool
        /// worker, and waits up to 30 seconds for all of them. It then sorts the devices and lines
        /// up _components with them. Both lists are recreated here, so a second call replaces the
        /// earlier clients.
        /// </summary>
        public void LoadComponents(IProgressContext progressContext)
        {
            // The assembly holding POSClient matches the same file pattern, so its file name is
            // excluded from the scan.
            var modulesCoreAssembly = Path.GetFileName(typeof(POSClient).Assembly.Location);

            progressContext.UpdateStatus("Ładowanie komponentów...");

            _components = new List<POSClient>();
            DeviceVersions = new List<DeviceVersion>();

            var directoryInfo = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            var pluginAssemblyFiles =
                directoryInfo
                    .GetFiles("Modules.*.dll")
                    .Where(fileInfo => fileInfo.Name != modulesCoreAssembly)
                    .ToArray();

            // Shared by all workers and guarded by locking it; it maps each device to the client
            // that reported it.
            var deviceToPosClient = new Dictionary<DeviceVersion, POSClient>();

            int filesCount = pluginAssemblyFiles.Length;
            // Both helpers are sized by the file count: progress shows n of that count, and the
            // wait ends when that many workers have signalled.
            var statusUpdater = new StatusUpdater(progressContext, filesCount);
            var multipleWorkersJobStatus = new MultipleWorkersJobStatus(filesCount);

            foreach (FileInfo pluginAssemblyFile in pluginAssemblyFiles)
            {
                var workerParams = new FileLoadWorkerParams
                {
                    FileInfo = pluginAssemblyFile,
                    StatusUpdater = statusUpdater,
                    JobStatus = multipleWorkersJobStatus,
                    Clients = deviceToPosClient
                };
                // Workers run in parallel, so DeviceVersions is filled in no fixed order until the
                // sort below.
                System.Threading.ThreadPool.QueueUserWorkItem(LoadAssembly, workerParams);
            }

            // Waits at most 30000 ms; on timeout the application is asked to shut down.
            bool loadingAssembliesSuccessful = multipleWorkersJobStatus.WaitForFinishedWork(30000);
            if (!loadingAssembliesSuccessful)
            {
                Application.Current.Shutdown();
            }

            // Orders by DeviceType first, then by DisplayName ignoring case; for example, two
            // devices of the same type named "b" and "A" end up as "A", "b".
            DeviceVersions.Sort(
                (d1, d2) =>
                    d1.DeviceType != d2.DeviceType
                        ? d1.DeviceType < d2.DeviceType ? -1 : 1
                        : String.Compare(d1.DisplayName, d2.DisplayName, StringComparison.OrdinalIgnoreCase));

            // Rebuilt in the sorted order so that _components[i] is the client for
            // DeviceVersions[i].
            foreach (DeviceVersion deviceVersion in DeviceVersions)
            {
                _components.Add(deviceToPosClient[deviceVersion]);
            }

            progressContext.UpdateStatus("Uruchamianie aplikacji...");
            progressContext.Finish();
        }

        /// <summary>
        /// Thread pool callback for one plugin file: loads it, creates a client for each type that
        /// POSClient accepts, and records every device that client supports.
        /// </summary>
        private void LoadAssembly(object state)
        {
            var workerParams = (FileLoadWorkerParams)state;
            try
            {
                Log.DebugFormat("Loading file {0}", workerParams.FileInfo);
                IEnumerable<Type> assemblyTypes = Assembly.LoadFile(workerParams.FileInfo.FullName).GetTypes();
                IEnumerable<Type> posClientTypes = assemblyTypes.Where(POSClient.IsValidPOSClientType);
                foreach (Type clientType in posClientTypes)
                {
                    // A null result means there is no client for this type, and the type is
                    // skipped.
                    POSClient posClient = POSClient.CreatePOSClient(clientType, true);
                    if (posClient != null)
                    {
                        DeviceVersion[] deviceVersions = posClient.GetSupportedDevices();
                        // The lock on the shared dictionary also covers DeviceVersions and the
                        // registrations, since several workers add to them at once.
                        lock (workerParams.Clients)
                        {
                            foreach (DeviceVersion deviceVersion in deviceVersions)
                            {
                                // One client instance is stored under every device it supports.
                                workerParams.Clients[deviceVersion] = posClient;
                                DeviceVersions.Add(deviceVersion);
                                POSClientFactory.RegisterPosClient(posClient, deviceVersion);
                            }

                            ImageResolver.RegisterClient(posClient);
                        }
                    }
                }
                // Progress advances only when the whole file was processed without an exception.
                workerParams.StatusUpdater.IncreaseProgress();
            }
            catch (Exception ex)
            {
                // A file that cannot be loaded or scanned is skipped.
                Log.Error(ex);
            }
            finally
            {
                // Signalled in finally, so a failing file still counts toward the finished total
                // and cannot hold up the wait.
                workerParams.JobStatus.SignalWorkFinished();
            }
        }


        /// <summary>
        /// Lets the user tick tables and sends them to the device one by one, in the order given by
        /// the "order" column of tablesInfo. On the first failed send it shows the error, opens
        /// that table's window, tries to select the row the result points to, and stops without
        /// logging completion.
        /// </summary>
        public void SendAllItems()
        {
            POSClient client = CurrentClient;

            Log.Info("Start sending tables");

            TablesCheckWindow tableCheckWindow = new TablesCheckWindow(client, CurrentDevice, client.dataSet.Tables["tablesInfo"], false, "send")
            {
                Owner = _mainMenu.Window,
                Title = "Transmisja",
                labelTxt = "Zaznacz tabele które chcesz wysłać do urządzenia:"
            };

            bool? result = tableCheckWindow.ShowDialog();

            if (result == true)
            {
                DataTable infoTable = client.dataSet.Tables["tablesInfo"];
                // An empty copy keeps the tablesInfo columns, so the ticked description rows can
                // be imported into it and then sorted.
                DataTable tablesInfo = infoTable.Copy();
                tablesInfo.Rows.Clear();

                foreach (string tableName in tableCheckWindow.CheckedTables)
                {
                    // get description of table with name = tableName
                    var tableInfo = infoTable.Select("name = '" + tableName + "'");
                    tablesInfo.ImportRow(tableInfo[0]);
                }

                // No filter and sorted by "order", so the send order follows that column rather
                // than the order in which tables were ticked.
                DataRow[] selectedTables = tablesInfo.Select(string.Empty, "order");

                try
                {
                    foreach (DataRow row in selectedTables)
                    {
                        Log.InfoFormat("Sending table: {0}", row["name"]);
                        string name = row["name"].ToString();
                        //send table to device
                        CommResult result1 = client.SendAll(client.dataSet, name);
                        if (!result1.IsSuccess)
                        {
                            GUIHelper.ShowMessageOnFailure(_mainMenu.Window, result1);

                            string windowCaption = DataSetHelper.GetTableInfo(client.dataSet, name, "Button", string.Empty);
                            ISelectionEnabled window = ShowWindow(windowCaption, name) as ISelectionEnabled;

                            //what to do with incorrect item
                            DataTable table = client.dataSet.Tables[name];
                            // Exchanges is used as a 1-based row position and only when it lies
                            // within the table; for example, 3 selects Rows[2] in a table of at
                            // least three rows.
                            if (window != null && result1.Exchanges > 0 && result1.Exchanges <= table.Rows.Count)
                            {
                                window.GoToRow(table.Rows[result1.Exchanges - 1]);
                            }
                            // Stops at the first failure; later tables are not sent.
                            return;
                        }
                    }
                }
                catch (Exception exc)
                {
                    GUIHelper.ShowFailureInfo(_mainMenu.Window, exc.Message);
                    return;
                }
            }

            Log.Info("Sending finished.");
        }
        /// <summary>
        /// Reads the ticked tables from the device into the client's data set, optionally clearing
        /// them first, and asks after each failing table whether to go on. When OpenAll is set,
        /// only tables read without error are opened.
        /// </summary>
        public void GetAllItems()
        {
            Log.Info("Start reading tables");
            POSClient client = CurrentClient;

            TablesCheckWindow tableCheckWindow = new TablesCheckWindow(
                client,
                CurrentDevice,
                client.dataSet.Tables["tablesInfo"],
                true,
                "read")
            {
                Owner = _mainMenu.Window,
                Title = "Transmisja",
                labelTxt = "Zaznacz tabele które chcesz odczytać z urządzenia:"
            };

            bool? result = tableCheckWindow.ShowDialog();

            // Cancelling or ticking nothing ends here, before any table is cleared.
            if (result != true || tableCheckWindow.CheckedTables.Count == 0)
            {
                return;
            }

            DataTable infoTable = client.dataSet.Tables["tablesInfo"].Copy();

            if (tableCheckWindow.ClearTables)
            {
                DataRow[] tablesInfoRow = new DataRow[tableCheckWindow.CheckedTables.Count];
                int rowNo = 0;
                foreach (string tableName in tableCheckWindow.CheckedTables)
                {
                    // get description of table with name = tableName
                    DataRow[] tableInfo = infoTable.Select("name = '" + tableName + "'");
                    tablesInfoRow[rowNo++] = tableInfo[0];
                }

                DataSetHelper.ClearTables(client.dataSet, tablesInfoRow);
            }

            var readTables = new List<string>();
            foreach (string tableName in tableCheckWindow.CheckedTables)
            {
                // get description of table with name = tableName
                DataRow[] tablesInfoRow = infoTable.Select("name = '" + tableName + "'");
                string windowCaption = DataSetHelper.GetTableInfo(client.dataSet, tableName, "Button", string.Empty);

                try
                {
                    Log.InfoFormat("Reading table: {0}", tableName);
                    DataSet dataSet = client.GetAll(client.dataSet, tableName);

                    // Tables that can grow get the device data merged in, with the ClearTables
                    // flag passed on to the merge.
                    if (tablesInfoRow[0]["canAddRows"].Equals(true)) // if new rows can be added then merge them to main table
                    {
                        DataSetHelper.MergeDataSets(dataSet, client.dataSet, tableCheckWindow.ClearTables);
                    }
                    else //we must update the values of rows separately
                    {
                        DataTable source = dataSet.Tables[tableName];
                        DataTable destination = client.dataSet.Tables[tableName];

                        // Fixed-size tables are overwritten by position: with 5 rows read and 3
                        // present, only the first 3 are updated and the other 2 are ignored; with
                        // fewer rows read, the remaining rows keep their values.
                        for (int row = 0; row < Math.Min(source.Rows.Count, destination.Rows.Count); row++)
                        {
                            destination.Rows[row].ItemArray = source.Rows[row].ItemArray;
                        }
                    }

                    readTables.Add(tableName);
                }
                catch (Exception exc)
                {
                    // Any answer other than Yes stops reading; tables already read stay in the
                    // data set, but no windows are opened and completion is not logged.
                    if (GUIHelper.ShowFailureInfoWithYesNoButtons(_mainMenu.Window,
                            exc.Message + "\nTabela: " + windowCaption + "\nCzy chcesz kontynuować odczyt?") != MessageBoxResult.Yes)
                    {
                        return;
                    }
                }
            }
            //Open all opened windows
            if (tableCheckWindow.OpenAll)
            {
                foreach (string tableName in readTables)
                {
                    string windowCaption = DataSetHelper.GetTableInfo(client.dataSet, tableName, "Button", string.Empty);
                    ShowWindow(windowCaption, tableName);
                }
            }
            Log.Info("Reading finished.");
        }
        /// <summary>
        /// After confirmation, passes every tablesInfo row to ClearTables, so every described table
        /// is emptied.
        /// </summary>
        public void ClearAllItems()
        {
            // clear all items in each table
            if (MessageBox.Show("Czy na pewno usunąć wszystkie dane z edytora?",
                        "Pytanie", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                DataSet dataSet = CurrentClient.dataSet;
                DataRow[] tablesInfo = new DataRow[dataSet.Tables["tablesInfo"].Rows.Count];
                dataSet.Tables["tablesInfo"].Rows.CopyTo(tablesInfo, 0);
                DataSetHelper.ClearTables(dataSet, tablesInfo);
            }
        }

        /// <summary>
        /// Makes CheckForUpdates run at most once per instance, even when the first attempt failed.
        /// </summary>
        private bool _updatesAlreadyChecked;
        public void CheckForUpdates(MenuItem checkUpdatesMenuItem, string updateServer)
        {
            if (_updatesAlreadyChecked)
            {
                return;
            }
            _updatesAlreadyChecked = true;
            string appFolder = System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);

            Log.InfoFormat("Checking updates ({0}, {1})", updateServer, appFolder);

            // The check runs on a background worker so that it does not block the UI thread.
            var updateWorker = new BackgroundWorker() {WorkerReportsProgress = false};
            updateWorker.DoWork += (sender, e) =>
                                       {
                                           ChangeMenuItemEnabled(checkUpdatesMenuItem, false);
                                           try
                                           {
                                               ApplicationDescription currentApplicationDescription;
                                               ApplicationDescription serverApplicationDescription;

                                               // If the descriptions cannot be loaded, the check
                                               // just ends; the finally block still re-enables the
                                               // menu item.
                                               if (!
                                                    UpdateHelper.LoadDescriptions(
                                                        appFolder, updateServer,
                                                        out currentApplicationDescription,
                                                        out serverApplicationDescription))
                                               {
                                                   return;
                                               }

                                               if ( UpdateHelper.NeedUpdate(currentApplicationDescription, serverApplicationDescription))
                                               {
                                                   // DoWork runs off the UI thread, so the update
                                                   // window is created and shown through the main
                                                   // window's dispatcher.
                                                   _mainMenu.Window.Dispatcher.BeginInvoke(
                                                       new Action(() =>
                                                           {
                                                               var updateWindow = new ApplicationUpdate.Update(updateServer);
                                                               updateWindow.ShowDialog();
                                                           }));
                                               }
                                           }
                                           catch (Exception ex)
                                           {
                                               Log.Error("Error during updates", ex);
                                           }
                                           finally
                                           {
                                               ChangeMenuItemEnabled(checkUpdatesMenuItem, true);
                                           }
                                       };
            updateWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Queues the change on the main window's dispatcher so that it can be called from the
        /// worker thread.
        /// </summary>
        private void ChangeMenuItemEnabled(MenuItem checkUpdatesMenuItem, bool enabled)
        {
            _mainMenu.Window.Dispatcher.BeginInvoke(new Action(() => { checkUpdatesMenuItem.IsEnabled = enabled; }));
        }
    }

    /// <summary>
    /// Turns finished-file counts into status text and a percentage; one instance is shared by all
    /// loading workers.
    /// </summary>
    class StatusUpdater
    {
        private readonly IProgressContext _progressContext;
        private readonly int _filesCount;
        private int _fileNo;

        internal StatusUpdater(IProgressContext progressContext, int filesCount)
        {
            _progressContext = progressContext;
            _filesCount = filesCount;
            _fileNo = 0;
        }

        internal void IncreaseProgress()
        {
            // The lock keeps the increment and both status updates from concurrent workers in
            // step.
            lock (this)
            {
                _fileNo++;
                _progressContext.UpdateStatus(string.Format("Ładowanie komponentów... ({0}/{1})", _fileNo, _filesCount));
                // Multiplying before dividing by a double gives a percentage; with 4 files, the
                // third call reports 3/4 and 75.
                _progressContext.UpdateProgress((_fileNo * 100)/(double)_filesCount);
            }
        }
    }

    /// <summary>
    /// Bundles everything one worker needs into the single state object that QueueUserWorkItem
    /// passes.
    /// </summary>
    class FileLoadWorkerParams
    {
        internal StatusUpdater StatusUpdater;
        internal MultipleWorkersJobStatus JobStatus;
        internal FileInfo FileInfo;
        internal Dictionary<DeviceVersion, POSClient> Clients;
    }

    /// <summary>
    /// Countdown for a fixed number of workers: the event opens when the last one signals, and the
    /// loader waits on it.
    /// </summary>
    class MultipleWorkersJobStatus
    {
        private int _numberOfJobsToFinish;
        private readonly System.Threading.ManualResetEvent _resetEvent;

        internal MultipleWorkersJobStatus(int numberOfJobs)
        {
            _numberOfJobsToFinish = numberOfJobs;
            _resetEvent = new System.Threading.ManualResetEvent(false);
        }

        internal void SignalWorkFinished()
        {
            // Interlocked.Decrement keeps the count correct across threads, and only the call that
            // reaches 0 sets the event; with 3 jobs, that is the third signal.
            if (System.Threading.Interlocked.Decrement(ref _numberOfJobsToFinish) == 0)
            {
                _resetEvent.Set();
            }
        }

        /// <summary>
        /// Returns true if all jobs signalled within the given milliseconds, and false if the time
        /// ran out.
        /// </summary>
        internal bool WaitForFinishedWork(int timeout)
        {
            return _resetEvent.WaitOne(timeout);
        }
    }
}
