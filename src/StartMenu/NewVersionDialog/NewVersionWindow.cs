namespace StartMenu.NewVersionDialog
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Diagnostics;

    public partial class NewVersionWindow : Window
    {
        const string DOWNLOAD_NEW_VERSION_URI = "http://www.startmenu-updates.example?check-for-updates";
        public Version CurrentVersion { get; set; }
        public Version NewVersion { get; set; }

        public NewVersionWindow()
        {
            this.InitializeComponent();
            // Lets the XAML bind CurrentVersion and NewVersion. They raise no change notification,
            // so the binding is made when the window loads, after the caller has set them.
            Loaded += delegate { DataContext = this; };
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the download page in the default browser. Failures are ignored and the
                // window stays open.
                Process.Start(DOWNLOAD_NEW_VERSION_URI);
            }
            catch (Exception)
            {
            }
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
