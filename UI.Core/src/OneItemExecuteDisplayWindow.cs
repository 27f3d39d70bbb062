using Modules.Core;
using System.Windows;
using System.Windows.Controls;

namespace QUABEVIK
{
    public class OneItemExecuteDisplayWindow : ExecuteBtnWindow
    {
        public OneItemExecuteDisplayWindow(POSClient obj, string tableName, Window owner):base(obj, tableName, owner)
        {
            // Differs from OneItemExecuteWindow only by a 250 column width and stretched combo
            // boxes.
            var items = new OneItemListControl(obj, tableName) { DefaultColumnLength = 250, ComboBoxAlignment = HorizontalAlignment.Stretch };
            InnerContent = items;
        }
    }
}
