/*
 * Binds TimePTUWindow to the DateTime table for the device date and to the client's SendPTU method
 * for sending.
 */
using System.Windows;
using Modules.Core;
using QUABEVIK;

namespace UI.NEO
{
    public class NeoPTUWindow: QUABEVIK.TimePTUWindow
    {
        public NeoPTUWindow(POSClient client, string tableName, Window owner)
            : base(client, tableName, owner, "DateTime", "SendPTU")
		{
		}
    }
}
