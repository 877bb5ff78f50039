using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using StartMenu.SettingDialog;

namespace StartMenu.Setting
{
    /// <summary>
    /// Settings window. It edits the Setting of one SettingManager through four steps; OK saves
    /// it, Cancel drops it.
    /// </summary>
    public partial class SettingWindow : Window
    {
        /// <summary>
        /// The window opened by ShowSettingDialog, or null when none is open.
        /// </summary>
        private static SettingWindow _instance;

        public static readonly DependencyProperty CurrentStepProperty =
            DependencyProperty.Register("CurrentStep", typeof(EComponentTarget), typeof(SettingWindow),
                                        new PropertyMetadata(EComponentTarget.FirstStep));

        /// <summary>
        /// Read once: MainWindow.SettingManager builds a new manager on each read.
        /// </summary>
        private readonly SettingManager _settingManager;

        /// <summary>
        /// DisableStartW8 as loaded, so OK can tell whether the user switched it on.
        /// </summary>
        private readonly bool _disableStartW8OnLoad;

        /// <summary>
        /// The Setting.Show* item behind each right-panel entry.
        /// </summary>
        private readonly Dictionary<ERightMenuItem, SettingBoolItem> _showItems;

        /// <summary>
        /// Step shown; the panels and the step buttons' markers follow it.
        /// </summary>
        public EComponentTarget CurrentStep
        {
            get { return (EComponentTarget)GetValue(CurrentStepProperty); }
            set { SetValue(CurrentStepProperty, value); }
        }

        public SettingDialog.Setting Setting
        {
            get { return _settingManager.Setting; }
        }

        public List<LanguageItem> Languages { get; private set; }

        /// <summary>
        /// Culture of the chosen language pack. A null is ignored: a combo box sends one when its
        /// page is torn down on a step change, or when the stored culture has no pack.
        /// </summary>
        public CultureInfo LanguageCulture
        {
            get { return Setting.Language.CurrentValue; }
            set
            {
                if (value != null)
                    Setting.Language.CurrentValue = value;
            }
        }

        /// <summary>
        /// The seven power button actions, in the order offered.
        /// </summary>
        public List<TurnOffItem> TurnOffItems { get; private set; }

        /// <summary>
        /// The chosen power button action; a null is ignored, as for LanguageCulture.
        /// </summary>
        public EPowerState? PowerButtonAction
        {
            get { return Setting.PowerButton.CurrentValue; }
            set
            {
                if (value.HasValue)
                    Setting.PowerButton.CurrentValue = value.Value;
            }
        }

        /// <summary>
        /// One entry per ERightMenuItem; written back to the Show* items on OK.
        /// </summary>
        public List<AItem> MenuItems { get; private set; }

        /// <summary>
        /// Swatch of each colour theme; the index is the ColorTheme value.
        /// </summary>
        public List<Brush> ColorBrushes { get; private set; }

        public Version AssemblyVersion
        {
            get { return typeof(SettingWindow).Assembly.GetName().Version; }
        }

        public SettingWindow()
        {
            // UI culture is per thread, so it must be set before InitializeComponent resolves
            // localized strings.
            LanguageManager.LoadCulture();

            _settingManager = MainWindow.SettingManager;
            _disableStartW8OnLoad = Setting.DisableStartW8.CurrentValue;

            Languages = MainWindow.LanguageManager.GetLanguages();
            TurnOffItems = new List<TurnOffItem>
            {
                new TurnOffItem(EPowerState.None),
                new TurnOffItem(EPowerState.SwitchUser),
                new TurnOffItem(EPowerState.Lock),
                new TurnOffItem(EPowerState.Reset),
                new TurnOffItem(EPowerState.Sleep),
                new TurnOffItem(EPowerState.Hibernate),
                new TurnOffItem(EPowerState.TurnOff)
            };

            _showItems = new Dictionary<ERightMenuItem, SettingBoolItem>
            {
                { ERightMenuItem.PersonalFolder, Setting.ShowPersonalFolder },
                { ERightMenuItem.Documents, Setting.ShowDocuments },
                { ERightMenuItem.Images, Setting.ShowImages },
                { ERightMenuItem.Music, Setting.ShowMusic },
                { ERightMenuItem.Videos, Setting.ShowVideos },
                { ERightMenuItem.Downloads, Setting.ShowDownloads },
                { ERightMenuItem.Games, Setting.ShowGames },
                { ERightMenuItem.Computer, Setting.ShowComputer },
                { ERightMenuItem.ControlPanel, Setting.ShowControlPanel },
                { ERightMenuItem.Printers, Setting.ShowPrinters },
                { ERightMenuItem.DefaultPrograms, Setting.ShowDefaultPrograms },
                { ERightMenuItem.HelpAndSupport, Setting.ShowHelpAndSupport },
                { ERightMenuItem.Run, Setting.ShowRun }
            };
            MenuItems = new List<AItem>();
            foreach (ERightMenuItem item in Enum.GetValues(typeof(ERightMenuItem)))
            {
                MenuItems.Add(new AItem(item, _showItems[item].CurrentValue));
            }

            ColorBrushes = new List<Brush>();
            for (int i = 0; i < 16; i++)
            {
                ColorBrushes.Add(ColorModel.Instance[i]);
            }

            InitializeComponent();
            DataContext = this;
        }

        /// <summary>
        /// Shows the settings window, or activates the one already open.
        /// </summary>
        public static void ShowSettingDialog()
        {
            if (_instance != null)
            {
                _instance.Activate();
                return;
            }

            _instance = new SettingWindow();
            _instance.Closed += (sender, e) => _instance = null;
            _instance.Show();
        }

        /// <summary>
        /// Each step button carries its EComponentTarget in Tag.
        /// </summary>
        private void Step_Click(object sender, RoutedEventArgs e)
        {
            CurrentStep = (EComponentTarget)((FrameworkElement)sender).Tag;
        }

        private void ProductPage_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the product page in the default browser. Failures are ignored.
                Process.Start(StartMenu.Resources.Setting_AboutTab_ProductUrl);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs MainWindow's version-file check, which shows the update window itself when there
        /// is a newer version.
        /// </summary>
        private void CheckForUpdates_Click(object sender, RoutedEventArgs e)
        {
            // Stays null when no file is configured or it cannot be read or parsed.
            bool? newer = null;
            try
            {
                XmlDocument xmlDocument = MainWindow.LoadVersionXmlFile();
                if (xmlDocument != null)
                    newer = MainWindow.CheckNewVersion(xmlDocument);
            }
            catch (Exception)
            {
            }

            if (newer == null)
            {
                MessageBox.Show(this, StartMenu.Resources.CheckNewVersion_Failed_Text,
                                StartMenu.Resources.CheckNewVersion_Failed_Title,
                                MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else if (newer == false)
            {
                MessageBox.Show(this, StartMenu.Resources.CheckNewVersion_NoUpdate_Text,
                                StartMenu.Resources.CheckNewVersion_NoUpdate_Title,
                                MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            foreach (AItem item in MenuItems)
            {
                _showItems[item.RightMenuItem].CurrentValue = item.IsChecked;
            }
            _settingManager.Save();

            // Dropped so the menu rebuilds its colours from the saved theme.
            ColorModel.Instance = null;
            Win32Api.SendReloadSettings();
            if (!_disableStartW8OnLoad && Setting.DisableStartW8.CurrentValue)
                Win32Api.DisableStartButton();

            Close();
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
