using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Windows;
using log4net;
using Communication.Core;
using Modules.Core;

namespace UI.Core
{
    /// <summary>
    /// Choice of the device, its serial port and the code page of its texts. The choice kept by
    /// CommitChanges (in the user's application data, folder ModulesContext.ApplicationFolder) is
    /// preselected the next time.
    /// </summary>
    public partial class ConfigWindow : Window
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ConfigWindow));
        private static readonly int[] BaudRates = { 1200, 2400, 4800, 9600, 19200, 38400, 57600, 115200 };
        private static readonly string[] Encodings = { "Windows-1250", "IBM852", "ISO-8859-2" };

        private readonly List<DeviceVersion> devices;
        private readonly bool commitOnOk;

        /// <summary>The index of the chosen device in the list given.</summary>
        public int iPOSClient { get; private set; }

        public Encoding encoding { get; private set; }

        public CommOptions commOptions { get; private set; }

        /// <param name="devices">The devices to choose from, listed by display name.</param>
        /// <param name="loadSaved">Preselect the choice kept last time; otherwise the first device and the default port settings.</param>
        /// <param name="commitOnOk">Keep the choice as soon as the user confirms it; otherwise the caller keeps it with CommitChanges.</param>
        public ConfigWindow(List<DeviceVersion> devices, bool loadSaved, bool commitOnOk)
        {
            InitializeComponent();
            this.devices = devices;
            this.commitOnOk = commitOnOk;

            var defaults = new CommOptions();
            cbDevice.ItemsSource = devices;
            cbDevice.SelectedIndex = 0;
            cbPort.ItemsSource = SerialPort.GetPortNames();
            cbPort.Text = defaults.PortName;
            cbBaudRate.ItemsSource = BaudRates;
            cbBaudRate.SelectedItem = defaults.BaudRate;
            cbEncoding.ItemsSource = Encodings;
            cbEncoding.SelectedIndex = 0;
            if (loadSaved)
                LoadSaved();
        }

        /// <summary>
        /// One line each: the device's display name, the port, the baud rate, the encoding.
        /// </summary>
        private static string SettingsFile
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    ModulesContext.ApplicationFolder, "config.txt");
            }
        }

        private void LoadSaved()
        {
            try
            {
                string[] lines = File.Exists(SettingsFile) ? File.ReadAllLines(SettingsFile) : new string[0];
                if (lines.Length < 4)
                    return;
                DeviceVersion device = devices.FirstOrDefault(d => d.DisplayName == lines[0]);
                if (device != null)
                    cbDevice.SelectedItem = device;
                cbPort.Text = lines[1];
                int baudRate;
                if (int.TryParse(lines[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out baudRate) && BaudRates.Contains(baudRate))
                    cbBaudRate.SelectedItem = baudRate;
                string encodingName = Encodings.FirstOrDefault(name => string.Equals(name, lines[3], StringComparison.OrdinalIgnoreCase));
                if (encodingName != null)
                    cbEncoding.SelectedItem = encodingName;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                Log.Warn("Cannot read the settings", e);
            }
        }

        /// <summary>
        /// Keeps the confirmed choice for the next start.
        /// </summary>
        public void CommitChanges()
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
                File.WriteAllLines(SettingsFile, new[]
                {
                    devices[iPOSClient].DisplayName, commOptions.PortName,
                    commOptions.BaudRate.ToString(CultureInfo.InvariantCulture), encoding.WebName
                });
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                Log.Warn("Cannot keep the settings", e);
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (cbDevice.SelectedIndex < 0 || string.IsNullOrWhiteSpace(cbPort.Text))
            {
                MessageBox.Show(this, "Proszę wybrać urządzenie i port.", "Informacja", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            iPOSClient = cbDevice.SelectedIndex;
            commOptions = new CommOptions { PortName = cbPort.Text.Trim(), BaudRate = (int)cbBaudRate.SelectedItem };
            encoding = Encoding.GetEncoding((string)cbEncoding.SelectedItem);
            if (commitOnOk)
                CommitChanges();
            DialogResult = true;
        }
    }
}
