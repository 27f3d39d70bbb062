/*
 * Shows the application's name and the running program's version in an about window owned by the
 * window that opens it.
 */
using System.Windows;
using Modules.Core;

namespace QUABEVIK
{
    /// <summary>
    /// The program's name and version.
    /// </summary>
    public partial class FormAbout : Window
    {
        public FormAbout(Window owner)
        {
            InitializeComponent();
            Owner = owner;
            tbName.Text = ModulesContext.ApplicationName;
            tbVersion.Text = "Wersja " + GUIHelper.GetProgramVersion();
        }
    }
}
