/*
 * Keeps an integer setting as a DWORD in the key passed to Load and Save.
 */
using Microsoft.Win32;

namespace StartMenu.SettingDialog
{
    public class SettingIntItem
        : AbstractSettingStructItem<int>
    {
        public SettingIntItem(string registryValueName, int defaultValue)
            : base(registryValueName, defaultValue)
        {
        }

        protected override int? GetValue(RegistryKey key, string registryValueName)
        {
            var v = key.GetValue(registryValueName);
            int? r = null;
            // A REG_DWORD comes back as a boxed int; a string or a QWORD (long) fails this test
            // and reads as null.
            if (v is int)
                r = (int)v;
            return r;
        }

        protected override void SaveValue(RegistryKey key, string valueName, int value)
        {
            key.SetValue(valueName, value, RegistryValueKind.DWord);
        }
    }


}
