/*
 * Reads and writes the donation prompt's settings in the registry. Per-user values live under a
 * software key in HKEY_CURRENT_USER: the last prompt time as an invariant-culture string, the
 * prompt state as a DWORD and a like-button flag as a DWORD. The install time is read from the
 * same subkey under HKEY_LOCAL_MACHINE. Every method swallows registry errors: getters fall back
 * to a default and setters write nothing, with two setters also logging the exception.
 */
namespace StartMenu.DonateDialog.Helper
{
    using System;
    using Microsoft.Win32;
    using System.Globalization;

    public class RegisterProvider : IRegisterProvider
    {
        /// <summary>
        /// Value names under the per-user key; INSTALL_TIME is read from the machine key instead.
        /// </summary>
        public const string LAST_DISPLAY_DONATE_TIME = "LastDisplayDonateTime";
        public const string DONATE_REQUIRED_EX = "DonateRequiredEx";
        public const string DO_NOT_DISPLAY_LIKE_BUTTON_IN_DONATE_DIALOG = "DoNotDisplayLikeButtonInDonateDialog";
        public const string INSTALL_TIME = "InstallTime";

        /// <summary>
        /// Prefers the 64-bit registry view and falls back to the 32-bit view. If neither holds a
        /// parsable time, it returns DateTime.MinValue, which puts now more than 30 days after
        /// install for the scheduler.
        /// </summary>
        public DateTime GetInstallationTime()
        {
            DateTime installTime = DateTime.MinValue;
            DateTime? installTime64bit = GetInstallTime64bit();
            if (installTime64bit.HasValue)
            {
                installTime = installTime64bit.Value;
            }
            else
            {
                DateTime? installTime32bit = GetInstallTime32bit();
                if (installTime32bit.HasValue)
                {
                    installTime = installTime32bit.Value;
                }
            }

            return installTime;
        }

        public DateTime GetLastDisplayDonateTime()
        {
            // Stays DateTime.MinValue when the value is missing, empty, not a string or
            // unparsable.
            DateTime value = DateTime.MinValue;
            try
            {
                using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser,
                    RegistryView.Default))
                {
                    using (RegistryKey keySoftware = SettingDialog.SettingManager.GetOrCreatRegisterKey(key, @"Software\TALDERIA\StartW8"))
                    {
                        if (keySoftware != null)
                        {
                            object oValue = keySoftware.GetValue(LAST_DISPLAY_DONATE_TIME, string.Empty);
                            string time = (string)oValue;
                            if (time != string.Empty)
                            {
                                // Parsed with the invariant culture to match how
                                // SetLastDisplayDonateTime writes it.
                                value = DateTime.Parse(time, System.Globalization.CultureInfo.InvariantCulture);
                            }
                        }
                    }
                }
            }
            catch { }

            return value;
        }

        public void SetLastDisplayDonateTime(DateTime value)
        {
            try
            {
                using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser,
                    RegistryView.Default))
                {
                    using (RegistryKey keySoftware = SettingDialog.SettingManager.GetOrCreatRegisterKey(key, @"Software\TALDERIA\StartW8"))
                    {
                        if (keySoftware != null)
                        {
                            // The invariant general format keeps whole seconds only, so fractions
                            // of a second are lost on the round trip.
                            keySoftware.SetValue(LAST_DISPLAY_DONATE_TIME, value.ToString(CultureInfo.InvariantCulture),
                                RegistryValueKind.String);
                        }
                    }
                }
            }
            catch { }
        }

        public void SetDonateRequiredEx(EDonateDialog value)
        {
            try
            {
                using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser,
                    RegistryView.Default))
                {
                    using (RegistryKey keySoftware = SettingDialog.SettingManager.GetOrCreatRegisterKey(key, @"Software\TALDERIA\StartW8"))
                    {
                        if (keySoftware != null)
                        {
                            // Stored as the enum's integer value; GetDonateRequiredEx casts it
                            // back.
                            keySoftware.SetValue(DONATE_REQUIRED_EX, (int)value, RegistryValueKind.DWord);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // The failure is logged rather than raised, so callers cannot tell whether the
                // state was written.
                MainWindow.Log(String.Format("{0} exception: {1}\n", "DonateWindow.IsDonateRequired", exception.ToString()));
            }
        }

        public bool CanWriteToRegister()
        {
            bool result = false;
            try
            {
                using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser,
                    RegistryView.Default))
                {
                    // Opens the existing key for writing without creating it, so a missing key
                    // reports false.
                    using (RegistryKey keySoftware = key.OpenSubKey(@"Software\TALDERIA\StartW8", true))
                    {
                        if (keySoftware != null)
                        {
                            //
                            // write test to check possibility of write to registry
                            //
                            int iValue = (int)keySoftware.GetValue(DONATE_REQUIRED_EX, 1);
                            // Saves the current value (1 when absent), writes 2, reads it back and
                            // restores the saved value; only a read-back of 2 returns true. A
                            // stored 0 skips the probe and returns false, as does a value that is
                            // not a DWORD, whose cast throws.
                            if (iValue != 0)
                            {
                                keySoftware.SetValue(DONATE_REQUIRED_EX, 2, RegistryValueKind.DWord);
                                int iFlag2 = (int) keySoftware.GetValue(DONATE_REQUIRED_EX, 1);
                                keySoftware.SetValue(DONATE_REQUIRED_EX, iValue, RegistryValueKind.DWord);
                                result = (iFlag2 == 2);
                            }
                        }
                    }
                }
             }
             catch { }

             return result;
        }

        public EDonateDialog GetDonateRequiredEx()
        {
            // DoNotDisplay is returned when the key is missing or reading fails; a key without the
            // value yields (EDonateDialog)1.
            EDonateDialog result = EDonateDialog.DoNotDisplay;
            try
            {
                using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser,
                    RegistryView.Default))
                {
                    using (RegistryKey keySoftware = key.OpenSubKey(@"Software\TALDERIA\StartW8", true))
                    {
                        if (keySoftware != null)
                        {
                            int value = (int)keySoftware.GetValue(DONATE_REQUIRED_EX, 1);
                            // Any stored integer casts to the enum, including one with no named
                            // member.
                            return (EDonateDialog)value;
                        }
                    }
                }
            }
            catch { }

            return result;
        }

        public bool GetDisplayLikeButtonInDonateSetting()
        {
            bool result = true;
            try
            {
                using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser,
                    RegistryView.Default))
                {
                    using (RegistryKey keySoftware = key.OpenSubKey(@"Software\TALDERIA\StartW8", true))
                    {
                        if (keySoftware != null)
                        {
                            // The stored flag is inverted: 0 or absent means show the button, so
                            // the default is true.
                            int value = (int)keySoftware.GetValue(DO_NOT_DISPLAY_LIKE_BUTTON_IN_DONATE_DIALOG, 0);
                            result = (value == 0);
                        }
                    }
                }
            }
            catch { }

            return result;
        }

        public void SetDisplayLikeButtonInDonatedialog(bool value)
        {
            try
            {
                using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser,
                    RegistryView.Default))
                {
                    using (RegistryKey keySoftware = SettingDialog.SettingManager.GetOrCreatRegisterKey(key, @"Software\TALDERIA\StartW8"))
                    {
                        if (keySoftware != null)
                        {
                            // Stores 0 to show the button and 1 to hide it, the inverse of the
                            // argument.
                            int iButtonEnableValue = value ? 0 : 1;
                            keySoftware.SetValue(DO_NOT_DISPLAY_LIKE_BUTTON_IN_DONATE_DIALOG, iButtonEnableValue, RegistryValueKind.DWord);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                MainWindow.Log(String.Format("{0} exception: {1}\n", "DonateWindow.DoNotDisplayLikeButtonInDonateDialog", exception.ToString()));
            }
        }

        /// <summary>
        /// Returns null when the key or value is missing, empty or fails to parse, which lets
        /// GetInstallationTime try the other view.
        /// </summary>
        private static DateTime? GetInstallTime64bit()
        {
            DateTime? result = null;
            try
            {
                using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine,
                    RegistryView.Registry64))
                {
                    using (RegistryKey keySoftware = key.OpenSubKey(@"Software\TALDERIA\StartW8"))
                    {
                        if (keySoftware != null)
                        {
                            object oValue = keySoftware.GetValue(INSTALL_TIME, string.Empty);
                            string time = (string)oValue;
                            if (!string.IsNullOrEmpty(time))
                            {
                                // Parsed with the current culture, unlike the last prompt time, so
                                // text in another culture's format fails and gives null.
                                result = DateTime.Parse(time);
                            }
                        }
                    }
                }
            }
            catch { }

            return result;
        }

        private static DateTime? GetInstallTime32bit()
        {
            DateTime? result = null;
            try
            {
                // Same read as GetInstallTime64bit, but through the 32-bit registry view.
                using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine,
                    RegistryView.Registry32))
                {
                    using (RegistryKey keySoftware = key.OpenSubKey(@"Software\TALDERIA\StartW8"))
                    {
                        if (keySoftware != null)
                        {
                            object oValue = keySoftware.GetValue(INSTALL_TIME, string.Empty);
                            string time = (string)oValue;
                            if (!string.IsNullOrEmpty(time))
                            {
                                result = DateTime.Parse(time);
                            }
                        }
                    }
                }
            }
            catch { }

            return result;
        }
    }
}
