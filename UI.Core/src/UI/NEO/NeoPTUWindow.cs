using System.Windows;
using Modules.Core;
using QUABEVIK;

namespace UI.NEO
{
    public class NeoPTUWindow: QUABEVIK.TimePTUWindow
    {
        /// <summary>
        /// Binds the Neo device to the "DateTime" table and the SendPTU method.
        /// </summary>
        public NeoPTUWindow(POSClient obj, string tableName, Window owner)
            : base(obj, tableName, owner, "DateTime", "SendPTU")
		{
		}
    }
}
