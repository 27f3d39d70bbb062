/*
 * Read-write button window whose content is a plain OneItemListControl bound to the given table.
 */
using Modules.Core;
using Communication.Core;
using System.Windows.Controls;
using System.Windows;

namespace QUABEVIK
{
	public class OneItemListWindow : ReadWriteBtnWindow
	{
		public OneItemListWindow(POSClient client, string tableName, Window owner):base(client, tableName, owner)
		{
            var items = new OneItemListControl(client, tableName);
			InnerContent = items;
		}
	}
}
