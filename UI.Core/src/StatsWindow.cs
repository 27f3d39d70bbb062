/*
 * A statistics window that shows the table in a GridViewControl and trims the base menus to
 * reading and, if any items exist, sending. Reading asks whether the statistics should be zeroed,
 * then fetches either the table itself or a variant whose name ends in "Zero", and merges the
 * result into the client's data set.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Communication.Core;
using Modules.Core;

namespace QUABEVIK
{
    public class StatsWindow : MenuWindow
    {
        public StatsWindow(POSClient client, DeviceVersion deviceVersion, String tableName, Window owner)
            : base(client, deviceVersion, tableName, owner)
        {
            var tabCtrl = new GridViewControl(client, tableName);
            this.InnerContent = tabCtrl;
        }

        protected override void CreateMenuItems()
        {
            base.CreateMenuItems();

            // Sending stays enabled and visible only when the base created sub-items for it;
            // delete and check are always hidden.
            menuSend.IsEnabled = menuSend.Items.Count > 0;
            menuSend.Visibility = menuSend.Items.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            menuDel.Visibility = Visibility.Collapsed;
            menuCheck.Visibility = Visibility.Collapsed;

            // Click is a bubbling routed event, so the handler is attached only when menuRead has
            // no sub-items; otherwise clicks on those items would reach it too.
            if (this.menuRead.Items.Count == 0)
            {
                menuRead.AddHandler(
                    MenuItem.ClickEvent, new RoutedEventHandler(ReadAllMenuItem_Click));
            }
        }

        protected override void ReadAllMenuItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only Yes turns on zeroing; No and Cancel both still read, without it.
                bool remove = MessageBox.Show("Czy zerować statystyki po odczycie?", "Pytanie", MessageBoxButton.YesNoCancel, MessageBoxImage.Question) ==
                         MessageBoxResult.Yes;

                // With zeroing chosen, a table named Stats would be fetched as StatsZero.
                string table_name = TableName + (remove ? "Zero" : String.Empty);
                DataSetHelper.MergeDataSets(Client.GetAll(Client.dataSet, table_name), Client.dataSet, true);
            }
            catch (System.Exception ex)
            {
                GUIHelper.ShowFailureInfo(this, ex.Message);
            }
        }
    }
}
