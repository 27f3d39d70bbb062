using System.Windows;
using System.Windows.Controls;
using Modules.Core;
using QUABEVIK;

namespace QUABEVIK
{
	public partial class ReadWriteBtnWindow
	{
		/// <summary>
		/// Supplies the base class with the contentPlaceholder control from this window's markup.
		/// </summary>
		protected override ContentControl ContentPlaceholder
		{
			get { return contentPlaceholder; }
		}

		protected override void InitComponent()
		{
			InitializeComponent();
		}

        /// <summary>
        /// Этот конструктор оставлен для того, чтобы работали ссылки на объект в декларативной разметке.
        /// Никогда не следует инициализировать окно этим конструктором во избежании ошибок при открытии окна.
        /// </summary>
		public ReadWriteBtnWindow()
		{
			InitializeComponent();
		}

        protected ReadWriteBtnWindow(POSClient client, string tableName, Window owner)
			 : base(client, tableName, owner)
		{
			// Tables whose info has no "readOnly" entry are treated as writable, since the default
			// is false.
			bool readOnly = DataSetHelper.GetTableInfo(client.dataSet, tableName, "readOnly", false);
			// Send is shown only for a writable table that has a send order; with readOnly true it
			// stays hidden even if ordersSend contains the table.
			btnSend.Visibility = readOnly || !client.ordersSend.ContainsKey(tableName) ? Visibility.Collapsed : Visibility.Visible;
			// Read visibility depends only on ordersReadAll and ignores readOnly.
			btnRead.Visibility = !client.ordersReadAll.ContainsKey(tableName) ? Visibility.Collapsed : Visibility.Visible;

			// A missing or empty caption leaves the button text from the markup unchanged.
			string buttonCaption = DataSetHelper.GetTableInfo(client.dataSet, tableName, "sendButtonCaption", string.Empty);
			if (!string.IsNullOrEmpty(buttonCaption))
				btnSend.Content = buttonCaption;
			buttonCaption = DataSetHelper.GetTableInfo(client.dataSet, tableName, "readButtonCaption", string.Empty);
			if (!string.IsNullOrEmpty(buttonCaption))
				btnRead.Content = buttonCaption;
		}

        /// <summary>
        /// Chains to the protected constructor, so both buttons are set up before the content is
        /// assigned.
        /// </summary>
        public ReadWriteBtnWindow(FrameworkElement content, Window owner, POSClient client, string tableName)
			: this(client, tableName, owner)
		{
			InnerContent = content;
		}
	}
}
