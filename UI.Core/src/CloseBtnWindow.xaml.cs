/*
 * Hosts given content in a ClientWindow whose only added behaviour is a close button, exposing the
 * XAML placeholder to the base class as ContentPlaceholder.
 */
using System.Windows;
using System.Windows.Controls;
using Modules.Core;

namespace QUABEVIK
{
    public partial class CloseBtnWindow : ClientWindow
    {
        protected override ContentControl ContentPlaceholder { get { return contentPlaceholder; } }

        protected override void InitComponent()
        {
            InitializeComponent();
        }

        public CloseBtnWindow()
        {
            InitializeComponent();
        }

        protected CloseBtnWindow(POSClient client, string tableName, Window owner) : base(client, tableName, owner)
        {
        }

        /// <summary>
        /// Assigns InnerContent only after the chained constructors finish, so the window is built
        /// before its content is set.
        /// </summary>
        public CloseBtnWindow(FrameworkElement content, Window owner, POSClient client, string tableName) : this(client, tableName, owner)
        {
            InnerContent = content;
        }

        private void BtnClose_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
