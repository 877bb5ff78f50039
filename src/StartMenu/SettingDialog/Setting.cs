/*
 * Builds the fixed set of setting items the dialog edits, each exposed as a property and also
 * added to _settings, and passes Load and Save on to every item in that list in the order it was
 * added. Most items read and write values in the key the caller passes in, while the Ex items use
 * their own path under HKEY_CURRENT_USER. Creating those Ex items already touches the registry,
 * since their constructor creates the EdgeUI and StartPage keys when they are missing. The Windows
 * 8.1 item is created only when Win32Api.IsWindows81OrGreater returns true, so on older systems it
 * takes no part in Load or Save.
 */
using System.Collections.Generic;
using Microsoft.Win32;

namespace StartMenu.SettingDialog
{
    public class Setting
    {
        public SettingBoolItem SwitchToDesktopAfterLogon { get; private set; }
        public SettingBoolItem SwitchToDesktopAfterLogon81 { get; private set; }
        public SettingBoolItem CaptureWinKey { get; private set; }
        public SettingBoolItem DisableMetroStart { get; private set; }
        public SettingBoolItem DisableStartW8 { get; private set; }
        public SettingBoolItemEx DisableTLcorner { get; private set; }
        public SettingBoolItemEx DisableCharmsHint { get; private set; }
        public SettingBoolItem ShowPersonalFolder { get; private set; }
        public SettingBoolItem ShowDocuments { get; private set; }
        public SettingBoolItem ShowImages { get; private set; }
        public SettingBoolItem ShowMusic { get; private set; }
        public SettingBoolItem ShowVideos { get; private set; }
        public SettingBoolItem ShowDownloads { get; private set; }
        public SettingBoolItem ShowGames { get; private set; }
        public SettingBoolItem ShowComputer { get; private set; }
        public SettingBoolItem ShowControlPanel { get; private set; }
        public SettingBoolItem ShowPrinters { get; private set; }
        public SettingBoolItem ShowDefaultPrograms { get; private set; }
        public SettingBoolItem ShowHelpAndSupport { get; private set; }
        public SettingBoolItem ShowRun { get; private set; }
        public SettingEPowerStateItem PowerButton { get; private set; }
        public SettingLanguageItem Language { get; private set; }
        public SettingIntItem StartTransparency { get; private set; }
        public SettingIntItem ColorTheme { get; private set; }

        /// <summary>
        /// Load and Save iterate only this list, so a property whose item is not added here is
        /// never read or written.
        /// </summary>
        private List<ISettingItem> _settings = new List<ISettingItem>();

        public Setting()
        {
            SwitchToDesktopAfterLogon = new SettingBoolItem("SwitchToDesktopAfterLogon", true);
            _settings.Add(SwitchToDesktopAfterLogon);
            // On older systems SwitchToDesktopAfterLogon81 stays null, and code that reads it must
            // check for that.
            if (Win32Api.IsWindows81OrGreater()) {
                // Stored inverted through SettingNegBoolItemEx: true here is written to
                // OpenAtLogon as DWORD 0, and a stored 1 reads as false.
                SwitchToDesktopAfterLogon81 = new SettingNegBoolItemEx(@"Software\Microsoft\Windows\CurrentVersion\Explorer\StartPage", "OpenAtLogon", false);
                _settings.Add(SwitchToDesktopAfterLogon81);
            }

            CaptureWinKey = new SettingBoolItem("CaptureWinKey", true);
            _settings.Add(CaptureWinKey);

            DisableMetroStart = new SettingBoolItem("DisableMetroStart", false);
            _settings.Add(DisableMetroStart);

            DisableStartW8 = new SettingBoolItem("DisableStartW8", false);
            _settings.Add(DisableStartW8);

            // The Ex items ignore the key handed to Load and Save and use this path under
            // HKEY_CURRENT_USER instead, stored as DWORD 1 or 0.
            DisableTLcorner = new SettingBoolItemEx(@"Software\Microsoft\Windows\CurrentVersion\ImmersiveShell\EdgeUI", "DisableTLcorner", false);
            _settings.Add(DisableTLcorner);

            DisableCharmsHint = new SettingBoolItemEx(@"Software\Microsoft\Windows\CurrentVersion\ImmersiveShell\EdgeUI", "DisableCharmsHint", false);
            _settings.Add(DisableCharmsHint);

            ShowPersonalFolder = new SettingBoolItem("ShowPersonalFolder", true);
            _settings.Add(ShowPersonalFolder);

            ShowDocuments = new SettingBoolItem("ShowDocuments", true);
            _settings.Add(ShowDocuments);

            ShowImages = new SettingBoolItem("ShowImages", true);
            _settings.Add(ShowImages);

            ShowMusic = new SettingBoolItem("ShowMusic", true);
            _settings.Add(ShowMusic);

            // The stored value name is "ShowVideo", not the property name; ShowHelpAndSupport
            // likewise uses "ShowHelp".
            ShowVideos = new SettingBoolItem("ShowVideo", false);
            _settings.Add(ShowVideos);

            ShowDownloads = new SettingBoolItem("ShowDownloads", false);
            _settings.Add(ShowDownloads);

            ShowGames = new SettingBoolItem("ShowGames", false);
            _settings.Add(ShowGames);

            ShowComputer = new SettingBoolItem("ShowComputer", true);
            _settings.Add(ShowComputer);

            ShowControlPanel = new SettingBoolItem("ShowControlPanel", true);
            _settings.Add(ShowControlPanel);

            ShowPrinters = new SettingBoolItem("ShowPrinters", true);
            _settings.Add(ShowPrinters);

            ShowDefaultPrograms = new SettingBoolItem("ShowDefaultPrograms", true);
            _settings.Add(ShowDefaultPrograms);

            ShowHelpAndSupport = new SettingBoolItem("ShowHelp", true);
            _settings.Add(ShowHelpAndSupport);

            ShowRun = new SettingBoolItem("ShowRun", false);
            _settings.Add(ShowRun);

            // Stored as a text name, not a number; see SettingEPowerStateItem for the mapping.
            PowerButton = new SettingEPowerStateItem("PowerState", EPowerState.TurnOff);
            _settings.Add(PowerButton);

            // With a null default, CurrentValue stays null until a readable culture name is
            // loaded.
            Language = new SettingLanguageItem("Language", null);
            _settings.Add(Language);

            // Both integer items are read only if they are stored as DWORDs; any other kind leaves
            // the default, e.g. 20 here.
            StartTransparency = new SettingIntItem("StartTransparency", 20);
            _settings.Add(StartTransparency);

            ColorTheme = new SettingIntItem("ColorTheme", 0);
            _settings.Add(ColorTheme);
        }

        /// <summary>
        /// If one item throws, such as on an unknown PowerState string, the items after it in the
        /// list are not loaded.
        /// </summary>
        public void Load(RegistryKey registryKey)
        {
            foreach (var item in _settings)
            {
                item.Load(registryKey);
            }
        }

        /// <summary>
        /// Each item decides for itself whether to write, so the key must be writable whenever any
        /// key-based item has changed.
        /// </summary>
        public void Save(RegistryKey registryKey)
        {
            foreach (var item in _settings)
            {
                item.Save(registryKey);
            }
        }
    }
}
