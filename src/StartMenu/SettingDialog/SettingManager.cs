/*
 * Owns one Setting, filled when constructed from the application's subkey under HKEY_CURRENT_USER.
 * Load builds a fresh Setting with its defaults, reads values into it only if that subkey exists,
 * and opens the subkey read-only; it returns the new object and leaves the Setting property as it
 * was. Save opens or creates the subkey writable and passes it to the Setting it holds.
 */
using Microsoft.Win32;

namespace StartMenu.SettingDialog
{
    public class SettingManager
    {
        public const string REGISTER_STARTW8_SUBKEY = @"Software\TALDERIA\StartW8";


        public Setting Setting { get;private set; }


        public SettingManager(){
            Setting = Load();
        }

        public Setting Load()
        {
            Setting r;
            r = new Setting();
            using (var regKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default))
            {
                using (var subKey = regKey.OpenSubKey(REGISTER_STARTW8_SUBKEY))
                {
                    if (subKey != null)
                    {
                        r.Load(subKey);
                    }
                }
            }
            return r;
        }

        public void Save()
        {
            using (var regKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default))
            {
                using (var subKey = GetOrCreatRegisterKey(regKey, REGISTER_STARTW8_SUBKEY))
                {
                    Setting.Save(subKey);
                }
            }
        }

        public static RegistryKey GetOrCreatRegisterKey(RegistryKey baseKey, string name)
        {
            RegistryKey r;
            // Opened writable because Save writes through this key; CreateSubKey also returns a
            // writable key.
            r = baseKey.OpenSubKey(name,true);
            if (r == null)
            {
                r = baseKey.CreateSubKey(name);
            }
            return r;
        }
    }
}
