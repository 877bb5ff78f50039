/*
 * Exercises LruProgramsManager against the user key, which RegScope puts back after each test.
 * Each check reloads a fresh manager to prove that runs and removals were written to the registry,
 * not just kept in memory.
 */
using System;
using System.Linq;
using Microsoft.Win32;
using StartMenu.Start.LruPrograms;
using Xunit;

namespace StartW8Menu.Tests
{
    public class RecentProgramsTests
    {
        /// <summary>As MainWindow creates it.</summary>
        static LruProgramsManager Loaded()
        {
            var manager = new LruProgramsManager();
            manager.Load();
            return manager;
        }

        static string[] Paths(LruProgramsManager manager)
        {
            // Joining path and counter lets one array comparison check order and counters
            // together.
            return manager.GetLruList().Select(x => x.Path + "|" + x.CounterToMoveUp).ToArray();
        }

        [Fact]
        public void RunAndRemoveReorderTheStoredList()
        {
            using (new RegScope(Registry.CurrentUser, @"Software\TALDERIA\StartW8"))
            {
                var manager = Loaded();
                var defaults = manager.GetLruList();
                // A fresh key yields seven default entries, the settings shortcut first.
                Assert.Equal(7, defaults.Count);
                Assert.EndsWith(@"\StartW8 Setting.lnk", defaults[0].Path);

                const string app = @"C:\Apps\Editor.lnk";
                // A new program is appended at index 7 with counter 1. A second run raises it to
                // 2, and the third moves it up one place to index 6 and resets the counter to 0.
                manager.Run(app);
                Assert.Equal(app + "|1", Paths(manager)[7]);
                manager.Run(app);
                Assert.Equal(app + "|2", Paths(manager)[7]);
                manager.Run(app);
                Assert.Equal(app + "|0", Paths(manager)[6]);

                Assert.Equal(Paths(manager), Paths(Loaded()));

                Assert.False(manager.Remove(@"C:\Apps\Unknown.lnk"));
                // Upper-casing the path shows that Remove matches paths without regard to case.
                Assert.True(manager.Remove(app.ToUpperInvariant()));
                Assert.DoesNotContain(Loaded().GetLruList(), x => x.Path == app);
                Assert.Equal(7, Loaded().GetLruList().Count);
            }
        }

        [Fact]
        public void NothingIsStoredPastTwelveEntries()
        {
            using (new RegScope(Registry.CurrentUser, @"Software\TALDERIA\StartW8"))
            {
                var manager = Loaded();
                // Six runs plus seven defaults make 13 entries. The key holds 24 values, two per
                // entry, so only 12 entries are stored and App5 is dropped.
                for (int i = 0; i < 6; i++) manager.Run(@"C:\Apps\App" + i + ".lnk");

                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\TALDERIA\StartW8\LRU"))
                    Assert.Equal(2 * 12, key.GetValueNames().Length);
                var reloaded = Loaded();
                // Only ten are listed after reload, yet App4, the twelfth stored entry, can still
                // be removed.
                Assert.Equal(10, reloaded.GetLruList().Count);
                Assert.True(reloaded.Remove(@"C:\Apps\App4.lnk"));
                Assert.False(reloaded.Remove(@"C:\Apps\App5.lnk"));
            }
        }
    }
}
