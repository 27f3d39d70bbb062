using Modules.Core;
using Communication.Core;
using System.Windows.Controls;
using System.Windows;

namespace QUABEVIK
{
	public class OneItemListWindow : ReadWriteBtnWindow
	{
		/// <summary>
		/// Read and write buttons around a single-table list.
		/// </summary>
		public OneItemListWindow(POSClient obj, string tableName, Window owner):base(obj, tableName, owner)
		{
            var items = new OneItemListControl(obj, tableName);
			InnerContent = items;
		}
	}
}
