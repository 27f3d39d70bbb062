using Modules.Core;
using System.Windows;

namespace QUABEVIK
{
    /// <summary>
    /// Okno podprogramu sprzedaży fiskalnej
    /// </summary>
    public class FiscalWindow : ExecuteBtnWindow
    {
        public FiscalWindow(POSClient obj, string tableName, Window owner)
            : base(obj, tableName, owner)
        {
            // Sale handling is done by FiscalControl, hosted inside the ExecuteBtnWindow base.
            FiscalControl inner = new FiscalControl(obj, tableName);

            this.InnerContent = inner;
        }
    }
}
