using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AllApps;
using BusinessLib;
using Microsoft.Win32;
using Xunit;

namespace StartW8Menu.Tests
{
    /// <summary>
    /// Start-menu folders in a temp tree, set before the first use of Database, whose static
    /// constructor reads them and watches them for the rest of the process. Files only: a
    /// subfolder would make a Folder, which calls Win32Api.
    /// </summary>
    public sealed class StartMenuFolders : IDisposable
    {
        const string ShellFolders = @"Software\Microsoft\Windows\CurrentVersion\Explorer\User Shell Folders";
        readonly RegScope _user = new RegScope(Registry.CurrentUser, ShellFolders);
        readonly RegScope _common = new RegScope(Registry.LocalMachine, ShellFolders);
        readonly string _oldCurrentFolder = Environment.CurrentDirectory;
        readonly TempDir _dir = new TempDir();
        public string User { get { return Path.Combine(_dir.Path, "user"); } }
        public string Common { get { return Path.Combine(_dir.Path, "common"); } }

        public StartMenuFolders()
        {
            _dir.File("user/Programs/Zeta.lnk");
            _dir.File("common/Same.lnk");
            _dir.File("common/Programs/Same.lnk");
            _dir.File("common/Programs/Alpha.lnk");
            _dir.File("common/Programs/.Hidden.lnk");
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(ShellFolders))
                key.SetValue("Start Menu", User);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ShellFolders))
                key.SetValue("Common Start Menu", Common);
            // Mono's SpecialFolder.StartMenu is "", so the user's "Programs" is read from the
            // current folder: make that the user's start menu.
            Environment.CurrentDirectory = User;
        }

        /// <summary>Set once a test has started Database's watchers on these folders.</summary>
        public bool Watched;

        public void Dispose()
        {
            // Deleting the folders sets off one more reload: wait for the one that found them
            // gone before the current folder, where it looks for "Programs", goes back.
            _dir.Dispose();
            var clock = Stopwatch.StartNew();
            while (Watched && clock.Elapsed.TotalSeconds < 6
                && (Database._newInstance == null || Database._newInstance.GetRootItems().Length > 0))
                Thread.Sleep(100);
            Environment.CurrentDirectory = _oldCurrentFolder;
            _user.Dispose();
            _common.Dispose();
        }
    }

    public class AllProgramsTests : IClassFixture<StartMenuFolders>
    {
        readonly StartMenuFolders _folders;

        public AllProgramsTests(StartMenuFolders folders)
        {
            _folders = folders;
            _folders.Watched = true;
        }

        static void StartAsMainWindowDoes()
        {
            var db = new Database();
            db.Init();
            Database._newInstance = db;
            Database.Instance = db;
        }

        [Fact]
        public void RootItemsMergeBothStartMenus()
        {
            StartAsMainWindowDoes();

            var items = Database.Instance.GetRootItems().Cast<Shortcut>().ToArray();
            Assert.Equal(new[] { "Alpha", "Same", "Zeta" }, items.Select(x => x.Name));
            Assert.Equal(Path.Combine(_folders.Common, "Same.lnk"), items[1].FullName);
        }

        [Fact]
        public void ProgramSearchCoversTheRootItems()
        {
            // Searched as the search control does.
            StartAsMainWindowDoes();

            Shortcut found = Assert.Single(Database.Instance.FindByPattern("sAM"));
            Assert.Equal(Path.Combine(_folders.Common, "Same.lnk"), found.FullName);
            Assert.Empty(Database.Instance.FindByPattern("nowhere"));
        }

        [Fact]
        public void AFileAddedUnderAWatchedFolderReachesTheSwappedInstance()
        {
            // A swap before any reload has finished keeps the live instance.
            StartAsMainWindowDoes();
            Database._newInstance = null;
            Database.SwapToNewData();
            Assert.True(Task.Run(() => Database.Instance).Wait(2000), "no live instance after the swap");

            string added = Path.Combine(_folders.User, "Programs", "Fresh.lnk");
            Database before = Database.Instance;
            File.WriteAllText(added, "x");
            try
            {
                // Under Mono every listing of a watched folder is an access event, so reloads
                // follow each other every 2 s: wait for the first one that has read the file.
                var clock = Stopwatch.StartNew();
                Func<Database, bool> holdsFile = db => db != null && db.GetRootItems().Any(x => x.Name == "Fresh");
                while (!holdsFile(Database._newInstance) && clock.Elapsed.TotalSeconds < 10) Thread.Sleep(100);
                Assert.True(holdsFile(Database._newInstance), "no reload within 10 s");

                Database.SwapToNewData();
                Assert.NotSame(before, Database.Instance);
                Assert.True(holdsFile(Database.Instance));
            }
            finally
            {
                File.Delete(added);
            }
        }
    }

    public class ReloadDelayTests
    {
        [Fact]
        public void ABurstOfSignalsGivesOneReloadAfterTheDelay()
        {
            int runs = 0;
            var clock = Stopwatch.StartNew();
            long ranAfter = -1;
            var delayer = new SignalAgregator { DoWork = () => { ranAfter = clock.ElapsedMilliseconds; Interlocked.Increment(ref runs); } };
            delayer.Signal();
            Thread.Sleep(500);
            delayer.Signal();
            delayer.Signal();
            while (runs == 0 && clock.Elapsed.TotalSeconds < 6) Thread.Sleep(50);
            Thread.Sleep(700);
            Assert.Equal(1, runs);
            Assert.True(ranAfter >= SignalAgregator.RELOAD_INTERVAL - 50, "ran after " + ranAfter + " ms");
        }
    }
}
