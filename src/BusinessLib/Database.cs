/*
 * Holds a snapshot of the Start Menu tree: Init builds the merged root items, then walks every
 * folder and caches each folder's children, and all lookups read from that snapshot. A static
 * setup watches the user and all-users Start Menu folders. SignalAgregator batches their changes,
 * then builds and initializes a whole new Database on a timer thread and parks it in _newInstance.
 * The live Instance changes only when SwapToNewData is called, so readers keep a consistent tree
 * until then, and reading Instance blocks until some instance has been assigned.
 */
namespace BusinessLib
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using AllApps;

    public class Database
    {
        /// <summary>
        /// Guards _rootItems and _cache of this instance; the static _swapLock guards only the
        /// hand-over of a reloaded instance.
        /// </summary>
        object _lock = new object();
        public static Database Instance
        {
            get
            {
                // Polls every 100 ms until an instance is assigned, either through this setter or
                // through SwapToNewData, so reading it before then blocks the caller.
                while (_instance == null)
                {
                    System.Threading.Thread.Sleep(100);
                }
                return _instance;
            }
            set
            {
                _instance = value;
            }
        }



        /// <summary>
        /// Keyed by Folder object; Folder overrides no equality, so a lookup needs the same Folder
        /// object that Init stored, such as those returned by GetRootItems or earlier GetChildItems
        /// calls.
        /// </summary>
        Dictionary<Folder, IItem[]> _cache = new Dictionary<Folder, IItem[]>();
        List<IItem> _rootItems;
        static object _swapLock = new object();

        static Database _instance;
        internal static Database _newInstance;

        static Database()
        {

            var delayer = new SignalAgregator();

            delayer.DoWork += delegate
            {
                var database = new Database();
                database.Init();
                lock (_swapLock)
                {
                    // Published under _swapLock only after Init has finished, so SwapToNewData
                    // never picks up a half-built Database.
                    _newInstance = database;
                }
            };

            string userFolder = AllAppsFactory.GetUserStartMenuFolder();
            string allUsersFolder = AllAppsFactory.GetAllUsersStartMenuFolder();
            var watcher = new StartMenuFolderWatcher(userFolder, allUsersFolder);
            watcher.FolderChanged += delegate
                {
                    delayer.Signal();
                };
            watcher.Run();
        }

        public void Init()
        {
            // On a new Database _rootItems is still null, so this builds the merged list from
            // disk.
            IItem[] items = GetRootItems();

            lock (_lock)
            {
                _rootItems = new List<IItem>(items);
            }

            foreach (IItem item in items)
            {
                var folder = item as Folder;
                if (folder != null)
                {
                    RecursiveInit(folder);
                }
            }
            
        }

        public IItem[] GetRootItems()
        {
            IItem[] items = null;

            lock (_lock)
            {
                if (_rootItems != null)
                {
                    items = _rootItems.ToArray();
                }
            }
            if (items == null)
            {
                items = GetRootItemsCore();
            }
            return items;
        }
        public IItem[] GetChildItems(Folder folder)
        {
            IItem[] childItems;

            lock (_lock)
            {
                // The indexer throws KeyNotFoundException for a folder that Init did not cache.
                childItems = _cache[folder];
            }
            return childItems;
        }

        /// <summary>
        /// Matching is a case-insensitive substring test over the root items, then the cached
        /// folder contents. A name found in several places is returned once, as the first one met.
        /// </summary>
        public Shortcut[] FindByPattern(string pattern)
        {
            var list = new List<Shortcut>();
            foreach (var items in new[] { GetRootItems() }.Concat(_cache.Values))
            {
                foreach (var i in items)
                {
                    var s = i as Shortcut;
                    if (s != null && s.Name.ToLower().Contains(pattern.ToLower()))
                    {
                        if (!list.Exists(y => y.Name == s.Name))
                        {
                            list.Add(s);
                        }
                    }
                }
            }
            return list.ToArray();
        }


        /// <summary>
        /// Makes the most recent completed reload the live instance. Until a reload has finished,
        /// _newInstance is null and the live instance stays.
        /// </summary>
        public static void SwapToNewData()
        {
            lock (_swapLock)
            {
                if (_newInstance != null)
                {
                    Database.Instance = _newInstance;
                }
            }
        }

        

        private void RecursiveInit(Folder folder)
        {
            var children = GetChildItemsCore(folder);
            lock (_lock)
            {
                _cache.Add(folder, children);
            }

            foreach (IItem item in children)
            {
                var subFolder = item as Folder;
                if (subFolder != null)
                {
                    RecursiveInit(subFolder);
                }
            }
        }

        static IItem[] GetRootItemsCore()
        {
            List<AllApps.IItem> allItems = AllAppsFactory.CreateStartMenuAppList();

            Shortcut[] allShortcuts = allItems.Where(x => x is AllApps.Shortcut).OrderBy(x=>x.Name).OfType<Shortcut>().ToArray();
            Folder[] allFolders = allItems.Where(x => x is Folder).OrderBy(x => x.Name).OfType<Folder>().ToArray();
            List<IItem> rootItems = new List<IItem>();
            // OrderBy is stable, so among shortcuts with equal names the one listed first by
            // CreateStartMenuAppList is kept, and that list puts current-user items before
            // all-users ones.
            foreach (Shortcut shortcut in allShortcuts)
            {
                // check if we already have created an item with the same name
                IItem item = rootItems.Find(x => (x is Shortcut && x.Name == shortcut.Name));
                if (item == null)
                {
                    shortcut.ShortcutType = AllApps.EShortcutType.Programs;
                    rootItems.Add(shortcut);
                }
            }
            foreach (Folder folder in allFolders)
            {
                // Folders match case-insensitively; e.g. "Accessories" under both the user and
                // all-users Programs folders becomes one Folder whose Path list holds both
                // directories, so its children are listed from both.
                Folder item = rootItems.Find(x => (x is Folder && string.Equals(x.Name, folder.Name, StringComparison.OrdinalIgnoreCase))) as Folder;
                if (item == null)
                {
                    rootItems.Add(folder);
                }
                else
                {
                    item.AddFolder(folder.Path);
                }
            }

            return rootItems.ToArray();

         
    }

        static IItem[] GetChildItemsCore(Folder folder)
        {
            folder.FillChildItems();

            return folder.ChildItems.ToArray();
        }
    }
}
