/*
 * Keeps the UI language as a culture name string and turns it into a CultureInfo when loading. A
 * name that .NET does not recognise is swallowed and treated like an absent value. Change
 * detection compares culture names rather than instances.
 */
using System;
using System.Globalization;
using Microsoft.Win32;

namespace StartMenu.SettingDialog
{
    public class SettingLanguageItem
        : AbstractSettingClassItem<CultureInfo>
    {
        public SettingLanguageItem(string registryValueName, CultureInfo defaultValue) : base(registryValueName, defaultValue)
        {
        }

        protected override bool IsChanged(CultureInfo oldValue, CultureInfo currentValue)
        {
            bool value;
            // Examples: null to "fr-FR" counts as changed, null to null does not, and two separate
            // "en-US" instances compare equal by name.
            if ((oldValue == null && currentValue != null) || (oldValue != null && currentValue == null))
                value =  true;
            else if (oldValue == null )
                value = false;
            else 
                value =  oldValue.ToString() != currentValue.ToString();
            return value;
        }

        protected override CultureInfo GetValue(RegistryKey regKey, string valueName)
        {
            CultureInfo r = null;
            try
            {
                var v = regKey.GetValue(valueName) as string;
                if (v != null)
                {
                    // An unknown name throws CultureNotFoundException, which is caught below so
                    // that Load sees null.
                    r = new CultureInfo(v);
                }
            }
            catch (CultureNotFoundException)
            {
                
            }
            return r;
        }


        protected override void SaveValue(RegistryKey regKey, string valueName, CultureInfo value)
        {
            string v = value.ToString();
            regKey.SetValue(valueName, v, RegistryValueKind.String);
        }
    }
}
