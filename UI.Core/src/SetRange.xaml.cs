using System.Windows;
using System.Windows.Controls;

namespace QUABEVIK
{
    /// <summary>
    /// Asks for the numbers of the first and the last row to read; OK is enabled only for a valid
    /// range.
    /// </summary>
    public partial class SetRange : Window
    {
        public class Range
        {
            public int iFrom;
            public int iTo;
        }

        /// <summary>The range confirmed with OK.</summary>
        public Range MRange { get; private set; }

        public SetRange()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The range typed when both are row numbers (from 1) and the first is not past the last;
        /// otherwise null.
        /// </summary>
        private Range ReadRange()
        {
            int from, to;
            if (!int.TryParse(tbFrom.Text, out from) || !int.TryParse(tbTo.Text, out to) || from < 1 || from > to)
                return null;
            return new Range { iFrom = from, iTo = to };
        }

        private void Range_TextChanged(object sender, TextChangedEventArgs e)
        {
            btnOK.IsEnabled = ReadRange() != null;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            MRange = ReadRange();
            DialogResult = true;
        }
    }
}
