/*
 * PTU window whose send step passes along the device date. It finds by reflection a client method
 * named by ptuOrder that takes a DataTable and a DateTime, reads the date from dateTimeTable, asks
 * the user to confirm it, and then calls that method with the local table. If no such method
 * exists, sending falls back to SendAll.
 */
using System;
using System.Reflection;
using System.Data;
using System.Windows.Controls;
using System.Windows;
using Communication.Core;
using Modules.Core;

namespace QUABEVIK
{
    public class TimePTUWindow : PTUWindow
    {
        protected string dateTimeTable;
        protected string ptuOrder;

        public TimePTUWindow(POSClient client, string tableName, Window owner, string dateTimeTable, string ptuOrder)
            : base(client, tableName, owner)
        {
            this.dateTimeTable = dateTimeTable;
            this.ptuOrder = ptuOrder;
        }

        protected MethodInfo GetSendPtuMethod(POSClient client) {
            // Returns null when no public method has exactly this name and parameter list, which
            // selects the SendAll path.
            return client.GetType().GetMethod(ptuOrder, new Type[] { typeof(DataTable), typeof(DateTime) });
        }

		protected override void btnSend_Click(Object sender, RoutedEventArgs e) {
			Button button = sender as Button;
			try {
				if (button != null) {
					button.IsEnabled = false;
				}
                MethodInfo sendPTU = GetSendPtuMethod(Client);
                if (sendPTU != null) {
                    // The date comes from the first cell of a fresh fetch of dateTimeTable, not
                    // from any local copy.
                    DateTime datetime = Convert.ToDateTime(Client.GetAll(Client.dataSet, dateTimeTable).Tables[dateTimeTable].Rows[0][0]);
                    string dateCheck = Client.CheckTimeWithLocal(datetime);
                    // Any time-difference warning is appended on a new line; answering No sends
                    // nothing.
                    if (MessageBox.Show(this, String.Format("Czy data {0} jest prawidłowa?", datetime.ToString("dd-MM-yyyy HH:mm")) + (String.IsNullOrEmpty(dateCheck) ? String.Empty : "\n" + dateCheck),
                        "Potwierdzenie", MessageBoxButton.YesNo, MessageBoxImage.Question) ==
                        MessageBoxResult.Yes) 
                    {
                        // The result is cast to CommResult, so the method that was found must
                        // return one.
                        CommResult commResult = (CommResult)sendPTU.Invoke(Client, new object[] { Client.dataSet.Tables[TableName], datetime});
                        GUIHelper.ShowMessageOnFailure(this, commResult);
                    }
                } 
                else { 
                    CommResult commResult = Client.SendAll(Client.dataSet, TableName);
                    GUIHelper.ShowMessageOnFailure(this, commResult);
                }
			}
            catch (Exception ex)
            {
                GUIHelper.ShowFailureInfo(this, ex.Message);
            }
            finally
            {
				if (button != null) {
					button.IsEnabled = true;
				}
			}
		}

    }

}
