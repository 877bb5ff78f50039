#region Using Directives

using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BusinessLib;
using StartMenu.SettingDialog;

#endregion

namespace StartMenu.Start
{
    /// <summary>
    /// Interaction logic for StartMenuWindow.xaml. A new window is built each time the menu is
    /// shown, so its controls read the current settings, colours and recent list.
    /// </summary>
    public partial class StartMenuWindow : Window
    {
        /// <summary>
        /// The menu that is shown, or null when none is.
        /// </summary>
        private static StartMenuWindow _instance;

        /// <summary>
        /// Set once the window has started closing, so Deactivated, which also comes while it
        /// closes, does not call Close a second time.
        /// </summary>
        private bool _isClosing;

        /// <summary>
        /// True from Show until Closed; MainWindow puts off its own close and exit while it is.
        /// </summary>
        public static bool InstanceVisible { get; private set; }

        public StartMenuWindow()
        {
            // UI culture is per thread and the colours are read once, both before the XAML loads.
            LanguageManager.LoadCulture();
            var colors = ColorModel.Instance;
            // The recent list and the search results highlight with this key.
            this.Resources["SelectedBrush"] = colors.CurrentSelected;
            InitializeComponent();

            this.Background = colors.CurrentBackground;
            this.Foreground = colors.CurrentForeground;
            // The setting is a percentage of transparency, 20 by default.
            this.Opacity = (100 - MainWindow.SettingManager.Setting.StartTransparency.CurrentValue) / 100.0;

            this.allProgramsButton.FirstTimeDisplayPrograms += this.allProgramsList.Init;
            this.allProgramsButton.PropertyChanged += this.AllProgramsButton_PropertyChanged;
            this.allProgramsList.loadOnDemandDemoControl.CloseRequest += this.CloseMenu;
            this.searchResults.CloseRequest += this.CloseMenu;
        }

        /// <summary>
        /// Shows a new menu when none is shown, otherwise closes the shown one.
        /// </summary>
        /// <param name="lParam">Passed on from the host's message; nothing in the code defines
        /// what it carries, so it is not used.</param>
        public static void ShowHideStartMenu(IntPtr lParam)
        {
            if (_instance == null)
            {
                Database.SwapToNewData();
                _instance = new StartMenuWindow();
                _instance.PlaceByTaskbar();
                _instance.Show();
                _instance.Activate();
                Win32Api.SendHookerMenuStatus(true);
                InstanceVisible = true;
            }
            else
            {
                _instance.CloseMenu();
            }
        }

        /// <summary>
        /// Puts the window in the corner of the desktop area where the start button is.
        /// </summary>
        private void PlaceByTaskbar()
        {
            Rect desktopArea;
            var position = Win32Api.GetTaskBarLocation(IntPtr.Zero, out desktopArea);
            switch (position)
            {
                case Win32Api.TaskbarPosition.Top:
                case Win32Api.TaskbarPosition.Left:
                    // Top-left corner, below or beside the taskbar.
                    this.Left = desktopArea.Left;
                    this.Top = desktopArea.Top;
                    break;
                case Win32Api.TaskbarPosition.Right:
                    this.Left = desktopArea.Right - this.Width;
                    this.Top = desktopArea.Top;
                    break;
                default:
                    // Bottom, and Unknown taken as bottom.
                    this.Left = desktopArea.Left;
                    this.Top = desktopArea.Bottom - this.Height;
                    break;
            }
        }

        /// <summary>
        /// Closes the window unless it is already closing.
        /// </summary>
        private void CloseMenu()
        {
            if (!this._isClosing)
            {
                this.Close();
            }
        }

        /// <summary>
        /// The search results stand in for both lists while the search box has text; otherwise
        /// the all-programs button chooses between the recent list and the all-programs list.
        /// </summary>
        private void UpdateContent()
        {
            var searching = this.searchTextBox.Text.Length > 0;
            this.searchHint.Visibility = searching ? Visibility.Collapsed : Visibility.Visible;
            this.searchResults.Visibility = searching ? Visibility.Visible : Visibility.Collapsed;
            this.lruProgramList.Visibility = !searching && this.allProgramsButton.IsCollapsed ? Visibility.Visible : Visibility.Collapsed;
            this.allProgramsList.Visibility = !searching && this.allProgramsButton.IsExpanded ? Visibility.Visible : Visibility.Collapsed;
        }

        #region Event Handlers

        private void AllProgramsButton_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.UpdateContent();
        }

        private void SearchTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.searchResults.Search(this.searchTextBox.Text);
            this.UpdateContent();
        }

        private void SearchTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                this.searchResults.OpenFirst();
                e.Handled = true;
            }
        }

        /// <summary>
        /// A click elsewhere or a launched program taking the focus closes the menu.
        /// </summary>
        private void Window_Deactivated(object sender, EventArgs e)
        {
            this.CloseMenu();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            this._isClosing = true;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            Win32Api.SendHookerMenuStatus(false);
            InstanceVisible = false;
            _instance = null;
        }

        #endregion
    }
}
