/*
 * A modal donation prompt window plus the static wiring that decides when it appears. The static
 * constructor builds one DonateScheduler shared by all instances, backed by the system clock and
 * the registry, and routes its DisplayDialogAction to ShowSeparatedDialog. The window hides its
 * like button when the stored setting says so. Its two click handlers record the user's choice
 * through the scheduler's registry provider, try to open a web page, and close.
 */
namespace StartMenu.DonateDialog
{
    using System;
    using StartMenu.DonateDialog.Helper;
    using System.Windows;
    using System.Diagnostics;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Threading;

    public partial class DonateWindow : Window
    {
        public const int DaysForDonate = 3;
        public const int DaysForNextDonate = 30;

        public static DonateScheduler DonateScheduler
        {
            get;
            private set;
        }

        static DonateWindow()
        {
            TimeProvider timeProvider = new TimeProvider();
            RegisterProvider registerProvider = new RegisterProvider();
            DonateScheduler = new DonateScheduler(timeProvider, registerProvider);
            DonateScheduler.DisplayDialogAction += () =>
                {
                    ShowSeparatedDialog();
                };

        }

        public bool IsDisplayLikeButtonInDonateSetting()
        {
            bool v = DonateScheduler.RegisterProvider.GetDisplayLikeButtonInDonateSetting();
            return v;
        }

        public static void ShowSeparatedDialog()
        {
            Thread thread = new Thread(() =>
            {
                DonateWindow donateWindow = new DonateWindow();
                donateWindow.ShowDialog();
            });
            // WPF windows need an STA thread; ShowDialog runs its own message loop there, so the
            // caller is not blocked. The thread is foreground by default, so it keeps the process
            // alive until the dialog closes.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        public static void SetDoNotDisplayDonatedialog()
        {
            DonateScheduler.DonateClickFromDonateDialog();
        }

        public void SetDoNotDisplayLikeButtonInDonatedialog()
        {
            DonateScheduler.RegisterProvider.SetDisplayLikeButtonInDonatedialog(false);
        }

        public DonateWindow()
        {
            // Sets the UI culture before the XAML loads, so localized strings resolve in the
            // chosen language.
            LanguageManager.LoadCulture();
            InitializeComponent();
            bool isDisplayLikeButtonInDonateSetting = IsDisplayLikeButtonInDonateSetting();
            if (!isDisplayLikeButtonInDonateSetting)
            {
                likeButton.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The choice is stored before the page opens, so it stands even if starting the
            // browser fails.
            SetDoNotDisplayDonatedialog();
            try
            {
                Process.Start(@"http://www.donate-startmenu.example/donation-landing?button");
            }
            catch (Exception)
            {
            }
            this.Close();
        }

        private void ImageLike_MouseDown(object sender, MouseButtonEventArgs e)
        {
            SetDoNotDisplayLikeButtonInDonatedialog();
            try
            {
                Process.Start(@"http://www.facebook.com/example-startmenu");
            }
            catch (Exception)
            {
            }
            this.Close();
        }
    }
}
