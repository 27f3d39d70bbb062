using Modules.Core;
using Communication.Core;
using System.Windows.Controls;
using System.Windows;

namespace QUABEVIK
{
	public class OneItemListWindowWithPTU : ReadWriteBtnWindow
	{
        /// <summary>
        /// Like OneItemListWindow, but the list control also handles the PTU (tax rate) column.
        /// </summary>
        public OneItemListWindowWithPTU(POSClient obj, string tableName, Window owner)
            :base(obj, tableName, owner)
		{
            var items = new OneItemListControlWithPTU(obj, tableName);
			InnerContent = items;
		}
	}
}
