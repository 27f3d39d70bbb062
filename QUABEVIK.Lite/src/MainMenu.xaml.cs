/*
 * Main window that passes almost every menu action to a MainMenuImplementation built around this
 * window, and exposes its menu, cable-schema item and window through IMainMenu. Construction runs
 * the implementation's component loading on a new thread behind a modal splash screen, so the
 * constructor returns only after the splash closes. On load, the conversion items are hidden in
 * the lite build, the program version is added to the title, the menu is built and an update check
 * runs against the configured server.
 */
using System;
using System.IO.Ports;
using System.Reflection;
using System.Windows;

using log4net;
using log4net.Config;

using Communication.Core;
using Modules.Core;
using QUABEVIK.Lite;
using UI.Core;

namespace QUABEVIK
{
	using System.Collections.Generic;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;

	using ApplicationUpdate;

	/// <summary>
	/// Логика взаимодействия для MainMenu.xaml
	/// </summary>
	public partial class MainMenu : Window, IMainMenu
	{
		protected static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Created in the constructor before any handler can run, and every property and handler
		/// below dereferences it.
		/// </summary>
		protected MainMenuImplementation Implementation;

		protected POSClient CurrentClient
		{
			get { return Implementation.CurrentClient; }
		}

		protected DeviceVersion CurrentDevice
		{
			get { return Implementation.CurrentDevice; }
		}

		public System.Collections.Generic.List<DeviceVersion> DeviceVersions
		{
			get { return Implementation.DeviceVersions; }
		}

		public MainMenu()
		{
			InitializeComponent();

			Implementation = new MainMenuImplementation(this);

			// Passing true starts LoadComponents on a new thread, so ShowDialog keeps pumping
			// messages for the splash and returns once the splash's Finish closes it.
			var wd = new SplashScreen(Implementation.LoadComponents, true);
			wd.ShowDialog();
		}

		public void SetOptions(ConfigWindow confWind)
		{
			Implementation.SetOptions(confWind);
			// Reads the device only after the implementation has applied the dialog's options, so
			// the label shows the device chosen there.
			txtBlockPOSClient.Text = CurrentDevice.DisplayName;
		}

		public Menu Menu
		{
			get { return menu1; }
		}

		public MenuItem CableSchemas
		{
			get { return CableSchemasMenuItem; }
		}

		public Window Window
		{
			get { return this; }
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			HideConversion();

			// Appends the program version in parentheses, so a title "X" becomes "X (version)".
			Title += string.Format(" ({0})", GUIHelper.GetProgramVersion());
            
            Implementation.CreateMenu();

            // Passes the update menu item along with the server address read from the application
            // settings.
            Implementation.CheckForUpdates(CheckUpdatesMenuItem, QUABEVIKSettings.Default.UpdateServer);
		}

		private void HideConversion()
		{
			// Builds other than the lite build keep the conversion item and its separator visible.
			if (!ModulesContext.IsLiteVersion)
			{
				return;
			}
			ConversionMenuItem.Visibility = Visibility.Collapsed;
			ConversionSeparator.Visibility = Visibility.Collapsed;
		}

		private void SettingsMenuItem_Click(object sender, RoutedEventArgs e)
		{
			Implementation.ShowSettingsWindow();
			
            // Refreshes the label after the settings window returns, because the current device is
            // read again from the implementation.
            txtBlockPOSClient.Text = CurrentDevice.DisplayName;
		}

		private void WriteMenuItem_Click(object sender, RoutedEventArgs e)
		{
			Implementation.ExportData();
		}

		private void ReadMenuItem_Click(object sender, RoutedEventArgs e)
		{
			Implementation.ReadData();
		}

		private void ImportMenuItem_Click(object sender, RoutedEventArgs e)
		{
			Implementation.ImportData();
		}

		private void ExitMenuItem_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// A true result from AskSaveChanges cancels the close and keeps the window open.
			e.Cancel = Implementation.AskSaveChanges();
		}

		private void SendAllMenuItem_Click(object sender, RoutedEventArgs e)
		{
			Implementation.SendAllItems();
		}

		private void GetAllMenuItem_Click(object sender, RoutedEventArgs e)
		{
			Implementation.GetAllItems();
		}

		private void ClearAllMenuItem_Click(object sender, RoutedEventArgs e)
		{
			Implementation.ClearAllItems();
		}

		private void CheckUpdatesMenuItem_Click(object sender, RoutedEventArgs e)
		{
            // The update dialog uses the same settings server as the automatic check made on load.
            Update update = new Update(QUABEVIKSettings.Default.UpdateServer);
            update.ShowDialog();
        }

        private void FindErrorMenuItem_Click(object sender, RoutedEventArgs e)
        {
            FindErrorWindow find = new FindErrorWindow(this, CurrentClient);
            find.ShowDialog();
        }

        private void CableSchemasMenuItem_Click(object sender, RoutedEventArgs e)
        {
            List<CableSchemaDescription> cables = CurrentClient.CableSchemas;

            // No window opens when the client has no schemas, whether the list is null or empty.
            if (cables == null || cables.Count <= 0)
            {
                return;
            }

            CableSchemaWindow cableSchemas = new CableSchemaWindow(this, cables);
            cableSchemas.ShowDialog();
        }

        private void AboutMenuItem_Click(object sender, RoutedEventArgs e)
        {
            new FormAbout(this).ShowDialog();
        }
    }
}
