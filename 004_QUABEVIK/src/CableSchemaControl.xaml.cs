namespace QUABEVIK
{
	/// <summary>
	/// Interaction logic for CableSchemaControl.xaml
	/// </summary>
	public partial class CableSchemaControl
	{
		/// <summary>
		/// Only loads the XAML; the control's layout is an empty grid.
		/// </summary>
		public CableSchemaControl()
		{
			this.InitializeComponent();
		}
	}
}
