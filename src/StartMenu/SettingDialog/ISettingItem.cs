/*
 * Two abstract bases each hold one setting: a registry value name, a default, the value last read
 * (_oldValue) and the value being edited (CurrentValue). Load asks the subclass's GetValue for a
 * value and, only when it returns non-null, replaces both the remembered and the current value;
 * otherwise both keep what they had, at first the default. Save writes through the subclass's
 * SaveValue only when the current value differs from the remembered one, so an unchanged setting
 * leaves the registry as it is. The struct variant compares with IComparable, while the class
 * variant leaves the comparison to IsChanged.
 */
using System;
using Microsoft.Win32;

namespace StartMenu.SettingDialog
{
    public abstract class AbstractSettingStructItem<T> : ISettingItem where T : struct,IComparable
    {
        public T CurrentValue { get; set; }
        public  string RegistryValueName { get; set; }
        public T DefaultValue { get; set; }

        /// <summary>
        /// Value from the last successful Load, or the default if none; Save compares CurrentValue
        /// against it.
        /// </summary>
        internal T _oldValue;

        public AbstractSettingStructItem(string registryValueName,T defaultValue){
            RegistryValueName = registryValueName;
            DefaultValue = defaultValue;
            _oldValue = defaultValue;
            CurrentValue = defaultValue;
        }

        public void Load(RegistryKey key)
        {
            // A null result means the value is absent or unreadable, so nothing is replaced.
            var value = GetValue(key,RegistryValueName);
            if ( value != null) {
                _oldValue = value.Value;
                CurrentValue = _oldValue;
            }
        }

        public void Save(RegistryKey key)
        {
            // CompareTo returns 0 for equal values, e.g. a bool loaded as true and still true is
            // not written back.
            if (_oldValue.CompareTo(CurrentValue) != 0)
            {
                SaveValue(key, RegistryValueName, CurrentValue);
            }
        }

        protected abstract T? GetValue(RegistryKey key, string registryValueName);
        protected abstract void SaveValue(RegistryKey key, string registryValueName,T value);
    }

    public abstract class AbstractSettingClassItem<T> : ISettingItem where T : class 
    {
        public T CurrentValue { get; set; }
        public string RegistryValueName { get; set; }
        public T DefaultValue { get; set; }

        internal T _oldValue;

        public AbstractSettingClassItem(string registryValueName, T defaultValue)
        {
            RegistryValueName = registryValueName;
            DefaultValue = defaultValue;
            _oldValue = defaultValue;
            CurrentValue = defaultValue;
        }

        public void Load(RegistryKey key)
        {
            var value = GetValue(key, RegistryValueName);
            if (value != null) {
                _oldValue = value;
                CurrentValue = _oldValue;
            }
        }

        public void Save(RegistryKey key)
        {
            // Subclasses decide equality here because the class variant's values may be null or
            // distinct instances.
            if (IsChanged(_oldValue, CurrentValue))
            {
                SaveValue(key, RegistryValueName, CurrentValue);
            }
        }

        protected abstract bool IsChanged(T oldValue, T currentValue);
        protected abstract T GetValue(RegistryKey key, string registryValueName);
        protected abstract void SaveValue(RegistryKey key, string registryValueName, T value);
    }
}
