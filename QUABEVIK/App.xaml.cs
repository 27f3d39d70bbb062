using System.Windows;
using log4net.Config;
using Modules.Core;
using UI.Core;

namespace QUABEVIK
{
    /// <summary>
    /// The full program: every driver is loaded and File > Import is shown.
    /// </summary>
    public partial class App : Application
    {
        private void App_Startup(object sender, StartupEventArgs e)
        {
            XmlConfigurator.Configure();

            // Set before MainMenu is built, since its loading reads them.
            ModulesContext.IsLiteVersion = false;
            ModulesContext.ApplicationFolder = "QUABEVIK";
            ModulesContext.ApplicationName = "QUABEVIK";

            var wnd = new MainMenu();
            wnd.Title = ModulesContext.ApplicationName;
            MainWindow = wnd;
            var cw = new ConfigWindow(wnd.DeviceVersions, true, true);
            if (cw.ShowDialog() == true)
            {
                wnd.SetOptions(cw);
                wnd.Show();
            }
            else
            {
                Shutdown();
            }
        }
    }
}
