/*
 * Read-write button window whose content is a PTUControl bound to the given table; TimePTUWindow
 * builds on it.
 */
using Modules.Core;
using Communication.Core;
using System.Windows.Controls;
using System.Windows;

namespace QUABEVIK
{
    public class PTUWindow : ReadWriteBtnWindow
    {
        public PTUWindow(POSClient client, string tableName, Window owner)
            : base(client, tableName, owner)
		{
            var items = new PTUControl(client, tableName);
			InnerContent = items;
		}

    }
}
