using System.Collections.Generic;
using System.Data;
using System.Windows.Controls;

namespace QUABEVIK
{
    /// <summary>
    /// Content that lists a table's rows and lets the user select them.
    /// </summary>
    public interface ISelectionEnabled
    {
        /// <summary>The selected rows in selection order, without the new-row placeholder.</summary>
        List<DataRowView> GetSelectedRows();

        bool IsSelectionSupported { get; }

        /// <summary>Unselects the first <paramref name="count"/> selected rows.</summary>
        void UnselectRows(int count);

        /// <summary>Selects the row and scrolls to it; false when the content does not list it.</summary>
        bool GoToRow(DataRow row);

        /// <summary>Adds the rows as the content lists them (its filter and order) to the list.</summary>
        void GetAllRows(List<DataRowView> list);
    }

    /// <summary>
    /// Content whose grids a unique check can look at.
    /// </summary>
    public interface IUniqueEnabled
    {
        /// <summary>Adds the grids that list the checked rows.</summary>
        void GetMasterGrids(List<DataGrid> masterGrids);
    }
}
