using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using Modules.Core;

namespace QUABEVIK
{
    /// <summary>
    /// Checks an edited grid row against its columns' rules from columnInfo before the row is
    /// committed; the first broken rule is the row's error.
    /// </summary>
    public class RowDataInfoValidationRule : ValidationRule
    {
        private readonly DataTable table;

        public RowDataInfoValidationRule(DataTable table)
            : base(ValidationStep.UpdatedValue, false)
        {
            this.table = table;
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var group = value as BindingGroup;
            if (group == null)
                return ValidationResult.ValidResult;
            // The row's values are read while it is still being edited, so they are the proposed ones.
            string error = group.Items.OfType<DataRowView>()
                .SelectMany(row => table.Columns.Cast<DataColumn>().Select(column => DataSetHelper.GetValueError(column, row[column.ColumnName])))
                .FirstOrDefault(e => e != null);
            return error == null ? ValidationResult.ValidResult : new ValidationResult(false, error);
        }
    }
}
