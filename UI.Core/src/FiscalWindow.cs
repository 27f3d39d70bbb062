/*
 * Places a FiscalControl for the given table inside an ExecuteBtnWindow, whose base constructor
 * has already run with the same client, table name and owner.
 */
using Modules.Core;
using System.Windows;

namespace QUABEVIK
{
    /// <summary>
    /// Okno podprogramu sprzedaży fiskalnej
    /// </summary>
    public class FiscalWindow : ExecuteBtnWindow
    {
        public FiscalWindow(POSClient client, string tableName, Window owner)
            : base(client, tableName, owner)
        {
            FiscalControl inner = new FiscalControl(client, tableName);

            this.InnerContent = inner;
        }
    }
}
