/*
 * Item list window whose read handler also checks the device clock. It fetches the table, copies
 * the received rows over the local ones, and warns when CheckTimeWithLocal reports a difference
 * for the first cell's date.
 */
using System;
using System.Data;
using System.Windows.Controls;
using System.Windows;
using Modules.Core;

namespace QUABEVIK {
    public class TimeOneItemListWindow: OneItemListWindow
    {
        public TimeOneItemListWindow(POSClient client, string tableName, Window owner):base(client, tableName, owner)
        {
        }

        protected override void btnGet_Click(Object sender, RoutedEventArgs e) {
            Button button = sender as Button;
            try {
                if (button != null) {
                    // The button stays disabled while the read runs, and the finally block
                    // re-enables it in every case.
                    button.IsEnabled = false;
                }
                DataTable received = Client.GetAll(Client.dataSet, TableName).Tables[TableName];
                // Rows are copied by position for as many rows as the local table has; if the
                // received table has fewer, the index error is caught below.
                for (int i = 0; i < Client.dataSet.Tables[TableName].Rows.Count; i++) {
                    Client.dataSet.Tables[TableName].Rows[i].ItemArray = received.Rows[i].ItemArray;
                }

                // An empty table or a value that cannot be converted to a date also ends in the
                // catch.
                DateTime datetime = Convert.ToDateTime(received.Rows[0][0]);
                string dateCheck = Client.CheckTimeWithLocal(datetime);
                if (!string.IsNullOrEmpty(dateCheck))
                {
                    MessageBox.Show(this, dateCheck, "Różnica czasu", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }
            catch (Exception ex) {
                GUIHelper.ShowFailureInfo(this, ex.Message);
            }
            finally {
                if (button != null) {
                    button.IsEnabled = true;
                }
            }
        }
    }
}
