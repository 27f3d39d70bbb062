/*
 * A WPF window bound to one POSClient and one table name, whose content is set through
 * InnerContent and placed into whatever ContentPlaceholder returns. The protected constructors run
 * InitComponent first, then store the client and table, cap the height to the work area and hook a
 * handler that returns focus to the owner on closing. The send and read handlers push or pull the
 * whole table through the client, disable the clicked button while they run, and report the
 * outcome through GUIHelper.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using Communication.Core;
using Modules.Core;

namespace QUABEVIK
{
    /// <summary>
    /// Base window tied to one client and one table. Subclasses may supply the content host
    /// through ContentPlaceholder.
    /// </summary>
    public class ClientWindow : Window
    {
        private POSClient client;
        public POSClient Client
        {
            get
            {
                return client;
            }
            protected set
            {
                client = value;
            }
        }

        private String tableName;
        public String TableName
        {
            get
            {
                return tableName;
            }
            protected set
            {
                tableName = value;
            }
        }

        private FrameworkElement innerContent;
        public FrameworkElement InnerContent
        {
            get
            {
                return innerContent;
            }
            protected set
            {
                innerContent = value;
                // A subclass may override ContentPlaceholder; in this class the window itself
                // holds the content.
                ContentPlaceholder.Content = value;
            }
        }

        /// <summary>
        /// Returning the window means the InnerContent setter replaces the window's whole Content.
        /// An override can host the content in an inner control and keep the rest of its layout.
        /// </summary>
        protected virtual ContentControl ContentPlaceholder
        {
            get
            {
                return this;
            }
        }

        protected virtual void InitComponent()
        {
        }

        /// <summary>
        /// InitComponent is virtual and called here, so an override runs before any derived
        /// constructor body and before client and tableName are assigned.
        /// </summary>
        protected ClientWindow()
        {
            this.InitComponent();
        }

        protected ClientWindow(POSClient client, String tableName, Window owner)
            : this()
        {
            // Keeps the window no taller than the screen's work area, however many rows the
            // content holds.
            this.MaxHeight = SystemParameters.WorkArea.Height;
            this.Owner = owner;
            this.client = client;
            this.tableName = tableName;
            this.Closing += Window_Closing;
        }

        public ClientWindow(FrameworkElement content, Window owner, POSClient client, String tableName)
            : this(client, tableName, owner)
        {
            this.InnerContent = content;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (this.Owner != null)
            {
                this.Owner.Focus();
            }
        }

        protected virtual void btnSend_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;

            try
            {
                if (btn != null)
                    btn.IsEnabled = false;

                // Both GUIHelper calls receive the same result; which message appears is decided
                // inside them.
                CommResult cmres = client.SendAll(client.dataSet, tableName);
                GUIHelper.ShowMessageOnFailure(this, cmres);
                GUIHelper.ShowMessageOnSuccess(this, cmres, client.dataSet, tableName, "onSend");
            }
            catch (Exception e1)
            {
                GUIHelper.ShowFailureInfo(this, e1.Message);
            }
            finally
            {
                // Runs on success and on failure alike, so the button is re-enabled even after an
                // exception.
                if (btn != null)
                    btn.IsEnabled = true;
            }
        }

        protected virtual void btnGet_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;

            try
            {
                if (btn != null)
                    btn.IsEnabled = false;

                // Rows are matched by position: each local row takes the values of the read row at
                // the same index. Read rows past the local count are not copied, and a shorter
                // read table makes the index access throw, which the catch reports.
                DataTable readTable = client.GetAll(client.dataSet, tableName).Tables[tableName];
                for (int i = 0; i < client.dataSet.Tables[tableName].Rows.Count; ++i)
                {
                    client.dataSet.Tables[tableName].Rows[i].ItemArray = readTable.Rows[i].ItemArray;
                }

                GUIHelper.ShowSuccessInfo(this, client.dataSet, tableName, "onRead");
            }
            catch (Exception ex1)
            {
                GUIHelper.ShowFailureInfo(this, ex1.Message);
            }
            finally
            {
                if (btn != null)
                    btn.IsEnabled = true;
            }
        }
    }
}
