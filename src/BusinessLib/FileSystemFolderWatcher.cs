/*
 * Turns file system changes under the Start Menu folders into delayed reload callbacks. Each
 * FileSystemFolderWatcher watches one directory tree and calls FolderChanged for every create,
 * delete, change or rename. StartMenuFolderWatcher merges two such watchers into one callback.
 * SignalAgregator collapses a burst of signals into one DoWork call, run on a timer thread.
 */
namespace BusinessLib
{
    using System;
    using System.IO;
    using System.Security.Permissions;


    public class SignalAgregator
    {
        public const int RELOAD_INTERVAL = 2000;
        public Action DoWork { get; set; }
        System.Timers.Timer _timer;
        object _lock = new object();
        bool _signal;
        
        public SignalAgregator()
        {
            _timer = new System.Timers.Timer();
            _timer.Interval = RELOAD_INTERVAL;
            _timer.Elapsed += new System.Timers.ElapsedEventHandler(_timer_Elapsed);
        }

       
        /// <summary>
        /// The first signal starts the 2000 ms timer; later signals before it elapses find the flag
        /// already set and add nothing, so a burst of file events causes one reload.
        /// </summary>
        public void Signal()
        {
            lock (_lock)
            {
                if (_signal == false)
                {
                    _signal = true;
                    _timer.Start();
                }
            }
        }

        void _timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            _timer.Stop();

            lock (_lock)
            {
                // The flag is cleared before DoWork runs, so a change arriving during a reload
                // starts another timer and another reload.
                _signal = false;
            }

            // call function
            var work = DoWork;
            if (work != null)
            {
                DoWork();
            }
           
        }
    }

    public class FileSystemFolderWatcher
    {
        public Action FolderChanged { get; set; }

        string _path;
        
        public FileSystemFolderWatcher(string path)
        {
             _path = path;
        }

        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        public void Run()
        {
            System.IO.FileSystemWatcher watcher = new FileSystemWatcher();
            watcher.Path = _path;

            watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite | NotifyFilters.LastAccess;
            // With this set, events from any depth below the watched path are reported, including
            // the Programs subtree.
            watcher.IncludeSubdirectories = true;

            // Add event handlers.
            watcher.Changed += new FileSystemEventHandler(OnChanged);
            watcher.Created += new FileSystemEventHandler(OnChanged);
            watcher.Deleted += new FileSystemEventHandler(OnChanged);
            watcher.Renamed += new RenamedEventHandler(OnRenamed);

            // Begin watching.
            watcher.EnableRaisingEvents = true;

        }

        private void OnChanged(object source, FileSystemEventArgs e)
        {
            FolderChanged();
        }

        private void OnRenamed(object source, RenamedEventArgs e)
        {
            FolderChanged();
        }
    }


    public class StartMenuFolderWatcher
    {
        FileSystemFolderWatcher _watcher1;
        FileSystemFolderWatcher _watcher2;

        public Action FolderChanged { get; set; }

        public StartMenuFolderWatcher(string folder1, string folder2)
        {
            _watcher1=new FileSystemFolderWatcher(folder1);
            _watcher2=new FileSystemFolderWatcher(folder2);
            _watcher1.FolderChanged += delegate { ChangedAction();}; 
            _watcher2.FolderChanged += delegate { ChangedAction();}; 
        }

        public void Run()
        {
            _watcher1.Run();
            _watcher2.Run();
        }

        private void ChangedAction()
        {
           
            // Copying the delegate first means a handler removed on another thread between the
            // check and the call cannot cause a null call.
            var changed = FolderChanged;
            if (changed != null)
            {
                changed();
            }
        }

    }


}
