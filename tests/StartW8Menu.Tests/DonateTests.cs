/*
 * Drives DonateScheduler with a FixedClock set a given number of days past a fixed install time
 * and records whether its dialog action runs. The install time is written under the machine hive
 * and the user key is shaped per case. Both keys are put back afterwards by RegScope. Fires builds
 * a new scheduler for each check, so anything one check leaves for the next lives outside the
 * scheduler instance.
 */
using System;
using Microsoft.Win32;
using StartMenu.DonateDialog.Helper;
using Xunit;

namespace StartW8Menu.Tests
{
    public class DonateTests
    {
        const string Key = @"Software\TALDERIA\StartW8";
        static readonly DateTime Install = new DateTime(2026, 1, 1, 10, 0, 0);

        /// <summary>Runs the check at install + days and tells whether the dialog action ran.</summary>
        static bool Fires(int days)
        {
            bool fired = false;
            var scheduler = new DonateScheduler(new FixedClock { Now = Install.AddDays(days) }, new RegisterProvider());
            // Replacing the action keeps a real window from opening and turns "shown" into a flag
            // the test can read.
            scheduler.DisplayDialogAction = () => fired = true;
            scheduler.DisplayDonateDialog();
            return fired;
        }

        static void WithInstallTime(Action test)
        {
            // Both scopes open before the install time is written, so the write and anything the
            // scheduler stores are undone on exit.
            using (new RegScope(Registry.LocalMachine, Key))
            using (new RegScope(Registry.CurrentUser, Key))
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Key))
                    key.SetValue(RegisterProvider.INSTALL_TIME, Install.ToString("yyyy-MM-dd HH:mm:ss"));
                test();
            }
        }

        [Fact]
        public void DialogFiresOncePerTimeWindow()
        {
            WithInstallTime(() =>
            {
                Registry.CurrentUser.CreateSubKey(Key).Dispose();
                // A check on day 5 shows the dialog, one on day 6 must not, and one on day 9 must
                // show it again.
                Assert.True(Fires(5));
                Assert.False(Fires(6));
                Assert.True(Fires(9));
            });
        }

        [Fact]
        public void NoDialogWithoutUserKeyOrWhenTheStateForbidsIt()
        {
            WithInstallTime(() =>
            {
                // Passing false lets this run whether or not the user key exists.
                Registry.CurrentUser.DeleteSubKeyTree(Key, false);
                Assert.False(Fires(5));

                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Key))
                    key.SetValue(RegisterProvider.DONATE_REQUIRED_EX, (int)EDonateDialog.DoNotDisplay, RegistryValueKind.DWord);
                Assert.False(Fires(5));
                Assert.False(Fires(40));

                // The state a first donate click leaves: shown again only past day 30.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Key))
                    key.SetValue(RegisterProvider.DONATE_REQUIRED_EX, (int)EDonateDialog.DisplayAfter30Days, RegistryValueKind.DWord);
                // After the first click, day 20 stays silent and day 31 shows the dialog.
                Assert.False(Fires(20));
                Assert.True(Fires(31));
            });
        }
    }
}
