namespace QUABEVIK {
    using System.Windows;
    using System.Windows.Controls;
    
    public partial class ExecuteBtnWindow : QUABEVIK.ClientWindow {
        
        protected override System.Windows.Controls.ContentControl ContentPlaceholder {
            get {
                return contentPlaceholder;
            }
        }
        
        protected override void InitComponent() {
            InitializeComponent();
        }
        
        public ExecuteBtnWindow() {
            this.InitializeComponent();
        }
        
        protected ExecuteBtnWindow(Modules.Core.POSClient client, string tableName, System.Windows.Window owner) : 
                base(client, tableName, owner) {
            if (client.ordersSend.ContainsKey(tableName))
                btnExecute.Click += new RoutedEventHandler(btnSend_Click);
            else
                btnExecute.Click += new RoutedEventHandler(btnGet_Click);
            
            var caption = Modules.Core.DataSetHelper.GetTableInfo(client.dataSet, tableName, "executeButtonCaption", string.Empty);
            if (!string.IsNullOrEmpty(caption))
                btnExecute.Content = caption;
        }
        
        public ExecuteBtnWindow(FrameworkElement content, Window owner, Modules.Core.POSClient client, string tableName)
            : this(client, tableName, owner) {
            InnerContent = content;
        }
    }
}
