/*
 * Asks for a password in a modal dialog and hands it back only when the login button closed it.
 */
using System.Windows;

namespace QUABEVIK
{
    public partial class RemoteLoginWindow : Window
    {
        public RemoteLoginWindow()
        {
            InitializeComponent();
        }

        public static bool Prompt(out string password)
        {
            // Null stays the output whenever the dialog is cancelled or closed any other way.
            password = null;
            var window = new RemoteLoginWindow();
            if (window.ShowDialog() == true)
            {
                password = window.tbPassword.Password;
                return true;
            }

            return false;
        }

        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
    }
}
