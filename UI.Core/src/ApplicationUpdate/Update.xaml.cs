/*
 * The update check runs in three steps. On load, both version descriptions are read on a worker
 * thread, and the update button is enabled only when UpdateHelper.NeedUpdate agrees. The button
 * then downloads the update in the background and starts the returned file, and Exit just closes
 * the window.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;

namespace ApplicationUpdate
{
    /// <summary>
    /// Shows the installed and the update server's version; when the server's is newer, fetches the
    /// update into a temporary folder and starts it. Errors are shown in the window, never thrown.
    /// </summary>
    public partial class Update : Window
    {
        private readonly string updateServer;
        /// <summary>
        /// Set by Window_Loaded and read by bUpdate_Click, so the click relies on the load having
        /// filled it.
        /// </summary>
        private ApplicationDescription server;

        public Update(string updateServer)
        {
            InitializeComponent();
            this.updateServer = updateServer;
        }

        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            string appFolder = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            ApplicationDescription current = null;
            // The load runs off the UI thread. The current version may be set even when the result
            // is false, which is why it is shown before the result is checked.
            bool loaded = await Task.Run(() => UpdateHelper.LoadDescriptions(appFolder, updateServer, out current, out server));

            if (current != null)
                tbCurrent.Text = current.Version.ToString();
            if (!loaded)
            {
                tbMessage.Text = "Nie można odczytać informacji o wersji (" + updateServer + ").";
                return;
            }
            tbServer.Text = server.Version.ToString();
            // When NeedUpdate returns false, the button stays disabled and the message below
            // reports the program as current.
            bUpdate.IsEnabled = UpdateHelper.NeedUpdate(current, server);
            tbMessage.Text = bUpdate.IsEnabled ? "Dostępna jest nowsza wersja programu." : "Program jest aktualny.";
        }

        private async void bUpdate_Click(object sender, RoutedEventArgs e)
        {
            // Disabled first so a second click cannot start another download while this one runs.
            // It is re-enabled only on failure.
            bUpdate.IsEnabled = false;
            tbMessage.Text = "Pobieranie aktualizacji...";
            try
            {
                string file = await Task.Run(() => UpdateHelper.DownloadUpdate(updateServer, server));
                // Starts the downloaded file; this window is not closed afterwards.
                Process.Start(file);
                tbMessage.Text = "Uruchomiono aktualizację.";
            }
            catch (Exception ex)
            {
                // Failures from both the download and Process.Start land here, with the button
                // enabled again for a retry.
                tbMessage.Text = "Nie udało się pobrać lub uruchomić aktualizacji: " + ex.Message;
                bUpdate.IsEnabled = true;
            }
        }

        private void bExit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
