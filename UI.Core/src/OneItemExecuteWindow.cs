/*
 * Window with an execute button whose content is a default OneItemListControl bound to the given
 * table.
 */
using Modules.Core;
using Communication.Core;
using System.Windows.Controls;
using System.Windows;

namespace QUABEVIK
{
	public class OneItemExecuteWindow : ExecuteBtnWindow
	{
		public OneItemExecuteWindow(POSClient client, string tableName, Window owner):base(client, tableName, owner)
		{
            var items = new OneItemListControl(client, tableName);
			InnerContent = items;
		}
	}
}
