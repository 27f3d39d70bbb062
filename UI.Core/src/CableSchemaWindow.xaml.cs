/*
 * Shows a window with one tab per cable schema description, each tab headed by the schema's label
 * and holding a CableSchemaControl bound to that schema.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Modules.Core;

namespace QUABEVIK
{
    /// <summary>
    /// Interaction logic for CableSchemaWindow.xaml
    /// </summary>
    public partial class CableSchemaWindow : Window
    {
        private List<CableSchemaDescription> schemas;

        protected CableSchemaWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the protected constructor first so the XAML tree, including tabControl, exists
        /// before tabs are added; an empty list gives a window with no tabs.
        /// </summary>
        public CableSchemaWindow(Window owner, List<CableSchemaDescription> schemas):this()
        {
            this.schemas = schemas;
            Owner = owner;
            InitializeTabs();
        }

        private void InitializeTabs()
        {
            foreach (var schema in schemas)
            {
                var item = this.CreateTab(schema);
                tabControl.Items.Add(item);
            }
        }

        private TabItem CreateTab(CableSchemaDescription schema)
        {
            var result = new TabItem() { Header = schema.Label };    
            var content = new CableSchemaControl();
            content.DataContext = schema;
            result.Content = content;
            return result;
        }
    }
}
