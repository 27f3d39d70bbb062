/*
 * Builds an ExecuteListControl for the given table and sets it as the inner content of a
 * CloseBtnWindow, whose base constructor runs first.
 */
using Modules.Core;
using System.Windows;

namespace QUABEVIK
{
    /// <summary>
    /// Logika tła Okna podprogramu przegląd rejestracji.
    /// </summary>
    public class ExecuteListWindow : CloseBtnWindow
    {
        public ExecuteListWindow(POSClient client, string tableName, Window owner)
            : base(client, tableName, owner)
        {
            ExecuteListControl inner = new ExecuteListControl(client, tableName);

            this.InnerContent = inner;
        }
    }
}
