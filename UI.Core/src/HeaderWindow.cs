/*
 * Wraps a HeaderControl for the given table in a ReadWriteBtnWindow, whose base constructor runs
 * first with the same client, table name and owner.
 */
using Modules.Core;
using System.Windows;

namespace QUABEVIK
{
    /// <summary>
    /// Logika tła Okna podprogramu nagłówka paragonu
    /// </summary>
    public class HeaderWindow : ReadWriteBtnWindow
    {
        public HeaderWindow(POSClient client, string tableName, Window owner)
            : base(client, tableName, owner)
        {
            HeaderControl inner = new HeaderControl(client, tableName);

            this.InnerContent = inner;
        }
    }
}
