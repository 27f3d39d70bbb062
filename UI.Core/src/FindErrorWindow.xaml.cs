/*
 * Looks up the message for a numeric error code typed by the user, asking the client on each Find
 * click and showing the result in the window.
 */
using Modules.Core;
using System.Windows;
using System.Windows.Controls;

namespace QUABEVIK
{
    /// <summary>
    /// Logika tła dla Okna wyszukiwania błędu
    /// </summary>
    public partial class FindErrorWindow : Window
    {
        POSClient client = null;

        public FindErrorWindow(Window owner, POSClient client)
        {
            InitializeComponent();
            this.client = client;
            Owner = owner;
        }

        private void bFind_Click(object sender, RoutedEventArgs e)
        {
            int code = 0;

            // Non-numeric or out-of-range text, including an empty box, shows a failure message
            // and never queries the client.
            if (int.TryParse(tbErrorCode.Text, out code))
            {
                string msg = client.GetErrorMessage(code);

                // A null or empty message from the client counts as an unknown code.
                if (!string.IsNullOrEmpty(msg))
                    tbMessage.Text = msg;
                else
                    tbMessage.Text = "Nie znaleziono podanego kodu.";
            }
            else
                GUIHelper.ShowFailureInfo(this, "Nieprawidłowy kod błędu.");
        }

        private void bExit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
