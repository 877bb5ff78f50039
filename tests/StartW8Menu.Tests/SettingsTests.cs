/*
 * Checks that the settings item types load from and save to the registry. Each test instance
 * writes under a fresh random subkey of a test root, and RegScope removes that root or restores
 * its values on Dispose. Loaded calls Load and hands back the item, so one expression can build,
 * load and read it. The tests pin down which value kinds each item reads and what it does on a
 * missing or unknown value. They also cover items that keep their own key, a negated item, and
 * saving only what changed.
 */
using System;
using System.Globalization;
using Microsoft.Win32;
using StartMenu.SettingDialog;
using Xunit;

namespace StartW8Menu.Tests
{
    public class SettingsTests : IDisposable
    {
        const string Root = @"Software\StartW8Menu.Tests";
        /// <summary>
        /// The field initializer runs before the constructor creates the subkey, so the scope sees
        /// the state from before the test.
        /// </summary>
        readonly RegScope _scope = new RegScope(Registry.CurrentUser, Root);
        readonly string _path = Root + @"\" + Guid.NewGuid().ToString("N");
        readonly RegistryKey _key;

        public SettingsTests() { _key = Registry.CurrentUser.CreateSubKey(_path); }

        public void Dispose()
        {
            // The subkey handle is closed before the scope deletes or restores the keys.
            _key.Dispose();
            _scope.Dispose();
        }

        /// <summary>
        /// The generic parameter keeps the concrete item type, so CurrentValue keeps its own type
        /// at the call site.
        /// </summary>
        static T Loaded<T>(T item, RegistryKey key) where T : ISettingItem
        {
            item.Load(key);
            return item;
        }

        [Fact]
        public void BoolAndIntItemsReadOnlyTheirOwnKind()
        {
            // Bool settings are stored as the strings "1" and "0", and int settings as DWORDs.
            _key.SetValue("On", "1");
            _key.SetValue("Off", "0");
            _key.SetValue("Count", 5, RegistryValueKind.DWord);
            _key.SetValue("CountText", "5");

            Assert.True(Loaded(new SettingBoolItem("On", false), _key).CurrentValue);
            Assert.False(Loaded(new SettingBoolItem("Off", true), _key).CurrentValue);
            Assert.True(Loaded(new SettingBoolItem("Missing", true), _key).CurrentValue);
            Assert.Equal(5, Loaded(new SettingIntItem("Count", 1), _key).CurrentValue);
            // A count stored as a string is ignored, so the default of 1 stays.
            Assert.Equal(1, Loaded(new SettingIntItem("CountText", 1), _key).CurrentValue);

            var item = Loaded(new SettingBoolItem("On", false), _key);
            item.CurrentValue = false;
            item.Save(_key);
            // Saving a bool writes the string form back.
            Assert.Equal("0", _key.GetValue("On"));
        }

        [Fact]
        public void PowerStatesRoundTripAndUnknownNamesThrow()
        {
            var states = new[] { EPowerState.None, EPowerState.SwitchUser, EPowerState.Lock, EPowerState.Reset,
                EPowerState.Sleep, EPowerState.Hibernate, EPowerState.TurnOff };
            foreach (EPowerState state in states)
            {
                // The default always differs from the saved state, so a correct read can't be
                // mistaken for the default.
                EPowerState other = state == EPowerState.Lock ? EPowerState.Sleep : EPowerState.Lock;
                var item = new SettingEPowerStateItem("Power" + state, other) { CurrentValue = state };
                item.Save(_key);
                Assert.Equal(state, Loaded(new SettingEPowerStateItem("Power" + state, other), _key).CurrentValue);
            }
            // EPowerState.None is stored under the name "LogOut", not its enum name.
            Assert.Equal("LogOut", _key.GetValue("PowerNone"));

            _key.SetValue("PowerBad", "Restart");
            // An unrecognized stored name throws instead of falling back to the default.
            Assert.Throws<InvalidOperationException>(() => Loaded(new SettingEPowerStateItem("PowerBad", EPowerState.Lock), _key));
        }

        [Fact]
        public void UnknownCultureKeepsTheDefaultLanguage()
        {
            _key.SetValue("Known", "de-DE");
            _key.SetValue("Unknown", "no-such-culture");
            var english = new CultureInfo("en-US");

            Assert.Equal("de-DE", Loaded(new SettingLanguageItem("Known", english), _key).CurrentValue.Name);
            // A string that names no culture leaves the constructor's default language in place.
            Assert.Equal("en-US", Loaded(new SettingLanguageItem("Unknown", english), _key).CurrentValue.Name);
        }

        [Fact]
        public void ExItemsUseTheirOwnKeyAndNegStoresTheInverse()
        {
            // The own key sits under the test's random path, so the scope removes it too.
            string own = _path + @"\Own";
            var plain = new SettingBoolItemEx(own, "Plain", false);
            var negated = new SettingNegBoolItemEx(own, "Negated", false);
            // Under Mono, closing one handle of a key empties the others, and the items close
            // theirs: each step opens its own.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(own, true))
            {
                key.SetValue("Plain", 1, RegistryValueKind.DWord);
                key.SetValue("Negated", 1, RegistryValueKind.DWord);
            }
            // Load gets the test key, yet the values are read from the item's own path.
            plain.Load(_key);
            negated.Load(_key);
            Assert.True(plain.CurrentValue);
            // A stored 1 loads as false, because the negated item keeps the inverse.
            Assert.False(negated.CurrentValue);

            negated.CurrentValue = true;
            negated.Save(_key);
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(own))
                Assert.Equal(0, key.GetValue("Negated"));
            Assert.Null(_key.GetValue("Negated"));
        }

        [Fact]
        public void SaveWritesOnlyChangedValues()
        {
            _key.SetValue("On", "1");
            var item = Loaded(new SettingBoolItem("On", false), _key);
            // The value changes behind the item's back. Save leaves the "0" in place because the
            // item's value still equals what it loaded.
            _key.SetValue("On", "0");
            item.Save(_key);
            Assert.Equal("0", _key.GetValue("On"));
        }
    }
}
