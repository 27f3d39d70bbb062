namespace QUABEVIK
{
	/// <summary>
	/// Interaction logic for CableSchemaControl.xaml
	/// </summary>
	public partial class CableSchemaControl
	{
		/// <summary>
		/// Only loads the XAML; it shows the picture and description of the schema in its DataContext.
		/// </summary>
		public CableSchemaControl()
		{
			this.InitializeComponent();
		}
	}
}
