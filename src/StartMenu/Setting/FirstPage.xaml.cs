using System.Windows.Controls;

namespace StartMenu.Setting
{
	/// <summary>
	/// Interaction logic for FirstPage.xaml
	/// </summary>
	public partial class FirstPage : UserControl
	{
		public FirstPage()
		{
			// Loads the XAML. Nothing from the markup is usable before this call.
			InitializeComponent();
		}
	}
}
