using System.Windows.Controls;

namespace StartMenu.Setting
{
	/// <summary>
	/// Interaction logic for ColorPage.xaml
	/// </summary>
	public partial class ColorPage : UserControl
	{
		public ColorPage()
		{
			// Loads the XAML. Named elements such as opacitySlider are null before this call.
			InitializeComponent();
		}
	}
}
