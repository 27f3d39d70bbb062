using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace QUABEVIK.CustomControls
{
    /// <summary>
    /// A grid column that edits a date with a DatePicker, which the DataGrid's own columns lack;
    /// it keeps the column's binding (its culture and value rule) as it is given.
    /// </summary>
    public class DataGridDateColumn : DataGridBoundColumn
    {
        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            var text = new TextBlock { Margin = new Thickness(2, 0, 2, 0), VerticalAlignment = VerticalAlignment.Center };
            BindingOperations.SetBinding(text, TextBlock.TextProperty, Binding);
            return text;
        }

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            var picker = new DatePicker();
            BindingOperations.SetBinding(picker, DatePicker.SelectedDateProperty, Binding);
            return picker;
        }
    }
}
