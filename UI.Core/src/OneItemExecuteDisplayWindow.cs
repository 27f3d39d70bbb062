/*
 * Window with an execute button whose content is a OneItemListControl for the given table, with
 * 250-wide columns and horizontally stretched combo boxes.
 */
using Modules.Core;
using System.Windows;
using System.Windows.Controls;

namespace QUABEVIK
{
    public class OneItemExecuteDisplayWindow : ExecuteBtnWindow
    {
        public OneItemExecuteDisplayWindow(POSClient client, string tableName, Window owner):base(client, tableName, owner)
        {
            var items = new OneItemListControl(client, tableName) { DefaultColumnLength = 250, ComboBoxAlignment = HorizontalAlignment.Stretch };
            InnerContent = items;
        }
    }
}
