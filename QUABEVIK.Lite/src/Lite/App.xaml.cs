/*
 * At startup, configures log4net, marks the shared module context as the lite build with its
 * folder and name, builds the main menu, then shows a modal configuration dialog before the main
 * window appears.
 */
using System.Windows;

using log4net.Config;
using log4net.Plugin;

using Modules.Core;
using UI.Core;

namespace QUABEVIK.Lite
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : Application
	{
		private void App_Startup(object sender, StartupEventArgs e)
		{
			// log4net
			XmlConfigurator.Configure();

			ModulesContext.IsLiteVersion = true;
			ModulesContext.ApplicationFolder = "PUK";
			ModulesContext.ApplicationName = "PUK";

			var wnd = new MainMenu();
			this.MainWindow = wnd;
			

			var cw = new ConfigWindow(wnd.DeviceVersions, true, true);

			bool? result = cw.ShowDialog();

			// Only an explicit true result continues; a null or false result shuts the application
			// down.
			if (result != null && result.Value)
			{
				wnd.SetOptions(cw);
				wnd.Show();
			}
			else
			{
				this.Shutdown();
			}
		}
	}
}
