/*
 * Read-write button window that shows the table through OneItemListControlWithPTU instead of the
 * plain item list control.
 */
using Modules.Core;
using Communication.Core;
using System.Windows.Controls;
using System.Windows;

namespace QUABEVIK
{
	public class OneItemListWindowWithPTU : ReadWriteBtnWindow
	{
        public OneItemListWindowWithPTU(POSClient client, string tableName, Window owner)
            :base(client, tableName, owner)
		{
            var items = new OneItemListControlWithPTU(client, tableName);
			InnerContent = items;
		}
	}
}
