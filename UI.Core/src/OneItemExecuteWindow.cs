using Modules.Core;
using Communication.Core;
using System.Windows.Controls;
using System.Windows;

namespace QUABEVIK
{
	public class OneItemExecuteWindow : ExecuteBtnWindow
	{
		public OneItemExecuteWindow(POSClient obj, string tableName, Window owner):base(obj, tableName, owner)
		{
            // Same as the display variant but with the list control's default layout.
            var items = new OneItemListControl(obj, tableName);
			InnerContent = items;
		}
	}
}
