/*
 * Three stores for bool settings. SettingBoolItem keeps "1" or "0" as a string in the key given to
 * Load and Save. SettingBoolItemEx keeps a DWORD 1 or 0 under its own subkey of HKEY_CURRENT_USER
 * and opens that key anew for each read and write. SettingNegBoolItemEx inverts the value in both
 * directions on top of it.
 */
using System;
using Microsoft.Win32;

namespace StartMenu.SettingDialog
{
    public class SettingBoolItem
                : AbstractSettingStructItem<bool>
    {
        public SettingBoolItem(string registryValueName, bool defaultValue)
            : base(registryValueName, defaultValue)
        {
        }

        protected override bool? GetValue(RegistryKey regKey, string valueName)
        {
            // Values that are not strings, such as a DWORD, read as null, so the item keeps its
            // current value.
            var v = regKey.GetValue(valueName) as string;
            bool? r = null;
            // Any string other than "1", such as "0" or "yes", reads as false.
            if (v != null)
                r = v == "1" ? true : false;
            return r;
        }

        protected override void SaveValue(RegistryKey regKey, string valueName, bool value)
        {
            var v = value ? "1" : "0";
            regKey.SetValue(valueName, v, RegistryValueKind.String);
        }
    }

    public class SettingBoolItemEx
        : SettingBoolItem
    {
        /// <summary>
        /// Path relative to HKEY_CURRENT_USER, used for every read and write in place of the key
        /// handed to Load and Save.
        /// </summary>
        string _regKey;

        public SettingBoolItemEx(string regKey,string registryValueName, bool defaultValue)
            : base(registryValueName, defaultValue)
        {
            RegistryKey tmp;
            using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser,RegistryView.Default))
            {
                // Opened writable only to test whether it exists; CreateSubKey makes it when it is
                // absent.
                tmp = baseKey.OpenSubKey(regKey, true);
                if (tmp == null)
                {
                    tmp = baseKey.CreateSubKey(regKey);
                }
            }
            // The key is only made sure of here; each read and write opens it and closes it again.
            tmp.Close();
            _regKey = regKey;
        }

        protected override bool? GetValue(RegistryKey regKey, string valueName)
        {
            bool? r = null;
            // CreateSubKey opens the key and creates it if it has gone, so the read has a key to
            // work on.
            using (var key = Registry.CurrentUser.CreateSubKey(_regKey))
            {
                var v = key.GetValue(valueName);
                // Only a DWORD, which comes back as a boxed int, counts: 1 is true, any other int
                // is false, and other kinds give null.
                if (v is int)
                    r = (int)v == 1 ? true : false;
            }
            return r;
        }

        protected override void SaveValue(RegistryKey regKey, string valueName, bool value)
        {
            int v = value ? 1 : 0;
            using (var key = Registry.CurrentUser.CreateSubKey(_regKey))
            {
                key.SetValue(valueName, v, RegistryValueKind.DWord);
            }
        }
    }

    public class SettingNegBoolItemEx
        : SettingBoolItemEx
    {
        public SettingNegBoolItemEx(string regKey, string registryValueName, bool defaultValue)
            : base(regKey, registryValueName, defaultValue)
        {
        }

        protected override bool? GetValue(RegistryKey regKey, string valueName)
        {
            var v = base.GetValue(regKey, valueName);
            // Null stays null so a missing value still leaves the current value; e.g. a stored 1
            // reads as false.
            return v.HasValue ? !v : null ;
        }

        protected override void SaveValue(RegistryKey regKey, string valueName, bool value)
        {
             // A CurrentValue of true is written as DWORD 0.
             base.SaveValue(regKey, valueName, !value);
        }
    }
}
