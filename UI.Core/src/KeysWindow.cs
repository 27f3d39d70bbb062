using Modules.Core;
using Communication.Core;
using System.Windows;

namespace QUABEVIK
{
    /// <summary>
    /// Logika tła dla Okna podprogramu wprowadzania klawiszy szybkiego dostępu na Revo-Touch 101.
    /// </summary>
    class KeysWindow : MenuWindow
    {

        public KeysWindow(POSClient client, DeviceVersion deviceVersion, string tableName, Window owner)
            : base(client, deviceVersion, tableName, owner)
        {
            // Unlike the other MenuWindow screens, KeysControl is hosted directly, with no
            // duplicate checking.
            KeysControl inner = new KeysControl(client, tableName);
            InnerContent = inner;
        }
    }
}
