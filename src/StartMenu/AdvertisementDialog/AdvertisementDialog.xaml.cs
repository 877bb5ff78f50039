/*
 * Window that renders caller-supplied HTML text in its webBrowser control and closes when its
 * button is clicked.
 */
using System.Windows;
using System.Windows.Controls;

namespace StartMenu.AdvertisementDialog
{
    /// <summary>
    /// AdvertisementDialog.xaml 的交互逻辑
    /// </summary>
    public partial class AdvertisementDialog : Window
    {
        public AdvertisementDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Passes the HTML string straight to webBrowser, replacing whatever page it showed before.
        /// </summary>
        public void NavigateToString(string htmlText)
        {
            webBrowser.NavigateToString(htmlText);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
