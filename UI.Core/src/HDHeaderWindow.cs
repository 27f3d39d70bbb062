/*
 * Puts an HDHeaderControl for the given table inside a ReadWriteBtnWindow built first with the
 * same arguments.
 */
using Modules.Core;
using System.Windows;

namespace QUABEVIK
{
    public class HDHeaderWindow : ReadWriteBtnWindow
    {
        public HDHeaderWindow(POSClient client, string tableName, Window owner)
            : base(client, tableName, owner)
        {
            HDHeaderControl inner = new HDHeaderControl(client, tableName);

            this.InnerContent = inner;
        }
    }
}
